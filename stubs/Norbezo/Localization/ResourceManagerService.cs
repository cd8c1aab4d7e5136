// Stand-in for the maker's UI library (Norbezo): registry of resource managers and UI culture switching. Written from the launcher's calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Norbezo.Localization
{
    /// <summary>
    /// Keeps named resource managers and switches the UI culture. Uses no WPF types.
    /// </summary>
    public static class ResourceManagerService
    {
        private static readonly object _sync = new object();
        private static readonly Dictionary<string, ResourceManager> _managers = new Dictionary<string, ResourceManager>();
        private static string _defaultManagerName;

        /// <summary>
        /// Raised after the UI culture has been changed.
        /// </summary>
        public static event EventHandler<LocaleChangedEventArgs> LocaleChanged;

        /// <summary>
        /// Registers (or replaces) a resource manager under a name.
        /// </summary>
        /// <param name="name">Name of the manager.</param>
        /// <param name="manager">The resource manager.</param>
        /// <param name="isDefault">Whether this manager is the default one.</param>
        public static void RegisterManager(string name, ResourceManager manager, bool isDefault)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }
            if (manager == null)
            {
                throw new ArgumentNullException(nameof(manager));
            }
            lock (_sync)
            {
                _managers[name] = manager;
                if (isDefault)
                {
                    _defaultManagerName = name;
                }
            }
        }

        /// <summary>
        /// Sets the current and default UI culture from a culture name, then raises <see cref="LocaleChanged"/>.
        /// </summary>
        /// <param name="culture">Culture name, e.g. "fr-FR".</param>
        public static void ChangeLocale(string culture)
        {
            CultureInfo cultureInfo = new CultureInfo(culture);
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
            LocaleChanged?.Invoke(null, new LocaleChangedEventArgs());
        }
    }
}
