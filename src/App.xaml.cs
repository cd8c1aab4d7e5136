using System.Windows;
using Launcher.ViewModels;
using Launcher.Views;
using Norbezo.VirtualKeyboard.ViewModel;
using Prism.Events;

namespace Launcher
{
    /// <summary>
    /// Start-up: the shared event aggregator and keyboard come first, then the shell and its
    /// window.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Package name under which the updater installs the launcher.
        /// </summary>
        public const string PackageId = "Launcher";

        /// <summary>
        /// Distance in pixels under which a touch still counts as a tap.
        /// </summary>
        public const double TapTolerance = 10;

        public static EventAggregator EventAggregator { get; private set; }

        public static VirtualKeyboardViewModel VirtualKeyBoardViewModel { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            EventAggregator = new EventAggregator();
            VirtualKeyBoardViewModel = new VirtualKeyboardViewModel();

            var shellViewModel = new ShellViewModel();
            shellViewModel.Load();

            MainWindow = new ShellView { DataContext = shellViewModel };
            MainWindow.Show();
        }
    }
}
