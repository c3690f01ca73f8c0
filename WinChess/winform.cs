/*
 * Builds the main chess window and passes the user's actions to a ChessModel. The constructor lays
 * out the checkerboard, status grid, move list and menus. The model is created only when the
 * checkerboard raises Load, and at that point the view factory binds a view to it. From then on,
 * clicks and menu items call the model, and the view updates controls through the internal fields
 * at the end of the class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Boardgame;
using BoardgameModel;
using WinGameControls;

namespace WinChessController {
	public interface IChessViewFactory {
		void Make(ChessController controller, BoardgameModelViewed.ChessModelBase modelbase);
	}

	/// <summary>
	/// The main window: the checkerboard, the game status, the promotion choice,
	/// the move list and the menus; the user's commands go to the model.
	/// </summary>
	public class ChessController: Form {
		/// <summary>
		/// The factory is held until the checkerboard loads, when it builds the view.
		/// </summary>
		public ChessController(IChessViewFactory viewFactory) {
			this.viewFactory = viewFactory;
			InitializeComponent();
		}

		void InitializeComponent() {
			SuspendLayout();
			Text = "Chess";
			Icon = Properties.Resources.WinChess;
			ClientSize = new Size(760, 544);

			checkerboard = new WinCheckerboard();
			checkerboard.Dock = DockStyle.Fill;
			checkerboard.Load += checkerboard_Load;
			checkerboard.LeftClick += checkerboard_LeftClick;
			checkerboard.RightDown += checkerboard_RightDown;
			checkerboard.RightUp += checkerboard_RightUp;

			moveList = new ListBox();
			moveList.Dock = DockStyle.Fill;
			promoList = new ComboBox();
			promoList.DropDownStyle = ComboBoxStyle.DropDownList;
			promoList.Items.AddRange(new object[] { "Queen", "Rook", "Bishop", "Knight" });
			promoList.SetBounds(80, 76, 150, 24);
			promoList.SelectedIndexChanged += promoList_SelectedIndexChanged;
			Panel grid = new Panel();
			grid.Dock = DockStyle.Top;
			grid.Height = 108;
			grid.Controls.AddRange(new Control[] {
				MakeLabel("Turn:", 4, 4), turn = MakeLabel("", 80, 4),
				MakeLabel("Status:", 4, 28), status1 = MakeLabel("", 80, 28), status2 = MakeLabel("", 80, 52),
				MakeLabel("Promotion:", 4, 78), promoList
			});
			Panel rightPanel = new Panel();
			rightPanel.Dock = DockStyle.Right;
			rightPanel.Width = 240;
			rightPanel.Padding = new Padding(4);
			rightPanel.Controls.Add(moveList);
			rightPanel.Controls.Add(grid);

			MenuStrip menu = new MenuStrip();
			ToolStripMenuItem fileMenu = AddMenu(menu.Items, "&File", null);
			AddMenu(fileMenu.DropDownItems, "E&xit", delegate { Close(); });
			ToolStripMenuItem gameMenu = AddMenu(menu.Items, "&Game", null);
			gameMenuUndo = AddMenu(gameMenu.DropDownItems, "&Undo Move", delegate { model.UndoMove(); });
			AddMenu(gameMenu.DropDownItems, "&New Game", delegate { model.Setup(); });
			gameMenu.DropDownItems.Add(new ToolStripSeparator());
			gameMenuResign = AddMenu(gameMenu.DropDownItems, "&Resign", delegate { model.ResignGame(); });
			drawMenu = AddMenu(menu.Items, "&Draw", null);
			drawMenuRequest = AddMenu(drawMenu.DropDownItems, "&Offer Draw", delegate { model.RequestDraw(); });
			drawMenuFiftyMoves = AddMenu(drawMenu.DropDownItems, "Claim &Fifty Moves Rule",
				delegate { model.RequestFiftyMovesRuleDraw(); });
			drawMenuThreefoldRepNow = AddMenu(drawMenu.DropDownItems, "Claim Threefold Repetition &Now",
				delegate { model.RequestThreefoldRepetitionDrawNow(); });
			drawMenuThreefoldRepAfter = AddMenu(drawMenu.DropDownItems, "Claim Threefold Repetition on Next &Move",
				delegate { model.IsThreefoldRepDrawOnMoveRequested = !model.IsThreefoldRepDrawOnMoveRequested; });

			Controls.Add(checkerboard);
			Controls.Add(rightPanel);
			Controls.Add(menu);
			MainMenuStrip = menu;
			ResumeLayout(false);
			PerformLayout();
		}

		static Label MakeLabel(string text, int x, int y) {
			Label label = new Label();
			label.Text = text;
			label.AutoSize = true;
			label.Location = new Point(x, y);
			return label;
		}

		static ToolStripMenuItem AddMenu(ToolStripItemCollection items, string text, EventHandler click) {
			ToolStripMenuItem item = new ToolStripMenuItem(text);
			// Items given a null handler serve only as submenu headers, such as File, Game and
			// Draw.
			if (click != null)
				item.Click += click;
			items.Add(item);
			return item;
		}

		// The checkerboard has made its cells: the game can begin.
		void checkerboard_Load(object sender, EventArgs args) {
			// A new model is made on each Load, and Make subscribes the view to its events; the
			// menu delegates call whatever model this field holds.
			model = new ChessModel();
			viewFactory.Make(this, model);
		}

		// A left click selects a piece of the side to move, or moves the selected one.
		void checkerboard_LeftClick(object sender, EventArgs args) {
			if (!model.IsUnderway) return;
			WinCheckerboardClickArgs click = (WinCheckerboardClickArgs)args;
			// The selection is not cleared here after a move. The view clears it when the model
			// reports the completed ply, so a refused move leaves the piece selected.
			Cell? selection = checkerboard.Selection;
			if (selection != null) {
				// Clicking the selected cell again cancels the selection.
				if (selection.Value.X == click.CellX && selection.Value.Y == click.CellY) {
					checkerboard.ClearSelection();
					return;
				}
				try {
					model.MakeMove(selection.Value.X, selection.Value.Y, click.CellX, click.CellY);
				}
				catch (Exception mex) {
					// Moves the model refuses arrive as exceptions, and their message is shown to
					// the user.
					WinMessageBox.Show(Icon, mex.Message, "SORRY");
				}
			}
			else if (model.IsMovable(click.CellX, click.CellY))
				checkerboard.SetSelection(click.CellX, click.CellY);
		}

		// The right button held on a piece shows its legal moves.
		void checkerboard_RightDown(object sender, EventArgs args) {
			if (!model.IsUnderway) return;
			WinCheckerboardClickArgs click = (WinCheckerboardClickArgs)args;
			model.BeginShowMoves(click.CellX, click.CellY);
		}

		void checkerboard_RightUp(object sender, EventArgs args) {
			// Ends the move preview without checking whether the game is underway.
			model.EndShowMoves();
		}

		void promoList_SelectedIndexChanged(object sender, EventArgs args) {
			string pieceName = promoList.SelectedItem as string;
			// The view sets promoList.Text from the model on each status update, which can raise
			// this event. Comparing the names keeps that echo from calling SetPromotion again.
			if (model != null && pieceName != null && model.CurrentPlayerPromotionName != pieceName)
				model.SetPromotion(pieceName);
		}

		/// <summary>
		/// These controls are written by the view as well as by this form.
		/// </summary>
		internal WinCheckerboard checkerboard;
		internal ListBox moveList;
		internal ComboBox promoList;
		internal Label turn;
		internal Label status1;
		internal Label status2;
		internal ToolStripMenuItem gameMenuUndo;
		internal ToolStripMenuItem gameMenuResign;
		internal ToolStripMenuItem drawMenu;
		internal ToolStripMenuItem drawMenuRequest;
		internal ToolStripMenuItem drawMenuFiftyMoves;
		internal ToolStripMenuItem drawMenuThreefoldRepNow;
		internal ToolStripMenuItem drawMenuThreefoldRepAfter;
		IChessViewFactory viewFactory;
		ChessModel model;
	}

	static class Program {
		/// <summary>
		/// Windows Forms needs the UI thread in a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() {
			Application.EnableVisualStyles();
			Application.Run(new ChessController(new WinChessView.ChessViewFactory()));
		}
	}
}
