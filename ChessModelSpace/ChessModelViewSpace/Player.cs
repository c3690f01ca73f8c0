/*
 * Represents the two sides as a value wrapping an index, 0 for White and 1 for Black. Equality,
 * hashing and ToString all use that index. Opponent flips the index with 1 - index.
 */
using System;

namespace ChessModelViewSpace {
    public struct Player {
        private int index;
        public static Player GetPlayer(int index) {
            return Players[index];
        }
        private Player(int newIndex) {
            index = newIndex;
        }
        public Player Opponent {
            get { return Players[1 - index]; }
        }
        public int Index {
            get { return index; }
        }
        public static bool operator ==(Player lhs, Player rhs) {
            return lhs.index == rhs.index;
        }
        public static bool operator !=(Player lhs, Player rhs) {
            return lhs.index != rhs.index;
        }
        public override Boolean Equals(object o) {
            return ((Player) o).index == index;
        }
        public override Int32 GetHashCode() {
            return index;
        }
        public override String ToString() {
            return index == 0? "White": "Black";
        }        
        public static readonly Player White = new Player(0);
        public static readonly Player Black = new Player(1);
        /// <summary>
        /// Static initializers run in textual order, so White and Black are already set when this
        /// array is built.
        /// </summary>
        private static readonly Player[] Players = {White, Black};
    }
}
