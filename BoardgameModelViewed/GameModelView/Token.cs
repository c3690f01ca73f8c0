/*
 * Piece kinds sent to views with token place events.
 */
namespace GameModelView
{
    public enum Token
    {
	    Empty = 0, King = 1, Queen = 2, Rook = 3, Bishop = 4, Knight = 5, Pawn = 6
    }
}
