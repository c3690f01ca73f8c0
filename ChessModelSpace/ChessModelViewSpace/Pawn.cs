/*
 * Generates pawn moves from the side's direction, home rank and en passant rank. These are one or
 * two steps forward onto empty squares, then diagonal captures on each side that exists. The
 * diagonals use captures, which also reads the last ply in Game.Plies to allow en passant.
 */
using System.Collections;

namespace ChessModelViewSpace {
    public class Pawn: Piece {  
        public Pawn(Player newSide): base(newSide) {}
        internal override Piece Factory(Player newSide) {
            return new Pawn(newSide);
        }

        public override char Letter {
            get { return 'P'; }
        }
        public static readonly int StaticIndex = 6;
        public override int Index {
            get { return StaticIndex; }
        }
        
        /// <summary>
        /// Yields a diagonal capture on an opponent square. On the en passant rank it also yields
        /// an empty diagonal square when the side-adjacent opponent pawn has just made a double
        /// step past it.
        /// </summary>
        private IEnumerable captures(int x, int yDelta, int passantRank) {
            Square neighbor = Game.Board[x, Y + yDelta];
            if (neighbor.IsOpponent(Player)) 
                yield return new Coordinate(x, Y + yDelta);
            if (Y != passantRank) yield break;
            Square bonusNeighbor = Game.Board[x, Y];
            // En passant only targets an empty diagonal square.
            if (neighbor.IsOccupied) yield break;
            if (!bonusNeighbor.IsOpponent(Player) || !(bonusNeighbor is Pawn)) yield break;
            if (Game.Plies.Count <= 0) yield break;
            Coordinate lastFrom = Game.Plies.Top.From;
            // The last ply must have started two ranks ahead in the neighbor's column and must
            // have moved that same pawn.
            if (lastFrom.Y != Y + yDelta + yDelta || Game.Plies.Top.From.X != x || Game.Plies.Top.Moving != bonusNeighbor) yield break;
            yield return new Coordinate(x, Y + yDelta);
        }

        internal override IEnumerable moves {
            get {
                int YDelta;
                int homeRank;
                int passantRank;
                if (Player == Player.White) {
                    YDelta = 1;
                    homeRank = 1;
                    // On an 8-rank board this is rank index 4, the fifth rank, where an enemy
                    // double step lands beside a white pawn.
                    passantRank = Game.Board.YSize - 4;
                }
                else {
                    YDelta = -1;
                    homeRank = Game.Board.YSize - 2;
                    passantRank = 3;
                }
                int nextY = Y + YDelta;
                // The double step is tried only when the single step is clear, because the pawn
                // passes through that square.
                if (Game.Board[X, nextY] == Square.Empty) {
                    yield return new Coordinate(X, nextY);
                    if (Y == homeRank) {
                        nextY = nextY + YDelta;
                        if (Game.Board[X, nextY] == Square.Empty) yield return new Coordinate(X, nextY);
                    }
                }
                if (X > 0) {
                    foreach (Coordinate next in captures(X - 1, YDelta, passantRank)) yield return next;
                }
                if (X < Game.Board.XSize - 1) {
                    foreach (Coordinate next in captures(X + 1, YDelta, passantRank)) yield return next;                        
                }
            }
        }
    }
}
