// Stand-in for the licence library's management interface: written from the launcher's calls only.
// This stand-in always refuses; see LicenseManager.
namespace Bellabex.LicenseCheck
{
    /// <summary>
    /// What a screen that manages the licence offers.
    /// </summary>
    public interface ILicenseManagement
    {
        /// <summary>
        /// Checks the current licence.
        /// </summary>
        void CheckLicense();

        /// <summary>
        /// Subscribes with <paramref name="licenseKey"/>.
        /// </summary>
        void SubscribeLicense(string licenseKey);

        /// <summary>
        /// Ends the current subscription.
        /// </summary>
        void UnSubscribeLicense();
    }
}
