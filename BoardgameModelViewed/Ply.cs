/*
 * Keeps a chess game's move history as a stack of plies that both records each move and applies it
 * to the board, and derives game status from that history. PlyStack.Push moves a piece on the
 * shared Board, handling en passant removal, the rook's half of castling and pawn promotion, and
 * records a Ply; Pop reverses those steps from the top Ply. ChessModelBase owns the Board, piece
 * lists and stack, and takes the side to move, the status and a position string from the top ply,
 * or from start values when the stack is empty. After a Push, setting Status stores the status and
 * a freshly computed position string on the new ply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boardgame;

namespace BoardgameModelViewed
{
    /// <summary>
    /// One half-move as recorded by PlyStack.Push: From and To are cells, Moving stays the piece
    /// that started the move (the pawn in a promotion), Captured is the taken piece or null, and
    /// state holds the position string written by the ChessModelBase.Status setter.
    /// </summary>
    public class Ply
    {
        public Cell From { get; internal set; }
        public Cell To { get; internal set; }
        public Piece Captured { get; internal set; }
        public GameStatus PlyStatus { get; internal set; }
        public Piece Promotion { get; internal set; }
        public Piece Moving { get; internal set; }
        internal string state;

        /// <summary>
        /// Status starts as Temp and state as null; Push fills Promotion, and the caller fills
        /// status and state afterwards through ChessModelBase.Status.
        /// </summary>
        internal Ply(Piece piece, int fromX, int fromY,
            int toX, int toY, Piece captured)
        {
            this.From = new Cell(fromX, fromY);
            this.To = new Cell(toX, toY);
            this.Moving = piece;
            this.Captured = captured;
            this.Promotion = null;
            this.PlyStatus = GameStatus.Temp;
            this.state = null;
        }

        public bool IsCaptureEnPassant
        {
            get
            {
                // Push never changes Captured.At, so an en passant victim still sits on the
                // mover's starting rank, while an ordinary pawn capture sits on To. Example: pawn
                // from (4,4) to (3,5) taking (3,4) gives Captured.At.Y 4, equal to From.Y.
                return Moving is Pawn && Captured is Pawn && Captured.At.Y == From.Y;
            }
        }

        public bool IsPawnPromotion
        {
            get { return this.Promotion != null; }
        }

        public bool IsQueensideCastle
        {
            get
            {
                // Only a king step of two or more files toward file 0 counts; a one-file move
                // gives 1. Example: From.X 4, To.X 2 gives 2.
                return Moving is King && From.X - To.X > 1;
            }
        }

        public bool IsKingsideCastle
        {
            get
            {
                // Mirror of the queenside test: e.g. From.X 4, To.X 6 gives -2.
                return Moving is King && From.X - To.X < -1;
            }
        }

        /// <summary>
        /// Pawns show the start cell only when they change file, kings show castling signs or
        /// letter and target, other pieces show letter, start and target; capture, promotion and
        /// check suffixes follow in that order.
        /// </summary>
        public override string ToString()
        {
            string notation = "";
            if (Moving is Pawn)
            {
                if (From.X != To.X)
                    notation += From.ToString();
                notation += To.ToString();
            }
            else if (Moving is King)
            {
                if (IsQueensideCastle)
                    notation += "O-O-O";
                else if (IsKingsideCastle)
                    notation += "O-O";
                else
                    notation += Moving.Letter + To.ToString();
            }
            else
            {
                notation += Moving.Letter + From.ToString() + To.ToString();
            }
            if (Captured != null)
            {
                notation += "x" + Captured.Letter;
            }
            if (Promotion != null)
            {
                notation += "=" + Promotion.Letter;
            }
            // Exact comparisons, so a status carrying other flags adds no suffix.
            if (PlyStatus == GameStatus.Checkmate)
            {
                notation += "#";
            }
            else if (PlyStatus == GameStatus.Check)
            {
                notation += "+";
            }
            return notation;
        }
    }

    /// <summary>
    /// Plies in play order, index 0 first and Top last. Push and Pop change the game's Board and
    /// pieces as well as the list, so they must be used in matched order.
    /// </summary>
    public class PlyStack
    {
        ChessModelBase game;

        internal List<Ply> items;
        
        /// <summary>
        /// Clear creates the list on first use, so the stack is empty and usable right after
        /// construction.
        /// </summary>
        internal PlyStack(ChessModelBase chessGame)
        {
            game = chessGame;
            this.Clear();
        }

        public Ply this[int index]
        {
            get
            {
                return items[index];
            }
        }
        
        /// <summary>
        /// Throws on an empty stack, as the indexer does for any out-of-range index;
        /// ChessModelBase.Status checks Count first.
        /// </summary>
        public Ply Top
        {
            get
            {
                return items[items.Count - 1];
            }
        }

        public int Count
        {
            get
            {
                return items.Count;
            }
        }

        internal void Clear()
        {
            if (items == null)
                items = new List<Ply>();
            else
                items.Clear();
        }

        // NB: This method sets status to GameStatus.Temp;
        // to set the status after calculation, this method must be followed by setting the status.
        internal void Push(Piece piece, int toX, int toY)
        {
            // A Piece already on the target is the ordinary capture. piece.At still holds the
            // start cell until near the end, which the steps below rely on.
            Piece captured = game.Board.squares[toX, toY] as Piece;
            if (piece is Pawn)
            {
                // A pawn changing file onto an empty square is treated as en passant: the victim
                // is beside the start cell on the target file, e.g. from (4,4) to (3,5) takes
                // (3,4), and that square is emptied here because the final write covers only the
                // target.
                if (piece.At.X != toX && captured == null)
                {
                    captured = (Piece)game.Board.squares[toX, piece.At.Y];
                    game.Board.squares[toX, piece.At.Y] = Square.Empty;
                }
            }
            // Built before piece.At changes so From records the start cell, and added before the
            // castling block because that block reads the ply's castling flags.
            Ply ply = new Ply(piece, piece.At.X, piece.At.Y, toX, toY, captured);
            items.Add(ply);
            
            if (piece is King)
            {
                // The rook on file 0 of the king's rank goes just right of the king's target, e.g.
                // king 4 to 2 puts it on file 3.
                if (ply.IsQueensideCastle)
                {
                    Rook rook = (Rook)game.Board.squares[0, ply.From.Y];
                    game.Board.squares[ply.To.X + 1, ply.To.Y] = rook;
                    game.Board.squares[0, ply.To.Y] = Square.Empty;
                    rook.At = new Cell(ply.To.X + 1, ply.To.Y);
                }
                else if (ply.IsKingsideCastle)
                {
                    // The rook on the last file goes just left of the king's target, e.g. king 4
                    // to 6 on eight files moves it from 7 to 5.
                    Rook rook = (Rook)game.Board.squares[game.Board.SizeX - 1, ply.To.Y];
                    game.Board.squares[game.Board.SizeX - 1, ply.From.Y] = Square.Empty;
                    game.Board.squares[ply.To.X - 1, ply.To.Y] = rook;
                    rook.At = new Cell(ply.To.X - 1, ply.To.Y);
                }
            }
            
            // Records the index of the ply that first moved this piece, so Pop can reset it when
            // that ply is undone.
            if (piece.NeverMoved)
            {
                piece.firstMoved = items.Count - 1;
            }

            // The captured piece stays in the piece lists with IsCaptured set, so GetBoardPieces
            // skips it and Pop can restore it.
            if (captured != null)
            {
                captured.IsCaptured = true;
            }

            // The start square is cleared only now, after the castling and capture steps have read
            // the board.
            game.Board.squares[piece.At.X, piece.At.Y] = Square.Empty;
            piece.At = new Cell(toX, toY);
            
            if (piece is Pawn)
            {
                // White promotes on the top row and Black on row 0, e.g. rows 7 and 0 on eight
                // rows.
                int promotionRank = piece.Side == Player.White ?
                    game.Board.SizeY - 1 : 0;
                if (piece.At.Y == promotionRank)
                {
                    // The promoted type comes from Promotions for the mover's side and is built
                    // through a constructor taking the side; the new piece replaces the pawn in
                    // the piece lists while ply.Moving keeps the pawn for Pop.
                    Type type = game.Promotions[(int)piece.Side];
                    object[] args = new object[] { piece.Side };
                    Piece newPiece = (Piece)Activator.CreateInstance(type, args);
                    newPiece.Game = game;
                    newPiece.At = new Cell(toX, toY);
                    game.Pieces.Replace(piece, newPiece);
                    ply.Promotion = newPiece;
                    ply.Moving = piece;
                    piece = newPiece;
                }
            }
            // Places whichever piece ends on the target, the promoted one if any, overwriting an
            // ordinarily captured piece.
            game.Board.squares[toX, toY] = piece;
        }

        /// <summary>
        /// Undoes the top ply, assuming the board still matches the state right after its Push; on
        /// an empty stack the index is -1 and List throws.
        /// </summary>
        internal void Pop()
        {
            Ply top = items[items.Count - 1];
            
            // After a promotion the piece at To is the promoted one, so the pawn kept in Moving is
            // swapped back into the piece lists.
            Piece piece = game.Board.squares[top.To.X, top.To.Y] as Piece;
            if (top.Promotion != null)
            {
                Piece pawn = top.Moving;
                game.Pieces.Replace(piece, pawn);
                piece = pawn;
            }
            
            // Rook moves mirror Push: back to file 0 for queenside, to the last file for kingside.
            if (piece is King)
            {
                if (top.IsQueensideCastle)
                {
                    Rook rook = (Rook)game.Board.squares[top.To.X + 1, top.To.Y];
                    game.Board.squares[top.To.X + 1, top.To.Y] = Square.Empty;
                    game.Board.squares[0, top.To.Y] = rook;
                    rook.At = new Cell(0, top.To.Y);
                }
                else if (top.IsKingsideCastle)
                {
                    Rook rook = (Rook)game.Board.squares[top.To.X - 1, top.To.Y];
                    game.Board.squares[top.To.X - 1, top.To.Y] = Square.Empty;
                    game.Board.squares[game.Board.SizeX - 1, top.To.Y] = rook;
                    rook.At = new Cell(game.Board.SizeX - 1, top.To.Y);
                }
            }
            
            // To is emptied before restoring a capture so an ordinary capture can reoccupy it.
            game.Board.squares[top.From.X, top.From.Y] = piece;
            piece.At = new Cell(top.From.X, top.From.Y);
            game.Board.squares[top.To.X, top.To.Y] = Square.Empty;
            if (top.Captured != null)
            {
                // piece.At.Y is now From's rank, so an en passant victim returns beside the start
                // cell.
                if (top.IsCaptureEnPassant)
                {
                    top.Captured.At = new Cell(top.To.X, piece.At.Y);
                    game.Board.squares[top.To.X, piece.At.Y] = top.Captured;
                }
                else
                {
                    top.Captured.At = new Cell(top.To.X, top.To.Y);
                    game.Board.squares[top.To.X, top.To.Y] = top.Captured;
                }
                
                top.Captured.IsCaptured = false;
            }
            
            // After removal Count equals the undone ply's index, so a piece first moved by that
            // ply matches and is marked never moved again.
            items.RemoveAt(items.Count - 1);
            
            if (piece.firstMoved == items.Count)
            {
                piece.firstMoved = -1;
            }
        }
        
        /// <summary>
        /// Plies joined by "; ", with " 1/2-1/2" only when there is at least one ply and the
        /// current status has the Tie flag.
        /// </summary>
        public override string ToString()
        {
            string notation = "";
            foreach (Ply ply in items)
            {
                if (notation.Length > 0)
                    notation += "; ";
                notation += ply.ToString();
            }
            if (items.Count > 0 && (game.Status & GameStatus.Tie) != 0)
                notation += " 1/2-1/2";
            return notation;
        }
    }

    /// <summary>
    /// Shared game state and queries; subclasses set Board, Status and the draw-claim flags through
    /// protected setters. Each On method raises its event and does nothing when no handler is
    /// attached.
    /// </summary>
    public class ChessModelBase
    {
        public Board Board { get; protected set; }

        public PieceLists Pieces;
        public PlyStack Plies;

        public bool IsFiftyMoveRuleClaimable { get; protected set; }
        protected bool isThreefoldRepDrawRequested;
        public bool IsThreefoldRepDrawOnMoveRequested
        {
            get { return isThreefoldRepDrawRequested; }
        }
        public bool IsThreefoldRepRuleClaimable { get; internal set; }
        /// <summary>
        /// File the kings start on; CalcState looks there to decide whether castling markers apply.
        /// </summary>
        internal int kingFile;
        /// <summary>
        /// Position string and status used when the stack is empty.
        /// </summary>
        internal string startState;
        protected IChessView view;
        internal GameStatus startStatus;
        
        /// <summary>
        /// Indexed by (int)Player; Push builds the promoted piece from the mover's entry.
        /// </summary>
        public Type[] Promotions { get; internal set; }
        
        public bool IsUnderway
        {
            get
            {
                // Any status without Setup, Win, Tie or Loss flags counts as underway.
                return (this.Status & (GameStatus.Setup | GameStatus.Win | GameStatus.Tie | GameStatus.Loss)) == 0;
            }
        }
        
        public string CurrentPlayerPromotionName
        {
            get { return Promotions[(int)PlayerTurn].Name; }
        }
        
        public Player PlayerTurn
        {
            get
            {
                // Turn follows stack parity: (Player)0 with no plies, flipping on each Push;
                // Opponent relies on the same 0 and 1 values.
                return (Player)(Plies.Count % 2);
            }
        }

        public event GameCreatedEventHandler GameCreated;
        public event StatusUpdateEventHandler StatusUpdate;
        public event TokenRemoveEventHandler TokenRemove;
        public event TokenPlaceEventHandler TokenPlace;
        public event MoveProcessEventHandler MoveProcess;
        public event UndoPreviewEventHandler UndoPreview;
        public event HiliteChangeEventHandler HiliteChange;
        public event HilitesClearEventHandler HilitesClear;

        /// <summary>
        /// Reads and writes the top ply's status, or the start status when there are no plies. The
        /// setter also recomputes the position string from the current board, so it must run after
        /// the board reflects the move.
        /// </summary>
        public GameStatus Status
        {
            get
            {
                if (Plies.Count > 0)
                {
                    return Plies.Top.PlyStatus;
                }
                else
                {
                    return startStatus;
                }
            }
            protected set
            {
                if (Plies.Count > 0)
                {
                    Plies.Top.PlyStatus = value;
                    Plies.Top.state = CalcState();
                }
                else
                {
                    startStatus = value;
                    startState = CalcState();
                }
            }
        }

        protected ChessModelBase()
        {
        }

        public static readonly Cell MinSize = new Cell(6, 6);
        public static readonly Cell MaxSize = new Cell(26, 254);

        public void OnGameCreated(ChessModelBase modelbase)
        {
            if (GameCreated != null)
            {
                GameCreated();
            }
        }

        public void OnStatusUpdate()
        {
            if (StatusUpdate != null)
            {
                StatusUpdate();
            }
        }

        public void OnTokenPlace(int x, int y, Player player, Token token)
        {
            if (TokenPlace != null)
            {
                TokenPlace(x, y, player, token);   
            }
        }

        public void OnTokenRemove(int x, int y)
        {
            if (TokenRemove != null)
            {
                TokenRemove(x, y);
            }
        }

        public void OnPieceMoved()
        {
            if (MoveProcess != null)
            {
                MoveProcess();
            }
        }

        public void OnUndoPreview()
        {
            if (UndoPreview != null)
            {
                UndoPreview();
            }
        }

        public void OnHiliteChange(int x, int y, bool newHilite)
        {
            if (HiliteChange != null)
            {
               HiliteChange(x, y, newHilite); 
            }
        }

        public void OnHilitesClear()
        {
            if (HilitesClear != null)
            {
                HilitesClear();
            }
        }

        /// <summary>
        /// Lazy iterator: pieces are checked as they are enumerated, and captured ones still in the
        /// lists are skipped.
        /// </summary>
        public IEnumerable GetBoardPieces(Player player)
        {
            for (int i = 0; i < Pieces[player].Count; i++)
            {
                Piece piece = Pieces[player][i];
                if (!piece.IsCaptured)
                {
                    yield return piece;
                }
            }
        }

        /// <summary>
        /// Returns turn (empty in setup, "GAME OVER" once finished), a short state and a result
        /// message.
        /// </summary>
        public string[] GetStatusText()
        {
            string turn;
            string state = "";
            string message = "";
            var status = Status;

            if (IsUnderway)
            {
                turn = PlayerTurn.ToString();
            }
            else if ((status & GameStatus.Setup) != 0)
            {
                turn = "";
            }
            else
            {
                turn = "GAME OVER";
            }

            // Check is compared exactly, while Win, Loss and Tie are flag tests; Win names the
            // player to move, Loss names that player's opponent, and only the listed exact tie
            // values get a reason.
            if (status == GameStatus.Check)
            {
                state = "Check!";
            }
            else if ((status & GameStatus.Win) != 0)
            {
                state = PlayerTurn.ToString() + " Wins!";
            }
            else if ((status & GameStatus.Loss) != 0)
            {
                if (status == GameStatus.Checkmate)
                    state = "Checkmate";
                else if ((status & GameStatus.Resign) == GameStatus.Resign)
                    state = "Resignation";
                message = PlayerName(Opponent(this.PlayerTurn)) + " Wins!";
            }
            else if ((status & GameStatus.Tie) != 0)
            {
                state = "Draw";
                if (status == GameStatus.Stalemate)
                    message = "Stalemate";
                else if (status == GameStatus.NoCaptures)
                    message = "Fifty-move rule";
                else if (status == GameStatus.Repetitive)
                    message = "3fold repetition";
            }
            else
            {
                state = "Go";
            }

            return new string[] { turn, state, message };
        }

        /// <summary>
        /// True when the cell holds something belonging to the side to move.
        /// </summary>
        public bool IsMovable(int cellX, int cellY)
        {
            return Board[cellX, cellY].IsPlayer(this.PlayerTurn);
        }
        
        /// <summary>
        /// A view can be set only once; a second call throws even with the same view.
        /// </summary>
        public void SetView(IChessView view)
        {
            if (this.view != null)
            {
                throw new InvalidOperationException("View already assigned");
            }
            this.view = view;
        }

        public static Player Opponent(Player player)
        {
            return (Player)(1 - (int)player);
        }

        public static string PlayerName(Player player)
        {
            return player == Player.White ? "White" : "Black";
        }

        /// <summary>
        /// Claimable when the last 100 plies hold no capture, pawn move or promotion. With 120
        /// plies it checks indices 119 down to 20; under 100 plies it returns false.
        /// </summary>
        protected bool CalcIsFiftyMoveRuleClaimable()
        {
            int ruleMin = 100;
            if (Plies.Count < ruleMin)
                return false;
            for (int i = Plies.Count - 1; i >= Plies.Count - ruleMin; i--)
                if (Plies[i].Captured != null || Plies[i].Moving is Pawn || Plies[i].Promotion != null)
                    return false;
            return true;
        }

        protected string CalcState()
        {
            // Board text plus castling and en passant markers, so identical boards allowing
            // different moves get different strings.
            string state = Board.ToString();
            // The step of SizeY - 1 visits only the first and last rows, and the inner loop only
            // files 0 and SizeX - 1. On eight files, an unmoved king with an unmoved rook on row
            // 0, file 7 adds "C07".
            for (int j = 0; j <= Board.SizeY - 1; j += (Board.SizeY - 1))
            {
                King king = Board[kingFile, j] as King;
                if (king != null && king.NeverMoved)
                {
                    for (int i = 0; i <= Board.SizeX - 1; i += (Board.SizeX - 1))
                    {
                        Rook rook = Board[i, j] as Rook;
                        if (rook != null && rook.NeverMoved)
                            state += "C" + j + i;
                    }
                }
            }
            // We only mark potentially relevant enpassant moves on the FEN strings
            if (Plies.Count > 0)
            {
                // After a pawn ply, each opposing pawn adds at most one "P" marker: its first
                // diagonal move onto an empty square, the case Push treats as en passant.
                Ply lastPly = Plies.Top;
                Pawn pawn = lastPly.Moving as Pawn;
                if (pawn != null)
                {
                    foreach (Piece piece in Pieces[Opponent(pawn.Side)])
                    {
                        Pawn opponentPawn = piece as Pawn;
                        if (opponentPawn != null)
                        {
                            foreach (Cell cell in opponentPawn.GetMoves())
                            {
                                if (opponentPawn.At.X != cell.X && Board[cell.X, cell.Y] == Square.Empty)
                                {
                                    state += "P" + cell.X + cell.Y;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return state;
        }

        /// <summary>
        /// Returns on the first legal move found: Check or Go depending on whether the mover's king
        /// is attacked; with none, Checkmate or Stalemate.
        /// </summary>
        protected GameStatus CalcStatus()
        {
            bool possibleCheck = IsKingThreatened(PlayerTurn);
            foreach (Piece piece in GetBoardPieces(PlayerTurn))
            {
                foreach (Cell cell in piece.GetLegalMoves())
                {
                    return possibleCheck ? GameStatus.Check : GameStatus.Go;
                }
            }
            return possibleCheck ? GameStatus.Checkmate : GameStatus.Stalemate;
        }

        /// <summary>
        /// Uses GetMoves, not GetLegalMoves, of each opposing piece still on the board, and reports
        /// a threat when any target square holds a King.
        /// </summary>
        internal bool IsKingThreatened(Player kingPlayer)
        {
            foreach (Piece piece in GetBoardPieces(ChessModelBase.Opponent(kingPlayer)))
            {
                foreach (Cell position in piece.GetMoves())
                {
                    if (Board[position.X, position.Y] is King)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
