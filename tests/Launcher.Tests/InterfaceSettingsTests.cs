/*
 * Tests the password-change validation of InterfaceScreenViewModel through its string indexer,
 * which answers a field name with a message or null, and tests its language toggle command.
 * PasswordScreen stores "old" as the current password and fills the three fields as secure
 * strings, so the cases differ only in what is typed. The language tests act on
 * GlobalSettings.Instance, which is shared state, and the xUnit collection keeps these tests from
 * running in parallel.
 */
using System.Collections.Generic;
using System.Text;
using Launcher.DataManager;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Norbezo.Extensions;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The password change checks and the available languages.
    /// </summary>
    [Collection("Launcher data")]
    public class InterfaceSettingsTests : TestBase
    {
        /// <summary>
        /// Field names passed to the indexer. They match the properties that PasswordScreen sets.
        /// </summary>
        private static readonly string[] PasswordFields = { "OldPass", "NewPass", "ConfPass" };

        [Fact]
        public void PasswordCheck_RightPasswords_GiveNoMessage()
        {
            var screen = PasswordScreen("old", "new", "new");

            foreach (var field in PasswordFields)
            {
                Assert.Null(screen[field]);
            }
        }

        /// <summary>
        /// Each row breaks one field and expects its message on that field. For example, "wrong" is
        /// checked against the stored "old" and gives Save_ErrorOldPass, while an empty old
        /// password gives PwdDataVal_OldPass instead.
        /// </summary>
        [Theory]
        [InlineData("", "new", "new", "OldPass", nameof(Resources.PwdDataVal_OldPass))]
        [InlineData("wrong", "new", "new", "OldPass", nameof(Resources.Save_ErrorOldPass))]
        [InlineData("old", "", "new", "NewPass", nameof(Resources.PwdDataVal_NewPass))]
        [InlineData("old", "new", "", "ConfPass", nameof(Resources.PwdDataVal_ConfPass))]
        [InlineData("old", "new", "other", "ConfPass", nameof(Resources.PwdDataVal_ConfPass2))]
        public void PasswordCheck_WrongField_GivesItsMessage(string oldPass, string newPass, string confPass, string field, string messageKey)
        {
            var screen = PasswordScreen(oldPass, newPass, confPass);

            Assert.Equal(Text(messageKey), screen[field]);
        }

        [Fact]
        public void PasswordCheck_NotAskedFor_GivesNoMessage()
        {
            var screen = PasswordScreen("", "", "");
            // With validation off, even three empty fields give null, so messages appear only once
            // validation is asked for.
            screen.AskForValidation = false;

            foreach (var field in PasswordFields)
            {
                Assert.Null(screen[field]);
            }
        }

        [Fact]
        public void LanguageTouchedCommand_SwitchesLanguageOnAndOff()
        {
            var screen = new InterfaceScreenViewModel();

            // Touching FR adds it after EN. Touching it again removes it, and the current language
            // stays EN.
            screen.LanguageTouchedCommand.Execute(ELanguage.FR);
            Assert.Equal(new List<ELanguage> { ELanguage.EN, ELanguage.FR }, GlobalSettings.Instance.AvailableLanguages);
            screen.LanguageTouchedCommand.Execute(ELanguage.FR);

            Assert.Equal(new List<ELanguage> { ELanguage.EN }, GlobalSettings.Instance.AvailableLanguages);
            Assert.Equal(ELanguage.EN, GlobalSettings.Instance.CurrentLanguage);
        }

        [Fact]
        public void LanguageTouchedCommand_RemovingCurrentLanguage_MovesToFirstRemaining()
        {
            SetLanguages(ELanguage.FR, ELanguage.ES, ELanguage.EN);
            var screen = new InterfaceScreenViewModel();
            screen.GetData();

            // FR is the current language here, so removing it moves the current language to ES,
            // the first one left, and the resource texts follow ("Guardar").
            screen.LanguageTouchedCommand.Execute(ELanguage.FR);

            Assert.Equal(new List<ELanguage> { ELanguage.ES, ELanguage.EN }, GlobalSettings.Instance.AvailableLanguages);
            Assert.Equal(ELanguage.ES, GlobalSettings.Instance.CurrentLanguage);
            Assert.Equal("Guardar", Resources.Label_Save);
            // Closing the page keeps a language that is still available.
            screen.Close();
            Assert.Equal(ELanguage.ES, GlobalSettings.Instance.CurrentLanguage);
        }

        /// <summary>
        /// The stored password is "old"; the view asks for validation when "save" is touched.
        /// </summary>
        private static InterfaceScreenViewModel PasswordScreen(string oldPass, string newPass, string confPass)
        {
            // UTF-16 bytes of "old". The "wrong" row of the theory is compared against this stored
            // value.
            GlobalSettings.Instance.Password = Encoding.Unicode.GetBytes("old");
            return new InterfaceScreenViewModel
            {
                OldPass = oldPass.ToSecureString(),
                NewPass = newPass.ToSecureString(),
                ConfPass = confPass.ToSecureString(),
                AskForValidation = true,
            };
        }
    }
}
