/*
 * Defines four chess-style pieces on top of the shared Piece base. Each one supplies a display
 * letter, a Token, a Factory that builds a fresh piece of the same kind for a given player, and a
 * lazy GetMoves. GetMoves reads Game.Board around the piece's At position and yields target
 * Coordinates. The Rook and the Bishop slide along lines until they reach an occupied square. The
 * Knight jumps by fixed offsets. The Pawn also reads Game.Plies to decide whether en passant is
 * allowed.
 */
namespace GameModelView
{
    using System.Collections;
    using System.Collections.Generic;

    using BoardGame;

    /// <summary>
    /// Moves any distance along its row or column.
    /// </summary>
    public class Rook : Piece
    {
        public Rook(Player player)
            : base(player)
        {
        }

        internal Rook(Queen queen)
            : base(queen)
        {
        }

        internal override Piece Factory(Player player)
        {
            return new Rook(player);
        }

        public override char Letter
        {
            get { return 'R'; }
        }

        public override Token Token
        {
            get { return Token.Rook; }
        }

        /// <summary>
        /// Four scans, each running outward from At, one for each direction along the two axes.
        /// </summary>
        internal override IEnumerable GetMoves()
        {
            for (int i = this.At.X - 1; i >= 0; i--)
            {
                Square sq = Game.Board[i, this.At.Y];
                // A square that passes NotPlayer is yielded before the occupancy check, so an
                // occupied square that passes is included as the last target. The scan then stops
                // there.
                if (sq.NotPlayer(this.Side))
                {
                    yield return new Coordinate(i, this.At.Y);
                }

                if (sq.IsOccupied)
                {
                    break;
                }
            }

            // The same scan toward higher X, bounded by XSize; the two scans below repeat it on
            // the Y axis.
            for (int i = this.At.X + 1; i < this.Game.Board.XSize; i++)
            {
                Square sq = Game.Board[i, this.At.Y];
                if (sq.NotPlayer(this.Side))
                {
                    yield return new Coordinate(i, this.At.Y);
                }

                if (sq.IsOccupied)
                {
                    break;
                }
            }

            for (int j = this.At.Y - 1; j >= 0; j--)
            {
                Square sq = this.Game.Board[this.At.X, j];
                if (sq.NotPlayer(this.Side))
                {
                    yield return new Coordinate(this.At.X, j);
                }

                if (sq.IsOccupied)
                {
                    break;
                }
            }

            for (int j = this.At.Y + 1; j < this.Game.Board.YSize; j++)
            {
                Square sq = Game.Board[this.At.X, j];
                if (sq.NotPlayer(this.Side))
                {
                    yield return new Coordinate(this.At.X, j);
                }

                if (sq.IsOccupied)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Moves any distance diagonally, using the same yield-then-stop rule as Rook.
    /// </summary>
    public class Bishop : Piece
    {
        #region Static Fields

        /// <summary>
        /// One sign pair per diagonal direction; each pair is added to the position once per step.
        /// </summary>
        private static readonly int[][] deltas = new[] { new[] { -1, -1 }, new[] { -1, 1 }, new[] { 1, -1 }, new[] { 1, 1 } };

        #endregion

        #region Constructors and Destructors

        public Bishop(Player player)
            : base(player)
        {
        }

        internal Bishop(Queen queen)
            : base(queen)
        {
        }

        #endregion

        #region Public Properties

        public override char Letter
        {
            get { return 'B'; }
        }

        public override Token Token
        {
            get { return Token.Bishop; }
        }

        #endregion

        #region Methods

        internal override Piece Factory(Player player)
        {
            return new Bishop(player);
        }

        /// <summary>
        /// For each delta, steps outward from At until the scan leaves the board or hits an
        /// occupied square; for example, from (2,3) the delta (1,1) visits (3,4), (4,5), and so on.
        /// </summary>
        internal override IEnumerable GetMoves()
        {
            foreach (var delta in deltas)
            {
                int x = this.At.X;
                int y = this.At.Y;
                while (true)
                {
                    x = x + delta[0];
                    y = y + delta[1];
                    // Bounds are checked before indexing, so the board is never read outside
                    // 0..XSize-1 by 0..YSize-1.
                    if (x < 0 || y < 0 || x >= this.Game.Board.XSize || y >= this.Game.Board.YSize)
                    {
                        break;
                    }

                    var sq = Game.Board[x, y];
                    if (sq.NotPlayer(this.Side))
                    {
                        yield return new Coordinate(x, y);
                    }

                    if (sq.IsOccupied)
                    {
                        break;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Jumps by fixed offsets, ignoring any pieces in between.
    /// </summary>
    public class Knight : Piece
    {
        #region Static Fields

        /// <summary>
        /// Eight offset pairs that are closed under negation, so subtracting them below reaches the
        /// same eight squares as adding would.
        /// </summary>
        private static readonly int[][] deltas = new[]
            {
                new[] { -2, -1 }, new[] { -2, 1 }, new[] { -1, -2 }, new[] { -1, 2 }, new[] { 1, -2 }, new[] { 1, 2 },
                new[] { 2, -1 }, new[] { 2, 1 }, 
            };

        #endregion

        #region Constructors and Destructors

        public Knight(Player player)
            : base(player)
        {
        }

        #endregion

        #region Public Properties

        public override char Letter
        {
            get { return 'N'; }
        }

        public override Token Token
        {
            get { return Token.Knight; }
        }

        #endregion

        #region Methods

        internal override Piece Factory(Player player)
        {
            return new Knight(player);
        }

        /// <summary>
        /// Each offset is tried once, and a target is kept only if it lies on the board and passes
        /// NotPlayer. From (0,0) on an 8x8 board only (2,1) and (1,2) survive.
        /// </summary>
        internal override IEnumerable GetMoves()
        {
            foreach (var delta in deltas)
            {
                int i = this.At.X - delta[0];
                int j = this.At.Y - delta[1];
                // The && chain short-circuits, so the board is indexed only after all four bounds
                // checks pass.
                if (i >= 0 && j >= 0 && i < this.Game.Board.XSize && j < this.Game.Board.YSize
                    && this.Game.Board[i, j].NotPlayer(this.Side))
                {
                    yield return new Coordinate(i, j);
                }
            }
        }
        
        #endregion
    }

    /// <summary>
    /// Moves one square forward, or two from its starting rank, and captures diagonally, including
    /// en passant.
    /// </summary>
    public class Pawn : Piece
    {
        #region Constructors and Destructors

        public Pawn(Player player)
            : base(player)
        {
        }

        #endregion

        #region Public Properties

        public override char Letter
        {
            get { return 'P'; }
        }

        public override Token Token
        {
            get { return Token.Pawn; }
        }

        #endregion

        #region Methods

        internal override Piece Factory(Player player)
        {
            return new Pawn(player);
        }

        /// <summary>
        /// Yields at most one diagonal target at column x. It yields a normal capture when that
        /// square holds an opponent, and otherwise checks for en passant when the pawn stands on
        /// passantRank.
        /// </summary>
        private IEnumerable GetCaptures(int x, int yDelta, int passantRank)
        {
            var sq = this.Game.Board[x, this.At.Y + yDelta];
            if (sq.IsOpponent(this.Side))
            {
                yield return new Coordinate(x, this.At.Y + yDelta);
            }
            else if (this.At.Y == passantRank)
            {
                var passantSq = this.Game.Board[x, this.At.Y];
                // En passant needs three things: the diagonal square is empty, the square beside
                // the pawn holds an opponent pawn, and at least one ply exists so that Plies.Top
                // can be read.
                if (sq.IsOccupied == false && passantSq.IsOpponent(this.Side) && passantSq is Pawn
                    && this.Game.Plies.Count > 0)
                {
                    var prevPly = this.Game.Plies.Top;
                    // The last ply must have moved that same pawn from two rows beyond the target.
                    // Take a white pawn at (3,4) with yDelta 1 and a black pawn at (4,4) that came
                    // from (4,6): 4+1+1 = 6 matches, so (4,5) is yielded.
                    if (prevPly.From.Y == this.At.Y + yDelta + yDelta && prevPly.From.X == x && prevPly.Moving == passantSq)
                    {
                        yield return new Coordinate(x, this.At.Y + yDelta);
                    }
                }
            }
        }

        /// <summary>
        /// First sets up per-side parameters, then yields forward steps, then captures toward lower
        /// X and higher X.
        /// </summary>
        internal override IEnumerable GetMoves()
        {
            int initYStep;
            int toPromotionRank;
            int passantRank;
            // White advances toward higher Y and black toward lower Y. The two-step rank and the
            // en passant rank mirror each other: 1 against YSize-2, and YSize-4 against 3.
            if (this.Side == Player.White)
            {
                initYStep = 1;
                toPromotionRank = 1;
                passantRank = this.Game.Board.YSize - 4;
            }
            else
            {
                initYStep = -1;
                toPromotionRank = this.Game.Board.YSize - 2;
                passantRank = 3;
            }

            int yDelta = this.At.Y + initYStep;
            // A forward step needs an exactly empty square, so captures never happen straight
            // ahead.
            if (this.Game.Board[this.At.X, yDelta] == Square.Empty)
            {
                yield return new Coordinate(this.At.X, yDelta);
                // The two-step advance is considered only when the first step is free and the pawn
                // stands on the rank held in toPromotionRank. The second square must also be
                // empty.
                if (this.At.Y == toPromotionRank)
                {
                    yDelta = yDelta + initYStep;
                    if (this.Game.Board[this.At.X, yDelta] == Square.Empty)
                    {
                        yield return new Coordinate(this.At.X, yDelta);
                    }
                }
            }

            // Edge columns skip the capture that would fall off the board.
            if (this.At.X > 0)
            {
                foreach (var cap in this.GetCaptures(this.At.X - 1, initYStep, passantRank))
                {
                    yield return cap;
                }
            }

            if (this.At.X < this.Game.Board.XSize - 1)
            {
                foreach (var cap in this.GetCaptures(this.At.X + 1, initYStep, passantRank))
                {
                    yield return cap;
                }
            }
        }

        #endregion
    }
}
