// Stand-in for the maker's UI library (Norbezo): shared visual settings singleton. Written from the launcher's calls only.
using System;

namespace Norbezo.Models
{
    /// <summary>
    /// Application-wide visual settings.
    /// </summary>
    public class VisualProperties
    {
        private static readonly VisualProperties _instance = new VisualProperties();
        private EVisualState _visualState;

        private VisualProperties()
        {
        }

        /// <summary>
        /// The single instance.
        /// </summary>
        public static VisualProperties Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Raised on every set of <see cref="VisualState"/>, even when the value is unchanged.
        /// </summary>
        public event EventHandler<EVisualState> VisualStateChanged;

        /// <summary>
        /// Current layout of item lists.
        /// </summary>
        public EVisualState VisualState
        {
            get { return _visualState; }
            set
            {
                _visualState = value;
                VisualStateChanged?.Invoke(this, value);
            }
        }
    }
}
