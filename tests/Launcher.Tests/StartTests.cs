/*
 * These tests check that the launcher reads its settings, categories, programs and rights back
 * from the data folder. Each test writes that folder with the program's own save code, or starts
 * without it. It then changes the static settings and calls DataWrapper.LoadConfiguration, so the
 * asserts pass only on values read from disk. TestBase starts each test with no data folder,
 * English only, password "a" and 90 s.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Launcher.DataManager;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The start reads the data folder.
    /// </summary>
    [Collection("Launcher data")]
    public class StartTests : TestBase
    {
        [Fact]
        public void LoadConfiguration_ReadsSettingsCategoriesAndProgramsInOrder_WithDemoRights()
        {
            // Both languages are set before saving so that texts in both are written; French is
            // made current so the loaded names below come out in French.
            SetLanguages(ELanguage.EN, ELanguage.FR);
            GlobalSettings.Instance.CurrentLanguage = ELanguage.FR;
            GlobalSettings.Instance.Password = Encoding.Unicode.GetBytes("secret");
            GlobalSettings.Instance.IdleTimer = 120;
            Save(NewCategory("games", "Games", "Jeux", NewProgram("chess", "Chess", "Echecs")),
                NewCategory("office", "Office", "Bureau", NewProgram("writer", "Writer", "Traitement"), NewProgram("sheet", "Sheet", "Tableur")));
            // After saving, the settings are changed in memory, so the asserts can only pass on
            // values that LoadConfiguration reads back.
            SetLanguages(ELanguage.EN);
            GlobalSettings.Instance.Password = null;
            GlobalSettings.Instance.IdleTimer = 0;

            DataWrapper.LoadConfiguration();

            Assert.Equal(Encoding.Unicode.GetBytes("secret"), GlobalSettings.Instance.Password);
            Assert.Equal(120, GlobalSettings.Instance.IdleTimer);
            Assert.Equal(new List<ELanguage> { ELanguage.EN, ELanguage.FR }, GlobalSettings.Instance.AvailableLanguages);
            Assert.Equal(ELanguage.FR, GlobalSettings.Instance.CurrentLanguage);
            var categories = DataWrapper.CategoryViewModels;
            // The names are in French, the current language, and the categories and programs keep
            // the order in which they were saved.
            Assert.Equal(new[] { "Jeux", "Bureau" }, categories.Select(c => c.Model.Name));
            Assert.Equal(new[] { "Echecs" }, categories[0].Applications.Select(a => a.Model.Name));
            Assert.Equal(new[] { "Traitement", "Tableur" }, categories[1].Applications.Select(a => a.Model.Name));
            // With no licence key file, the load gives demo rights: no success, error -1, and
            // limits of 5 programs and 3 categories.
            Assert.False(DataWrapper.LicenseActive);
            Assert.False(DataWrapper.LauncherRights.Success);
            Assert.Equal(-1, DataWrapper.LauncherRights.ErrorNumber);
            Assert.Equal(5, DataWrapper.LauncherRights.RightDetail.ProgramLimit);
            Assert.Equal(3, DataWrapper.LauncherRights.RightDetail.CategoryLimit);
        }

        [Fact]
        public void LoadConfiguration_WithoutDataFolder_WritesAndUsesDefaults()
        {
            SetLanguages(ELanguage.FR);
            // Emptying the list leaves no English entry in memory, so English in AssertDefaults
            // must come from the written defaults.
            GlobalSettings.Instance.AvailableLanguages.Clear();

            DataWrapper.LoadConfiguration();

            AssertDefaults();
            Assert.Empty(DataWrapper.CategoryViewModels);
            // The defaults were written: the next start reads them back from config.xml.
            SetLanguages(ELanguage.FR);
            // These are not the defaults, so the second load must take its values from config.xml.
            GlobalSettings.Instance.Password = null;
            GlobalSettings.Instance.IdleTimer = 0;
            DataWrapper.LoadConfiguration();
            AssertDefaults();
        }

        [Fact]
        public void LoadConfiguration_ProgramWhoseFileIsGone_LoadsWithEmptyPath()
        {
            var chess = NewProgram("chess", "Chess", "Echecs");
            Save(NewCategory("games", "Games", "Jeux", chess));
            // Deleting the executable stands for a program file that is gone before the next
            // start.
            File.Delete(chess.Model.AppPath);

            DataWrapper.LoadConfiguration();

            // The nested Assert.Single checks that the load gives exactly one category holding
            // exactly one program.
            var loaded = Assert.Single(Assert.Single(DataWrapper.CategoryViewModels).Applications).Model;
            Assert.Equal("Chess", loaded.Name);
            Assert.Equal("", loaded.AppPath);
            Assert.Equal("", loaded.ProductName);

            // Saved again (with a new picture outside the data folder, see CloseSettingsTests),
            // the program keeps its texts and its empty path.
            loaded.PictureLinePath = TempFile("chess_new.png");
            DataWrapper.SaveConfiguration();
            DataWrapper.LoadConfiguration();
            loaded = Assert.Single(Assert.Single(DataWrapper.CategoryViewModels).Applications).Model;
            Assert.Equal("Chess", loaded.Name);
            Assert.Equal("", loaded.AppPath);
        }

        /// <summary>
        /// These are the first-start values: password "a", 90 s, and English only as the available
        /// and current language.
        /// </summary>
        private static void AssertDefaults()
        {
            Assert.Equal(Encoding.Unicode.GetBytes("a"), GlobalSettings.Instance.Password);
            Assert.Equal(90, GlobalSettings.Instance.IdleTimer);
            Assert.Equal(new List<ELanguage> { ELanguage.EN }, GlobalSettings.Instance.AvailableLanguages);
            Assert.Equal(ELanguage.EN, GlobalSettings.Instance.CurrentLanguage);
            Assert.True(File.Exists(Path.Combine(DataFolder, "config.xml")));
        }
    }
}
