using System;
using System.Runtime.InteropServices;
using System.Windows;
using Launcher.ViewModels;

namespace Launcher.Views
{
    /// <summary>
    /// Small topmost window over the launched program, holding its close button. Shown while the
    /// program runs.
    /// </summary>
    public partial class WidgetView : Window
    {
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        public WidgetView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as WidgetViewModel;
            if (viewModel == null) return;

            viewModel.ApplicationLaunched += OnApplicationLaunched;
            // Raised from the process's own thread when the program exits by itself.
            viewModel.ApplicationClosed += (s, args) => Dispatcher.BeginInvoke(new Action(Hide));
        }

        /// <summary>
        /// Also raised for a second tap while the program runs: the program is brought forward.
        /// </summary>
        private void OnApplicationLaunched(object sender, EventArgs e)
        {
            var process = ((WidgetViewModel)sender).CurrentProcess;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (process != null && !process.HasExited)
                {
                    SetForegroundWindow(process.MainWindowHandle);
                }
                Left = SystemParameters.PrimaryScreenWidth - Width;
                Top = 0;
                Show();
            }));
        }
    }
}
