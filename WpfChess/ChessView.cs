using System;
using System.Windows;
using Boardgame;
using BoardgameModelViewed;
using WpfGameControls;

namespace WpfChess
{
    /// <summary>
    /// Handles user communication changes of state in the model.
    /// </summary>
    public class ChessView : IChessView
    {
        // Reference to the controller object.
        ChessController controller;

        // Reference to the model object.
        ChessModelBase modelbase;

        // Constructor for the view class. Needs reference to controller and model.
        internal ChessView(ChessController wpfController, ChessModelBase modelbase)
        {
            controller = wpfController;
            this.modelbase = modelbase;
            // The view is registered with the model before any handler is attached.
            this.modelbase.SetView (this);

            // Attach the event handlers.
            this.modelbase.GameCreated += ShowNewGame;
            this.modelbase.StatusUpdate += UpdateStatus;
            this.modelbase.TokenRemove += wpfController.ClearContent;
            this.modelbase.TokenPlace += PlaceToken;
            this.modelbase.MoveProcess += ProcessMove;
            this.modelbase.UndoPreview += PreviewUndo;
            this.modelbase.HiliteChange += wpfController.ChangeHilite;
            this.modelbase.HilitesClear += wpfController.ClearHilites;

            // Plant the pieces on the board for the first time.
            ShowNewGame();

            // Establish the initial status display.
            UpdateStatus();
        }

        // Display a message string on the screen
        public void ShowMessage(string message, Player toPlayer)
        {
            // The caption names the player the message is meant for.
            WpfMessageBox.Show(message, "Message to " + ChessModelBase.PlayerName(toPlayer));
        }

        // Display a message string and ask for yes/no confirmation, returning
        // a Boolean expression of it.
        public bool ShowQuestion(string message, Player toPlayer)
        {
            MessageBoxResult result = WpfMessageBox.ShowQuestion(message, "Message to " + ChessModelBase.PlayerName(toPlayer));
            // Either OK or Yes counts as agreement, so the answer does not depend on which buttons
            // the box shows.
            return (result == MessageBoxResult.OK || result == MessageBoxResult.Yes);
        }

        // Display the pieces on the board in their initial positions, and clear any
        // previous moves or captures.
        private void ShowNewGame()
        {
            // Past moves are cleared first so the list restarts with the board.
            controller.moveList.Items.Clear();
            for (int row = 0; row < modelbase.Board.SizeY; row++) {
                for (int column = 0; column < modelbase.Board.SizeX; column++) {
                    // Cells that hold no Piece are cleared, so nothing is left over from the
                    // previous game.
                    Piece piece = modelbase.Board[column, row] as Piece;
                    if (piece == null) {
                        controller.ClearContent(column, row);
                    }
                    else {
                        PlaceToken(column, row, piece.Side, piece.Token);
                    }
                }
            }
        }

        // Update game status in response to changes.
        private void UpdateStatus()
        {
            controller.promoList.Text = modelbase.CurrentPlayerPromotionName;
            string[] values = modelbase.GetStatusText();
            controller.statusTurn.Text = values[0];
            controller.status1.Text = values[1];
            controller.status2.Text = values[2];
            UpdateEnables();
        }

        // Manage enables of controls.
        private void UpdateEnables()
        {
            // Every game control below is disabled once the game is over.
            bool enable = modelbase != null && modelbase.IsUnderway;
            controller.gameMenuResign.IsEnabled = enable;
            controller.gameMenuUndo.IsEnabled = enable && modelbase.Plies.Count > 0;
            controller.promoList.IsEnabled = enable;
            controller.drawMenu.IsEnabled = enable;
            controller.drawMenuRequest.IsEnabled = enable;
            controller.drawMenuFiftyMoves.IsEnabled = enable && modelbase.IsFiftyMoveRuleClaimable;
            controller.drawMenuRepetitionNow.IsEnabled = enable && modelbase.IsThreefoldRepRuleClaimable;
            controller.drawMenuRepetitionLater.IsEnabled = enable;
            // The check mark shows the pending request even when the menu item is disabled.
            controller.drawMenuRepetitionLater.IsChecked = modelbase.IsThreefoldRepDrawOnMoveRequested;
        }

        // Piece has stopped moving; do whatever is necessary when the move completes.
        private void PlaceToken(int cellX, int cellY, Player player, Token token)
        {
            if (token == Token.Empty) {
                controller.ClearContent(cellX, cellY);
            }
            else {
                // Each player value adds 6 and each token value adds 1, so each player and token
                // pair maps to its own character.
                int idx = 9811 + ((int)player) * 6 + (int)token;
                controller.SetContent(cellX, cellY, ((char)idx).ToString());
            }
        }

        // Mouse has finished moving pieces; do all the administrative work.
        private void ProcessMove()
        {
            int index;
            Ply ply = modelbase.Plies.Top;
            string moveString = ply.ToString();

            // Unhilite.
            controller.Selection = null;

            // Black's ply joins the line that White's ply of the same move opened, so this assumes
            // that line exists.
            if (ply.Moving.Side == Player.Black) {
                index = controller.moveList.Items.Count - 1;
                string oldLine = (string)controller.moveList.Items[index];
                controller.moveList.Items[index] = oldLine + "  " + moveString;
            }
            else {
                // The ply is already on the stack. After White's first ply, Count is 1, so 1 / 2 +
                // 1 = 1. After White's second, Count is 3, giving 2.
                int moveNumber = modelbase.Plies.Count / 2 + 1;
                index = controller.moveList.Items.Count;
                controller.moveList.Items.Add(moveNumber.ToString() + ".  " + moveString);
            }

            // Scroll move list as necessary.
            controller.moveList.Focus();
            controller.moveList.SelectedItem = controller.moveList.Items[index];
        }

        // Previewing an undo.
        private void PreviewUndo()
        {
            int index = (modelbase.Plies.Count - 1) / 2;
            if (modelbase.Plies.Count % 2 == 0) {
                // An even count means the top ply is Black's, so Plies[Count - 2] is White's ply
                // of the same move.
                controller.moveList.Items[index] = (index + 1).ToString() + ".  " + modelbase.Plies[modelbase.Plies.Count - 2].ToString();
            }
            else {
                controller.moveList.Items.RemoveAt(index);
            }
        }
    }
}
