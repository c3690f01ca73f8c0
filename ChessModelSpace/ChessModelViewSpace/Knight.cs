/*
 * Produces knight moves by trying eight fixed L-shaped offsets from the piece's square. An offset
 * is kept only if it lands inside the board on a square that passes NotPlayer for the piece's
 * player, and each kept target is yielded lazily.
 */
using System.Collections;

namespace ChessModelViewSpace {
    public class Knight: Piece {
        public Knight(Player newSide): base(newSide) {}
        internal override Piece Factory(Player newSide) {
            return new Knight(newSide);
        }
        public override char Letter {
            get { return 'N'; }
        }
        public override int Index {
            get { return 5; }
        }
        private static readonly int[][] deltas = {
            new int[] {-2, -1},
            new int[] {-2,  1},
            new int[] {-1, -2},
            new int[] {-1,  2},
            new int[] { 1, -2},
            new int[] { 1,  2},
            new int[] { 2, -1},
            new int[] { 2,  1}   
        };
        internal override IEnumerable moves {
            get {
                foreach (int[] delta in deltas) {
                    // The offsets are subtracted rather than added, but the table holds the
                    // negation of every entry, so the same eight targets result.
                    int nextX = X - delta[0];
                    int nextY = Y - delta[1];
                    if (nextX >= 0 && nextY >= 0 && nextX < Game.Board.XSize && nextY < Game.Board.YSize)
                        if (Game.Board[nextX, nextY].NotPlayer(Player)) yield return new Coordinate(nextX, nextY);
                }
            }
        }
    }
}
