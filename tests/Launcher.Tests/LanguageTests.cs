/*
 * Checks that setting GlobalSettings.Instance.CurrentLanguage changes both the resource texts and
 * the screen names shown, and that models take their localized names from the current language.
 * The same account instance is read after each switch, so its Name is not fixed when it is built.
 * Languages with no entry give null names, and a name set while such a language is current is
 * stored under it.
 */
using System.Collections.Generic;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Switching the language changes the texts and the names shown.
    /// </summary>
    [Collection("Launcher data")]
    public class LanguageTests : TestBase
    {
        [Fact]
        public void CurrentLanguage_ChangesResourceTextsAndScreenNames()
        {
            var account = new AccountScreenViewModel();

            GlobalSettings.Instance.CurrentLanguage = ELanguage.FR;
            Assert.Equal("Enregistrer", Resources.Label_Save);
            Assert.Equal("COMPTE", account.Name);
            GlobalSettings.Instance.CurrentLanguage = ELanguage.ES;
            Assert.Equal("Guardar", Resources.Label_Save);
            Assert.Equal("CUENTA", account.Name);
            // There are no German texts: German shows the English ones.
            GlobalSettings.Instance.CurrentLanguage = ELanguage.DE;
            Assert.Equal("Save", Resources.Label_Save);
            Assert.Equal("ACCOUNT", account.Name);
        }

        [Fact]
        public void ModelNames_FollowCurrentLanguage()
        {
            var program = new ApplicationModel();
            program.LocalizedName[ELanguage.EN] = "Chess";
            program.LocalizedName[ELanguage.FR] = "Echecs";
            var category = new CategoryModel();
            category.LocalizedName[ELanguage.EN] = "Games";
            category.LocalizedName[ELanguage.FR] = "Jeux";
            var refreshed = new List<string>();
            // Records the property names raised. After Initialize, one language switch raises a
            // single change with an empty name, which stands for all properties.
            program.PropertyChanged += (sender, e) => refreshed.Add(e.PropertyName);
            program.Initialize();

            GlobalSettings.Instance.CurrentLanguage = ELanguage.FR;
            Assert.Equal("Echecs", program.Name);
            Assert.Equal("Jeux", category.Name);
            Assert.Equal(new[] { "" }, refreshed);
            GlobalSettings.Instance.CurrentLanguage = ELanguage.ES;
            // Neither model has a Spanish entry, so Name is null rather than falling back to
            // another language.
            Assert.Null(program.Name);
            Assert.Null(category.Name);
            // Setting Name writes the entry of the current language (ES). The FR entry stays
            // untouched, and both remain after Dispose.
            program.Name = "Ajedrez";
            program.Dispose();

            Assert.Equal("Ajedrez", program.LocalizedName[ELanguage.ES]);
            Assert.Equal("Echecs", program.LocalizedName[ELanguage.FR]);
        }
    }
}
