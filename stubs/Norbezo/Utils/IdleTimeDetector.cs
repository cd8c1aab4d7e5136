// Stand-in for the maker's UI library (Norbezo): time since the last user input. Written from the launcher's calls only.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Norbezo.Utils
{
    /// <summary>
    /// Idle time measured by <see cref="IdleTimeDetector"/>.
    /// </summary>
    public class IdleTimeInfo
    {
        internal IdleTimeInfo(TimeSpan idleTime)
        {
            IdleTime = idleTime;
        }

        /// <summary>
        /// Time elapsed since the last keyboard, mouse or touch input.
        /// </summary>
        public TimeSpan IdleTime { get; }
    }

    /// <summary>
    /// Reads the system's last-input time.
    /// </summary>
    public static class IdleTimeDetector
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Returns the time since the last user input.
        /// </summary>
        /// <returns>The idle time.</returns>
        /// <exception cref="Win32Exception">The system call failed.</exception>
        public static IdleTimeInfo GetIdleTimeInfo()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO));
            if (!GetLastInputInfo(ref info))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            // Both tick counts wrap after about 49.7 days; unsigned subtraction stays correct across the wrap.
            uint idleTicks = unchecked((uint)Environment.TickCount - info.dwTime);
            return new IdleTimeInfo(TimeSpan.FromMilliseconds(idleTicks));
        }
    }
}
