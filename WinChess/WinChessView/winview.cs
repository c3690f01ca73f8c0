/*
 * Keeps the Windows Forms window in step with a chess model. ChessViewFactory builds a ChessView,
 * which registers with the model, subscribes to its events, and then paints the current board and
 * status. Later model events place or clear icons on checkerboard cells, add or trim lines in the
 * move list, and refresh the labels and menu enables. Highlight events go straight to the
 * checkerboard. The view reaches the window only through ChessController's internal control
 * fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using WinGameControls;
using BoardgameModelViewed;
using WinChessController;
using Boardgame;

namespace WinChessView {
	class ChessViewFactory: IChessViewFactory {
		public void Make(ChessController controller, ChessModelBase modelBase) {
			new ChessView(controller, modelBase);
		}
	}
	public class ChessView: IChessView {
		static ChessView() {
			// Icons are indexed first by (int)Player and then by (int)Token, so the order of each
			// row must follow the Token values. Slot 0 is null, so placing a token whose value is
			// 0 clears the cell.
			pieceIcon = new Icon[2][];
			pieceIcon[(int)Player.White] = new Icon[] {
				null,
				WinChessController.Properties.Resources.WhiteKing,
				WinChessController.Properties.Resources.WhiteQueen,
				WinChessController.Properties.Resources.WhiteRook,
				WinChessController.Properties.Resources.WhiteBishop,
				WinChessController.Properties.Resources.WhiteKnight,
				WinChessController.Properties.Resources.WhitePawn
			};
			pieceIcon[(int)Player.Black] = new Icon[] {
				null,
				WinChessController.Properties.Resources.BlackKing,
				WinChessController.Properties.Resources.BlackQueen,
				WinChessController.Properties.Resources.BlackRook,
				WinChessController.Properties.Resources.BlackBishop,
				WinChessController.Properties.Resources.BlackKnight,
				WinChessController.Properties.Resources.BlackPawn
			};
		}
		internal ChessView(ChessController winController, ChessModelBase modelBase) {
			controller = winController;
			this.modelBase = modelBase;
			this.modelBase.SetView(this);
			this.modelBase.GameCreated += new GameCreatedEventHandler(ShowNewGame);
			this.modelBase.StatusUpdate += new StatusUpdateEventHandler(UpdateStatus);
			this.modelBase.TokenRemove += new TokenRemoveEventHandler(RemoveToken);
			this.modelBase.TokenPlace += new TokenPlaceEventHandler(PlaceToken);
			this.modelBase.MoveProcess += new MoveProcessEventHandler(ProcessCompletedMove);
			this.modelBase.UndoPreview += new UndoPreviewEventHandler(RemoveMove);
			// Highlight events skip this view and call the checkerboard's own methods.
			this.modelBase.HiliteChange += new HiliteChangeEventHandler(controller.checkerboard.SetHilite);
			this.modelBase.HilitesClear += new HilitesClearEventHandler(controller.checkerboard.ClearHilites);
			// The board and status are painted once by hand after subscribing, because the model
			// may already hold a position that no event will report.
			ShowNewGame();
			UpdateStatus();
		}
		public void ShowMessage(string message, Player toPlayer) {
			WinMessageBox.Show(controller.Icon, message, "Message to " + ChessModelBase.PlayerName(toPlayer), MessageBoxButtons.OK);
		}
		public bool ShowQuestion(string message, Player toPlayer) {
			DialogResult result = WinMessageBox.Show(controller.Icon, message, "Message to " + ChessModelBase.PlayerName(toPlayer), MessageBoxButtons.YesNo);
			// Either OK or Yes counts as agreement; any other result returns false.
			return result == DialogResult.OK || result == DialogResult.Yes;
		}
		void ShowNewGame() {
			controller.moveList.Items.Clear();
			// Every cell is rewritten, so squares that do not hold a Piece are cleared rather than
			// keeping an old icon.
			for (int y = 0; y < modelBase.Board.SizeY; ++y)
				for (int x = 0; x < modelBase.Board.SizeX; ++x) {
					Piece square = modelBase.Board[x, y] as Piece;
					if (square != null) {
						PlaceToken(x, y, square.Side, square.Token);
					}
					else {
						RemoveToken(x, y);
					}
				}
		}
		void UpdateStatus() {
			controller.promoList.Text = modelBase.CurrentPlayerPromotionName;
			// The status text is read as at least three entries: the turn line and two status
			// lines.
			var statusText = modelBase.GetStatusText();
			controller.turn.Text = statusText[0];
			controller.status1.Text = statusText[1];
			controller.status2.Text = statusText[2];
			UpdateEnables();
		}
		void UpdateEnables() {
			controller.gameMenuResign.Enabled = modelBase.IsUnderway;
			// Undo needs a game underway and at least one recorded ply.
			controller.gameMenuUndo.Enabled = modelBase.IsUnderway && modelBase.Plies.Count > 0;
			controller.drawMenu.Enabled = modelBase.IsUnderway;
			controller.drawMenuFiftyMoves.Enabled = modelBase.IsUnderway && modelBase.IsFiftyMoveRuleClaimable;
			controller.drawMenuThreefoldRepNow.Enabled = modelBase.IsUnderway && modelBase.IsThreefoldRepRuleClaimable;
			controller.drawMenuThreefoldRepAfter.Checked = modelBase.IsUnderway && modelBase.IsThreefoldRepDrawOnMoveRequested;
			controller.drawMenuRequest.Enabled = modelBase.IsUnderway;
			// When no game is underway, every control listed here ends up disabled, the board and
			// promotion choice included.
			controller.checkerboard.Enabled = modelBase.IsUnderway;
			controller.promoList.Enabled = modelBase.IsUnderway;
		}
		void RemoveToken(int cx, int cy) {
			controller.checkerboard.SetIcon(cx, cy, null);
		}
		void PlaceToken(int cx, int cy, Player player, Token token) {
			controller.checkerboard.SetIcon(cx, cy, pieceIcon[(int)player][(int)token]);
		}
		void ProcessCompletedMove() {
			// Plies.Top is the ply just made, so Plies.Count already includes it.
			Ply ply = modelBase.Plies.Top;
			String moveString = modelBase.Plies.Top.ToString();
			controller.checkerboard.ClearSelection();
			int index;
			// A black ply completes the last line, so the list must already hold White's line for
			// this move.
			if (ply.Moving.Side == Player.Black) {
				index = controller.moveList.Items.Count - 1;
				string lastMove = (string) (controller.moveList.Items[index]);
				controller.moveList.Items[index] = lastMove + "  " + moveString;
			}
			else {
				// A white ply starts a new line numbered Count / 2 + 1; after White's third ply
				// Count is 5, giving 5 / 2 + 1 = 3.
				int fullMove = modelBase.Plies.Count / 2 + 1;
				index = controller.moveList.Items.Count;
				controller.moveList.Items.Add(fullMove.ToString() + ".  " + moveString);
			}
			// Focus moves to the list and its last line is selected, marking the latest move.
			controller.moveList.Focus();
			controller.moveList.SetSelected(controller.moveList.Items.Count - 1, true);
		}
		void RemoveMove() {
			int index = (modelBase.Plies.Count - 1) / 2;
			if (modelBase.Plies.Count % 2 == 0) // undoing a black ply
				controller.moveList.Items[index] = (index + 1).ToString() + ".  " + modelBase.Plies[modelBase.Plies.Count - 2].ToString();
			else // undoing a white ply
				controller.moveList.Items.RemoveAt(index);
		}

		/// <summary>
		/// Shared by all views and filled once by the static constructor.
		/// </summary>
		static private Icon[][] pieceIcon;
		ChessController controller;
		private ChessModelBase modelBase;
	}
}
