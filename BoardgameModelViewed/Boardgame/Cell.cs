using System;

namespace Boardgame
{
    /// <summary>
    /// A Cell specifies a position on a rectangular game grid.
    /// </summary>
    /// <remarks>
    /// Immutable.
    /// Zero-indexed.
    /// Should only be used to describe valid board positions,
    /// though this type does not enforce such.
    /// </remarks>
    public struct Cell
    {
        /// <summary>Construct a cell at a specified board point.</summary>
        public Cell(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>Column position.</summary>
        public int X
        {
            get
            {
                return x;
            }
        }

        /// <summary>Row position.</summary>
        public int Y
        {
            get
            {
                return y;
            }
        }

        /// <summary>String of letter and 1-counting indexe.</summary>
        public override string ToString()
        {
            // Columns past z use two or more letters: 26 is aa, 27 is ab, and 702 is aaa.
            if (x < 26)
                return ("" + (char)('a' + x)) + (y + 1);
            else
            {
                int start = 2;
                int n = x - 26;
                // Each pass skips all names of the current width, so start ends as the letter
                // count for n.
                for (int b = 676; n >= b; n -= b, b *= 26)
                    ++start;
                string text = "";
                // Writes exactly start letters, keeping leading a's, which stand for zero here.
                do
                {
                    text = ("" + (char)('a' + n % 26)) + text;
                    n /= 26;
                } while (--start > 0);
                return text + (y + 1);
            }
        }

        private int x;
        private int y;
    }
}
