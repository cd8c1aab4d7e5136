/*
 * A settings-button user control bound to an ApplicationViewModel through its DataContext. On
 * unload it disposes itself, releasing the logo image's stream and clearing the view model.
 */
using System;
using System.Windows;
using Launcher.ViewModels;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Launcher.Views.UiElements.Buttons
{
    public partial class ApplicationSettingButtonView : UserControl, IDisposable
    {
        public ApplicationViewModel ViewModel
        {
            // Returns null when the DataContext is not an ApplicationViewModel.
            get => DataContext as ApplicationViewModel;
            set => DataContext = value;
        }

        public ApplicationSettingButtonView()
        {
            InitializeComponent();
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Dispose();
        }

        public void Dispose()
        {
            // Unhooking first stops a later Unloaded from calling Dispose again.
            Unloaded -= OnUnloaded;

            // Teardown only runs when called on the control's dispatcher thread; other threads
            // return without clearing anything.
            if (Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    if (Logo != null)
                    {
                        // Disposes the stream behind the logo before its Source is cleared.
                        if (Logo.Source != null && ((Logo.Source as System.Windows.Media.Imaging.BitmapImage).StreamSource != null))
                        {
                            (Logo.Source as System.Windows.Media.Imaging.BitmapImage).StreamSource.Dispose();
                            Logo.Source = null;
                        }
                        Logo = null;
                    }
                    ViewModel = null;
                });
            }
        }
    }
}
