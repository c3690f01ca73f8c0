    /*
     * Lists bishop destinations by walking each of the four diagonal directions from the piece's
     * square until the walk leaves the board or reaches an occupied square. Each step reads
     * Game.Board and yields the cell when NotPlayer(Side) holds. It then ends that direction if
     * the square is occupied, so an occupied square that passes the check is the last cell of its
     * direction.
     */
    using System.Collections.Generic;

    using Boardgame;

    namespace BoardgameModelViewed
    {
        public class Bishop : Piece
        {
            // The (invisible) grid of squares is visualized by deltas...
            static readonly int[][] deltas =
            {
                new[] { -1, -1 },
                new[] { -1, +1 },
                new[] { +1, -1 },
                new[] { +1, +1 },
            };

            public Bishop(Player player) : base(player) { }
            /// <summary>
            /// Queen builds a Bishop from itself through this constructor and enumerates its moves
            /// to get the queen's diagonal cells.
            /// </summary>
            internal Bishop(Queen queen) : base(queen) { }

            internal override Piece Factory(Player player)
            {
                return new Bishop(player);
            }

            public override char Letter
            {
                get { return 'B'; }
            }

            public override Token Token
            {
                get { return Token.Bishop; }
            }

            internal override IEnumerable<Cell> GetMoves()
            {
                // In order to use Delta values efficiently, we introduce loops
                for (var iDelta = 0; iDelta < deltas.Length; iDelta++)
                {
                    var delta = deltas[iDelta];

                    // The walk restarts from the piece's own square for each direction; e.g. from
                    // (2,2) with {-1,-1} it visits (1,1), then (0,0), then (-1,-1) fails the
                    // bounds check.
                    int x = At.X;
                    int y = At.Y;

                    while (true)
                    {
                        x = x + delta[0];
                        y = y + delta[1];

                        // boundary checks...
                        if (x < 0 || y < 0 || x >= Game.Board.SizeX || y >= Game.Board.SizeY)
                            break;

                        Square square = Game.Board[x, y];
                        if (square.NotPlayer(Side))
                            yield return new Cell(x, y);

                        // This test comes after the yield so that a passing occupied square is
                        // included but nothing beyond it.
                        if (square.IsOccupied)
                            break;
                    };
                }
            }
        }
    }
