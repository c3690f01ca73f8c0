using System.Windows;

namespace WpfGameControls
{
    /// <summary>
    /// Static helpers that show MessageDialog modally, owned by the application's main window.
    /// </summary>
    public static class WpfMessageBox
    {
        /// <summary>
        /// Displays a message to the user.
        /// </summary>
        /// <param name="message">The message to display.</param>
        /// <param name="caption">The captions of the message box.</param>
        public static void Show(string message, string caption) {
            MessageDialog dialog = new MessageDialog(message, caption, MessageBoxButton.OK);
            // Owner must be set before ShowDialog; the dialog then stays above the main window.
            dialog.Owner = Application.Current.MainWindow;
            dialog.ShowDialog();
        }

        /// <summary>
        /// Displays a question to the user.
        /// </summary>
        /// <param name="message">The message of the question.</param>
        /// <param name="caption">The caption of the message box.</param>
        /// <returns>Returns Yes if the user answered yes and No otherwise.</returns>
        public static MessageBoxResult ShowQuestion(string message, string caption)
        {
            MessageDialog dialog = new MessageDialog(message, caption, MessageBoxButton.YesNo);
            dialog.Owner = Application.Current.MainWindow;
            bool? result = dialog.ShowDialog();
            // Closing the dialog without Yes, for example from the title bar, gives null or false,
            // and both map to No.
            return (result.HasValue && result.Value == true) ? MessageBoxResult.Yes : MessageBoxResult.No;
        }
    }

}
