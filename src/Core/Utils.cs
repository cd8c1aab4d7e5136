using System.Windows;
using System.Windows.Media;

namespace Launcher.Core
{
    public static class Utils
    {
        /// <summary>
        /// The first descendant of type T in the visual tree, depth first, or null.
        /// </summary>
        public static T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                var result = child as T ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }
    }
}
