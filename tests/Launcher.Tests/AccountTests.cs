/*
 * Checks the account screen's licence flow: each test either stores a key file or starts with
 * none, drives AccountScreenViewModel through CheckLicense, its button commands or
 * UnSubscribeLicense, then reads back the screen texts, the key file and the shared DataWrapper
 * licence state. Expected texts come from Text with resource names rather than fixed strings.
 * AssertDemo gathers the state that the refusals must leave: demo texts, a hidden entry field and
 * an inactive licence.
 */
using System.IO;
using Launcher.DataManager;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Xunit;
using LicenceFiles = Bellabex.LicenseCheck.Utils;

namespace Launcher.Tests
{
    /// <summary>
    /// The account screen against the licence stand-in, which refuses everything
    /// (error 2, "invalid licence").
    /// </summary>
    [Collection("Launcher data")]
    public class AccountTests : TestBase
    {
        [Fact]
        public void CheckLicense_Refused_ShowsDemoAndDeletesStoredKey()
        {
            // Gives CheckLicense a stored key to check. After the refusal the test expects this
            // key file to be gone.
            LicenceFiles.SaveAndEncryptLauncherV2Key("KEY-1", 50, 10);
            // Starts as active, so the test shows that the refusal switches the licence off rather
            // than it never having been on.
            DataWrapper.LicenseActive = true;
            var account = new AccountScreenViewModel();

            account.CheckLicense();

            AssertDemo(account);
            Assert.False(File.Exists(KeyFile));
            Assert.False(DataWrapper.LauncherRights.Success);
            Assert.Equal(2, DataWrapper.LauncherRights.ErrorNumber);
        }

        [Fact]
        public void DemoButtons_TypedKeyIsSubscribedAndRefused_ThenDemoIsKept()
        {
            var account = new AccountScreenViewModel();
            account.CheckLicense();

            // LicenceCommand opens the key entry with an empty field. LicValCommand then submits
            // what was typed.
            account.LicenceCommand.Execute(null);
            Assert.True(account.LicenceVisible);
            Assert.Equal("", account.LicenseKey);
            account.LicenseKey = "WRONG-KEY";
            account.LicValCommand.Execute(null);

            Assert.Equal(Text(nameof(Resources.Licence_ErrorInvalide)), account.LicenseStatus);
            Assert.False(File.Exists(KeyFile));
            Assert.False(DataWrapper.LicenseActive);
            Assert.Equal(2, DataWrapper.LauncherRights.ErrorNumber);
            // After a refused key, LicDemCommand brings the screen back to the same demo state
            // that CheckLicense gives.
            account.LicDemCommand.Execute(null);
            AssertDemo(account);
        }

        [Fact]
        public void UnSubscribeLicense_Refused_ShowsRefusalAndKeepsStoredKey()
        {
            // Unlike CheckLicense, a refused unsubscribe keeps the stored key file, as checked
            // below.
            LicenceFiles.SaveAndEncryptLauncherV2Key("KEY-1", 50, 10);
            var account = new AccountScreenViewModel();

            account.UnSubscribeLicense();

            Assert.Equal(Text(nameof(Resources.Licence_ErrorInvalide)), account.LicenseStatus);
            Assert.True(File.Exists(KeyFile));
            Assert.False(DataWrapper.LicenseActive);
            Assert.Equal(2, DataWrapper.LauncherRights.ErrorNumber);
        }

        /// <summary>
        /// Shared demo-state checks. Both commands must stay set so the demo screen can still offer
        /// a licence entry.
        /// </summary>
        private static void AssertDemo(AccountScreenViewModel account)
        {
            Assert.Equal(Text(nameof(Resources.Licence_Inactif)), account.LicenseStatus);
            Assert.Equal(Text(nameof(Resources.Licence_Demo)), account.LicenseKey);
            Assert.Equal(Text(nameof(Resources.Bouton_Licence_Save)), account.ButtonContent);
            Assert.Equal(Text(nameof(Resources.Bouton_Licence_Val)), account.ValidContent);
            Assert.Equal(Text(nameof(Resources.Bouton_Licence_Dem)), account.CancelContent);
            Assert.NotNull(account.LicValCommand);
            Assert.NotNull(account.LicDemCommand);
            Assert.False(account.LicenceVisible);
            Assert.False(DataWrapper.LicenseActive);
        }
    }
}
