using System;

namespace ChessPresenterSpace
{
	/// <summary>
	///   Describes a single spot on the chessboard, can be compared to another Coordinate
	/// </summary>
	public struct Coordinate
	{
		/// <summary>
		/// Both fields are zero-based and set only by the constructor.
		/// </summary>
		private int x, y;
		/// <summary>
		///   Constructor for Coordinate
		/// </summary>
		public Coordinate(int newX, int newY)
		{
			this.x = newX;
			this.y = newY;
		}
		/// <summary>
		///   Read-only property for X
		/// </summary>
		public int X
		{
			get
			{
				return this.x;
			}
		}
		/// <summary>
		///   Read-only property for Y
		/// </summary>
		public int Y
		{
			get
			{
				return this.y;
			}
		}
		/// <summary>
		///   String for chess letter and number
		/// </summary>
		public override string ToString()
		{
			// x counts files from 'a' and y counts ranks from one, so (0, 0) prints "a1" and (4,
			// 3) prints "e4".
			string s = char.ConvertFromUtf32('a' + x);
			s = s + (y + 1).ToString();
			return s;
		}
	}
}
