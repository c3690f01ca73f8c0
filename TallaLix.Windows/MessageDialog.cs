using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinGameControls
{
    /// <summary>
    /// Represents a window that mimics the normal message
    /// dialog: the caption as its title, an optional icon,
    /// the message, and either an OK button or Yes and No buttons.
    /// </summary>
    public class MessageDialog : Form
    {
        #region Members

        /// <summary>
        /// Width of the dialog's client area.
        /// </summary>
        private const int DialogWidth = 400;

        /// <summary>
        /// Space between the border and the parts of the dialog.
        /// </summary>
        private const int Gap = 12;

        /// <summary>
        /// Left edge of the next button, working from the right.
        /// </summary>
        private int buttonX = DialogWidth - Gap;

        #endregion Members

        #region Construction

        /// <summary>
        /// Only OK and YesNo are supported; any other button set throws. boxIcon may be null, and
        /// then the message starts at the left gap.
        /// </summary>
        internal MessageDialog(Icon boxIcon, string message, string caption, MessageBoxButtons buttons)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;

            int textX = Gap;
            int top = Gap;
            if (boxIcon != null)
            {
                Icon = boxIcon;
                PictureBox picture = new PictureBox();
                picture.Image = boxIcon.ToBitmap();
                picture.SizeMode = PictureBoxSizeMode.AutoSize;
                picture.Location = new Point(Gap, Gap);
                Controls.Add(picture);
                // The message moves right of the icon, and the buttons must clear the icon's
                // bottom as well as the message's.
                textX = picture.Right + Gap;
                top = picture.Bottom;
            }

            // The message wraps within the dialog's width.
            Label messageText = new Label();
            messageText.Text = message;
            // Example: with no icon the message is 400 - 12 - 12 = 376 pixels wide.
            int textWidth = DialogWidth - textX - Gap;
            // A height of 0 with WordBreak fixes the width and lets the height grow to fit the
            // wrapped lines.
            Size textSize = TextRenderer.MeasureText(message, messageText.Font,
                new Size(textWidth, 0), TextFormatFlags.WordBreak);
            messageText.SetBounds(textX, Gap, textWidth, textSize.Height);
            Controls.Add(messageText);
            top = Math.Max(top, messageText.Bottom) + Gap;

            Button accept;
            if (buttons == MessageBoxButtons.OK)
            {
                accept = AddButton("O&K", DialogResult.OK, top);
                // With a single button, Escape also answers OK.
                CancelButton = accept;
            }
            else if (buttons == MessageBoxButtons.YesNo)
            {
                // No is added first so it ends up rightmost with Yes to its left; Escape answers
                // No.
                CancelButton = AddButton("&No", DialogResult.No, top);
                accept = AddButton("&Yes", DialogResult.Yes, top);
            }
            else
            {
                throw new NotSupportedException("All dialog types not yet implemented");
            }
            AcceptButton = accept;
            // The client height covers the button row plus a bottom gap; all buttons share the
            // default height.
            ClientSize = new Size(DialogWidth, top + accept.Height + Gap);
        }

        /// <summary>
        /// Add a button left of the ones already added, closing the dialog with a result.
        /// </summary>
        private Button AddButton(string text, DialogResult result, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            // Buttons stack leftward. Example with 75-pixel buttons: the first starts at 388 - 75
            // = 313, and the next one's right edge is 301.
            buttonX -= button.Width;
            button.Location = new Point(buttonX, top);
            buttonX -= Gap;
            Controls.Add(button);
            return button;
        }

        #endregion Construction
    }
}
