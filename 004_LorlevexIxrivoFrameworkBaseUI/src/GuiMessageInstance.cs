using System.Windows;

namespace Lorlevex.Ixrivo.Framework.Base.UI
{
    /// <summary>
    /// Message box realization of <see cref="IGuiMessage"/>.
    /// </summary>
    public class GuiMessageInstance : IGuiMessage
    {
        /// <summary>
        /// Show warning message.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        public void ShowWarning(string text, string caption)
        {
             MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation );
        }

        /// <summary>
        /// Show warning message. User can accept or refute it.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        /// <returns>User confirmation.</returns>
        public bool ShowWarningDlg(string text, string caption)
        {
            // Only Yes counts as confirmation; No, Cancel and closing all give false.
            MessageBoxResult res = MessageBox.Show(text, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Exclamation);
            return (res == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Show error message.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        public void ShowError(string text, string caption)
        {
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Show error message. User can accept or refute it.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        /// <returns>User confirmation.</returns>
        public bool ShowErrorDlg(string text, string caption)
        {
            // Only Yes counts as confirmation; No, Cancel and closing all give false.
            MessageBoxResult res = MessageBox.Show(text, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Hand);
            return (res == MessageBoxResult.Yes);
        }

        /// <summary>
        /// Show exclamation message.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        public void ShowExclamation(string text, string caption)
        {
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Show information message.
        /// </summary>
        /// <param name="text">Message text.</param>
        /// <param name="caption">Message caption.</param>
        public void ShowInformation(string text, string caption)
        {
            // Asterisk is the standard information icon.
            MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
    }
}
