/*
 * Prism publish/subscribe event carrying ApplicationEventArgs between decoupled launcher
 * components.
 */
using Prism.Events;

namespace Launcher.Events
{
    public class ApplicationEvent : PubSubEvent<ApplicationEventArgs> { }
}
