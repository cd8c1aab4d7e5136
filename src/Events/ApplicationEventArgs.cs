/*
 * Payload for ApplicationEvent: the application concerned, the raiser, and a Closed flag.
 */
using Launcher.Models;
using System;

namespace Launcher.Events
{
    public class ApplicationEventArgs : EventArgs
    {

        public ApplicationModel App { get; set; }
        public object Sender { get; set; }

        public bool Closed { get; set; }
    }
}
