// Stand-in for the maker's UI library (Norbezo): base view model raising PropertyChanged. Written from the launcher's calls only.
using System.ComponentModel;

namespace Norbezo.ViewModels
{
    /// <summary>
    /// Base class for view models that notify property changes.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the given property.
        /// </summary>
        /// <param name="propertyName">Name of the changed property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
