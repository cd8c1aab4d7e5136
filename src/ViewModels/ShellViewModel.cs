/*
 * Top-level view model that switches the screen between the start screen, the launcher and
 * settings, and hosts one external application through WidgetViewModel. It listens on the event
 * aggregator for application starts and closes, keyboard focus and popups. It also listens to its
 * child view models for entering, menu actions and the end of settings. Menu actions (opening
 * settings, closing the launcher, rebooting, shutting down) wait in PasswordAction and run only
 * after ValidatePasswordCommand finds that the entered password matches the stored one. A timer
 * polls idle time every two seconds and, past the configured limit, closes the running application
 * and returns to the start screen.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.ViewModels.MainScreens;
using Launcher.ViewModels.UiElements;
using Launcher.Properties;
using Prism.Commands;
using System.Security;
using System.Windows.Media;
using Norbezo.Extensions;
using Norbezo.Utils;

namespace Launcher.ViewModels
{
    public class ShellViewModel : BaseViewModel, IContainer
    {
        private LauncherViewModel _launcherViewModel;
        private SettingsViewModel _settingsViewModel;
        private StartScreenViewModel _startScreenViewModel;
        private WidgetViewModel _widgetViewModel;
        private MenuViewModel _menuViewModel;
        private bool _appLaunched;
        private bool _settingsVisible;
        private bool _isKeyboardVisible;
        private string _errorMsg;
        private bool _lockBackground;
        private bool _passwordVisible;
        private SecureString _password;
        private bool _startScreenVisible;
        private bool _popupIsOpen;
        private string _popupMessage;
        private ICommand _validatePasswordCommand;
        /// <summary>
        /// Set by OnMenuTouched and run by OnPwdValidate after a match; it keeps the last action
        /// chosen until the menu sets another.
        /// </summary>
        public Action PasswordAction;
        private SolidColorBrush _popupBackground;
        /// <summary>
        /// Timer of the popup shown last, kept so that a new popup can stop it before starting its
        /// own.
        /// </summary>
        private DispatcherTimer _popupTimer;

        public IRegion CurrentRegion
        {
            get { return _currentRegion; }
            set
            {
                _currentRegion = value;
                OnPropertyChanged(nameof(CurrentRegion));
            }
        }

        public ObservableCollection<IRegion> Regions { get; set; }
        /// <summary>
        /// Raised when the password entry should be emptied: when password mode is hidden, and
        /// again when settings open.
        /// </summary>
        public event EventHandler ResetPasswordRequested;


        protected virtual void OnResetPasswordRequested()
        {
            ResetPasswordRequested?.Invoke(this, new EventArgs());
        }
        public event EventHandler PasswordVisibilityChanged;
        protected virtual void OnPasswordVisibilityChanged()
        {
            PasswordVisibilityChanged?.Invoke(this, new EventArgs());
        }
        public LauncherViewModel LauncherViewModel
        {
            get { return _launcherViewModel; }
            set
            {
                _launcherViewModel = value;
                OnPropertyChanged(nameof(LauncherViewModel));
            }
        }

        public SettingsViewModel SettingsViewModel
        {
            get { return _settingsViewModel; }
            set
            {
                _settingsViewModel = value;
                OnPropertyChanged(nameof(SettingsViewModel));
            }
        }

        public StartScreenViewModel StartScreenViewModel
        {
            get { return _startScreenViewModel; }
            set
            {
                _startScreenViewModel = value;
                OnPropertyChanged(nameof(StartScreenViewModel));
            }
        }

        public WidgetViewModel WidgetViewModel
        {
            get { return _widgetViewModel; }
            set
            {
                _widgetViewModel = value;
                OnPropertyChanged(nameof(WidgetViewModel));
            }
        }

        public MenuViewModel MenuViewModel
        {
            get { return _menuViewModel; }
            set
            {
                _menuViewModel = value;
                OnPropertyChanged(nameof(MenuViewModel));
            }
        }

        public bool AppLaunched
        {
            get { return _appLaunched; }
            set
            {
                _appLaunched = value;
                OnPropertyChanged(nameof(AppLaunched));
            }
        }

        public bool SettingsVisible
        {
            get { return _settingsVisible; }
            set
            {
                _settingsVisible = value;
                OnPropertyChanged(nameof(SettingsVisible));
            }
        }

        public bool IsKeyboardVisible
        {
            get { return _isKeyboardVisible; }
            set
            {
                _isKeyboardVisible = value;
                OnPropertyChanged(nameof(IsKeyboardVisible));
            }
        }

        public string ErrorMsg
        {
            get { return _errorMsg; }
            set
            {
                _errorMsg = value;
                OnPropertyChanged(nameof(ErrorMsg));
            }
        }

        public bool LockBackground
        {
            get { return _lockBackground; }
            set
            {
                _lockBackground = value;
                OnPropertyChanged(nameof(LockBackground));
            }
        }

        public bool PasswordVisible
        {
            get { return _passwordVisible; }
            set
            {
                _passwordVisible = value;
                OnPropertyChanged(nameof(PasswordVisible));
            }
        }

        public SecureString PasswordSecureString
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(PasswordSecureString));
            }
        }

        public bool StartScreenVisible
        {
            get { return _startScreenVisible; }
            set
            {
                _startScreenVisible = value;
                OnPropertyChanged(nameof(StartScreenVisible));
            }
        }

        public bool PopupIsOpen
        {
            get { return _popupIsOpen; }
            set
            {
                _popupIsOpen = value;
                OnPropertyChanged(nameof(PopupIsOpen));
            }
        }

        public string PopupMessage
        {
            get { return _popupMessage; }
            set
            {
                _popupMessage = value;
                OnPropertyChanged(nameof(PopupMessage));
            }
        }

        public SolidColorBrush PopupBackground
        {
            get { return _popupBackground; }
            set
            {
                _popupBackground = value;
                OnPropertyChanged(nameof(PopupBackground));
            }
        }

        public ICommand ValidatePasswordCommand
        {
            get { return _validatePasswordCommand; }
            set { _validatePasswordCommand = value; OnPropertyChanged(nameof(ValidatePasswordCommand)); }
        }

        public ICommand CloseCommand { get; set; }
        public ICommand ClosePasswordModeCommand { get; set; }

        public ShellViewModel()
        {
            ValidatePasswordCommand = new DelegateCommand(OnPwdValidate);
            IsKeyboardVisible = false;
            CloseCommand = new DelegateCommand(Close);
            ClosePasswordModeCommand = new DelegateCommand(OnClosePassword);

            LauncherViewModel = new LauncherViewModel();
            SettingsViewModel = new SettingsViewModel();
            // Settings report the end of a save through this event, which switches back to the
            // launcher.
            SettingsViewModel.CloseSettingRequested += SettingsViewModelOnCloseSetting;

            StartScreenViewModel = new StartScreenViewModel();
            StartScreenViewModel.VideoPath = "C:\\ProgramData\\Bellabex\\LauncherV2\\Background 3 Loop.mp4";
            StartScreenViewModel.EnterButtonTouched += OnLauncherEntered;

            // The three main screens; every assignment of CurrentRegion in this class picks one of
            // them, starting with the start screen.
            Regions = new ObservableCollection<IRegion>
            {
                StartScreenViewModel,
                LauncherViewModel,
                SettingsViewModel
            };

            CurrentRegion = StartScreenViewModel;

            StartScreenVisible = true;

            WidgetViewModel = new WidgetViewModel();

            MenuViewModel = new MenuViewModel();
            MenuViewModel.MenuTouched += OnMenuTouched;

            // ApplicationEvent drives starting, refocusing and closing the hosted app;
            // KeyboardEvent shows or hides the virtual keyboard; PopupEvent shows messages such as
            // the save result.
            App.EventAggregator.GetEvent<ApplicationEvent>().Subscribe(OnAppEvent);
            App.EventAggregator.GetEvent<KeyboardEvent>().Subscribe(OnFocusChanged);
            App.EventAggregator.GetEvent<PopupEvent>().Subscribe(OnPopupEvent);

            App.VirtualKeyBoardViewModel.EscapePressed += OnEscapePressed;

            var timer = new DispatcherTimer();
            timer.Tick += IdleTimerOnTick;
            // Interval starts at zero, so adding two seconds makes the timer tick every two
            // seconds.
            timer.Interval += new TimeSpan(0, 0, 0, 2);
            timer.Start();

            string rootDirectory;
            if (AutoUpdaterUtils.IsInstalledWithSquirrel(App.PackageId, out rootDirectory))
            {
                // BeginInvoke at Render priority runs the update after the constructor has
                // returned, not during it. It is queued only when Squirrel reports an install and
                // yields its root directory.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render,
                    new Action(() => {
                       
                        AutoUpdaterUtils.AutoUpdate(App.PackageId, rootDirectory);
                    }));
            }
        }

        private void OnPopupEvent(PopupEventArgs obj)
        {
            PopupIsOpen = true;
            PopupMessage = obj.Message;
            PopupBackground = obj.Background;
            // An ActiveTime of zero or less leaves the popup open until something else closes it;
            // a positive value closes it after that many seconds. An earlier popup's timer no
            // longer closes this one.
            _popupTimer?.Stop();
            if (obj.ActiveTime > 0)
            {
                // The local copy lets the handler stop its own timer; for example, ActiveTime 3
                // gives a three-second Interval and a single tick.
                var timer = _popupTimer = new DispatcherTimer();
                timer.Interval = new TimeSpan(0 , 0, 0, obj.ActiveTime);
                timer.Tick += (sender, args) =>
                {
                    PopupIsOpen = false;
                    timer.Stop();
                };
                timer.Start();
            }
            
        }

        /// <summary>
        /// Example: with IdleTimer at 60, the first tick after IdleTime reaches 60 seconds resets
        /// the screens; since ticks are two seconds apart, the reset can come up to two seconds
        /// late. Nothing happens while the start screen is current or settings are visible.
        /// </summary>
        private void IdleTimerOnTick(object sender, EventArgs eventArgs)
        {
            var idleTime = IdleTimeDetector.GetIdleTimeInfo();
            // The type is written in full so that it names the type and not the property of the
            // same name.
            if (CurrentRegion is Launcher.ViewModels.MainScreens.StartScreenViewModel)
                return;

            if (idleTime.IdleTime.TotalSeconds >= GlobalSettings.Instance.IdleTimer
                && !StartScreenVisible && !SettingsVisible)
            {
                if (AppLaunched)
                {
                    // Closing through the widget ends the running app; the Closed event it
                    // publishes then clears AppLaunched and LockBackground in OnAppEvent.
                    WidgetViewModel.CloseCommand.Execute(null);
                }
                
                StartScreenVisible = true;
                if (MenuViewModel.MenuVisibility == EVisibility.Visible)
                    MenuViewModel.MenuTouchCommand.Execute(null);
                // Any open password prompt is hidden, and its reset requested, before the start
                // screen returns.
                ClosePasswordModeCommand.Execute(null);
                CurrentRegion = StartScreenViewModel;

                // Deferred to Render priority, so it runs after this tick's handler has returned.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                {
                    Keyboard.ClearFocus();
                }));
            }
        }

        private void OnLauncherEntered(object sender, EventArgs e)
        {
            StartScreenVisible = false;
            SettingsVisible = false;
            CurrentRegion = LauncherViewModel;
        }

        private void OnClosePassword()
        {
            HidePasswordMode();
        }

        private void OnEscapePressed()
        {
            IsKeyboardVisible = false;
        }

        private void OnFocusChanged(CustomKeyboardEventArgs obj)
        {
            // The virtual keyboard follows focus: it is shown when a control gains focus and
            // hidden when focus is lost or Escape is pressed.
            IsKeyboardVisible = obj.GotFocus;
        }

        /// <summary>
        /// Reached from the settings save continuation, which already runs on the UI thread, so
        /// Invoke runs the reload at once.
        /// </summary>
        private void SettingsViewModelOnCloseSetting(object sender, EventArgs eventArgs)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                DataWrapper.LoadConfiguration();
            });

            Console.WriteLine(GC.GetTotalMemory(false) + " Setting Closed" );
            CurrentRegion = LauncherViewModel;
            SettingsVisible = false;
            StartScreenVisible = false;
        }
        private IRegion _currentRegion;

        /// <summary>
        /// Each menu action first raises the password prompt and locks the background, while the
        /// chosen action waits in PasswordAction. Values other than the four cases keep the
        /// previous action.
        /// </summary>
        private void OnMenuTouched(object sender, EAction e)
        {
            LockBackground = true;
            PasswordVisible = true;

            switch (e)
            {
                case EAction.OpenSetting:
                    // Clears the password that was used to get in, then switches to settings.
                    PasswordAction = () =>
                    {
                        PasswordSecureString.Clear();
                        OnResetPasswordRequested();
                        CurrentRegion = SettingsViewModel;
                        SettingsVisible = true;
                    };
                    break;
                case EAction.CloseApp:
                    PasswordAction = () =>
                    {
                        CloseCommand.Execute(null);
                    };
                    break;
                case EAction.Reboot:
                    PasswordAction = () =>
                    {
                        // With shutdown, /r restarts and /s powers off; /t 0 means no delay and /f
                        // forces running applications to close.
                        Process.Start("shutdown", "/r /t 0 /f");
                    };
                    break;
                case EAction.Shutdown:
                    PasswordAction = () =>
                    {
                        Process.Start("shutdown", "/s /t 0 /f");
                    };
                    break;
            }

            OnPasswordVisibilityChanged();
        }

        /// <summary>
        /// The entered password is turned into bytes and compared with the stored one. On a match
        /// the prompt is hidden before the action runs, so the OpenSetting action's clearing and
        /// reset come after the reset in HidePasswordMode. A mismatch keeps the prompt open and
        /// shows WrongPassword.
        /// </summary>
        private void OnPwdValidate()
        {
            var pwBytes = PasswordSecureString.ToByteArray();
            var isEqual = PasswordHashing.SequenceEquals(pwBytes, GlobalSettings.Instance.Password);
            if (isEqual)
            {
                ErrorMsg = "";
                HidePasswordMode();
                PasswordAction();
                return;
            }
            ErrorMsg = Resources.WrongPassword;
        }

        private void HidePasswordMode()
        {
            LockBackground = false;
            PasswordVisible = false;
            OnResetPasswordRequested();
        }

        /// <summary>
        /// A Closed event resets the flags. A start request while an app runs only brings the
        /// widget forward, so one app runs at a time; otherwise the app is started and the
        /// background locked.
        /// </summary>
        private void OnAppEvent(ApplicationEventArgs obj)
        {
            if (obj.Closed)
            {
                AppLaunched = false;
                LockBackground = false;
                return;
            }
            if (AppLaunched)
            {
                WidgetViewModel.BringToFront(); 
                return;
            }

            AppLaunched = true;
            LockBackground = true;
            WidgetViewModel.StartApp(obj.App);
        }

        public void Load()
        {
            ResourceManagerService.RegisterManager("Resources", Resources.ResourceManager, true);
            // Assigning the language to itself runs its setter again, now after the manager above
            // has been registered.
            GlobalSettings.Instance.CurrentLanguage = GlobalSettings.Instance.CurrentLanguage;

            // Loads the configuration at startup; settings reload it in
            // SettingsViewModelOnCloseSetting.
            DataWrapper.LoadConfiguration();
        }

        /// <summary>
        /// Reached through CloseCommand from the CloseApp menu action after a password match; the
        /// hosted app is closed before WPF shuts down.
        /// </summary>
        private void Close()
        {
            LauncherViewModel.Close();
            WidgetViewModel.CloseApp();
            Application.Current.Shutdown();
        }
    }
}
