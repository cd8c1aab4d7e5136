/*
 * Prism publish/subscribe event carrying CustomKeyboardEventArgs between subscribers.
 */
using Prism.Events;

namespace Launcher.Events
{
    public class KeyboardEvent : PubSubEvent<CustomKeyboardEventArgs> { }
}
