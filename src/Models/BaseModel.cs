/*
 * Provides property-change notification for derived models. The PropertyChanged event keeps its
 * subscribers in one delegate field and updates it with a lock-free compare-and-swap loop, so
 * handlers can be added and removed from several threads. Derived classes call OnPropertyChanged,
 * which reads that field once and raises the event with the property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Launcher.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Combined delegate of all subscribers, null when there are none; each add or remove swaps
        /// in a new delegate.
        /// </summary>
        private PropertyChangedEventHandler _propertyChangedEvtHandler;

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler originalHandler;
                PropertyChangedEventHandler currentHandler = _propertyChangedEvtHandler;
                // Delegates are immutable, so a new combined delegate is built from a snapshot and
                // stored only if the field still holds that snapshot; otherwise the loop retries
                // with the newer value.
                do
                {
                    originalHandler = currentHandler;
                    PropertyChangedEventHandler updatedHandler = originalHandler;
                    updatedHandler += value;
                    currentHandler = Interlocked.CompareExchange(ref _propertyChangedEvtHandler, updatedHandler, originalHandler);
                }
                while (currentHandler != originalHandler);
            }
            remove
            {
                PropertyChangedEventHandler originalHandler;
                PropertyChangedEventHandler currentHandler = _propertyChangedEvtHandler;
                do
                {
                    originalHandler = currentHandler;
                    PropertyChangedEventHandler updatedHandler = originalHandler;
                    updatedHandler -= value;
                    currentHandler = Interlocked.CompareExchange(ref _propertyChangedEvtHandler, updatedHandler, originalHandler);
                }
                while (currentHandler != originalHandler);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Reading the field once avoids calling null if a handler is removed concurrently
            // between the check and the call.
            PropertyChangedEventHandler handler = _propertyChangedEvtHandler;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
