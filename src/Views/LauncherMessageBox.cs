/*
 * Shows a message box owned by the launcher's main window, so it stays above that window.
 */
using System.Windows;

namespace Launcher.Views
{
    /// <summary>
    /// Confirmation box over the launcher's main window.
    /// </summary>
    public static class LauncherMessageBox
    {
        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            // Without a current application or main window, the box opens unowned.
            var owner = Application.Current != null ? Application.Current.MainWindow : null;
            return owner != null ? MessageBox.Show(owner, text, caption, button) : MessageBox.Show(text, caption, button);
        }
    }
}
