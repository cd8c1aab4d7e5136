/*
 * Code-behind for a screen that fades three language flags by the shared available-languages list
 * and clears three password boxes when its view model raises ResetPasswordRequested. The
 * constructor subscribes to the language collection at once but reaches the view model through
 * DataContext only when the dispatcher runs at Loaded priority. Unloaded leads to Dispose, which
 * detaches both handlers, closes the logo's stream and drops the view model.
 */
namespace Launcher.Views.MainScreens
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Launcher.DataManager;
    using Norbezo.Models;
    using ViewModels.MainScreens;

    public partial class InterfaceScreenView : UserControl, IDisposable
    {
        // Kept so Dispose unsubscribes from the same collection it subscribed to.
        private readonly ObservableCollection<ELanguage> _languages = GlobalSettings.Instance.AvailableLanguages;
        // Kept because the DataContext is already null when Unloaded runs (the view has left the
        // tree), so Dispose could not reach the view model to unsubscribe otherwise.
        private InterfaceScreenViewModel _subscribedViewModel;

        public InterfaceScreenViewModel ViewModel
        {
            // A DataContext of another type makes this cast throw; a null DataContext yields null.
            get => (InterfaceScreenViewModel)DataContext;
            set => DataContext = value;
        }

        public InterfaceScreenView()
        {
            InitializeComponent();
            _languages.CollectionChanged += OnLanguagesChanged;
            // Sets the starting opacities, since the handler fires only on later changes.
            RefreshFlags();
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                _subscribedViewModel = ViewModel;
                // Data is requested before the reset handler is attached, and only once per
                // construction.
                _subscribedViewModel.GetData();
                _subscribedViewModel.ResetPasswordRequested += OnResetPassword;
            }));
            this.Unloaded += OnUnloaded;
        }

        private void OnResetPassword(object sender, EventArgs e)
        {
            OldPasswordBox.ResetPassword();
            NewPasswordBox.ResetPassword();
            RePasswordBox.ResetPassword();
        }

        private void OnLanguagesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshFlags();
        }

        /// <summary>
        /// A flag is fully opaque while its language is available, faded otherwise.
        /// </summary>
        private void RefreshFlags()
        {
            // With languages {FR, ES}, Fr and Es stay at 1 and Gb drops to 0.3.
            Fr.Opacity = _languages.Contains(ELanguage.FR) ? 1 : 0.3;
            Gb.Opacity = _languages.Contains(ELanguage.EN) ? 1 : 0.3;
            Es.Opacity = _languages.Contains(ELanguage.ES) ? 1 : 0.3;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Dispose();
        }
        public void Dispose()
        {
            // Only the UI thread passes this check; the finalizer runs on another thread, so
            // disposal from there does nothing.
            if (this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.Unloaded -= OnUnloaded;
                    _languages.CollectionChanged -= OnLanguagesChanged;
                    if (Logo != null)
                    {
                        var image = Logo.Source as BitmapImage;
                        // Only a stream-backed bitmap has a stream to close; Source is then
                        // cleared so the image no longer points at it.
                        if (image != null && image.StreamSource != null)
                        {
                            image.StreamSource.Dispose();
                            Logo.Source = null;
                        }
                        // Nulling the field stops later Dispose calls from touching the logo
                        // again.
                        Logo = null;
                    }

                    if (_subscribedViewModel != null)
                    {
                        _subscribedViewModel.ResetPasswordRequested -= OnResetPassword;
                        _subscribedViewModel = null;
                    }
                    // Clears DataContext, letting the view drop its reference to the view model.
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
