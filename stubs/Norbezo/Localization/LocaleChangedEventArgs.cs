// Stand-in for the maker's UI library (Norbezo): arguments of the locale-changed event. Written from the launcher's calls only.
using System;

namespace Norbezo.Localization
{
    /// <summary>
    /// Arguments of <see cref="ResourceManagerService.LocaleChanged"/>.
    /// </summary>
    public class LocaleChangedEventArgs : EventArgs
    {
    }
}
