using System.Drawing;
using System.Windows.Forms;

namespace WinGameControls
{
    /// <summary>
    /// A WinMessageBox is a Windows message box that 
    /// resembles the standard Windows message box version.
    /// 
    /// A custom message box version is needed because 
    /// the Titles are too long to be placed within the
    /// the standard message box.
    /// 
    /// This is used to provide a game specific iconic image
    /// for the message.
    /// 
    /// Its usage is similar to the Windows Message Box.  The only
    /// difference is the icon is optional.
    /// 
    ///    static public DialogResult Show(Icon boxIcon,  // optional
    ///                                    string message,
    ///                                    string caption,
    ///                                    MessageBoxButtons buttons)
    /// 
    ///    and without the boxIcon.
    /// 
    /// </summary>
    public static class WinMessageBox
    {
        /// <summary>
        /// Show the message box.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        static public void Show(
                    string message,
                    string caption)
        {
            // The icon is passed as null and forwarded unchanged to MessageDialog. Only an OK
            // button is offered, so the result is dropped.
            Show(null, message, caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Show the message box.
        /// </summary>
        /// <param name="boxIcon">Optional Icon</param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        static public void Show(
                    Icon boxIcon,
                    string message,
                    string caption)
        {
            // Same as the overload above but with the given icon. With only an OK button there is
            // nothing to choose, so no result is returned.
            Show(boxIcon, message, caption, MessageBoxButtons.OK);
        }

        /// <summary>
        /// Show the message box.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <returns></returns>
        static public DialogResult Show(
                                string message,
                                string caption,
                                MessageBoxButtons buttons) 
        {
            // All overloads funnel into the four-argument version, so changes to how the box is
            // built belong there.
            return Show(null, message, caption, buttons);
        }

        /// <summary>
        /// Show the message box.
        /// </summary>
        /// <param name="boxIcon">Optional Icon</param>
        /// <param name="message"></param>
        /// <param name="caption"></param>
        /// <param name="buttons"></param>
        /// <returns></returns>
        static public DialogResult Show(
                                Icon boxIcon,
                                string message,
                                string caption,
                                MessageBoxButtons buttons) 
        {
            // The Show method returns the result of the call to the 
            // form.showDialog() method.
            DialogResult result = DialogResult.None;

            // Execute the dialog box
            using (MessageDialog mDlg = new MessageDialog(
                                    boxIcon,
                                    message,
                                    caption,
                                    buttons))
            {
                // ShowDialog blocks until the box closes, and a form shown modally is not disposed
                // when it closes, so the using block releases it here once the result has been
                // read.
                result = mDlg.ShowDialog();
            }
            return result;
        }
    }
}
