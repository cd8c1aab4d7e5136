/*
 * A WPF control that connects an on-screen virtual keyboard to its inner TextBox. While it has
 * keyboard focus, it announces focus changes through the app's event aggregator and subscribes to
 * the virtual keyboard view model. Each virtual key it receives is turned into a routed text-input
 * or key-press event raised on this control. Losing focus, unloading or calling Dispose removes
 * that subscription and publishes a lost-focus event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Launcher.Events;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for TextBoxKeyboard.xaml
    /// </summary>
    public partial class TextBoxKeyboard : IDisposable
    {
        public TextBoxKeyboard()
        {
            InitializeComponent();
            GotKeyboardFocus += OnVmKeyboardFocus;
            LostKeyboardFocus += OnVmKeyboardFocusLost;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// A box loaded again after unloading gets its focus handlers back.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Removing before adding leaves exactly one subscription whether or not Dispose ran
            // earlier, because removing a handler that is not attached does nothing.
            GotKeyboardFocus -= OnVmKeyboardFocus;
            GotKeyboardFocus += OnVmKeyboardFocus;
            LostKeyboardFocus -= OnVmKeyboardFocusLost;
            LostKeyboardFocus += OnVmKeyboardFocusLost;
        }
        
        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // Unloading tears down the same way as Dispose, so a control that has left the tree no
            // longer takes virtual key events.
            Dispose();
        }

        private void OnVmKeyboardFocusLost(object sender, EventArgs e)
        {
            App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs()
            {
                Sender= this,
                GotFocus = false
            });

            // This mirrors the subscription added on focus gain, so a box only reacts to the
            // virtual keyboard while it has focus.
            if (App.VirtualKeyBoardViewModel != null)
                App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;
        }

        private void OnVmKeyboardFocus(object sender, EventArgs e)
        {
            App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs()
            {
                Sender = this,
                GotFocus = true
            });
            
            // The view model may be absent, in which case focus is still published but no keys are
            // routed here.
            if (App.VirtualKeyBoardViewModel != null)                                                                                                                                                          
                App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent += ViewModelOnOnVirtualKeyboardEvent;

        }


        /// <summary>
        /// Non-command keys carry their own text. Command keys are mapped to a special key. Shift
        /// and Capslock fall through with an empty value. Enter raises a Return press and then also
        /// falls through. Backspace and the arrows raise a press and return. Hide detaches and
        /// returns without any input.
        /// </summary>
        private void ViewModelOnOnVirtualKeyboardEvent(object sender, Norbezo.VirtualKeyboard.Event.IVirtualKeyboardEvent virtualkeyboardevent)
        {
            string value = string.Empty;
            if (!virtualkeyboardevent.IsCommandKey)
            {
                value = virtualkeyboardevent.GetValue();
            }
            else
            {
                var specialKey = Norbezo.VirtualKeyboard.KeyHelper.GetSpecialKey(virtualkeyboardevent);
                // A KeyEventArgs needs a presentation source. When the TextBox is not connected to
                // one, this is null and the key press is skipped.
                var source = PresentationSource.FromVisual(TextBox);
                switch (specialKey)
                {
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.Shift:
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.Capslock:
                        break;
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.Enter:
                        if (source != null)
                        {
                            // A down event followed by an up event mimics a physical press. Both
                            // are raised on this control with timestamp 0.
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Return) { RoutedEvent = Keyboard.KeyDownEvent });
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Return) { RoutedEvent = Keyboard.KeyUpEvent });
                        }
                        break;
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.Hide:
                        // Hide stops this box from taking keys until the next focus gain
                        // re-subscribes it. There is no null check because this handler is only
                        // attached to that view model's event.
                        App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;
                        return;
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.BackSpace:
                        if (source != null)
                        {
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Back) { RoutedEvent = Keyboard.KeyDownEvent });
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Back) { RoutedEvent = Keyboard.KeyUpEvent });
                        }
                        return;
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.DirL:
                        if (source != null)
                        {
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Left) { RoutedEvent = Keyboard.KeyDownEvent });
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Left) { RoutedEvent = Keyboard.KeyUpEvent });
                        }
                        return;
                    case Norbezo.VirtualKeyboard.Event.ESpecialKey.DirR:
                        if (source != null)
                        {
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Right) { RoutedEvent = Keyboard.KeyDownEvent });
                            RaiseEvent(new KeyEventArgs(InputManager.Current.PrimaryKeyboardDevice, source, 0, Key.Right) { RoutedEvent = Keyboard.KeyUpEvent });
                        }
                        return;
                    default:
                        // Any special key not listed above throws.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Reached for character keys and for Shift, Capslock and Enter. For those three keys
            // the value is still empty, so the text composition carries an empty string.
            RaiseEvent(new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice, new TextComposition(InputManager.Current, this, value))
            { RoutedEvent = TextCompositionManager.TextInputEvent });
        }

        public void Dispose()
        {
            // The teardown only runs when the caller is on the control's dispatcher thread; Invoke
            // then runs the action right away. Calls from any other thread do nothing.
            if (Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() =>
                {
                    GotKeyboardFocus -= OnVmKeyboardFocus;
                    LostKeyboardFocus -= OnVmKeyboardFocusLost;

                    // Listeners are told this box has lost focus even if LostKeyboardFocus never
                    // fired before teardown.
                    App.EventAggregator.GetEvent<KeyboardEvent>().Publish(new CustomKeyboardEventArgs()
                    {
                        Sender = this,
                        GotFocus = false
                    });

                    if (App.VirtualKeyBoardViewModel != null)
                        App.VirtualKeyBoardViewModel.OnVirtualKeyboardEvent -= ViewModelOnOnVirtualKeyboardEvent;
                });
            }
        }
    }
}
