using System.Windows.Forms;

namespace WinChessController {
	public interface IChessViewFactory {
		void Make(ChessController controller, BoardgameModelViewed.ChessModelBase modelbase);
	}
}
