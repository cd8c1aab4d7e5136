/*
 * Lets a PasswordBox be typed into from the application's virtual keyboard as well as a physical
 * one. Gaining keyboard focus publishes a KeyboardEvent and subscribes to
 * App.VirtualKeyBoardViewModel's key events. Losing focus publishes again and unsubscribes, so
 * virtual keys reach the box only while it is focused. Each virtual key becomes a synthetic text
 * input or key press raised on the box, and unloading or finalization calls Dispose to tear this
 * down.
 */
using System;
using System.Security;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Norbezo.AttachedProperties;
using Norbezo.VirtualKeyboard;
using Norbezo.VirtualKeyboard.Event;
using Norbezo.VirtualKeyboard.ViewModel;

using Launcher.Events;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for PasswordBoxKeyboard.xaml
    /// </summary>
    public partial class PasswordBoxKeyboard : IDisposable
    {
        /// <summary>
        /// Has a null default. This class's code never reads or writes it, so it only carries what
        /// is set or bound from outside.
        /// </summary>
        public static readonly DependencyProperty PasswordSecureStringProperty =
                                                        DependencyProperty.Register("PasswordSecureString",
                                                                                    typeof(SecureString),
                                                                                    typeof(PasswordBoxKeyboard),
                                                                                    new PropertyMetadata(null));

        public SecureString PasswordSecureString
        {
            get { return (SecureString)GetValue(PasswordSecureStringProperty); }
            set { SetValue(PasswordSecureStringProperty, value); }
        }

        public PasswordBoxKeyboard()
        {
            InitializeComponent();

            PasswordBox.GotKeyboardFocus += OnVmKeyboardFocus;
            PasswordBox.LostKeyboardFocus += OnVmKeyboardFocusLost;

            Unloaded += OnUnloaded;
        }


        ~PasswordBoxKeyboard()
        {
            Dispose();
        }

        /// <summary>
        /// Moves focus to the inner PasswordBox, which, when focus succeeds, triggers
        /// OnVmKeyboardFocus. It also forces the box's GotKeyboardFocus visual state with a
        /// transition.
        /// </summary>
        public void Focus()
        {
            PasswordBox.Focus();
            VisualStateManager.GoToElementState(PasswordBox, "GotKeyboardFocus", true);
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            Dispose();
        }

        /// <summary>
        /// Pairs with OnVmKeyboardFocus: each focus period adds the virtual-key subscription and
        /// the loss removes it, so one focus period holds a single subscription.
        /// </summary>
        private void OnVmKeyboardFocusLost(object sender, EventArgs e)
        {
            App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs { Sender = this, GotFocus = false });

            if (App.VirtualKeyBoardViewModel != null)
            {
                App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;
            }
        }

        private void OnVmKeyboardFocus(object sender, EventArgs e)
        {
            App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs { Sender = this, GotFocus = true });

            if (App.VirtualKeyBoardViewModel != null)
            {
                App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent += ViewModelOnOnVirtualKeyboardEvent;
            }
        }

        /// <summary>
        /// Turns one virtual key into input on the PasswordBox. Printable keys and Space end in a
        /// TextInput event carrying their text, and Shift and Enter reach it with empty text.
        /// Enter, BackSpace and the arrows raise KeyDown then KeyUp of the matching Key with
        /// timestamp 0. Any other special key throws ArgumentOutOfRangeException.
        /// </summary>
        private void ViewModelOnOnVirtualKeyboardEvent(object sender, IVirtualKeyboardEvent virtualkeyboardevent)
        {
            string text = string.Empty;

            if (!virtualkeyboardevent.IsCommandKey)
            {
                text = virtualkeyboardevent.GetValue();
            }
            else
            {
                var specialKey = KeyHelper.GetSpecialKey(virtualkeyboardevent);
                // Key events need the box's PresentationSource. When it is null, for example while
                // the box is not in a visual tree, the synthetic key presses are skipped.
                var source = PresentationSource.FromVisual(PasswordBox);

                switch (specialKey)
                {
                    case ESpecialKey.Shift:
                        break;
                    case ESpecialKey.Space:
                        text = " ";
                        break;
                    case ESpecialKey.Enter:
                        if (source != null)
                        {
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Return) {RoutedEvent = Keyboard.KeyDownEvent});
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Return) {RoutedEvent = Keyboard.KeyUpEvent});
                        }
                        break;
                    // Unsubscribes this handler, so virtual keys stop reaching the box until it
                    // gains focus again.
                    case ESpecialKey.Hide:
                        App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;
                        return;
                    // BackSpace and the arrow keys return after their key events, so no TextInput
                    // is raised for them.
                    case ESpecialKey.BackSpace:
                        if (source != null)
                        {
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Back) {RoutedEvent = Keyboard.KeyDownEvent});
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Back) {RoutedEvent = Keyboard.KeyUpEvent});
                        }
                        return;
                    case ESpecialKey.DirL:
                        if (source != null)
                        {
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Left) {RoutedEvent = Keyboard.KeyDownEvent});
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Left) {RoutedEvent = Keyboard.KeyUpEvent});
                        }
                        return;
                    case ESpecialKey.DirR:
                        if (source != null)
                        {
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Right) { RoutedEvent = Keyboard.KeyDownEvent });
                            PasswordBox.RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Right) { RoutedEvent = Keyboard.KeyUpEvent });
                        }
                        return;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // A non-command key whose GetValue returns "a" arrives here as a TextInput of "a",
            // with the box as the composition target, as if typed on a physical keyboard.
            PasswordBox.RaiseEvent(new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice, new TextComposition(InputManager.Current, PasswordBox, text)) { RoutedEvent = TextCompositionManager.TextInputEvent });
        }

        /// <summary>
        /// Copies the box's SecurePassword into the EncryptedPassword attached property on that
        /// same box. Senders that are not a PasswordBox are ignored.
        /// </summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var pass = sender as PasswordBox;

            if (pass != null)
            {
                PasswordBoxAttachedProperties.SetEncryptedPassword(pass, pass.SecurePassword);
            }
        }

        #region Methods

        public void ResetPassword()
        {
            PasswordBox.Password = "";
        }

        /// <summary>
        /// Does its work only when called on the control's dispatcher thread; calls from any other
        /// thread, such as the finalizer's, do nothing. It clears the focus states, publishes a
        /// lost-focus KeyboardEvent and drops the virtual-key and focus subscriptions. It then
        /// nulls PasswordBox, after which the box no longer reacts to focus. Repeat calls pass the
        /// null check and skip the detach.
        /// </summary>
        public void Dispose()
        {

            if (Dispatcher.CheckAccess())
            {
                // CheckAccess already holds, so Invoke runs this body synchronously on the current
                // thread.
                Dispatcher.Invoke(() =>
                {
                    PasswordBoxStatesFocus.States.Clear();
                    App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs { Sender = this, GotFocus = false });

                    if (App.VirtualKeyBoardViewModel != null)
                        App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;

                    if (PasswordBox != null)
                    {
                        PasswordBox.GotKeyboardFocus -= OnVmKeyboardFocus;
                        PasswordBox.LostKeyboardFocus -= OnVmKeyboardFocusLost;
                    }

                    PasswordBox = null;
                });
            }

        }
        #endregion
    }
}
