namespace Launcher.Views.MainScreens
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using ViewModels.MainScreens;

    public partial class InterfaceScreenView : UserControl, IDisposable
    {
        public InterfaceScreenViewModel ViewModel
        {
            get => (InterfaceScreenViewModel)DataContext;
            set => DataContext = value;
        }

        public InterfaceScreenView()
        {
            InitializeComponent();
            // Deferred to Loaded priority, so ViewModel is read after the constructor returns
            // rather than during it.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                ViewModel.GetData();
                ViewModel.ResetPasswordRequested += OnResetPassword;
            }));
            this.Unloaded += OnUnloaded;
        }

        private void OnResetPassword(object sender, EventArgs e)
        {
            OldPasswordBox.ResetPassword();
            NewPasswordBox.ResetPassword();
            RePasswordBox.ResetPassword();
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Dispose();
        }
        public void Dispose()
        {
            // Work happens only on the dispatcher thread. Called from any other thread, such as
            // the finalizer, this does nothing.
            if (this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Unhooked first so a later Unloaded does not run this again.
                    this.Unloaded -= OnUnloaded;
                    if (Logo != null)
                    {
                        var image = Logo.Source as BitmapImage;
                        if (image != null && image.StreamSource != null)
                        {
                            image.StreamSource.Dispose();
                            Logo.Source = null;
                        }
                        Logo = null;
                    }

                    if (ViewModel != null)
                    {
                        // Must run before ViewModel is cleared, because the getter reads
                        // DataContext and would then return null.
                        ViewModel.ResetPasswordRequested -= OnResetPassword;
                    }
                    ViewModel = null;
                });
            }
        }

        ~InterfaceScreenView()
        {
            Dispose();
        }
    }
}
