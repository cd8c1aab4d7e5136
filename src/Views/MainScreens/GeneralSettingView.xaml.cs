using System.Windows.Controls;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// General settings: one tab per page (interface, account) and the current page. Its
    /// DataContext is a GeneralSettingViewModel.
    /// </summary>
    public partial class GeneralSettingView : UserControl
    {
        public GeneralSettingView()
        {
            InitializeComponent();
        }
    }
}
