using System.Collections.Generic;
using Boardgame;

namespace BoardgameModelViewed
{
	public class Pawn: Piece
	{
		public Pawn(Player player) : base(player) { }

		internal override Piece Factory(Player player)
		{
			return new Pawn(player);
		}

		public override char Letter {
			get {
				return 'P';
			}
		}

		public override Token Token => Token.Pawn;

		/// <summary>
		/// Yields the diagonal square on file x when an opponent stands there. It also yields it as
		/// an en passant capture when the pawn is on passantRank, that square is empty, an opponent
		/// pawn is beside it on file x, and that pawn's ply is the last one, made from two ranks
		/// ahead.
		/// </summary>
		IEnumerable<Cell> GetCaptures(int x, int yDelta, int passantRank)
		{
			Square occupant = Game.Board[x, At.Y + yDelta];
			if (occupant.IsOpponent(Side))
				yield return new Cell(x, At.Y + yDelta);
			if (At.Y != passantRank) yield break;
			Square other = Game.Board[x, At.Y];
			// The Plies.Count check must come before Plies.Top, which indexes Count - 1 and throws
			// on an empty stack.
			if (!occupant.IsOccupied && other.IsOpponent(Side) && other is Pawn && Game.Plies.Count > 0)
			{
				Cell prevFrom = Game.Plies.Top.From;
				// On 8 ranks, a white pawn on passantRank 4 needs the black pawn to have come from
				// rank 4 + 1 + 1 = 6, which is black's home rank SizeY - 2.
				if (prevFrom.Y == At.Y + yDelta + yDelta)
				{
					if (prevFrom.X == x && Game.Plies.Top.Moving == other)
						yield return new Cell(x, At.Y + yDelta);
				}
			}
		}

		/// <summary>
		/// Generates an IEnumerable list of valid destinations
		/// for pawn moves. Each returned cell represents a legal
		/// step forward, possibly capturing an opponent.
		/// </summary>
		/// <remarks>
		/// <para>
		/// GetMoves must produce an IEnumerable list
		/// of legal moves with the following order:
		/// (1) Move forward one square if empty (consider current side);
		/// (2) Move forward two squares (as in #1)
		///   if empty and player is on home rank (one square ahead of the king's rank);
		/// (3) Capture diagonal left (consider the current side);
		/// (4) Capture diagonal right (consider the current side);
		/// </para>
		/// <para>
		/// White is on rank 0; black is on rank sizeY - 1;
		/// </para>
		/// <para>
		/// White moves up (+1);
		/// black moves down (-1).
		/// </para>
		/// <para>
		/// White home rank is 1;
		/// (x,1) to (x,3) is a two-square move.
		/// </para>
		/// <para>
		/// Black home rank is sizeY-2;
		/// (x,sizeY-2) to (x,sizeY-4) is a two-square move;
		/// (x,sizeY-3) to (x,sizeY-4) is a one-square move.
		/// </para>
		/// When moving up right, y-index increases and x-index increases;
		/// When moving down right, y-index decreases and x-index increases. 
		/// </remarks>
		internal override IEnumerable<Cell> GetMoves()
		{
			int yDelta, yHome, passantRank;
			if (Side == Player.White)
			{
				yDelta = +1;
				yHome = 1;
				// The rank a pawn must stand on to capture en passant: SizeY - 4 for white (4 on 8
				// ranks), 3 for black.
				passantRank = Game.Board.SizeY - 4;
			}
			else
			{
				yDelta = -1;
				yHome = Game.Board.SizeY - 2;
				passantRank = 3;
			}

			int y = At.Y + yDelta;
			// The two-square step sits inside this block, so it is only offered when the first
			// square is also empty.
			if (Game.Board[At.X, y] == Square.Empty)
			{
				yield return new Cell(At.X, y);
				if (At.Y == yHome)
				{
					y += yDelta;
					if (Game.Board[At.X, y] == Square.Empty)
						yield return new Cell(At.X, y);
				}
			}

			// Checking the edge files first keeps GetCaptures from indexing the board at file -1
			// or SizeX.
			if (At.X > 0)
				foreach (Cell cell in GetCaptures(At.X - 1, yDelta, passantRank))
					yield return cell;

            if (At.X < Game.Board.SizeX - 1)
                foreach (Cell cell in GetCaptures(At.X + 1, yDelta, passantRank))
                    yield return cell;
        }
	}
}
