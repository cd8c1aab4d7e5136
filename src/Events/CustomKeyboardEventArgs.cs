/*
 * Payload for KeyboardEvent: the sender and whether it gained focus.
 */
namespace Launcher.Events
{
    public class CustomKeyboardEventArgs
    {
        public object Sender { get; set; }
        public bool GotFocus { get; set; }
    }
}
