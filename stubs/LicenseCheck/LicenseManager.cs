// Stand-in for the licence library's manager: written from the launcher's calls only.
// No licence server can be reached here, so this stand-in ALWAYS REFUSES: every check,
// subscription and unsubscription answers "invalid licence" with the demo limits.
// No key is ever accepted and nothing here lets a program past the check.
using Bellabex.LicenseCheck.Rights;

namespace Bellabex.LicenseCheck
{
    /// <summary>
    /// Checks, subscribes and unsubscribes licences; this stand-in refuses every request.
    /// </summary>
    public static class LicenseManager
    {
        // The launcher shows this number as "invalid licence".
        private const int RefusedErrorNumber = 2;

        /// <summary>
        /// Checks the current rights; always refused.
        /// </summary>
        public static T CheckRights<T>() where T : LauncherV2Rights, new()
        {
            return Refuse<T>();
        }

        /// <summary>
        /// Subscribes with <paramref name="key"/>; always refused, the key is not looked at.
        /// </summary>
        public static T SubscribeTo<T>(string key) where T : LauncherV2Rights, new()
        {
            return Refuse<T>();
        }

        /// <summary>
        /// Ends the current subscription; always refused.
        /// </summary>
        public static T UnSubscribeTo<T>() where T : LauncherV2Rights, new()
        {
            return Refuse<T>();
        }

        private static T Refuse<T>() where T : LauncherV2Rights, new()
        {
            return new T
            {
                Success = false,
                ErrorNumber = RefusedErrorNumber,
                RightDetail = LauncherV2Rights.GetDefault().RightDetail,
            };
        }
    }
}
