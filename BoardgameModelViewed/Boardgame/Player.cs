namespace Boardgame
{
	/// <summary>
	/// Players are labeled using enumeration indexes 0 and 1.
	/// </summary>
	public enum Player
	{
		/// <summary>
		/// White is 0 and Black is 1. Reordering changes the indexes the summary promises.
		/// </summary>
		White,
		Black
	}
}
