/*
 * Applies and undoes moves on the shared board. Push moves a piece, handling captures, en passant,
 * the rook's part of castling, first-move tracking and pawn promotion, and records a Ply; Pop
 * reads the top Ply and reverses each of those steps. The calls must pair last-in, first-out,
 * because Pop relies on the board being exactly as the matching Push left it. Legality is not
 * checked here; Piece.GetLegalMoves pushes and pops to probe positions.
 */
using System;
using System.Collections.Generic;
using BoardGame;

namespace GameModelView
{
    /// <summary>A stack of Ply moves that have taken place in the chess game.</summary>
    public class PlyStack
    {
        private readonly ChessModelView game;


        internal PlyStack(ChessModelView chessGame)
        {
            this.game = chessGame;
            Clear();
        }

        internal List<Ply> items;

        public Ply this[int index]
        {
            get { return items[index]; }
        }
        public Ply Top
        {
            get { return items[items.Count - 1]; }
        }
        public int Count
        {
            get { return items.Count; }
        }

        internal void Clear()
        {
            if (items == null) items = new List<Ply>(); else items.Clear();
        }

        internal void Push(Piece piece, int toX, int toY)
        {
            // The destination is read before anything moves, so a piece already there becomes the
            // captured one.
            var newCaptured = game.Board.squares[toX, toY] as Piece;

            // A pawn changing column onto an empty square is treated as capturing en passant. The
            // victim is taken from the destination column on the pawn's starting row and removed
            // from the board.
            if (piece is Pawn && piece.At.X != toX && newCaptured == null)
            {   // Looks like en passant.
                    newCaptured = (Piece)game.Board.squares[toX, piece.At.Y];
                    game.Board.squares[toX, piece.At.Y] = Square.Empty;
            }
            var ply = new Ply(piece, piece.At.X, piece.At.Y, toX, toY, newCaptured);
            // The ply is added before the castling tests because IsQueensideCastle and
            // IsKingsideCastle read its From and To.
            items.Add(ply);

            if (piece is King)
            {
                if (ply.IsQueensideCastle)
                {
                    var rook = (Rook)game.Board.squares[0, ply.From.Y];
                    // On the queenside the rook goes from column 0 to just right of the king, so
                    // king 4 to 2 puts the rook on 3. On the kingside, king 4 to 6 puts it on 5.
                    game.Board.squares[ply.To.X + 1, ply.To.Y] = rook;
                    game.Board.squares[0, ply.To.Y] = Square.Empty;
                    rook.At = new Coordinate(ply.To.X + 1, ply.To.Y);
                }
                else if (ply.IsKingsideCastle)
                {
                    var rook = (Rook)game.Board.squares[game.Board.XSize - 1, ply.To.Y];
                    game.Board.squares[game.Board.XSize - 1, ply.From.Y] = Square.Empty;
                    game.Board.squares[ply.To.X - 1, ply.To.Y] = rook;
                    rook.At = new Coordinate(ply.To.X - 1, ply.To.Y);
                }
            }
            if (piece.NeverMoved) piece.firstMoved = items.Count - 1;
            if (newCaptured != null) newCaptured.IsCaptured = true;

            game.Board.squares[piece.At.X, piece.At.Y] = Square.Empty;
            piece.At = new Coordinate(toX, toY);
            if (piece is Pawn && piece.At.Y == (piece.Side == Player.White ? game.Board.YSize - 1 : 0))
            {
                // The promoted piece is created from the game's per-side promotion type, with the
                // side as its constructor argument, and takes the pawn's place in the piece lists.
                // The pawn stays in Moving so that Pop can put it back.
                Type newType = game.Promotions[(int)piece.Side];
                var parameters = new object[1] { piece.Side };
                Piece newPiece = (Piece)Activator.CreateInstance(newType, parameters);
                newPiece.Game = game;
                newPiece.At = new Coordinate(toX, toY);
                game.Pieces.Replace(piece, newPiece);
                ply.Promotion = newPiece;
                ply.Moving = piece;
                piece = newPiece;
            }
            game.Board.squares[toX, toY] = piece;
        }

        internal void Pop()
        {
            Ply ply = items[items.Count - 1];
            // After a promotion the destination holds the new piece, which is swapped back for the
            // pawn kept in Moving.
            var piece = game.Board.squares[ply.To.X, ply.To.Y] as Piece;
            if (ply.Promotion != null)
            {
                Piece unpromoted = ply.Moving;
                game.Pieces.Replace(piece, unpromoted);
                piece = unpromoted;
            }
            if (piece is King)
            {
                if (ply.IsQueensideCastle)
                {
                    var rook = (Rook)game.Board.squares[ply.To.X + 1, ply.To.Y];
                    game.Board.squares[ply.To.X + 1, ply.To.Y] = Square.Empty;
                    game.Board.squares[0, ply.To.Y] = rook;
                    rook.At = new Coordinate(0, ply.To.Y);
                }
                else if (ply.IsKingsideCastle)
                {
                    var rook = (Rook)game.Board.squares[ply.To.X - 1, ply.To.Y];
                    game.Board.squares[ply.To.X - 1, ply.To.Y] = Square.Empty;
                    game.Board.squares[game.Board.XSize - 1, ply.To.Y] = rook;
                    rook.At = new Coordinate(game.Board.XSize - 1, ply.To.Y);
                }
            }
            game.Board.squares[ply.From.X, ply.From.Y] = piece;
            piece.At = new Coordinate(ply.From.X, ply.From.Y);
            game.Board.squares[ply.To.X, ply.To.Y] = Square.Empty;
            if (ply.Captured != null)
            {
                if (ply.IsCaptureEnPassant)
                {   // Restore captured pawn to pristine status.
                    // piece.At was just reset to From, so the en passant victim returns to the
                    // starting row in the destination column.
                    ply.Captured.At = new Coordinate(ply.To.X, piece.At.Y);
                    game.Board.squares[ply.To.X, piece.At.Y] = ply.Captured;
                }
                else
                {   // Not en passant... captured piece is back on the target square.
                    ply.Captured.At = new Coordinate(ply.To.X, ply.To.Y);
                    game.Board.squares[ply.To.X, ply.To.Y] = ply.Captured;
                }
                ply.Captured.IsCaptured = false;
            }
            items.RemoveAt(items.Count - 1);
            // After removal, Count equals the undone ply's index, so a piece whose first move this
            // was is marked unmoved again.
            if (piece.firstMoved == items.Count) piece.firstMoved = -1;
        }

        public override string ToString()
        {
            string str = "";
            foreach (Ply ply in items)
            {
                if (str.Length > 0) str += "; ";
                str += ply.ToString();
            }
            // The draw marker is added only when at least one ply exists and the game status has
            // the Tie bit set.
            if (items.Count > 0 && (game.Status & GameStatus.Tie) != 0) str += " 1/2-1/2";
            return str;
        }
    }
}
