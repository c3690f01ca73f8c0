/*
 * An immutable board position made of a zero-based column and row.
 */
namespace ChessModelViewSpace {
    public struct Coordinate {
        private int x;
        private int y;
        public Coordinate(int newX, int newY){
            x = newX;
            y = newY;
        }
        public int X {
            get {
                return x;
            }
        }
        public int Y {
            get {
                return y;
            }
        }
        public override string ToString() {
            // The column becomes a letter counted from 'a' and the row is shown one-based, so (4,
            // 3) prints as "e4".
            string result = char.ConvertFromUtf32('a' + x);
            result += y + 1;
            return result;
        }
    }
}
