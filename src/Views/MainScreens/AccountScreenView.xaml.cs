using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Account page: licence status and key, with the buttons to activate, release or fall back to
    /// demo mode. The licence is checked each time the page opens.
    /// </summary>
    public partial class AccountScreenView : UserControl
    {
        public AccountScreenViewModel ViewModel
        {
            get { return DataContext as AccountScreenViewModel; }
        }

        public AccountScreenView()
        {
            InitializeComponent();
            // Deferred to Loaded priority, so the DataContext given by the region's DataTemplate is
            // set before the check runs; the check also creates LicValCommand and LicDemCommand.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                if (ViewModel != null)
                {
                    ViewModel.CheckLicense();
                }
            }));
        }
    }
}
