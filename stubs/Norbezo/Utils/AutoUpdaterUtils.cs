// Stand-in for the maker's UI library (Norbezo): install-layout check and auto-update entry point. Written from the launcher's calls only.
using System;
using System.IO;
using System.Reflection;

namespace Norbezo.Utils
{
    /// <summary>
    /// Helpers for the self-updating install layout.
    /// </summary>
    public static class AutoUpdaterUtils
    {
        private const string AppFolderPrefix = "app-";
        private const string UpdaterFileName = "Update.exe";

        /// <summary>
        /// Whether the running program sits in an "app-&lt;version&gt;" folder whose parent holds Update.exe.
        /// </summary>
        /// <param name="packageId">Package id (the root folder is typically named after it).</param>
        /// <param name="rootDirectory">The install root (parent of the app folder), or null.</param>
        /// <returns>True when installed with the updater layout.</returns>
        public static bool IsInstalledWithSquirrel(string packageId, out string rootDirectory)
        {
            rootDirectory = null;
            Assembly assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            string location = assembly.Location;
            if (string.IsNullOrEmpty(location))
            {
                return false;
            }
            string appDirectory = Path.GetDirectoryName(location);
            if (string.IsNullOrEmpty(appDirectory))
            {
                return false;
            }
            string folderName = Path.GetFileName(appDirectory);
            if (!folderName.StartsWith(AppFolderPrefix, StringComparison.OrdinalIgnoreCase)
                || !IsVersion(folderName.Substring(AppFolderPrefix.Length)))
            {
                return false;
            }
            string parent = Path.GetDirectoryName(appDirectory);
            if (string.IsNullOrEmpty(parent) || !File.Exists(Path.Combine(parent, UpdaterFileName)))
            {
                return false;
            }
            rootDirectory = parent;
            return true;
        }

        /// <summary>
        /// Stand-in that does nothing: the update server is not available here.
        /// </summary>
        /// <param name="packageId">Package id.</param>
        /// <param name="rootDirectory">Install root.</param>
        public static void AutoUpdate(string packageId, string rootDirectory)
        {
        }

        // Accepts "1.2.3" and semantic versions with a pre-release or build suffix ("1.2.3-beta", "1.2.3+abc").
        private static bool IsVersion(string text)
        {
            int suffix = text.IndexOfAny(new[] { '-', '+' });
            string core = suffix >= 0 ? text.Substring(0, suffix) : text;
            if (core.IndexOf('.') < 0)
            {
                return false;
            }
            return Version.TryParse(core, out _);
        }
    }
}
