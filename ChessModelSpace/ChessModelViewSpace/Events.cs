/*
 * Delegates for the model's notifications to a view: token placement and removal by square,
 * highlight changes, and parameterless signals for creation, status, moves and undo.
 */
namespace ChessModelViewSpace
{
    public delegate void GameCreatedEventHandler();
    public delegate void StatusUpdateEventHandler();
    public delegate void TokenRemoveEventHandler(int x, int y);
    public delegate void TokenPlaceEventHandler(int x, int y, int player, int tokenIndex);
    public delegate void MoveProcessEventHandler();
    public delegate void UndoPreviewEventHandler();
    public delegate void HiliteChangeEventHandler(int x, int y, bool newHilite);
    public delegate void HilitesClearEventHandler();
}
