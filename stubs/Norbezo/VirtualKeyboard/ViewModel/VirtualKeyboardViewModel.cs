// Stand-in for the maker's UI library (Norbezo): view model of the virtual keyboard. Written from the launcher's calls only.
using System;
using System.Globalization;
using System.Windows.Input;
using Norbezo.ViewModels;
using Norbezo.VirtualKeyboard.Event;

namespace Norbezo.VirtualKeyboard.ViewModel
{
    /// <summary>
    /// Turns key taps into <see cref="IVirtualKeyboardEvent"/>s for the focused input.
    /// Only Shift, Enter, Hide, BackSpace, DirL and DirR are sent as command events; Space is sent as a character.
    /// </summary>
    public class VirtualKeyboardViewModel : BaseViewModel
    {
        private bool _shift;
        private bool _capsLock;

        /// <summary>
        /// Creates the view model and its commands.
        /// </summary>
        public VirtualKeyboardViewModel()
        {
            KeyCommand = new KeyboardCommand(ExecuteKey, p => !string.IsNullOrEmpty(p as string));
            SpecialKeyCommand = new KeyboardCommand(ExecuteSpecialKey, p => TryGetSpecialKey(p, out _));
            EscapeCommand = new KeyboardCommand(p => EscapePressed?.Invoke(), p => true);
        }

        /// <summary>
        /// Raised for each key sent to the focused input.
        /// </summary>
        public event EventHandler<IVirtualKeyboardEvent> OnVirtualKeyboardEvent;

        /// <summary>
        /// Raised when the escape key is tapped.
        /// </summary>
        public event Action EscapePressed;

        /// <summary>
        /// Whether the next character is sent in upper case (Shift one-shot, Capslock sticky).
        /// </summary>
        public bool IsUpperCase
        {
            get { return _shift ^ _capsLock; }
        }

        /// <summary>
        /// Sends a character; parameter: the key's character text.
        /// </summary>
        public ICommand KeyCommand { get; }

        /// <summary>
        /// Handles a command key; parameter: an <see cref="ESpecialKey"/> value or name.
        /// </summary>
        public ICommand SpecialKeyCommand { get; }

        /// <summary>
        /// Raises <see cref="EscapePressed"/>.
        /// </summary>
        public ICommand EscapeCommand { get; }

        private void ExecuteKey(object parameter)
        {
            string text = parameter as string;
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("A key needs its character text.", nameof(parameter));
            }
            CultureInfo culture = CultureInfo.CurrentCulture;
            SendCharacter(IsUpperCase ? text.ToUpper(culture) : text.ToLower(culture));
        }

        private void ExecuteSpecialKey(object parameter)
        {
            if (!TryGetSpecialKey(parameter, out ESpecialKey key))
            {
                throw new ArgumentException("Unknown special key '" + parameter + "'.", nameof(parameter));
            }
            switch (key)
            {
                case ESpecialKey.Shift:
                    SetCase(!_shift, _capsLock);
                    Raise(new VirtualKeyboardEvent(key));
                    break;
                case ESpecialKey.Capslock:
                    SetCase(false, !_capsLock);
                    break;
                case ESpecialKey.Space:
                    SendCharacter(" ");
                    break;
                case ESpecialKey.Hide:
                    // Detaches the focused box, then hides the keyboard as Escape does.
                    Raise(new VirtualKeyboardEvent(key));
                    EscapePressed?.Invoke();
                    break;
                default:
                    Raise(new VirtualKeyboardEvent(key));
                    break;
            }
        }

        private void SendCharacter(string text)
        {
            // Shift applies to one character only.
            SetCase(false, _capsLock);
            Raise(new VirtualKeyboardEvent(text));
        }

        private void SetCase(bool shift, bool capsLock)
        {
            bool wasUpper = IsUpperCase;
            _shift = shift;
            _capsLock = capsLock;
            if (wasUpper != IsUpperCase)
            {
                OnPropertyChanged(nameof(IsUpperCase));
            }
        }

        private void Raise(IVirtualKeyboardEvent e)
        {
            OnVirtualKeyboardEvent?.Invoke(this, e);
        }

        private static bool TryGetSpecialKey(object parameter, out ESpecialKey key)
        {
            if (parameter is ESpecialKey value && Enum.IsDefined(typeof(ESpecialKey), value))
            {
                key = value;
                return true;
            }
            return KeyHelper.TryParse(parameter as string, out key);
        }

        /// <summary>
        /// Minimal command; whether it can run depends only on the parameter, so it never raises CanExecuteChanged.
        /// </summary>
        private sealed class KeyboardCommand : ICommand
        {
            private readonly Action<object> _execute;
            private readonly Func<object, bool> _canExecute;

            public KeyboardCommand(Action<object> execute, Func<object, bool> canExecute)
            {
                _execute = execute;
                _canExecute = canExecute;
            }

            public event EventHandler CanExecuteChanged
            {
                add
                {
                }
                remove
                {
                }
            }

            public bool CanExecute(object parameter)
            {
                return _canExecute(parameter);
            }

            public void Execute(object parameter)
            {
                _execute(parameter);
            }
        }
    }
}
