/*
 * Stores an 8 by 8 grid of squares, each starting as the shared Square.Empty instance, and offers
 * its size, read-only indexing and a text rendering. The size is worked out from the array, so for
 * the 8 by 8 grid the upper bound 7 plus one gives 8.
 */
using System.Text;

namespace BoardGame
{
    /// <summary>Holds the state of the game, and evaluates the Squares of the Board.</summary>
    public class Board
    {
        internal Square[,] squares;

        public int XSize { get { return squares.GetUpperBound(0) + 1; } }
        public int YSize { get { return squares.GetUpperBound(1) + 1; } }

        public Square this[int x, int y] { get { return squares[x, y]; } }

        internal Board()
        {
            squares = new Square[8, 8];
            Clear();
        }

        internal void Clear()
        {
            for (int iy = 0; iy < YSize; iy++)
                for (int ix = 0; ix < XSize; ix++)
                    squares[ix, iy] = Square.Empty;
        }

        public override string ToString()
        {
            // Rows print from y = 7 down to 0, with squares separated by spaces and rows by
            // newlines. For 8 by 8 that is 8 × 15 + 7 = 127 characters, inside the 128 reserved.
            var sb = new StringBuilder(XSize * 2 * YSize);

            for (int iy = YSize - 1; iy >= 0; iy--)
            {
                for (int ix = 0; ix < XSize; ix++)
                {
                    sb.Append(squares[ix, iy].ToString());
                    if (ix < XSize - 1) sb.Append(' ');
                }
                if (iy > 0) sb.Append('\n');
            }
            return sb.ToString();
        }
    }
}
