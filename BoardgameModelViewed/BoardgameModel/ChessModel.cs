using BoardgameModelViewed;
using System;
using Boardgame;

namespace BoardgameModel
{
    /// <summary>
    /// Builds positions through Setup or Put, then plays them through MakeMove and UndoMove,
    /// reporting each change to the views as events.
    /// </summary>
    public class ChessModel : ChessModelBase
    {
        /// <summary>8 x 8 game with standard opening setup.</summary>
        public ChessModel()
        {
            Setup(8, 8);
        }

        /// <summary>Create a custom size game with standard opening setup.</summary>
        public ChessModel(int sizeX, int sizeY)
        {
            Setup(sizeX, sizeY);
        }

        /// <summary>
        /// Create initial position by when not playing from standard opening.
        /// </summary>
        /// <remarks>
        /// Usually the game is played from standard opening.
        /// However many tutorial books provide examples in chess endgames.
        /// This constructor makes it convient to create such a position.
        /// For a threatened initial position the first move must resolve the check, or
        /// else the game will end, <seealso cref="MakeMove"/>.
        /// </remarks>
        public ChessModel(int whiteKingX, int whiteKingY,
            int blackKingX, int blackKingY)
        {
            // Clear runs before the bounds checks, because those checks read Board.SizeX and
            // SizeY, which Clear sets. This constructor always uses an 8 x 8 board.
            Clear(8, 8);
            if (whiteKingX < 0 || whiteKingX >= Board.SizeX)
                throw new ArgumentOutOfRangeException("whiteKingX");
            if (whiteKingY < 0 || whiteKingY >= Board.SizeY)
                throw new ArgumentOutOfRangeException("whiteKingY");
            if (blackKingX < 0 || blackKingX >= Board.SizeX)
                throw new ArgumentOutOfRangeException("blackKingX");
            if (blackKingY < 0 || blackKingY >= Board.SizeY)
                throw new ArgumentOutOfRangeException("blackKingY");
            // Put would also reject a shared square, but this gives a clearer message before any
            // piece is placed.
            if (whiteKingX == blackKingX && whiteKingY == blackKingY)
                throw new InvalidOperationException(
                    "Cannot place kings on same square");
            // Each king goes in before any other piece of its side, as Put requires. Status stays
            // Setup, so more Put calls are allowed until the first move.
            Put(new King(Player.White), whiteKingX, whiteKingY);
            Put(new King(Player.Black), blackKingX, blackKingY);
        }

        /// <summary>
        /// If a player requests a draw between moves.
        /// </summary>
        /// <remarks>
        /// A message is displayed.
        /// Your opponent next responds to agree to or to decline the draw.
        /// </remarks>
        public bool IsThreefoldRepDrawOnMoveRequested
        {
            get
            {
                return isThreefoldRepDrawRequested;
            }
            set
            {
                // Setting or clearing the request is refused once the game is not underway.
                if (!IsUnderway)
                    throw new InvalidOperationException(
                        "Cannot draw a completed game.");
                // Views are notified only when the value actually changes.
                if (value != isThreefoldRepDrawRequested)
                {
                    isThreefoldRepDrawRequested = value;
                    OnStatusUpdate();
                }
            }
        }

        /// <summary>Initialize standard opening with the current board size.</summary>
        public void Setup()
        {
            Setup(Board.SizeX, Board.SizeY);
        }

        /// <summary>Initialize standard opening, but with a custom sized board.</summary>
        public void Setup(int sizeX, int sizeY)
        {
            if (sizeX < MinSize.X || sizeX > MaxSize.X)
                throw new ArgumentOutOfRangeException("sizeX");
            if (sizeY < MinSize.Y || sizeY > MaxSize.Y)
                throw new ArgumentOutOfRangeException("sizeY");
            // Clear sets kingFile to SizeX / 2 and sets Status to Setup, which Put needs.
            Clear(sizeX, sizeY);

            // Pieces are laid out around kingFile. On 8 files (kingFile 4): king 4, queen 3,
            // bishops 2 and 5, knights 1 and 6, rooks 0 and 7. On 10 files (kingFile 5): queen 4,
            // bishops 3 and 6, knights 1-2 and 7-8, rooks 0 and 9.
            Put(new King(Player.White), kingFile, 0);
            Put(new Queen(Player.White), kingFile - 1, 0);
            Put(new Rook(Player.White), 0, 0);
            Put(new Rook(Player.White), Board.SizeX - 1, 0);
            Put(new Bishop(Player.White), kingFile - 2, 0);
            Put(new Bishop(Player.White), kingFile + 1, 0);
            // Knights fill the gap between each rook and bishop. The loop does nothing when that
            // gap is empty.
            for (int x = 1; x < kingFile - 2; x++)
                Put(new Knight(Player.White), x, 0);
            for (int x = kingFile + 2; x < Board.SizeX - 1; x++)
                Put(new Knight(Player.White), x, 0);
            for (int x = 0; x < Board.SizeX; x++)
                Put(new Pawn(Player.White), x, 1);

            // Only White's list is read, so the Black pieces added here do not extend the loop.
            // White's king is first in the list, so Black's king is also placed first, which
            // satisfies Put's king-first rule.
            for (int i = 0; i < Pieces[Player.White].Count; i++)
            {
                Piece piece = Pieces[Player.White][i];
                Piece oppositePiece = piece.MakeOpposite();
                // The row is mirrored as SizeY - y - 1. On 8 rows, row 0 becomes 7 and row 1
                // becomes 6.
                Put(oppositePiece, piece.At.X, Board.SizeY - piece.At.Y - 1);
            }

            // Status leaves Setup only after all pieces are placed, because Put refuses once the
            // game is underway.
            Status = GameStatus.Go;
            OnGameCreated(this);
            OnStatusUpdate();
        }

        /// <summary>Another procedure to initialize the game position.</summary>
        /// <remarks>
        /// Use Put to place any number of non-standard pieces on the game board.
        /// Use this procedure to initialize a non-standard chess opening position.
        /// For a threatened initial position the first move must resolve the check, or
        /// else the game will end, <seealso cref="MakeMove"/>.
        /// </remarks>
        public void Put(Piece piece, int cellX, int cellY)
        {
            if (IsUnderway)
                throw new InvalidOperationException(
                    "Game is underway");
            if (cellX < 0 || cellX >= Board.SizeX)
                throw new ArgumentOutOfRangeException("cellX");
            if (cellY < 0 || cellY >= Board.SizeY)
                throw new ArgumentOutOfRangeException("cellY");
            // A side's first piece must be its king, and a second king is refused. This relies on
            // Pieces[side].Count counting every placed piece of that side.
            if (piece is King)
            {
                if (Pieces[piece.Side].Count > 0)
                    throw new ArgumentException(
                        "Board already has a king for this player", "piece");
            }
            else if (Pieces[piece.Side].Count == 0)
                throw new ArgumentException(
                    "King must be added first", "piece");
            if (Board[cellX, cellY].IsOccupied)
                throw new InvalidOperationException(
                    "Square already occupied");
            // A piece object can be placed only once.
            if (piece.Game != null)
                throw new ArgumentException(
                    "Piece already placed", "piece");
            // Game, At, the board square and the piece list are set together, so they always
            // agree.
            piece.Game = this;
            piece.At = new Cell(cellX, cellY);
            Board.squares[cellX, cellY] = piece;
            Pieces.Add(piece);
        }

        /// <summary>
        /// Queen, Rook, Bishop or Knight.  Defaults to Queen.
        /// </summary>
        /// <remarks>
        /// Pawn promotions occur when a pawn reaches the opposite end of the board.
        /// You can defer the kind of promotion until the pawn reaches its promotion.
        /// In that case set the next new promotion piece.
        /// The ability to set the promotion again allows for sub-promotions so that the
        /// first request to promote is for a Knight, but before that promotion completes
        /// the user decides to promote instead to a Queen.
        /// </remarks>
        public void SetPromotion(string pieceName)
        {
            // Applies to the player whose turn it is. The match is case-insensitive, so "knight"
            // selects Knight.
            Player p = PlayerTurn;
            if (pieceName.Equals(typeof(Queen).Name, StringComparison.OrdinalIgnoreCase))
                SetPromotion(p, typeof(Queen));
            else if (pieceName.Equals(typeof(Rook).Name, StringComparison.OrdinalIgnoreCase))
                SetPromotion(p, typeof(Rook));
            else if (pieceName.Equals(typeof(Bishop).Name, StringComparison.OrdinalIgnoreCase))
                SetPromotion(p, typeof(Bishop));
            else if (pieceName.Equals(typeof(Knight).Name, StringComparison.OrdinalIgnoreCase))
                SetPromotion(p, typeof(Knight));
            else
                throw new ArgumentException("Unknown promotion '" + pieceName + "'");
        }

        /// <summary>
        /// Queen, Rook, Bishop or Knight.  Defaults to Queen.
        /// </summary>
        /// <remarks>
        /// Here player is the one that will be promoted, so when using this procedure
        /// the turn must be switched to set promotion for the other player.
        /// <seealso cref="SetPromotion(string)"/>
        /// </remarks>
        public void SetPromotion(Player player, Type pieceType)
        {
            if (pieceType != typeof(Queen) && pieceType != typeof(Rook)
                && pieceType != typeof(Bishop) && pieceType != typeof(Knight))
                throw new ArgumentException("Invalid promotion piece");
            // Indexed by (int)player. Clear always gives Promotions two entries, both Queen.
            Promotions[(int)player] = pieceType;
        }

        /// <summary>Attempt to make a chess move and switch game ownership.</summary>
        /// <remarks>
        /// A game terminates upon checkmate, pat draw, threefold repetition draw,
        /// fifty-move draw or until a resignation is invoked.
        /// Each status change is reported to the views.
        /// If the game does not end, then the other player is free to move.
        /// When a pawn reaches the opposite side then it may be promoted to another
        /// piece.
        /// <seealso cref="SetPromotion(string)"/>.
        /// </remarks>
        public void MakeMove(int fromX, int fromY, int toX, int toY)
        {
            // A position built with Put stays in Setup until the first move. It may start only if
            // Black's king is not already attacked.
            if (Plies.Count == 0 && startStatus == GameStatus.Setup)
            {
                if (IsKingThreatened(Player.Black))
                    throw new InvalidOperationException(
                        "Cannot begin with opposing king threat");
                Status = GameStatus.Go;
            }
            if (!IsUnderway)
                throw new InvalidOperationException(
                    "Cannot move piece when game is complete");
            if (fromX < 0 || fromY < 0 || toX >= Board.SizeX || toY >= Board.SizeY)
                throw new ArgumentException("Coordinate out of bounds");
            var piece = Board[fromX, fromY] as Piece;
            if (piece == null || piece.Side != PlayerTurn)
                throw new InvalidOperationException(
                        "Square not occupied by current player");
            // TryPushMove pushes a ply only when the target is among the piece's legal moves.
            if (!TryPushMove(fromX, fromY, toX, toY))
                throw new InvalidOperationException("Illegal move");

            // Status and the two claim flags are computed after the push, so they describe the
            // position after this move.
            Status = CalcStatus();
            IsThreefoldRepRuleClaimable = CalcIsThreefoldRepRuleClaimable();
            IsFiftyMoveRuleClaimable = CalcIsFiftyMoveRuleClaimable();

            //update output
            OnTokenRemove(fromX, fromY);
            var ply = Plies.Top;
            if (ply.IsPawnPromotion)
                OnTokenPlace(toX, toY, ply.Moving.Side, ply.Promotion.Token);
            else
            {
                OnTokenPlace(toX, toY, ply.Moving.Side, ply.Moving.Token);
                //allow en passant to clear both square it touches
                if (ply.IsCaptureEnPassant)
                    OnTokenRemove(toX, fromY);
                else if (ply.IsQueensideCastle) //and castling to move both pieces
                {
                    // Queenside: the rook leaves file 0 and lands just right of the king. A king
                    // on x = 2 puts the rook on 3.
                    OnTokenRemove(0, fromY);
                    OnTokenPlace(toX + 1, toY, ply.Moving.Side, Token.Rook);
                }
                else if (ply.IsKingsideCastle)
                {
                    // Kingside: the rook leaves the last file and lands just left of the king. On
                    // 8 files, a king on 6 puts the rook on 5.
                    OnTokenRemove(Board.SizeX - 1, fromY);
                    OnTokenPlace(toX - 1, toY, ply.Moving.Side, Token.Rook);
                }
            }
            OnPieceMoved();
            OnStatusUpdate();

            //if requested, let opponent accept draw
            if (IsThreefoldRepDrawOnMoveRequested && IsUnderway)
            {
                if (IsThreefoldRepRuleClaimable)
                {
                    Status = GameStatus.Repetitive;
                    OnStatusUpdate();
                }
                else
                {
                    view.ShowMessage(
                        "Your threefold repetition draw request is not valid and is denied!",
                        Opponent(PlayerTurn));
                    bool isAccept = view.ShowQuestion(
                        "Your opponent requested a draw that was not valid.  As a result, you have the option of declaring the game a draw.  Declare a draw?",
                        PlayerTurn);
                    if (isAccept)
                    {
                        Status = GameStatus.Tie;
                        OnStatusUpdate();
                    }
                    else
                        IsThreefoldRepDrawOnMoveRequested = false;
                }
            }
        }

        public void UndoMove()
        {
            if (!IsUnderway || Plies.Count == 0)
                throw new InvalidOperationException("Nothing to undo");
            // Tokens are restored from the top ply, reversing what MakeMove drew, before the ply
            // is popped.
            var peek = Plies.Top;
            var side = peek.Moving.Side;
            if (peek.Captured == null)
                OnTokenRemove(peek.To.X, peek.To.Y);
            else
            {
                // An en passant victim returns to the mover's origin rank, where MakeMove removed
                // it.
                int y = peek.IsCaptureEnPassant ? peek.From.Y : peek.To.Y;
                if (peek.IsCaptureEnPassant)
                    OnTokenRemove(peek.To.X, peek.To.Y);
                OnTokenPlace(peek.To.X, y, peek.Captured.Side, peek.Captured.Token);
            }
            // A promoted piece goes back to its origin as a pawn.
            var token = peek.Promotion != null ? Token.Pawn : peek.Moving.Token;
            OnTokenPlace(peek.From.X, peek.From.Y, side, token);
            //return moved rook to corner if castled
            if (peek.Moving is King)
            {
                if (peek.IsQueensideCastle)
                {
                    OnTokenPlace(0, peek.To.Y, side, Token.Rook);
                    OnTokenRemove(peek.To.X + 1, peek.To.Y);
                }
                else if (peek.IsKingsideCastle)
                {
                    OnTokenPlace(Board.SizeX - 1, peek.To.Y, side, Token.Rook);
                    OnTokenRemove(peek.To.X - 1, peek.To.Y);
                }
            }
            // Raised while the ply is still on the stack, so handlers can still read it. Pop
            // follows.
            OnUndoPreview();
            Plies.Pop();
            // The claim flags are recomputed for the restored position.
            IsThreefoldRepRuleClaimable = CalcIsThreefoldRepRuleClaimable();
            IsFiftyMoveRuleClaimable = CalcIsFiftyMoveRuleClaimable();
            OnStatusUpdate();
        }

        /// <summary>
        /// Once allowed, players must request a fifty-moves draw before any new moves.
        /// </summary>
        /// <remarks>
        /// A message is displayed.
        /// Your opponent next responds to agree to or to decline the draw.
        /// </remarks>
        public void RequestFiftyMovesRuleDraw()
        {
            if (!IsUnderway)
                throw new InvalidOperationException(
                    "Cannot draw a completed game.");
            // A valid claim ends the game without asking. An invalid one lets the opponent choose,
            // and a refusal returns without any status update.
            if (IsFiftyMoveRuleClaimable)
                Status = GameStatus.NoCaptures;
            else
            {
                view.ShowMessage("Your request for a draw on the fifty-moves rule is not valid!",
                    PlayerTurn);
                bool isAccept =
                    view.ShowQuestion(
                        "Your opponent requested a draw that was not valid.  As a result, you have the option of declaring the game a draw.  Declare a draw?",
                        Opponent(PlayerTurn));
                if (!isAccept)
                    return;
                Status = GameStatus.Tie;
            }
            OnStatusUpdate();
        }

        /// <summary>
        /// Once allowed, a player requests a threefold repetition draw immediately.
        /// </summary>
        /// <remarks>
        /// A message is displayed.
        /// Your opponent next responds to agree to or to decline the draw.
        /// </remarks>
        public void RequestThreefoldRepetitionDrawNow()
        {
            if (!IsUnderway)
                throw new InvalidOperationException(
                    "Cannot draw a completed game.");
            // Same rule as the fifty-move request: a valid claim ends the game, and an invalid one
            // is the opponent's choice.
            if (IsThreefoldRepRuleClaimable)
                Status = GameStatus.Repetitive;
            else
            {
                view.ShowMessage("Your request for a draw on the threefold repetition rule is not valid!",
                    PlayerTurn);
                bool isAccept =
                    view.ShowQuestion(
                        "Your opponent requested a draw that was not valid.  As a result, you have the option of declaring the game a draw.  Declare a draw?",
                        Opponent(PlayerTurn));
                if (!isAccept)
                    return;
                Status = GameStatus.Tie;
            }
            OnStatusUpdate();
        }

        /// <summary>
        /// A player requests a draw at any time.
        /// </summary>
        /// <remarks>
        /// A message is displayed.
        /// Your opponent next responds to agree to or to decline the draw.
        /// </remarks>
        public void RequestDraw()
        {
            // The opponent of the player to move is asked. Only acceptance changes the status.
            bool isAccept = view.ShowQuestion("Your opponent requested a draw.  Do you agree to end the game in a tie?",
                Opponent(PlayerTurn));
            if (isAccept)
            {
                Status = GameStatus.Tie;
                OnStatusUpdate();
            }
            else
                view.ShowMessage("Your request for a draw has been denied by your opponent.",
                    PlayerTurn);
        }

        public void ResignGame()
        {
            if (!IsUnderway)
                throw new InvalidOperationException(
                    "Cannot resign a completed game.");
            Status = GameStatus.Resign;
            OnStatusUpdate();
        }

        /// <summary>Produces hilites for any legal piece moves.</summary>
        public void BeginShowMoves(int cellX, int cellY)
        {
            // Earlier hilites are always cleared. An empty square leaves nothing hilited.
            OnHilitesClear();
            Piece piece = Board[cellX, cellY] as Piece;
            if (piece != null)
                foreach (Cell move in piece.GetLegalMoves())
                    OnHiliteChange(move.X, move.Y, true);
        }

        /// <summary>Ends presentation of legal piece moves.</summary>
        public void EndShowMoves()
        {
            OnHilitesClear();
        }

        private bool CalcIsThreefoldRepRuleClaimable()
        {
            int repetitions = 3; //a literal derived from the standard
            // Fewer than 6 plies cannot hold three occurrences of one position with the same side
            // to move.
            if (Plies.Count < repetitions * 2)
                return false; //no game can end in threefold repetition this early
            var counts = new System.Collections.Generic.Dictionary<string, int>();
            // The starting position counts as the first occurrence.
            counts[startState] = 1;
            // The loop steps back two plies at a time from the newest, so only positions with the
            // same side to move are compared. With 6 plies, indices 5, 3 and 1 are counted.
            for (int i = Plies.Count - 1; i >= 0; i -= 2)
            {
                int count = 0;
                // TryGetValue leaves count at 0 when the state has not been seen yet.
                counts.TryGetValue(Plies[i].state, out count);
                ++count;
                counts[Plies[i].state] = count;
                if (count >= repetitions)
                    return true;
            }
            return false;
        }

        private void Clear(int sizeX, int sizeY)
        {
            // Existing containers are reused. A new board is made only when the size changes.
            if (Pieces == null)
                Pieces = new PieceLists();
            else
                Pieces.Clear();
            if (Plies == null)
                Plies = new PlyStack(this);
            else
                Plies.Clear();
            //play pieces
            if (Board == null || Board.SizeX != sizeX || Board.SizeY != sizeY)
                Board = new Board(sizeX, sizeY);
            else
                Board.Clear();
            //promotion piece
            if (Promotions == null || Promotions.Length != 2)
                Promotions = new Type[2];
            Promotions[0] = typeof(Queen);
            Promotions[1] = typeof(Queen);
            //setup
            kingFile = Board.SizeX / 2;
            isThreefoldRepDrawRequested = false;
            IsThreefoldRepRuleClaimable = false;
            IsFiftyMoveRuleClaimable = false;
            startState = null;
            Status = GameStatus.Setup;
        }

        private bool TryPushMove(int fromX, int fromY, int toX, int toY)
        {
            Piece moving = Board[fromX, fromY] as Piece;
            foreach (Cell move in moving.GetLegalMoves())
                if (move.X == toX && move.Y == toY)
                {
                    // moving is never null here, because MakeMove has already checked the square.
                    Plies.Push(moving, toX, toY);
                    return true;
                }
            return false;
        }
    }
}
