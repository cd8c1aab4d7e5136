// Stand-in for the maker's UI library (Norbezo): translation animation helper. Written from the launcher's calls only.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Norbezo.Utils
{
    /// <summary>
    /// Small WPF animation helpers.
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// Animates <paramref name="to"/> from the position of <paramref name="from"/> to its own X/Y.
        /// The animations stop when done, so the base values (already the end values) show again and can be changed directly.
        /// </summary>
        /// <param name="from">Start position.</param>
        /// <param name="to">The transform the target renders with; its X/Y are the end position.</param>
        /// <param name="seconds">Duration in seconds.</param>
        /// <param name="easing">Easing function, or null.</param>
        /// <param name="target">The element being moved; when null or not visible nothing is animated.</param>
        public static void AnimateTranslation(TranslateTransform from, TranslateTransform to, double seconds, IEasingFunction easing, UIElement target)
        {
            if (to == null)
            {
                throw new ArgumentNullException(nameof(to));
            }
            if (from == null || target == null || !target.IsVisible || seconds <= 0)
            {
                return;
            }
            Duration duration = new Duration(TimeSpan.FromSeconds(seconds));
            to.BeginAnimation(TranslateTransform.XProperty, CreateAnimation(from.X, to.X, duration, easing));
            to.BeginAnimation(TranslateTransform.YProperty, CreateAnimation(from.Y, to.Y, duration, easing));
        }

        private static DoubleAnimation CreateAnimation(double start, double end, Duration duration, IEasingFunction easing)
        {
            return new DoubleAnimation(start, end, duration, FillBehavior.Stop)
            {
                EasingFunction = easing
            };
        }
    }
}
