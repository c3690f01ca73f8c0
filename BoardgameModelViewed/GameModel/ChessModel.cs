/*
 * Extends the shared chess state with the operations that change it: placing pieces, choosing
 * promotions, making and undoing moves, and ending a game by draw or resignation. Setup only works
 * while the ply stack is empty, so a position must be built before the first move. MakeMove
 * validates a request, pushes a ply through TryPushMove, recomputes the status and draw flags on
 * the new top ply, and then reports the visual changes as token remove and place events. UndoMove
 * raises the reverse events before popping the ply. BeginShowMoves and EndShowMoves only raise
 * highlight events and change no game state.
 */
using System;
using BoardGame;
using GameModelView;

namespace GameModel
{
    public class ChessModel : ChessModelView
    {
        public ChessModel()
        {
            SetupStandard();
        }
        
        /// <summary>
        /// Builds a two-king position for custom setups; status stays Setup, so more pieces can be
        /// added until the first MakeMove computes the status. Kings given the same square make the
        /// second Setup call throw.
        /// </summary>
        public ChessModel(int whiteKingX, int whiteKingY, int blackKingX, int blackKingY)
        {
            if (whiteKingX < 0 || whiteKingX >= Board.XSize)
                throw new ArgumentOutOfRangeException("whiteKingX");
            if (whiteKingY < 0 || whiteKingY >= Board.YSize)
                throw new ArgumentOutOfRangeException("whiteKingY");
            if (blackKingX < 0 || blackKingX >= Board.XSize)
                throw new ArgumentOutOfRangeException("blackKingX");
            if (blackKingY < 0 || blackKingY >= Board.YSize)
                throw new ArgumentOutOfRangeException("blackKingY");
            Setup(new King(Player.Black), blackKingX, blackKingY);
            Setup(new King(Player.White), whiteKingX, whiteKingY);
        }
        
        /// <summary>
        /// Places White on rows 0 and 1, then copies each piece in the lower half through
        /// MakeOpposite onto the mirrored row: (3,0) maps to (3,7) on an eight-row board.
        /// </summary>
        public void SetupStandard()
        {
            // Clear comes first; otherwise Setup would throw once plies exist or a square is
            // already taken.
            Clear();
            Setup(new King(Player.White), 4, 0);
            Setup(new Rook(Player.White), 0, 0);
            Setup(new Knight(Player.White), 1, 0);
            Setup(new Bishop(Player.White), 2, 0);
            Setup(new Queen(Player.White), 3, 0);
            Setup(new Bishop(Player.White), 5, 0);
            Setup(new Knight(Player.White), 6, 0);
            Setup(new Rook(Player.White), 7, 0);
            for (int x = 0; x < Board.XSize; x++)
            {
                Setup(new Pawn(Player.White), x, 1);
            }
            for (int x = 0; x < Board.XSize; x++)
            {
                // Only the lower half is read, so pieces placed in the upper half are not mirrored
                // a second time.
                for (int y = 0; y < Board.YSize/2; y++)
                {
                    Piece p = Board[x, y] as Piece;
                    if (p!=null) 
                    {
                        Piece opp = p.MakeOpposite();
                        Setup(opp, x, Board.YSize-y-1);
                    }
                }
            }
            // Go marks the game underway, so MakeMove skips its first-move status check.
            firstStatus = GameStatus.Go;
            OnGameCreated(this);
            OnStatusUpdate();
        }

        public void Setup(Piece piece, int x, int y)
        {
            if (Plies.Count>0) 
            {
                throw new InvalidOperationException("Game is underway");
            }
            if (x < 0 || x >= Board.XSize)
            {
                throw new ArgumentOutOfRangeException("x");
            }
            if (y < 0 || y >= Board.YSize)
            {
                throw new ArgumentOutOfRangeException("y");
            }
            if (Board[x, y].IsOccupied) 
            {
                throw new ArgumentException("Coordinate already occupied");
            }
            // A non-null Game means the piece already belongs to a game, so each piece object can
            // be placed only once.
            if (piece.Game!=null) 
            {
                throw new ArgumentException("Piece already placed", "piece");
            }
            // All checks run before this point, so a rejected call changes nothing.
            piece.Game = this;
            piece.At = new Coordinate(x, y);
            Board.squares[x, y] = piece;
            Pieces.Add(piece);
        }
        
        public void SetPromotion(string pieceName)
        {
            Player player = PlayerTurn;
            // Case-insensitive match on the class name, so "knight" selects Knight for the player
            // to move.
            if (pieceName.Equals(typeof(Queen).Name, StringComparison.OrdinalIgnoreCase)) 
            {
                SetPromotion(player, typeof(Queen));
            }
            else if (pieceName.Equals(typeof(Rook).Name, StringComparison.OrdinalIgnoreCase)) 
            {
                SetPromotion(player, typeof(Rook));
            }
            else if (pieceName.Equals(typeof(Bishop).Name, StringComparison.OrdinalIgnoreCase)) 
            {
                SetPromotion(player, typeof(Bishop));
            }
            else if (pieceName.Equals(typeof(Knight).Name, StringComparison.OrdinalIgnoreCase)) 
            {
                SetPromotion(player, typeof(Knight));
            }
            else 
            {
                throw new ArgumentException("Unknown promotion '"+pieceName+"'");
            }
        }
        
        public void SetPromotion(Player player, Type pieceType)
        {
            // Any other type throws and keeps the previous choice.
            if (pieceType!=typeof(Queen) && pieceType!=typeof(Rook) && pieceType!=typeof(Bishop) && pieceType!=typeof(Knight)) 
            {
                throw new ArgumentException("Invalid promotion piece");
            }
            Promotions[(int)player] = pieceType;
        }
        
        public void MakeMove(int fromX, int fromY, int toX, int toY)
        {
            // Before the first move from a Setup-status position, Black's king must not be under
            // threat; CalcStatus then sets the opening status, and checkmate or stalemate for
            // White makes the IsUnderway test below reject the move.
            if (Plies.Count==0 && firstStatus==GameStatus.Setup) 
            {
                if (IsKingThreatened(Player.Black)) 
                {
                    throw new InvalidOperationException("Cannot begin with opposing king threat");
                }
                firstStatus = CalcStatus();
            }
            if (!IsUnderway) 
            {
                throw new InvalidOperationException("Cannot move piece when game is complete");
            }
            if (fromX < 0 || fromY < 0 || fromX >= Board.XSize || fromY >= Board.YSize || toX < 0 || toY < 0 || toX >= Board.XSize || toY >= Board.YSize) 
            {
                throw new ArgumentException("Coordinate out of bounds");
            }
            Piece movePiece = Board[fromX, fromY] as Piece;
            if (movePiece==null || movePiece.Side!=PlayerTurn) 
            {
                throw new InvalidOperationException("Square not occupied by current player");
            }
            // A true result means the target is not a legal move and nothing was pushed.
            if (TryPushMove(fromX, fromY, toX, toY)) 
            {
                throw new InvalidOperationException("Illegal move");
            }
            Ply ply = Plies.Top;
            // PlayerTurn now names the opponent, so the stored status describes the side to move
            // next.
            ply.PlyStatus = CalcStatus();
            Same6Moves = IsSame6Moves();
            Is50MoveRuleClaimable = GetIs50MoveRuleClaimable();
            // The On calls only raise events for listeners; no square is changed here.
            OnTokenRemove(fromX, fromY);
            if (ply.IsPawnPromotion) 
            {
                OnTokenPlace(toX, toY, ply.Moving.Side, ply.Promotion.Token);
            }
            else 
            {
                OnTokenPlace(toX, toY, ply.Moving.Side, ply.Moving.Token);
                if (ply.IsCaptureEnPassant) 
                {
                    // The pawn taken en passant stands in the target column on the mover's
                    // starting row.
                    OnTokenRemove(toX, fromY);
                }
                else if (ply.IsQueensideCastle) 
                {
                    // King moving from column 4 to 2: the rook leaves column 0 and reappears at
                    // column 3.
                    OnTokenRemove(0, fromY);
                    OnTokenPlace(toX+1, toY, ply.Moving.Side, Token.Rook);
                }
                else if (ply.IsKingsideCastle) 
                {
                    // King moving from column 4 to 6 on eight columns: the rook leaves column 7
                    // and reappears at column 5.
                    OnTokenRemove(Board.XSize-1, fromY);
                    OnTokenPlace(toX-1, toY, ply.Moving.Side, Token.Rook);
                }
            }
            OnPieceMoved();
            OnStatusUpdate();
        }
        
        private bool TryPushMove(int fromX, int fromY, int toX, int toY)
        {
            Piece piece = Board[fromX, fromY] as Piece;
            // The first legal move matching the target is pushed and false returned; with no match
            // the method returns true.
            foreach (Coordinate move in piece.GetLegalMoves())
            {
                if (move.X==toX && move.Y==toY) 
                {
                    Plies.Push(piece, toX, toY);
                    return false;
                }
            }
            return true;
        }
        
        public void UndoMove()
        {
            // Refused when the status already ends the game, as after checkmate.
            if (!IsUnderway || Plies.Count==0) 
            {
                throw new InvalidOperationException("Nothing to undo");
            }
            Ply ply = Plies.Top;
            Player player = ply.Moving.Side;
            int capY;
            Token tokenMoveFrom;
            if (ply.Captured==null) 
            {
                OnTokenRemove(ply.To.X, ply.To.Y);
            }
            else 
            {
                // En passant: the mover leaves the target and the captured pawn returns beside it
                // on the mover's starting row; an ordinary capture raises no remove, and its token
                // is placed on the target directly.
                if (ply.IsCaptureEnPassant) 
                {
                    capY = ply.From.Y;
                    OnTokenRemove(ply.To.X, ply.To.Y);
                }
                else 
                {
                    capY = ply.To.Y;
                }
                OnTokenPlace(ply.To.X, capY, ply.Captured.Side, ply.Captured.Token);
            }
            // A promoted piece goes back as a pawn.
            if (ply.Promotion!=null) 
            {
                tokenMoveFrom = Token.Pawn;
            }
            else 
            {
                tokenMoveFrom = ply.Moving.Token;
            }
            OnTokenPlace(ply.From.X, ply.From.Y, player, tokenMoveFrom);
            // Castling puts the rook back in its corner and clears the square beside the king's
            // target.
            if (ply.Moving is King) 
            {
                if (ply.IsQueensideCastle) 
                {
                    OnTokenPlace(0, ply.To.Y, player, Token.Rook);
                    OnTokenRemove(ply.To.X+1, ply.To.Y);
                }
                else if (ply.IsKingsideCastle) 
                {
                    OnTokenPlace(Board.XSize-1, ply.To.Y, player, Token.Rook);
                    OnTokenRemove(ply.To.X-1, ply.To.Y);
                }
            }
            // Raised before Pop, while the ply is still Plies.Top.
            OnUndoPreview();
            Plies.Pop();
            Same6Moves = IsSame6Moves();
            Is50MoveRuleClaimable = GetIs50MoveRuleClaimable();
            OnStatusUpdate();
        }
        
        public void DrawGame() 
        {
            if (!IsUnderway) 
            {
                throw new InvalidOperationException("Cannot draw a completed game.");
            }
            // Example: status Check becomes Check | Tie, stored through SetStatus; the Tie bit
            // ends the game.
            SetStatus(Status | GameStatus.Tie);
            OnStatusUpdate();
        }
        
        public void ResignGame()
        {
            if (!IsUnderway) 
            {
                throw new InvalidOperationException("Cannot resign a completed game.");
            }
            // The loser is the player to move; GetStatus then names the opponent as winner.
            SetStatus(Status | GameStatus.Loss | GameStatus.Resign);
            OnStatusUpdate();
        }
        
        /// <summary>
        /// Highlights legal moves of any piece on the square, whichever side owns it; an empty
        /// square only clears highlights.
        /// </summary>
        public void BeginShowMoves(int x, int y)
        {
            OnHilitesClear();
            Piece piece = Board[x, y] as Piece;
            if (piece!=null) 
            {
                foreach (Coordinate move in piece.GetLegalMoves())
                {
                    OnHiliteChange(move.X, move.Y, true);
                }
            }
        }
        
        public void EndShowMoves()
        {
            OnHilitesClear();
        }
    }
}
