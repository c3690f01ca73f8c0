/*
 * Keeps the WPF widgets in step with the chess model-view by subscribing to its events. The
 * constructor calls SetChessView, which hooks up every handler and then paints the board and
 * status once, so the window starts in the model's current state. Board events set the text of the
 * controller's grid squares through the same (7 - y) * 8 + x index. Move and undo events edit
 * moveList so that each line holds one White ply and, after Black replies, that ply too. Highlight
 * events go straight to the controller.
 */
namespace WpfChess
{
  //-------------------------------------------------------
  // class to respond to ChessModelView events 
  //-------------------------------------------------------
  public class ChessWpfView
  {
    //..Private Members..

    private ChessWpfController	wpfController;		// prime widget for Wpf application
    private GameModelView.ChessModelView
                                chessModelView;		// attached modelview

    //..Constructor..

    internal ChessWpfView (ChessWpfController	newWpfController, 
                          GameModelView.ChessModelView newChessModelView)
    {
      wpfController = newWpfController;
      SetChessView (newChessModelView);
    }

    //..Public Methods..

    public void SetChessView (GameModelView.ChessModelView newChessModelView)
    {
      chessModelView = newChessModelView;

      // attach handlers to chessModelView events

      newChessModelView.GameCreated += new GameModelView.GameCreatedEventHandler (ShowNewGame);
      newChessModelView.StatusUpdate += new GameModelView.StatusUpdateEventHandler (UpdateStatus);
      newChessModelView.TokenRemove += new GameModelView.TokenRemoveEventHandler (ClearToken);
      newChessModelView.TokenPlace += new GameModelView.TokenPlaceEventHandler (PlaceToken);
      newChessModelView.MoveProcess += new GameModelView.MoveProcessEventHandler (ProcessMove);
      newChessModelView.UndoPreview += new GameModelView.UndoPreviewEventHandler (PreviewUndo);
      // Highlight events skip this class and reach the controller's own methods.
      newChessModelView.HiliteChange += new GameModelView.HiliteChangeEventHandler (wpfController.ChangeHilite);
      newChessModelView.HilitesClear += new GameModelView.HilitesClearEventHandler (wpfController.ClearHilites);

      // The initial paint is done here because the handlers only react to later events.
      ShowNewGame ();
      UpdateStatus ();
    }

    //..Private Methods..

    private void ShowNewGame ()
    {
      wpfController.moveList.Items.Clear ();

      for (int y = 0; y < chessModelView.Board.YSize; ++y) 
      {
        for (int x = 0; x < chessModelView.Board.XSize; ++x) 
        {
          GameModelView.Piece	modelPiece = chessModelView.Board[x, y] as GameModelView.Piece;

          if (modelPiece != null) 
          {
            PlaceToken (x, y, modelPiece.Side, modelPiece.Token);
          }
          else 
          {
            ClearToken (x, y);
          }
        }
      }
    }

    private void UpdateStatus ()
    {
      // GetStatus is expected to give at least three strings: the turn text and two status lines.
      wpfController.promoList.Text = chessModelView.CurrentPlayerPromotionName;

      string[]	 parts = chessModelView.GetStatus ();

      wpfController.statusTurn.Text = parts[0];
      wpfController.status1.Text = parts[1];
      wpfController.status2.Text = parts[2];

      UpdateEnables ();
    }

    private void UpdateEnables ()
    {
      // Every menu item and the promotion list are enabled only while a game is underway. Undo
      // also needs at least one ply, and the two draw claims also need the model's matching flags.
      bool	inPlay = (chessModelView != null) && chessModelView.IsUnderway;

      wpfController.gameMenuResign.IsEnabled = inPlay;
      // Undo stays disabled until at least one ply has been recorded.
      wpfController.gameMenuUndo.IsEnabled = inPlay && (chessModelView.Plies.Count > 0);
      wpfController.promoList.IsEnabled = inPlay;
      wpfController.drawMenu.IsEnabled = inPlay;
      wpfController.drawMenuNoCaptures.IsEnabled = inPlay && chessModelView.Is50MoveRuleClaimable;
      wpfController.drawMenuSame6.IsEnabled = inPlay && chessModelView.Same6Moves;
      wpfController.drawMenuRequest.IsEnabled = inPlay;
    }

    private void ClearToken (int x, int y)
    {
      System.Windows.Controls.TextBlock	control = (System.Windows.Controls.TextBlock)wpfController.boardGrid.Children[
                                              (7 - y) * 8 + x];

      control.Text = "";
    }

    private void PlaceToken (int x, int y, BoardGame.Player player, GameModelView.Token token)
    {
      // The array is indexed by the token's numeric value, so its order must match the Token enum.
      string[]	 symbols = {"-", "King", "Queen", "Rook", "Bishop", "Knight", "Pawn" };

      System.Windows.Controls.TextBlock	control = (System.Windows.Controls.TextBlock)wpfController.boardGrid.Children[
                                              (7 - y) * 8 + x];

      // An Empty token leaves the square's text as it was; ClearToken is what blanks a square.
      if (token != GameModelView.Token.Empty) 
      {
        control.Foreground = (player == BoardGame.Player.White) ?
                                        (System.Windows.Media.Brush)System.Windows.Media.Brushes.White
                                        : (System.Windows.Media.Brush)System.Windows.Media.Brushes.Black;
        control.Text = symbols[(int)token];
      }
    }

    private void ProcessMove ()
    {
      // document the move - get a text string to display the move

      GameModelView.Ply previousMove = chessModelView.Plies.Top;
      string	  moveStr = previousMove.ToString ();

      wpfController.ClearSelection ();

      // add text to movelist (and get correct list index)

      int     index;

      // A Black ply is appended to the last line, which holds White's ply of the same move. A
      // White ply starts a new numbered line.
      if (previousMove.Moving.Side == BoardGame.Player.Black) 
      {
        index = wpfController.moveList.Items.Count - 1;

        string priorStr = (string)wpfController.moveList.Items[index];

        wpfController.moveList.Items[index] = priorStr + "  " + moveStr;
      }
      else 
      {
        // Integer division numbers the move from the ply count; for example, a count of 3 gives
        // move 2.
        int count = chessModelView.Plies.Count / 2 + 1;

        index = wpfController.moveList.Items.Count;

        wpfController.moveList.Items.Add (count.ToString() + ".  " + moveStr);
      }

      // Focus and selection move to the line just written so the latest move is highlighted.
      wpfController.moveList.Focus ();
      wpfController.moveList.SelectedItem = wpfController.moveList.Items[index];
    }

    private void PreviewUndo ()
    {
      int	index = (chessModelView.Plies.Count - 1) / 2;

      // With an even count the last ply is Black's, so the line is rewritten to hold only White's
      // ply, Plies[Count - 2]. With an odd count the last ply is White's, and its whole line is
      // removed.
      if (chessModelView.Plies.Count % 2 == 0) 
      {
        (wpfController.moveList.Items[index]) = (index + 1).ToString() + ".  " + chessModelView.Plies[chessModelView.Plies.Count - 2].ToString();
      }
      else 
      {
        wpfController.moveList.Items.RemoveAt (index);
      }
    }
  }
}
