/*
 * Drives the WinForms chess window as a user would: a ChessController built with ChessViewFactory
 * is shown, checkerboard cells are clicked through the protected mouse handler, and menu items are
 * clicked in code, with results read from the move list and the labels.
 */
using System.Reflection;
using System.Windows.Forms;
using WinChessController;
using WinChessView;
using WinGameControls;
using Xunit;

namespace ChessTests
{
    /// <summary>The WinForms window, made as Program.Main makes it; needs a display (xvfb-run).</summary>
    public class WinChessTests
    {
        static ChessController Open()
        {
            var window = new ChessController(new ChessViewFactory());
            window.Show();
            // Pending messages are processed so the window is shown and laid out before any
            // clicks.
            Application.DoEvents();
            return window;
        }

        /// <summary>A left click at the middle of a cell, through the checkerboard's mouse handling.</summary>
        static void Click(WinCheckerboard board, int cellX, int cellY)
        {
            // Each axis is split into 16 half-cells, so 2 * cell + 1 half-cells is the middle of a
            // cell, and y is flipped so rank 0 sits at the bottom: on a 400-pixel board, cellY 1
            // gives 399 - 75 = 324.
            var args = new MouseEventArgs(MouseButtons.Left, 1, (2 * cellX + 1) * board.Width / 16,
                board.Height - 1 - (2 * cellY + 1) * board.Height / 16, 0);
            // OnMouseClick is protected, so it is reached through reflection.
            typeof(Control).GetMethod("OnMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(board, new object[] { args });
        }

        [Fact]
        public void ClicksPlayAMove()
        {
            using (var window = Open())
            {
                Click(window.checkerboard, 4, 1);
                Click(window.checkerboard, 4, 3);
                Assert.Equal("1.  e4", window.moveList.Items[0]);
                Assert.Equal("Black", window.turn.Text);
            }
        }

        [Fact]
        public void OfferedDrawAnsweredYes()
        {
            using (var window = Open())
            using (var answer = new Timer { Interval = 100 })
            {
                // The Yes button is clicked from a timer tick while PerformClick below has not yet
                // returned; the timer is stopped first so that later ticks click nothing.
                answer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        foreach (Control control in form.Controls)
                            if (control is Button yes && yes.DialogResult == DialogResult.Yes)
                            {
                                answer.Stop();
                                yes.PerformClick();
                                return;
                            }
                };
                answer.Start();
                window.drawMenuRequest.PerformClick();
                Assert.Equal("Draw", window.status1.Text);
            }
        }
    }
}
