using System;
using Boardgame;
using BoardgameModelViewed;
using BoardgameModel;

namespace WpfChess
{
	/// <summary>
	/// The application, starting with the chess window.
	/// </summary>
	public class App : System.Windows.Application
	{
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("ChessController.xaml", System.UriKind.Relative);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.STAThreadAttribute()]
        public static void Main()
        {
            WpfChess.App app = new WpfChess.App();
            app.InitializeComponent();
            app.Run();
        }
	}
}
