/*
 * Window that draws the chess board as a grid of TextBlock squares and turns mouse and menu input
 * into calls on a ChessModel. Window_Loaded creates the model, builds the squares and hands both
 * to a ChessView, which then updates the display through SetContent, ClearContent, ChangeHilite
 * and ClearHilites as the model raises events. Each square's Tag holds its index in
 * boardGrid.Children, and GridLocFromCell and CellFromTag convert between that index and board
 * coordinates, with row zero at the bottom. A left click selects a movable piece, a second left
 * click asks the model for the move, and holding the right button shows a piece's moves.
 */
using System;
using Boardgame;
using BoardgameModel;
using BoardgameModelViewed;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using WpfGameControls;

namespace WpfChess
{
    public partial class ChessController : Window
    {
        // Model comprising chessmen on a board.
        private ChessModel model;

        // Current user selection of a square on the board.
        private Nullable<Cell> selection;

        // Brushes painting the squares of the board.
        private Brush lightBrush = Brushes.Tan;
        private Brush darkBrush = Brushes.Brown;
        /// <summary>
        /// Used both for the selected square and for squares the model highlights through its
        /// HiliteChange event.
        /// </summary>
        private Brush hiliteBrush = Brushes.Purple;

        public ChessController()
        {
            InitializeComponent();
        }

        // Ratio of font size to square height.
        public double FontFactor
        {
            // With a 400 pixel high grid and 8 rows, a square is 50 pixels high and its glyph is
            // 45 points.
            get { return 0.9; }
        }

        // Selected square on the board on which a user has pressed the left mouse button.
        public Nullable<Cell> Selection
        {
            get {
                return selection;
            }
            set {
                // Clearing repaints only the previously selected square; other highlights stay
                // until ClearHilites.
                if (value == null) {
                    if (selection != null) {
                        ChangeHilite(selection.Value.X, selection.Value.Y, false);
                    }
                }
                else {
                    if (selection != null) {
                        // Re-selecting the same cell returns early so the square is not repainted
                        // or reassigned.
                        if (selection.Value.X == value.Value.X && selection.Value.Y == value.Value.Y) {
                            return;
                        }
                        // The old square is restored before the new one is painted, so at most one
                        // square carries the selection colour from this setter.
                        ChangeHilite(selection.Value.X, selection.Value.Y, false);
                    }
                    ChangeHilite(value.Value.X, value.Value.Y, true);
                }
                selection = value;
            }
        }
        // Highlight or de-highlight a square.
        public void ChangeHilite(int cellX, int cellY, bool isHilite)
        {
            TextBlock square = (TextBlock)boardGrid.Children[GridLocFromCell(cellX, cellY)];
            // Un-highlighting restores the checkerboard colour computed from the coordinates, not
            // any earlier background.
            square.Background = isHilite ? hiliteBrush : BrushFromCoordinate(cellX, cellY);
        }

        // Clear all highlights and erase the cell selection.
        public void ClearHilites()
        {
            // Resetting Selection first keeps the field consistent; the loop then repaints every
            // square, which also removes highlights the model set.
            Selection = null;
            for (int row = 0; row < model.Board.SizeY; row++) {
                for (int column = 0; column < model.Board.SizeX; column++) {
                    TextBlock square = (TextBlock)boardGrid.Children[GridLocFromCell(column, row)];
                    square.Background = BrushFromCoordinate(column, row);
                }
            }
        }
        // Clear the contents of a square.
        public void ClearContent(int cellX, int cellY)
        {
            TextBlock square = (TextBlock)boardGrid.Children[GridLocFromCell(cellX, cellY)];
            square.Text = null;
        }
        // Font to display symbolic Unicode characters; none is specified.
        public FontFamily UnicodeSymbolFont
        {
            get { return null; }
        }

        // Display a string in the square corresponding to pair of board coordinates.
        public void SetContent(int cellX, int cellY, string text)
        {
            TextBlock square = (TextBlock)boardGrid.Children[GridLocFromCell(cellX, cellY)];
            // Font size is recomputed on every placement so a piece drawn after a resize matches
            // the current square height.
            square.FontSize = boardGrid.ActualHeight / model.Board.SizeY * FontFactor;
            square.TextAlignment = TextAlignment.Center;
            square.VerticalAlignment = VerticalAlignment.Center;
            square.Text = text;
        }
        // Creating a checkerboard grid populated with colored squares.
        private void ConstructCheckerboard()
        {
            // Rows are added from the top row down and columns left to right, so the child order
            // matches GridLocFromCell and each Tag equals the square's index in Children.
            for (int row = model.Board.SizeY - 1; row >= 0; row--) {
                for (int column = 0; column < model.Board.SizeX; column++) {
                    TextBlock square = new TextBlock();
                    square.Tag = boardGrid.Children.Count;
                    boardGrid.Children.Add(square);
                    square.MouseDown += square_MouseDown;
                    square.MouseRightButtonDown += square_MouseRightButtonDown;
                    square.MouseRightButtonUp += square_MouseRightButtonUp;
                    square.Background = BrushFromCoordinate(column, row);
                }
            }
        }
        // Scale the font when the main window is resized.
        private void boardGrid_SizeChanged(object sender, SizeChangedEventArgs scArgs)
        {
            // SizeChanged can arrive before Window_Loaded has created the model, so the board
            // sizes cannot be read yet.
            if (model != null) {
                double fontSize = boardGrid.ActualHeight / model.Board.SizeY * FontFactor;
                for (int row = model.Board.SizeY - 1; row >= 0; row--) {
                    for (int column = 0; column < model.Board.SizeX; column++) {
                        TextBlock square = (TextBlock)boardGrid.Children[GridLocFromCell(column, row)];
                        square.FontSize = fontSize;
                    }
                }
            }
        }
        // Respond to left mouse button clicked on a square of the grid.
        private void square_MouseDown(object sender, MouseButtonEventArgs mArgs)
        {
            // Clicks are ignored once the game is over.
            if (!model.IsUnderway) { return; }
            Cell cell = CellFromTag((int)((FrameworkElement)sender).Tag);
            if (mArgs.ChangedButton == MouseButton.Left) {
                // Check which squares are selected. Complete the move or the selection.
                if (Selection != null) {
                    // Clicking the selected square again cancels the selection.
                    if (cell.X == Selection.Value.X && cell.Y == Selection.Value.Y) {
                        Selection = null;
                        return;
                    }
                    try {
                        // On success the view's move handling clears the selection; on failure the
                        // message is shown and the selection stays.
                        model.MakeMove(Selection.Value.X, Selection.Value.Y, cell.X, cell.Y);
                    }
                    catch (Exception mex) {
                        WpfMessageBox.Show(mex.Message, "SORRY");
                    }
                }
                else if (model.IsMovable(cell.X, cell.Y)) {
                    // Only squares the model reports as movable can become the selection.
                    Selection = cell;
                }
            }
        }
        private void square_MouseRightButtonDown(object sender, MouseButtonEventArgs mArgs)
        {
            if (!model.IsUnderway) { return; }
            Cell cell = CellFromTag((int)((FrameworkElement)sender).Tag);
            // The model shows the moves while the right button is held and hides them on release.
            model.BeginShowMoves(cell.X, cell.Y);
        }
        private void square_MouseRightButtonUp(object sender, MouseButtonEventArgs mArgs)
        {
            // No IsUnderway check here, so a display started before the game ended is still
            // cleared.
            model.EndShowMoves();
        }
        // To give the checkerboard the traditional look.
        private Brush BrushFromCoordinate(int x, int y)
        {
            // (0,0) gives an even sum and is dark, so the bottom-left square is dark as on a real
            // board.
            return ((x + y) % 2 == 0) ? darkBrush : lightBrush;
        }
        // Derive the tag number of the grid square from the board coordinates.
        private int GridLocFromCell(int x, int y)
        {
            // On an 8 by 8 board cell (0,0) maps to (8-1-0)*8+0 = 56, the first square of the last
            // row added; SizeY is used as the row stride.
            return (model.Board.SizeY - 1 - y) * model.Board.SizeY + x;
        }

        // Derive the board coordinates from the collection index of the TextBlock.
        private Cell CellFromTag(int gridLoc)
        {
            // Inverse of GridLocFromCell: index 56 gives y = 7, x = 0, and the row is flipped back
            // to 0, yielding cell (0,0).
            int y = gridLoc / model.Board.SizeY;
            int x = gridLoc - y * model.Board.SizeY;
            return new Cell(x, model.Board.SizeY - 1 - y);
        }
        #region user command

        // Window loaded event.
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Assembly a = Assembly.GetExecutingAssembly ();
            Title = AppInfo.AppAbout.Title (a) + " " + AppInfo.AppAbout.Version (a);
            // Do the custom stuff.
            model = new ChessModel();
            ConstructCheckerboard();
            // The view is not stored here; it stays reachable through the handlers it attaches to
            // the model.
            new ChessView (this, model);

        }
        // Promotion choice changed.
        private void promoList_SelectionChanged(object sender, SelectionChangedEventArgs sArgs)
        {
            // Reacts only when exactly one item is added.
            if (sArgs.AddedItems.Count == 1) {
                ListBoxItem item = sArgs.AddedItems[0] as ListBoxItem;
                // Skips the call when the list merely echoes the model's current choice, as when
                // the view sets promoList.Text during a status update.
                if (model.CurrentPlayerPromotionName.CompareTo(item.Content.ToString()) != 0) {
                    model.SetPromotion(item.Content.ToString());
                }
            }
        }
        // Main menu commands.
        private void fileMenuExit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void gameMenuUndo_Click(object sender, RoutedEventArgs e)
        {
            model.UndoMove();
        }
        private void gameMenuNew_Click(object sender, RoutedEventArgs e)
        {
            model.Setup();
      }
        private void gameMenuResign_Click(object sender, RoutedEventArgs e)
        {
            model.ResignGame();
        }
        private void drawMenuRequest_Click(object sender, RoutedEventArgs e)
        {
            model.RequestDraw();
        }
        private void drawMenuFiftyMoves_Click(object sender, RoutedEventArgs e)
        {
            model.RequestFiftyMovesRuleDraw();
        }
        private void drawMenuThreefoldNow_Click(object sender, RoutedEventArgs e)
        {
            model.RequestThreefoldRepetitionDrawNow();
        }
        private void drawMenuRepetitionLater_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the request; the view sets the menu item's check mark from this flag when it
            // refreshes the enables.
            model.IsThreefoldRepDrawOnMoveRequested = !model.IsThreefoldRepDrawOnMoveRequested;
        }
        void helpMenuAbout_Click(object sender, RoutedEventArgs e)
        {
            Window win = new WpfAbout();
            // Owned and modal, so the About window stays above this one and blocks it until
            // closed.
            win.Owner = this;
            win.ShowDialog();
        }

#endregion user command

    }
}
