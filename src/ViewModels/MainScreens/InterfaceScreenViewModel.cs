/*
 * Edits the interface settings: logo and background image paths, the default language, the set of
 * available languages, and the stored password. GetData copies the logo, background and current
 * language out of GlobalSettings.Instance into this view model, and Close writes them back; until
 * Close runs, logo and background edits live only here. Language toggles are different: they
 * change GlobalSettings.Instance.AvailableLanguages and CurrentLanguage at once. A password change
 * runs through OnValidatePassword, which briefly sets AskForValidation so the IDataErrorInfo
 * indexer reports errors, then checks the fields with CheckSave, stores the new bytes and
 * publishes a popup through the event aggregator.
 */
using Norbezo.Models;
using Norbezo.Utils;
using Launcher.Properties;
using System;
using System.ComponentModel;
using System.Security;
using System.Windows;
using System.Windows.Input;
using Norbezo.Extensions;
using Launcher.DataManager;
using Launcher.Events;
using Prism.Commands;

namespace Launcher.ViewModels.MainScreens
{
    public class InterfaceScreenViewModel : Norbezo.ViewModels.BaseViewModel, IDataErrorInfo, Models.IRegion
    {
        /// <summary>
        /// Raised only after a successful password change, once the three password properties have
        /// been replaced.
        /// </summary>
        public event EventHandler ResetPasswordRequested;
        protected virtual void OnResetPasswordRequested()
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var handler = ResetPasswordRequested;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        public SecureString OldPass
        {
            get { return _oldPass; }
            set
            {
                _oldPass = value;
                OnPropertyChanged("OldPass");
            }
        }
        public SecureString NewPass
        {
            get { return _newPass; }
            set
            {
                _newPass = value;
                OnPropertyChanged("NewPass");
            }
        }
        public SecureString ConfPass
        {
            get { return _confPass; }
            set
            {
                _confPass = value;
                OnPropertyChanged("ConfPass");
            }
        }

        public string LogoPath
        {
            get { return _logoPath; }
            set
            {
                _logoPath = value;
                OnPropertyChanged("LogoPath");
            }
        }
        public string BackgroundPath
        {
            get { return _backgroundPath; }
            set
            {
                _backgroundPath = value;
                OnPropertyChanged("BackgroundPath");
            }
        }
        public ELanguage DefaultLanguage
        {
            get { return _defaultLanguage; }
            set
            {
                _defaultLanguage = value;
                OnPropertyChanged("DefaultLanguage");
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        public ICommand ValidePasswordCommand { get; set; }
        public ICommand SelectLogoCommand { get; set; }
        public ICommand LanguageTouchedCommand { get; set; }
        public ICommand DeleteBackgroundCommand { get; set; }

        public InterfaceScreenViewModel()
        {
            // Name holds the localized title in upper case; OnLocaleChanged recomputes it, so it
            // follows the current culture.
            Name = Properties.Resources.Settings_Interface.ToUpper();

            ValidePasswordCommand = new DelegateCommand(OnValidatePassword);
            SelectLogoCommand = new DelegateCommand<object>(OnSelectLogo);
            LanguageTouchedCommand = new DelegateCommand<object>(OnLanguageTouched);
            DeleteBackgroundCommand = new DelegateCommand(OnDeleteBackground);

            Norbezo.Localization.ResourceManagerService.LocaleChanged += OnLocaleChanged;
        }

        private void OnDeleteBackground()
        {
            // Only clears the local value; GlobalSettings.Instance.BackgroundPath becomes null
            // when Close runs.
            BackgroundPath = null;
        }

        /// <summary>
        /// Toggles the language's membership in the shared available list, with immediate effect on
        /// GlobalSettings. Example: available [A, B], current A, default A; touching A removes it,
        /// current becomes B, and DefaultLanguage follows to B. If the list becomes empty, the
        /// current language falls back to the enum's zero value.
        /// </summary>
        private void OnLanguageTouched(object obj)
        {
            // The command parameter must be a boxed ELanguage; any other type makes this unboxing
            // cast throw.
            ELanguage lang = (ELanguage)obj;

            if (GlobalSettings.Instance.AvailableLanguages.Contains(lang))
            {
                GlobalSettings.Instance.AvailableLanguages.Remove(lang);

                if (lang == GlobalSettings.Instance.CurrentLanguage)
                {
                    GlobalSettings.Instance.CurrentLanguage = GlobalSettings.Instance.AvailableLanguages.Count > 0 ?
                        GlobalSettings.Instance.AvailableLanguages[0] : (ELanguage)0;
                }
                // Close applies DefaultLanguage, so it must not keep the removed language.
                if (lang == DefaultLanguage)
                    DefaultLanguage = GlobalSettings.Instance.CurrentLanguage;
            }
            else
            {
                // Adding a language leaves both CurrentLanguage and DefaultLanguage unchanged.
                GlobalSettings.Instance.AvailableLanguages.Add(lang);
            }
        }
        private void OnLocaleChanged(object s, Norbezo.Localization.LocaleChangedEventArgs e)
        {
            Name = Properties.Resources.Settings_Interface.ToUpper();
        }

        /// <summary>
        /// DefaultLanguage overwrites CurrentLanguage here, so any current language set by
        /// OnLanguageTouched is replaced by the default when the screen closes.
        /// </summary>
        public void Close()
        {
            GlobalSettings.Instance.LogoPath = LogoPath;
            GlobalSettings.Instance.BackgroundPath = BackgroundPath;
            GlobalSettings.Instance.CurrentLanguage = DefaultLanguage;
        }
        /// <summary>
        /// Reloads from GlobalSettings and discards any edits not yet written by Close.
        /// </summary>
        public void GetData()
        {
            LogoPath = GlobalSettings.Instance.LogoPath;
            BackgroundPath = GlobalSettings.Instance.BackgroundPath;
            DefaultLanguage = GlobalSettings.Instance.CurrentLanguage;
        }

        /// <summary>
        /// The parameter string picks the target: "Logo" sets LogoPath and "Background" sets
        /// BackgroundPath. Any other value, or a cancelled dialog, changes neither. Focus is
        /// cleared in every case, queued on the dispatcher at Render priority rather than run
        /// inline.
        /// </summary>
        private void OnSelectLogo(object o)
        {
            string name = o as string;
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".jpg",
                Filter = "Image files (*.jpg,*.jpeg,*.png,*.bmp)|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*"
            };

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                if (name == "Logo")
                {
                    LogoPath = dlg.FileName;
                }

                if(name == "Background")
                {
                    BackgroundPath = dlg.FileName;
                }
            }
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                new Action(Keyboard.ClearFocus));
        }
        private void OnValidatePassword()
        {
            // The indexer reports errors only while this flag is true. Raising PropertyChanged for
            // the three fields inside this window lets bindings that consult IDataErrorInfo
            // re-query it, and resetting the flag afterwards stops later reads from showing
            // errors.
            AskForValidation = true;
            // Runs synchronously, so focus is already cleared before the change notifications
            // below are raised.
            Application.Current.Dispatcher.Invoke(new Action(Keyboard.ClearFocus));

            OnPropertyChanged("OldPass");
            OnPropertyChanged("NewPass");
            OnPropertyChanged("ConfPass");

            AskForValidation = false;

            string text;
            // Failure brush by default; CheckSave supplies the matching message, and both are
            // replaced only on success.
            var background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FFff8f6c");

            if (CheckSave(out text))
            {
                // CheckSave has already confirmed that NewPass and ConfPass have equal bytes, so
                // storing either one gives the same result.
                GlobalSettings.Instance.Password = ConfPass.ToByteArray();

                OldPass = "".ToSecureString();
                NewPass = "".ToSecureString();
                ConfPass = "".ToSecureString();

                OnResetPasswordRequested();

                background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#FF8bc24c");
                text = Launcher.Properties.Resources.Save_Success;
            }

            // A popup is published on both success and failure, with the text and brush chosen
            // above.
            App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs
            {
                Message = text,
                Background = background,
                ActiveTime = 5
            });
        }

        /// <summary>
        /// Applies three rules in order and stops at the first failure: all fields filled, old
        /// password bytes equal to GlobalSettings.Instance.Password, then new equal to
        /// confirmation. Example: if all three are filled, the old one is wrong and new differs
        /// from confirm, only Save_ErrorOldPass is returned.
        /// </summary>
        private bool CheckSave(out string errorMsg)
        {
            errorMsg = String.Empty;

            if (OldPass.IsNullOrEmpty() || NewPass.IsNullOrEmpty() || ConfPass.IsNullOrEmpty())
            {
                errorMsg = Launcher.Properties.Resources.Save_ErrorField;
                return false;
            }
            if (!PasswordHashing.SequenceEquals(OldPass.ToByteArray(), GlobalSettings.Instance.Password))
            {
                errorMsg = Launcher.Properties.Resources.Save_ErrorOldPass;
                return false;
            }
            if (!PasswordHashing.SequenceEquals(NewPass.ToByteArray(), ConfPass.ToByteArray()))
            {
                errorMsg = Launcher.Properties.Resources.Save_ErrorConfPass;
                return false;
            }
            return true;
        }

        /// <summary>
        /// IDataErrorInfo per-property error: null means no error. It returns null for every column
        /// while AskForValidation is false, and for any name other than the three password
        /// properties. A mismatch between new and confirmation is reported only under ConfPass, and
        /// only when ConfPass is not empty.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "OldPass":
                        if (AskForValidation == true && _oldPass.IsNullOrEmpty())
                        {
                            result = Launcher.Properties.Resources.PwdDataVal_OldPass;
                        }
                        else if (AskForValidation == true &&
                            !PasswordHashing.SequenceEquals(OldPass.ToByteArray(), GlobalSettings.Instance.Password))
                        {
                            result = Launcher.Properties.Resources.Save_ErrorOldPass;
                        }
                        break;
                    case "NewPass":
                        if (AskForValidation == true && _newPass.IsNullOrEmpty())
                        {
                            result = Launcher.Properties.Resources.PwdDataVal_NewPass;
                        }
                        break;
                    case "ConfPass":
                        if (AskForValidation == true && _confPass.IsNullOrEmpty())
                        {
                            result = Launcher.Properties.Resources.PwdDataVal_ConfPass;
                        }
                        else if (AskForValidation == true && !PasswordHashing.SequenceEquals(NewPass.ToByteArray(), ConfPass.ToByteArray()))
                        {
                            result = Launcher.Properties.Resources.PwdDataVal_ConfPass2;
                        }
                        break;
                }
                return result;
            }
        }
        /// <summary>
        /// No object-level error is reported; all validation goes through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        /// <summary>
        /// A plain field, so setting it raises no change notification; OnValidatePassword keeps it
        /// true only while the three password notifications are raised.
        /// </summary>
        public bool AskForValidation;
        private SecureString _oldPass;
        private SecureString _newPass;
        private SecureString _confPass;
        private string _logoPath;
        private ELanguage _defaultLanguage;
        private string _backgroundPath;
        private string _name;
    }
}
