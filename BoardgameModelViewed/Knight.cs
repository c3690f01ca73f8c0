    /*
     * Lists knight destinations by applying each of the eight L-shaped offsets to the piece's
     * square. It keeps cells inside the board for which NotPlayer(Side) holds. Knights jump, so no
     * square in between is examined.
     */
    using System.Collections.Generic;

    using Boardgame;

    namespace BoardgameModelViewed
    {
        public class Knight : Piece
        {
            // The (invisible) grid of squares is visualized by deltas...
            static readonly int[][] deltas =
            {
                new [] { -2, -1 },
                new [] { -2, +1 },
                new [] { -1, -2 },
                new [] { -1, +2 },

                new [] { +1, -2 },
                new [] { +1, +2 },
                new [] { +2, -1 },
                new [] { +2, +1 },
            };

            public Knight(Player player) : base(player) { }

            internal override Piece Factory(Player player)
            {
                return new Knight(player);
            }

            public override char Letter
            {
                get { return 'N'; }
            }

            public override Token Token
            {
                get { return Token.Knight; }
            }

            internal override IEnumerable<Cell> GetMoves()
            {
                for (var iDelta = 0; iDelta < deltas.Length; iDelta++)
                {
                    var delta = deltas[iDelta];

                    // The offset is subtracted rather than added; because the table holds each
                    // offset together with its negation, the same eight cells result. From (0,0)
                    // only {-1,-2} and {-2,-1} stay on the board, giving (1,2) and (2,1).
                    var x = At.X - delta[0];
                    var y = At.Y - delta[1];
                    if (x >= 0 && y >= 0 && x < Game.Board.SizeX && y < Game.Board.SizeY)
                        if (Game.Board[x, y].NotPlayer(Side))
                            yield return new Cell(x, y);
                }
            }
        }
    }
