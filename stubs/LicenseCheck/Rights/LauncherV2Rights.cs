// Stand-in for the licence library's launcher rights: written from the launcher's calls only.
// This stand-in always refuses; see LicenseManager.
using Bellabex.LicenseCheck.Models;

namespace Bellabex.LicenseCheck.Rights
{
    /// <summary>
    /// The outcome of a licence check for the launcher and the limits that go with it.
    /// </summary>
    public class LauncherV2Rights
    {
        private const int DemoProgramLimit = 5;
        private const int DemoCategoryLimit = 3;
        private const int DemoErrorNumber = -1;

        /// <summary>
        /// Whether the licence check succeeded.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// The check's error number when it did not succeed.
        /// </summary>
        public int ErrorNumber { get; set; }

        /// <summary>
        /// The limits these rights grant.
        /// </summary>
        public RightDetail RightDetail { get; set; }

        /// <summary>
        /// The demo rights: not successful, with the demo limits.
        /// </summary>
        public static LauncherV2Rights GetDefault()
        {
            return new LauncherV2Rights
            {
                Success = false,
                ErrorNumber = DemoErrorNumber,
                RightDetail = new RightDetail
                {
                    ProgramLimit = DemoProgramLimit,
                    CategoryLimit = DemoCategoryLimit,
                },
            };
        }
    }
}
