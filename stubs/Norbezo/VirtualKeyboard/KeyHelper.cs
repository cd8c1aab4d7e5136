// Stand-in for the maker's UI library (Norbezo): decoding of virtual keyboard command keys. Written from the launcher's calls only.
using System;
using Norbezo.VirtualKeyboard.Event;

namespace Norbezo.VirtualKeyboard
{
    /// <summary>
    /// Helpers for <see cref="IVirtualKeyboardEvent"/>.
    /// </summary>
    public static class KeyHelper
    {
        /// <summary>
        /// Returns the command key of an event.
        /// </summary>
        /// <param name="e">A command key event.</param>
        /// <returns>The command key.</returns>
        /// <exception cref="ArgumentException">The event is not a command key or names no known key.</exception>
        public static ESpecialKey GetSpecialKey(IVirtualKeyboardEvent e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (!e.IsCommandKey)
            {
                throw new ArgumentException("The event is not a command key.", nameof(e));
            }
            string value = e.GetValue();
            if (!TryParse(value, out ESpecialKey key))
            {
                throw new ArgumentException("Unknown command key '" + value + "'.", nameof(e));
            }
            return key;
        }

        // Accepts key names only (not numbers).
        internal static bool TryParse(string value, out ESpecialKey key)
        {
            key = default(ESpecialKey);
            return !string.IsNullOrEmpty(value)
                && Enum.TryParse(value, false, out key)
                && Enum.IsDefined(typeof(ESpecialKey), value);
        }
    }
}
