// Stand-in for the maker's UI library (Norbezo): key press events of the virtual keyboard. Written from the launcher's calls only.
using System;

namespace Norbezo.VirtualKeyboard.Event
{
    /// <summary>
    /// A key pressed on the virtual keyboard.
    /// </summary>
    public interface IVirtualKeyboardEvent
    {
        /// <summary>
        /// True for a command key (<see cref="ESpecialKey"/>), false for a character key.
        /// </summary>
        bool IsCommandKey { get; }

        /// <summary>
        /// The character text, or the <see cref="ESpecialKey"/> name for a command key.
        /// </summary>
        /// <returns>The key's value.</returns>
        string GetValue();
    }

    /// <summary>
    /// Default <see cref="IVirtualKeyboardEvent"/>.
    /// </summary>
    public class VirtualKeyboardEvent : IVirtualKeyboardEvent
    {
        private readonly string _value;

        /// <summary>
        /// Creates a character key event.
        /// </summary>
        /// <param name="text">The character text.</param>
        public VirtualKeyboardEvent(string text)
        {
            _value = text ?? throw new ArgumentNullException(nameof(text));
            IsCommandKey = false;
        }

        /// <summary>
        /// Creates a command key event.
        /// </summary>
        /// <param name="key">The command key.</param>
        public VirtualKeyboardEvent(ESpecialKey key)
        {
            _value = key.ToString();
            IsCommandKey = true;
        }

        /// <inheritdoc/>
        public bool IsCommandKey { get; }

        /// <inheritdoc/>
        public string GetValue()
        {
            return _value;
        }
    }
}
