using Prism.Events;

namespace Launcher.Events
{
    /// <summary>
    /// Prism event that asks the shell to show a message popup.
    /// </summary>
    public class PopupEvent : PubSubEvent<PopupEventArgs> { }
}
