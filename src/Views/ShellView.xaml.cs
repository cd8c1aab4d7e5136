using System;
using System.Windows;
using System.Windows.Threading;
using Launcher.ViewModels;

namespace Launcher.Views
{
    /// <summary>
    /// Main window: shows the shell's current region with the menu, the password prompt, the popup
    /// and the on-screen keyboard over it.
    /// </summary>
    public partial class ShellView : Window
    {
        private WidgetView _widgetView;

        public ShellView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as ShellViewModel;
            if (viewModel == null) return;

            viewModel.ResetPasswordRequested += (s, args) => PasswordBox.ResetPassword();
            // The prompt becomes visible in the same call, so focus waits until it is laid out.
            viewModel.PasswordVisibilityChanged += (s, args) =>
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => PasswordBox.Focus()));

            _widgetView = new WidgetView { DataContext = viewModel.WidgetViewModel };
        }
    }
}
