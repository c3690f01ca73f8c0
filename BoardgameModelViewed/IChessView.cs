/*
 * Declares the delegate signatures for game and cell events, the Token piece kinds, the GameStatus
 * bit flags and the view contract for showing a player a message or asking a question that returns
 * a bool.
 */
using Boardgame;

namespace BoardgameModelViewed
{
	public delegate void GameCreatedEventHandler();
	public delegate void MoveProcessEventHandler();
	public delegate void UndoPreviewEventHandler();
	public delegate void HilitesClearEventHandler();
	public delegate void TokenPlaceEventHandler(int cellX, int cellY, Player player, Token token);
	public delegate void TokenRemoveEventHandler(int cellX, int cellY);
	public delegate void HiliteChangeEventHandler(int cellX, int cellY, bool isHilite);
	public delegate void StatusUpdateEventHandler();

	public enum Token : int
	{
		Empty,
		King,
		Queen,
		Rook,
		Bishop,
		Knight,
		Pawn
	};

	/// <summary>
	/// Bit-wise Enumeration allows bit-wise comparison.
	/// </summary>
	[System.Flags]
	public enum GameStatus : int
	{
		Go = 0,
		Temp = 1,
		Setup = 2,
		Check = 4,
		NoMoves = 8,
		Win = 16,
		Tie = 32,
		Loss = 64,
		/// <summary>
		/// Composite statuses OR existing bits together, so Checkmate is 4|64|8 = 76 and Resign is
		/// 128|64 = 192; a test like (status &amp; Loss) != 0 matches both.
		/// </summary>
		Checkmate = Check | Loss | NoMoves,
		Stalemate = NoMoves | Tie,
		Resign = 128 | Loss,
		NoCaptures = 256 | Tie,
		Repetitive = 512 | Tie
	}

	/// <summary>
	/// View of the game.
	/// </summary>
	public interface IChessView
	{
		void ShowMessage(string message, Player toPlayer);
		bool ShowQuestion(string message, Player toPlayer); 
	}
}
