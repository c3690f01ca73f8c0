/*
 * Runs the chess window: it builds an 8×8 grid of text squares, turns mouse clicks and menu picks
 * into calls on the chess model, and keeps the square colours and the one selected square.
 * Window_Loaded has to create the model before the grid, because the grid reads the board size. It
 * attaches the view last, because the view paints the squares that already exist. Each square's
 * Tag holds its child index in boardGrid, and the code maps that index to a board coordinate whose
 * row 0 is the bottom row on screen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfChess
{
  public partial class ChessWpfController : Window 
  {
    //..Private Member Data..

    GameModel.ChessModel   chessGame;
    /// <summary>
    /// Only true while Selection names a highlighted square; Selection keeps its old value after
    /// this is cleared.
    /// </summary>
    bool hasSelection = false;

    readonly Brush	lightBrush = Brushes.Tan;
    readonly Brush	darkBrush = Brushes.Brown;
    readonly Brush	hiliteBrush = Brushes.Purple;

    //..Public Methods..

    public ChessWpfController ()
    {
      InitializeComponent ();
    }

    //..Private Event Handlers..

    void Window_Loaded (object sender, RoutedEventArgs e)
    {
      // The window title is built from the title and version read from this assembly.
      System.Reflection.Assembly  executable = System.Reflection.Assembly.GetExecutingAssembly();

      this.Title = AppInfo.AppAbout.Title (executable) + " " + AppInfo.AppAbout.Version (executable);

      // create a chess model object

      chessGame = new GameModel.ChessModel();

      // create board

      CreateBoardWidget ();

      // attach to MVC (connects ChessModel, ChessWpfController and ChessWpfView objects)

      new ChessWpfView (this, chessGame);
    }

    private void fileMenuExit_Click (object sender, RoutedEventArgs e)
    {
      this.Close ();
    }


    //..........................................................................
    //  Widget square click/drag handler routines
    //..........................................................................

    // convert a square's tag into board square coordinates

    static BoardGame.Coordinate CoordinateFromTag (FrameworkElement control)
    {
      // The tag is the square's position in boardGrid. Rows run from the top, so tag 10 gives
      // yIndex 1 and xIndex 2, which is the board coordinate (2, 6).
      int	tagValue = (int)control.Tag;
      int   yIndex = tagValue / 8;
      int   xIndex = tagValue - yIndex * 8;

      return new BoardGame.Coordinate (xIndex, (7-yIndex));
    }

    // public widget access routines

    public Brush BrushFromCoordinate(int x, int y)
    {
      // Squares whose x + y is even are dark, so (0,0) is dark and (1,0) is light.
      return ((x+y) & 1) == 0 ? darkBrush : lightBrush;
    }

    public  void ChangeHilite (int x, int y, bool newHilite)
    {
      // CreateBoardWidget adds the top row first, so (x, y) is child (7 - y) * 8 + x. For example,
      // (0,0) is child 56, the bottom-left square.
      System.Windows.Controls.TextBlock      control = (System.Windows.Controls.TextBlock)boardGrid.Children[
                                              (7 - y) * 8 + x]; 

      if (newHilite) 
      {
        control.Background = hiliteBrush;
      }
      else 
      {
        control.Background = BrushFromCoordinate (x, y);
      }
    }

    public void ClearHilites ()
    {
      // The selection is dropped first so that hasSelection does not stay true for a square that
      // is no longer highlighted.
      ClearSelection ();

      for (int y = 0; y < 8; ++y) 
      {
        for (int x = 0; x < 8; ++x) 
        {
          System.Windows.Controls.TextBlock control = (System.Windows.Controls.TextBlock)boardGrid.Children[
                                              (7 - y) * 8 + x];

          control.Background = BrushFromCoordinate (x, y);
        }
      }
    }

  public BoardGame.Coordinate Selection { get; private set; }

    public void ClearSelection ()
    {
      if (hasSelection) 
      {
        hasSelection = false;

        ChangeHilite (Selection.X, Selection.Y, false);
      }
    }

    public void SetSelection (int newX, int newY)
    {
      if (hasSelection) 
      {
        if (Selection.X != newX && Selection.Y != newY) 
        {
          ClearSelection ();
        }
      }

      hasSelection = true;
      Selection = new BoardGame.Coordinate (newX, newY);

      ChangeHilite (newX, newY, true);
    }

    private void CreateBoardWidget ()
    {
      System.Windows.Controls.TextBlock String;

      // Rows are added from YSize - 1 down to 0, so the child order matches the (7 - y) * 8 + x
      // index that the other methods use.
      for (int y = chessGame.Board.YSize - 1; y >= 0; --y) 
      {
        for (int x = 0; x < chessGame.Board.XSize; ++x) 
        {
          String = new System.Windows.Controls.TextBlock ();
          // The tag is taken before the Add call, so it equals the square's own child index.
          String.Tag = boardGrid.Children.Count;
          boardGrid.Children.Add (String);
        
          String.MouseDown += square_MouseDown;
          String.MouseRightButtonDown += square_MouseRightButtonDown;
          String.MouseRightButtonUp += square_MouseRightButtonUp;
          String.Background = BrushFromCoordinate (x, y);
        }
      }
    }

    // widget mouse event handlers

    private void square_MouseDown (object sender, MouseButtonEventArgs e)
    {
      // Clicks are ignored when no game is underway.
      if (!chessGame.IsUnderway) 
      {
        return;
      }

      BoardGame.Coordinate coord = CoordinateFromTag ((System.Windows.Controls.TextBlock)sender);

      // A left click on another square sends a move from the selected square. A click on the same
      // square deselects it. With no selection, a click selects the square only if the model
      // reports it movable. After a move, the view's ProcessMove clears the selection.
      if (e.ChangedButton == MouseButton.Left) 
      {
        if (hasSelection) 
        {
          if (!(coord.X == Selection.X && coord.Y == Selection.Y)) 
          {
            chessGame.MakeMove (Selection.X, Selection.Y, coord.X, coord.Y);
          }
          else 
          {
            ClearSelection ();
          }
        }
        else 
        {
          if (chessGame.IsMovable(coord.X, coord.Y)) 
          {
            SetSelection (coord.X, coord.Y);
          }
        }
      }

      return;
    }

    private void square_MouseRightButtonDown (object sender, MouseButtonEventArgs e)
    {
      if (!chessGame.IsUnderway) 
      {
        return;
      }

      BoardGame.Coordinate coord = CoordinateFromTag ((FrameworkElement)sender);

      // Moves are shown while the right button is held, and they end on release. The release
      // handler does not check IsUnderway.
      chessGame.BeginShowMoves (coord.X, coord.Y);
    }

    private void square_MouseRightButtonUp (object sender, MouseButtonEventArgs e)
    {
      chessGame.EndShowMoves ();
    }

    //  Widget right-fields event handlers

    private void promoList_SelectionChanged (object sender, SelectionChangedEventArgs e)
    {
      // Only a change that adds a single item is handled. The model is told only when the chosen
      // name differs from the current player's promotion name.
      if (e.AddedItems.Count == 1) 
      {
        ListBoxItem	control = e.AddedItems[0] as ListBoxItem;

        if (chessGame.CurrentPlayerPromotionName.CompareTo (control.Content.ToString ()) != 0) 
        {
          chessGame.SetPromotion (control.Content.ToString ());
        }
      }
    }

    //  Widget menu handler routines

    private void drawMenuRequest_Click (object sender, RoutedEventArgs e)
    {
      chessGame.DrawGame ();
    }

    private void drawMenuNoCaptures_Click (object sender, RoutedEventArgs e)
    {
      chessGame.DrawGame ();
    }

    private void drawMenuSame6_Click (object sender, RoutedEventArgs e)
    {
      chessGame.DrawGame ();
    }

    private void gameMenuNew_Click (object sender, RoutedEventArgs e)
    {
      chessGame.SetupStandard ();
    }

    private void gameMenuResign_Click (object sender, RoutedEventArgs e)
    {
      chessGame.ResignGame ();
    }

    private void gameMenuUndo_Click (object sender, RoutedEventArgs e)
    {
      chessGame.UndoMove ();
    }

    private void helpMenuAbout_Click (object sender, RoutedEventArgs e)
    {
      Window about = new WpfAbout ();

      // Setting the owner ties the modal dialog to this window.
      about.Owner = this;
      about.ShowDialog ();
    }
  }
}
