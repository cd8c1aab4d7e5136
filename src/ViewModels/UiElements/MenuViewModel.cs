/*
 * Holds the state of a toggle menu. MenuTouchCommand shows or hides the menu. Each action command
 * raises MenuTouched with its EAction and then collapses the menu, so handlers run before the menu
 * closes.
 */
using Norbezo.Models;
using Launcher.Models;
using Prism.Commands;
using System;
using System.Windows.Input;

namespace Launcher.ViewModels.UiElements
{
    public class MenuViewModel : Norbezo.ViewModels.BaseViewModel
    {
        public event EventHandler<EAction> MenuTouched;
        protected virtual void OnMenuTouched(EAction action)
        {
            var handler = MenuTouched;

            if (handler != null)
            {
                handler(this, action);
            }
        }

        public EVisibility MenuVisibility
        {
            get { return _menuVisibility; }
            set
            {
                _menuVisibility = value;
                OnPropertyChanged("MenuVisibility");
            }
        }

        public ICommand MenuTouchCommand { get; set; }
        public ICommand SettingTouchCommand { get; set; }
        public ICommand CloseTouchCommand { get; set; }
        public ICommand ShutdownTouchCommand { get; set; }
        public ICommand RebootTouchCommand { get; set; }

        /// <summary>
        /// The menu starts collapsed.
        /// </summary>
        private EVisibility _menuVisibility = EVisibility.Collapsed;

        public MenuViewModel()
        {
            MenuTouchCommand = new DelegateCommand(OnMenuTouch);
            SettingTouchCommand = new DelegateCommand(OnSettingTouch);
            CloseTouchCommand = new DelegateCommand(OnCloseTouch);
            ShutdownTouchCommand = new DelegateCommand(OnShutdownTouch);
            RebootTouchCommand = new DelegateCommand(OnRebootTouch);
        }

        /// <summary>
        /// Every action handler follows the same order: raise the event first, then collapse. None
        /// of them check whether the menu is visible.
        /// </summary>
        private void OnRebootTouch()
        {
            OnMenuTouched(EAction.Reboot);
            MenuVisibility = EVisibility.Collapsed;
        }
        private void OnShutdownTouch()
        {
            OnMenuTouched(EAction.Shutdown);
            MenuVisibility = EVisibility.Collapsed;
        }
        private void OnCloseTouch()
        {
            OnMenuTouched(EAction.CloseApp);
            MenuVisibility = EVisibility.Collapsed;
        }
        private void OnSettingTouch()
        {
            OnMenuTouched(EAction.OpenSetting);
            MenuVisibility = EVisibility.Collapsed;
        }
        private void OnMenuTouch()
        {
            // Only Visible turns into Collapsed; any other value turns into Visible.
            MenuVisibility = MenuVisibility == EVisibility.Visible ? EVisibility.Collapsed : EVisibility.Visible;
        }
    }
}
