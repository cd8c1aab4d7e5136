using System.Windows.Controls;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Settings screen: one tab per settings region, the current region, a close button and a
    /// busy mark while saving. Its DataContext is a SettingsViewModel.
    /// </summary>
    public partial class SettingsView : UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
