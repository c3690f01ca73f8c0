/*
 * Mirrors a chess game model in a Windows Forms controller. It subscribes to the model's events
 * and turns each one into a board icon change, a move-list row, a status text or a menu enable
 * state. The controller must exist before a game is attached, because its highlight handlers are
 * subscribed along with the view's own handlers.
 */
using System;
using System.Drawing;
using BoardGame;
using GameModelView;

namespace ChessWinControllerSpace
{
    public class ChessWinView
    {
        /// <summary>
        /// Indexed as [(int)player][(int)token]. The first row holds white icons and the second
        /// holds black. Slot 0 of each row is null, so a token whose value is 0 clears the square
        /// just as RemoveToken does.
        /// </summary>
        internal static Icon[][] pieceIcon =
        {
            new Icon[]{
                null,
                Properties.Resources.WhiteKing,
                Properties.Resources.WhiteQueen,
                Properties.Resources.WhiteRook,
                Properties.Resources.WhiteBishop,
                Properties.Resources.WhiteKnight,
                Properties.Resources.WhitePawn
                },
            new Icon[]{
                null,
                Properties.Resources.BlackKing,
                Properties.Resources.BlackQueen,
                Properties.Resources.BlackRook,
                Properties.Resources.BlackBishop,
                Properties.Resources.BlackKnight,
                Properties.Resources.BlackPawn
                }
        };
        ChessWinController chessController;
        ChessModelView chessGame;

        internal ChessWinView (ChessWinController winController, ChessModelView chessGame)
        {
            // This must come before SetChessGame, which subscribes chessController's methods and
            // writes to its controls.
            chessController = winController;
            SetChessGame (chessGame);
        }

        public void SetChessGame (ChessModelView chessGame)
        {
            if (chessGame == null)
                throw new ArgumentNullException ("chessGame");

            this.chessGame = chessGame;
            this.chessGame.GameCreated += ShowNewGame;
            this.chessGame.StatusUpdate += UpdateStatus;
            this.chessGame.TokenRemove += RemoveToken;
            this.chessGame.TokenPlace += PlaceToken;
            this.chessGame.MoveProcess += ProcessCompletedMove;
            this.chessGame.UndoPreview += RemoveMove;
            this.chessGame.HiliteChange += chessController.SetHilite;
            this.chessGame.HilitesClear += chessController.ClearHilites;

            // Brings the display in line with the newly attached game right away, rather than
            // waiting for its first event.
            ShowNewGame ();
            UpdateStatus ();
        }

        void ShowNewGame ()
        {
            // Every square is then either set or cleared, so no icon from an earlier game stays on
            // the board.
            chessController.moveList.Items.Clear ();

            for (int y = 0; y < chessGame.Board.YSize; ++y)
                for (int x = 0; x < chessGame.Board.XSize; ++x)
                {
                    GameModelView.Piece piece = chessGame.Board [x, y] as GameModelView.Piece;
                    if (piece != null)
                        PlaceToken (x, y, piece.Side, piece.Token);
                    else
                        RemoveToken (x, y);
                }
        }

        void UpdateStatus ()
        {
            chessController.promoList.Text = chessGame.CurrentPlayerPromotionName;

            // GetStatus must return at least three strings: the turn text and two status lines.
            string[] status = chessGame.GetStatus ();
            chessController.turn.Text = status [0];
            chessController.status1.Text = status [1];
            chessController.status2.Text = status [2];

            UpdateEnables ();
        }

        void UpdateEnables ()
        {
            chessController.gameMenuResign.Enabled = chessGame.IsUnderway;
            // Undo needs at least one recorded ply.
            chessController.gameMenuUndo.Enabled = chessGame.IsUnderway && chessGame.Plies.Count > 0;
            chessController.drawMenu.Enabled = chessGame.IsUnderway;
            chessController.drawMenuNoCaptures.Enabled = chessGame.IsUnderway && chessGame.Is50MoveRuleClaimable;
            chessController.drawMenuRepetitive.Enabled = chessGame.IsUnderway && chessGame.Same6Moves;
            chessController.drawMenuRequest.Enabled = chessGame.IsUnderway;
            chessController.promoList.Enabled = chessGame.IsUnderway;
        }

        void RemoveToken (int x, int y)
        {
            chessController.SetIcon (x, y, null);
        }

        void PlaceToken (int x, int y, Player player, GameModelView.Token token)
        {
            chessController.SetIcon (x, y, pieceIcon [(int)player] [(int)token]);
        }

        void ProcessCompletedMove ()
        {
            // Top is taken as the ply that has just completed, so it is already counted in
            // Plies.Count.
            Ply ply = chessGame.Plies.Top;
            string notation = ply.ToString ();
            chessController.ClearSelection ();

            int row;
            // A black ply is added to the row its white ply started. A white ply opens a new
            // numbered row.
            if (ply.Moving.Side == Player.Black)
            {
                row = chessController.moveList.Items.Count - 1;
                string s = (string)chessController.moveList.Items [row];
                chessController.moveList.Items [row] = s + "  " + notation;
            }
            else
            {
                // For example, white's second move makes Count 3, and 3 / 2 + 1 = 2.
                int moveNumber = chessGame.Plies.Count / 2 + 1;
                row = chessController.moveList.Items.Count;
                chessController.moveList.Items.Add (moveNumber.ToString () + ".  " + notation);
            }

            chessController.moveList.Focus ();
            chessController.moveList.SetSelected (chessController.moveList.Items.Count - 1, true);
        }

        void RemoveMove ()
        {
            // Count still includes the ply being undone. With Count 2, row 0 is rewritten to "1.
            // " plus Plies[0], which drops black's half. With Count 1, row 0 is removed.
            int row = (chessGame.Plies.Count - 1) / 2;
            if (chessGame.Plies.Count % 2 == 0)
                chessController.moveList.Items [row] = (row + 1).ToString () + ".  " + chessGame.Plies [chessGame.Plies.Count - 2].ToString ();
            else
                chessController.moveList.Items.RemoveAt (row);
        }
    }
}
