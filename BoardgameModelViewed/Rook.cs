    /*
     * Lists rook destinations by scanning from the piece's square to the left, to the right, then
     * toward decreasing and increasing Y. Each scan yields a cell when NotPlayer(Side) holds. A
     * scan stops at the board edge or at the first occupied square, which is yielded only if it
     * passes that check.
     */
    using System.Collections.Generic;

    using Boardgame;

    namespace BoardgameModelViewed
    {
        public class Rook : Piece
        {
            public Rook(Player player) : base(player) { }
            /// <summary>
            /// Queen constructs a Rook from itself through this constructor to reuse these
            /// straight-line scans.
            /// </summary>
            internal Rook(Queen queen) : base(queen) { }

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

            internal override IEnumerable<Cell> GetMoves()
            {
                // a rook can move vertically and horizontally
                // up till a piece or the maximum of the board...
                // we use loops instead of delta arrays...

                for (var x = At.X - 1; x >= 0; x--)
                {
                    // From a piece at X = 0 this loop starts at -1 and does not run; on an empty
                    // 8-wide row with the rook at X = 3 it yields X = 2, 1, 0.
                    var square = Game.Board[x, At.Y];
                    if (square.NotPlayer(Side))
                        yield return new Cell(x, At.Y);
                    // The break comes after the yield so that a passing occupied square is
                    // included but nothing beyond it.
                    if (square.IsOccupied)
                        break;
                }

                for (var x = At.X + 1; x < Game.Board.SizeX; x++)
                {
                    var square = Game.Board[x, At.Y];
                    if (square.NotPlayer(Side))
                        yield return new Cell(x, At.Y);
                    if (square.IsOccupied)
                        break;
                }

                for (var y = At.Y - 1; y >= 0; y--)
                {
                    var square = Game.Board[At.X, y];
                    if (square.NotPlayer(Side))
                        yield return new Cell(At.X, y);
                    if (square.IsOccupied)
                        break;
                }

                // The Y scans mirror the X scans; with the rook at Y = 7 on an 8-tall board this
                // loop starts at 8 and stops at once.
                for (var y = At.Y + 1; y < Game.Board.SizeY; y++)
                {
                    var square = Game.Board[At.X, y];
                    if (square.NotPlayer(Side))
                        yield return new Cell(At.X, y);
                    if (square.IsOccupied)
                        break;
                }
            }
        }
    }
