/*
 * Stores a fixed x-by-y grid of Square values whose sizes come from the array bounds; construction
 * allocates the grid and clears every cell to Square.Empty, and ToString prints rows from the
 * highest y down.
 */
using System.Text;

namespace Boardgame
{
	/// <summary>
	/// Board of single-occupancy squares.
	/// </summary>
	public class Board
	{
		internal Square[,] squares;

		public int SizeX
		{
			get { return squares.GetUpperBound(0) + 1; }
		}

		public int SizeY
		{
			get { return squares.GetUpperBound(1) + 1; }
		}

		public Square this[int cx, int cy]
		{
			get { return squares[cx, cy]; }
		}

		internal Board(int sizeX, int sizeY)
		{
			squares = new Square[sizeX, sizeY];
			Clear();
		}

		internal void Clear()
		{
			for (int x = 0; x < SizeX; ++x)
			{
				for (int y = 0; y < SizeY; ++y)
				{
					squares[x, y] = Square.Empty;
				}
			}
		}

		/// <summary>
		/// Returns a string representing the rows of tokens, top row first.
		/// </summary>
		public override string ToString()
		{
			var board = new StringBuilder(SizeX * 2 * SizeY);
			// Each break comes after an append, so there is no trailing space or newline: a 2x2
			// board gives the y=1 row, a newline, then the y=0 row.
			for (int y = SizeY - 1; ; --y)
			{
				for (int x = 0; ; ++x)
				{
					board.Append(squares[x, y].ToString());
					if (x >= SizeX - 1) break;
					board.Append(' ');
				}
				if (y <= 0) break;
				board.Append('\n');
			}
			return board.ToString();
		}
	}
}
