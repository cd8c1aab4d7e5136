using System.Windows.Media;

namespace Launcher.Events
{
    public class PopupEventArgs
    {
        public string Message { get; set; }
        public SolidColorBrush Background { get; set; }

        /// <summary>
        /// Seconds the popup stays open; zero or less keeps it open.
        /// </summary>
        public int ActiveTime { get; set; }
    }
}
