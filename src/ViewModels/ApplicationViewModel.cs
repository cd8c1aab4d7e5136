/*
 * Wraps an ApplicationModel for a touch UI. A touch-up with no touch-move before it publishes an
 * ApplicationEvent through the app-wide event aggregator, while any move marks the gesture as a
 * manipulation and suppresses that event. CanSave validates the model before saving and, as a side
 * effect, fills empty localized fields from the current language. Dispose raises DeleteRequested,
 * disposes the model and unsubscribes from the VisualProperties singleton that the constructor
 * subscribed to.
 */
using System;
using System.IO;
using System.Windows.Input;
using Norbezo.Models;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Prism.Commands;
using Launcher.Views;
using Microsoft.Win32;
using Prism.Events;

namespace Launcher.ViewModels
{
    public class ApplicationViewModel : BaseViewModel
    {
        public event EventHandler DeleteRequested;
        protected virtual void OnDeleteRequested()
        {
            EventHandler handler = DeleteRequested;
            if (handler != null) handler(this, new EventArgs());
        }

        private ApplicationModel _model;
        /// <summary>
        /// Set by each touch-move and cleared at the end of every touch-up, so it only tracks the
        /// current gesture.
        /// </summary>
        public bool IsManipulated;
        private ESelectionState _selectionState;

        public ApplicationViewModel()
        {
            TouchMoveCommand = new DelegateCommand(OnTouchMove);
            TouchUpCommand = new DelegateCommand(OnTouchUp);

            Model = new ApplicationModel();

            // The singleton keeps a reference to this instance through this handler until Dispose
            // removes it.
            VisualProperties.Instance.VisualStateChanged += InstanceOnVisualStateChanged;
        }

        private void InstanceOnVisualStateChanged(object sender, EVisualState eVisualState)
        {
            // Any change of visual state clears the selection, and the setter raises the change
            // notification.
            SelectionState = ESelectionState.None;
        }

        #region Properties

        public ApplicationModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
            }
        }

        public ESelectionState SelectionState
        {
            get { return _selectionState; }
            set { _selectionState = value; OnPropertyChanged("SelectionState"); }
        }

        public ICommand TouchMoveCommand { get; set; }
        public ICommand TouchUpCommand { get; set; }
        #endregion

        #region Methods

        private void OnTouchMove()
        {
            IsManipulated = true;
        }

        private void OnTouchUp()
        {
            if (!IsManipulated)
            {
                Console.WriteLine(Model.NameFolder + " : Je fais semblant de lancer une application. Lalala...");
                // Subscribers receive this view model as Sender and its model as App.
                App.EventAggregator.GetEvent<ApplicationEvent>().Publish(new ApplicationEventArgs(){Sender = this, App = Model});
            }
            IsManipulated = false;
        }

        /// <summary>
        /// Checks run in a fixed order and put the first failure's message in errorMsg; errorMsg is
        /// empty only on success.
        /// </summary>
        public bool CanSave(out string errorMsg)
        {
            var currentLanguage = GlobalSettings.Instance.CurrentLanguage;
            //Name check
            if (Model.LocalizedName.ContainsKey(currentLanguage) && !string.IsNullOrEmpty(Model.LocalizedName[currentLanguage]))
            {
                //Affect the current name to all other empty languages
                foreach (var availableLanguage in GlobalSettings.Instance.AvailableLanguages)
                {
                    // A language counts as missing when it has no key or an empty value; for
                    // example, current "en" = "Foo" with "fr" absent gives "fr" = "Foo".
                    if (!Model.LocalizedName.ContainsKey(availableLanguage) || string.IsNullOrEmpty(Model.LocalizedName[availableLanguage]))
                    {
                        Model.LocalizedName[availableLanguage] = Model.LocalizedName[currentLanguage];
                    }
                }
            }
            else
            {
                errorMsg = Resources.AppSave_ErrorField;
                return false;
            }

            //Description check
            if (Model.LocalizedDescription.ContainsKey(currentLanguage) && !string.IsNullOrEmpty(Model.LocalizedDescription[currentLanguage]))
            {
                foreach (var availableLanguage in GlobalSettings.Instance.AvailableLanguages)
                {
                    if (!Model.LocalizedDescription.ContainsKey(availableLanguage) ||
                        string.IsNullOrEmpty(Model.LocalizedDescription[availableLanguage]))
                    {
                        Model.LocalizedDescription[availableLanguage] = Model.LocalizedDescription[currentLanguage];
                    }
                }
            }
            else
            {
                // Names copied above stay in the model even though this check fails.
                errorMsg = Resources.AppSave_ErrorField;
                return false;
            }

            if (string.IsNullOrEmpty(Model.PictureLinePath) || string.IsNullOrEmpty(Model.AppPath))
            {
                errorMsg = Resources.AppSave_ErrorField;
                return false;
            }

            // Only reached after both paths are known to be non-empty.
            if (!File.Exists(Model.PictureLinePath))
            {
                errorMsg = Resources.AppSave_ErrorPicture;
                return false;
            }

            if (!DataWrapper.IsAppPathAvailable(Model.AppPath))
            {
                errorMsg = Resources.AppSave_ErrorExe;
                return false;
            }

            errorMsg = "";
            return true;
        }

        public void Dispose()
        {
            // Raised before the model is disposed and cleared, so handlers still see Model set.
            OnDeleteRequested();

            if (Model != null)
            {
                Model.Dispose();
            }

            Model = null;
            _isInitialized = false;

            VisualProperties.Instance.VisualStateChanged -= InstanceOnVisualStateChanged;
        }

        private bool _isInitialized = false;
        /// <summary>
        /// Calls Model.Initialize at most once, until Dispose resets the flag.
        /// </summary>
        public void Initialize()
        {
            if (!_isInitialized)
            {
                Model.Initialize();
                _isInitialized = true;
            }
        }

        #endregion
    }
}
