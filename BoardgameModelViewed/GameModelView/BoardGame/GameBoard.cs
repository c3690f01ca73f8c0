/*
 * Defines the two sides, whose values 0 and 1 serve as array indices and turn parity, and a board
 * coordinate.
 */
using System.Text;
using GameModelView;

namespace BoardGame
{
    public enum Player
    {
        White, Black
    }
    

    public struct Coordinate
    {
        public int X { get { return x; } }
        public int Y { get { return y; } }
        
        private int x, y;
        
        public Coordinate(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Algebraic style: (4, 0) prints as "e1".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((char)('a'+x));
            sb.Append(y+1);
            return sb.ToString();
        }
    }
}
