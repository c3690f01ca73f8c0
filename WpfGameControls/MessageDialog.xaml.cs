using System.Windows;
using System.Windows.Controls;
using System;

namespace WpfGameControls
{
    /// <summary>
    /// Represents a windows that mimics the normal message
    /// dialog.
    /// </summary>
    public partial class MessageDialog : Window
    {
        #region Constructors
        
        /// <summary>
        /// Only OK and YesNo are supported; any other button set throws. In OK mode the single
        /// visible button is button3, and it becomes the default so Enter activates it.
        /// </summary>
        internal MessageDialog(string message, string caption, MessageBoxButton buttons) {
            InitializeComponent();
            // The window grows vertically to fit the message while its width stays fixed.
            SizeToContent = SizeToContent.Height;
            Title = caption;
            messageText.Text = message;

            if (buttons == MessageBoxButton.OK) {
                button2.Visibility = Visibility.Hidden;
                button3.Content = "O_K";
                button3.IsDefault = true;
            }
            else if (buttons == MessageBoxButton.YesNo) {
                button2.Content = "_Yes";
                button3.Content = "_No";
            }
            else {
                throw new NotSupportedException("All dialog types not yet implemented");
            }
        }

        #endregion

        #region Event handlers


        /// <summary>
        /// Setting DialogResult closes the modal dialog, and this is the only place it is set to
        /// true.
        /// </summary>
        private void button2_Click(object sender, RoutedEventArgs rArgs)
        {
            DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This check runs on Loaded because line indexes are only available once the text box
            // has been laid out.
            if (messageText.GetLastVisibleLineIndex() == 0)
            {   // Message text is only 1 line of text so center the text.
                messageText.TextAlignment = TextAlignment.Center;
            }

            if (button2.Visibility == Visibility.Hidden)
            {   // With only one button, focus it so that the keyboard will automatically activate it.
                button3.Focus();
            }
        }

        #endregion
    }
}
