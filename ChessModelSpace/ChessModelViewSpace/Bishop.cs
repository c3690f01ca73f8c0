/*
 * Generates bishop moves by walking outward along each of the four diagonals from the piece's
 * square until the board edge or the first occupied square. Each square that passes NotPlayer for
 * the piece's player is yielded lazily as a coordinate.
 */
using System;
using System.Collections;

namespace ChessModelViewSpace {
    public class Bishop: Piece {
        public Bishop(Player newSide): base(newSide) {}
        internal Bishop(Queen queen): base(queen) {}
        internal override Piece Factory(Player newSide) {
            return new Bishop(newSide);
        }
        public override char Letter {
            get { return 'B'; }
        }
        public override int Index {
            get { return 4; }
        }        
        private static readonly int[][] deltas = {
            new int[] {-1, -1},
            new int[] {-1,  1},
            new int[] { 1, -1},
            new int[] { 1,  1}   
        };
        internal override IEnumerable moves {
            get {
                foreach (int[] delta in deltas) {
                    int nextX = X;
                    int nextY = Y;
                    while (true) {
                        nextX += delta[0];
                        nextY += delta[1];
                        if (nextX < 0 || nextY < 0 || nextX >= Game.Board.XSize || nextY >= Game.Board.YSize) 
                            break;
                        Square thisSquare = Game.Board[nextX, nextY];
                        if (thisSquare.NotPlayer(Player)) 
                            yield return new Coordinate(nextX, nextY);
                        // This check comes after the yield, so an occupied square that passed
                        // NotPlayer is still returned before the ray stops.
                        if (thisSquare.IsOccupied) 
                            break;
                    }
                }
            }
        }
    }
}
