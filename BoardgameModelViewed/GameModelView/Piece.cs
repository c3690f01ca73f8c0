/*
 * Defines chess pieces as occupied board squares that know their side, position and game. Move
 * generation has two layers: each piece type yields candidate squares, and GetLegalMoves keeps
 * only those that leave its own king unthreatened. That check plays each candidate onto the game's
 * ply stack, asks the game about the king, then pops the ply, so the board is briefly changed
 * while enumeration runs. The king adds castling candidates, and the queen reuses bishop and rook
 * moves.
 */
using System.Collections;
using System.Collections.Generic;
using BoardGame;

namespace GameModelView
{
    /// <summary>An instance of a chess game domain piece.</summary>
    public abstract class Piece : Square
    {
        public ChessModelView Game { get; internal set; }
        public Player Side { get; protected set; }
        public Coordinate At { get; internal set; }
        public bool IsCaptured { get; internal set; }
        internal abstract Piece Factory(Player newSide);
        internal abstract IEnumerable GetMoves();
        public abstract char Letter { get; }
        public abstract Token Token { get; }
        /// <summary>
        /// Holds the ply stack index of the ply that first moved this piece, or -1 while it has not
        /// moved. PlyStack.Push sets it, and Pop resets it when that ply is undone.
        /// </summary>
        internal int firstMoved = -1;

        protected Piece(Player side)
        {
            this.Game = null;
            this.Side = side;
            this.At = new Coordinate(-1, -1);
        }

        protected Piece(Piece piece)
        {
            Game = piece.Game;
            Side = piece.Side;
            At = piece.At;
        }

        public Piece MakeOpposite()
        {
            // The copy comes from Factory, so it is the same piece type for the other side. It has
            // no Game, and the constructor sets its position to (-1, -1).
            return Factory(ChessModelView.Opponent(Side));
        }

        public bool NeverMoved { get { return firstMoved < 0; } }

        public override bool IsOpponent(Player player)
        {
            return (Side != player);
        }

        public override bool NotPlayer(Player player)
        {
            return (Side != player);
        }

        public override bool IsPlayer(Player player)
        {
            return (Side == player);
        }

        /// <summary>
        /// Lazily yields nothing unless the game is underway and it is this side's turn. Each
        /// candidate is pushed, the king is tested, and the ply is popped before GetMoves resumes,
        /// so the generator always reads the restored board. A move is kept only if its own king is
        /// not threatened afterwards.
        /// </summary>
        public IEnumerable GetLegalMoves()
        {
            if (Game.IsUnderway && Side == Game.PlayerTurn)
            {
                foreach (Coordinate where in GetMoves())
                {
                    Game.Plies.Push(this, where.X, where.Y);
                    bool kingThreatened = Game.IsKingThreatened(Side);
                    Game.Plies.Pop();
                    if (!kingThreatened) yield return where;
                }
            }
        }

        public override string ToString()
        {
            // Black pieces print their letter in lower case, so a black king shows as k and a
            // white one as K.
            return ((Side == Player.Black) ? char.ToLower(Letter) : Letter).ToString();
        }
    }

    /// <summary>The game domain King piece.</summary>
    public class King : Piece
    {
        public King(Player player) : base(player) { }

        internal override Piece Factory(Player player) { return new King(player); }

        public override char Letter { get { return 'K'; } }
        public override Token Token { get { return Token.King; } }

        internal override IEnumerable GetMoves()
        {
            // Clamps the column range to the board for the rows below and above. A king at x = 0
            // scans columns 0 to 1, and one at x = 7 scans 6 to 7.
            int fromX = At.X - 1; if (fromX < 0) fromX = 0;
            int toX = At.X + 1; if (toX >= Game.Board.XSize) toX = Game.Board.XSize - 1;
            if (At.Y > 0)
                for (int atX = fromX; atX <= toX; atX++)
                    if (Game.Board[atX, At.Y - 1].NotPlayer(Side)) yield return new Coordinate(atX, At.Y - 1);
            if (At.Y < Game.Board.YSize - 1)
                for (int atX = fromX; atX <= toX; atX++)
                    if (Game.Board[atX, At.Y + 1].NotPlayer(Side)) yield return new Coordinate(atX, At.Y + 1);
            // Is it time to castle?
            bool deniedLeft = false, deniedRight = false;
            if (this.NeverMoved
                && Game.Status == GameStatus.Go    // You can't castle from out of check.
            )
            {
                Rook rook = Game.Board[0, this.At.Y] as Rook;
                if (rook != null // Rook must be intact, not previously moved,
                    && rook.Side == this.Side && rook.NeverMoved
                    && Game.Board[1, this.At.Y] == Square.Empty   // have an empty square for the king to pass,
                    && Game.Board[At.X - 1, At.Y] == Square.Empty // a square for the rook to pass,
                    && Game.Board[At.X - 2, At.Y] == Square.Empty // and a square for the king to land without
                )                                             // playing into check.
                {
                    // Moves the king one square toward the rook and tests for threat, so castling
                    // is refused when the king would pass through an attacked square. The landing
                    // square is left to GetLegalMoves.
                    Game.Plies.Push(this, this.At.X - 1, this.At.Y);
                    bool kingwouldbethreatened = Game.IsKingThreatened(this.Side);
                    Game.Plies.Pop();
                    if (!kingwouldbethreatened)
                    {
                        // Marking this side stops the one-step move, already yielded here, from
                        // being yielded again by the sideways checks at the end.
                        deniedLeft = true;
                        yield return new Coordinate(At.X - 1, At.Y);
                        yield return new Coordinate(At.X - 2, At.Y);
                    }
                }
                rook = Game.Board[Game.Board.XSize - 1, this.At.Y] as Rook;
                if (rook != null && rook.Side == this.Side && rook.NeverMoved
                    && Game.Board[At.X + 1, At.Y] == Square.Empty // have an empty square for the king to pass,
                    && Game.Board[At.X + 2, At.Y] == Square.Empty // - and a square for the king to land without
                )                                             // playing into check.
                {
                    Game.Plies.Push(this, this.At.X + 1, this.At.Y);
                    bool kingwouldbethreatened = Game.IsKingThreatened(this.Side);
                    Game.Plies.Pop();
                    if (!kingwouldbethreatened)
                    {
                        deniedRight = true;
                        yield return new Coordinate(At.X + 1, At.Y);
                        yield return new Coordinate(At.X + 2, At.Y);
                    }
                }
            }
            // Single steps along the row come last. They are skipped on a side where castling
            // already produced the same square.
            if (!deniedLeft && At.X > 0 && Game.Board[At.X - 1, At.Y].NotPlayer(Side))
                yield return new Coordinate(At.X - 1, At.Y);
            if (!deniedRight && At.X < Game.Board.XSize - 1 && Game.Board[At.X + 1, At.Y].NotPlayer(Side))
                yield return new Coordinate(At.X + 1, At.Y);
        }
    }

    /// <summary>The game domain Queen piece.</summary>
    public class Queen : Piece
    {
        public Queen(Player player) : base(player) { }

        internal override Piece Factory(Player player) { return new Queen(player); }

        public override char Letter { get { return 'Q'; } }
        public override Token Token { get { return Token.Queen; } }

        /// <summary>Enumerate valid squares to which a Queen piece could move.</summary>
        internal override IEnumerable GetMoves()
        {
            // The queen's moves are the union of those of a bishop and a rook built from this
            // queen, diagonals first, then straight lines.
            var bishop = new Bishop(this);
            foreach (Coordinate where in bishop.GetMoves())
                yield return where;
            var rook = new Rook(this);
            foreach (Coordinate where in rook.GetMoves())
                yield return where;
        }
    }
}
