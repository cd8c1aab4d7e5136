using System;
using System.IO;
using System.Linq;
using Launcher.DataManager;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Closing the settings saves everything, and the next start reads it back.
    /// </summary>
    [Collection("Launcher data")]
    public class CloseSettingsTests : TestBase
    {
        [Fact]
        public void SaveConfiguration_NewCategoryWithNewProgram_IsReadBackUnchanged()
        {
            SetLanguages(ELanguage.EN, ELanguage.FR);
            var editor = NewProgram("editor", "Editor", "Editeur", closable: false);
            editor.Model.PictureGridPath = TempFile("editor_grid.png", "editor grid");
            GlobalSettings.Instance.IdleTimer = 10;
            Save(NewCategory("games", "Games", "Jeux", NewProgram("chess", "Chess", "Echecs")),
                NewCategory("tools", "Tools", "Outils", editor));

            DataWrapper.LoadConfiguration();

            var tools = DataWrapper.CategoryViewModels[1];
            Assert.Equal("tools", tools.Model.CategoryId);
            Assert.Equal(1, tools.Model.Order);
            Assert.Equal("Tools", tools.Model.LocalizedName[ELanguage.EN]);
            Assert.Equal("Outils", tools.Model.LocalizedName[ELanguage.FR]);
            var loaded = Assert.Single(tools.Applications).Model;
            Assert.Equal("editor", loaded.NameFolder);
            Assert.Equal(0, loaded.Order);
            Assert.False(loaded.IsClosable);
            Assert.Equal(editor.Model.AppPath, loaded.AppPath);
            Assert.Equal(editor.Model.LocalizedName, loaded.LocalizedName);
            Assert.Equal(editor.Model.LocalizedDescription, loaded.LocalizedDescription);
            Assert.Equal("image_l.png", Path.GetFileName(loaded.PictureLinePath));
            Assert.Equal("editor line", File.ReadAllText(loaded.PictureLinePath));
            Assert.Equal("image_g.png", Path.GetFileName(loaded.PictureGridPath));
            Assert.Equal("editor grid", File.ReadAllText(loaded.PictureGridPath));
            // An idle time below 15 seconds is saved as 15.
            Assert.Equal(15, GlobalSettings.Instance.IdleTimer);
        }

        [Fact]
        public void SaveConfiguration_ReorderedPrograms_LoadInTheSavedOrder()
        {
            Save(NewCategory("games", "Games", "Jeux", NewProgram("chess", "Chess", "Echecs"), NewProgram("poker", "Poker", "Poker")));
            DataWrapper.LoadConfiguration();
            Assert.Equal(new[] { "chess", "poker" }, ProgramFolders(DataWrapper.CategoryViewModels[0]));

            // Saved again with fresh models: the loaded ones point at pictures inside the data
            // folder, which WriteApplicationInfo does not recognise under Mono (Path.GetDirectoryName
            // answers with '/'), so it would delete the picture before copying it onto itself.
            Save(NewCategory("games", "Games", "Jeux", NewProgram("poker", "Poker", "Poker"), NewProgram("chess", "Chess", "Echecs")));
            DataWrapper.LoadConfiguration();

            Assert.Equal(new[] { "poker", "chess" }, ProgramFolders(DataWrapper.CategoryViewModels[0]));
            Assert.Equal(new[] { 0, 1 }, DataWrapper.CategoryViewModels[0].Applications.Select(a => a.Model.Order));
        }

        [Fact]
        public void SaveConfiguration_ConfigNotWritable_Fails()
        {
            Save(NewCategory("games", "Games", "Jeux", NewProgram("chess", "Chess", "Echecs")));

            // Settings not written must not pass for saved: the settings' close shows the failure.
            // The tests run as root, whom no file right stops: a folder in its place keeps
            // config.xml from being written.
            File.Delete(Path.Combine(DataFolder, "config.xml"));
            Directory.CreateDirectory(Path.Combine(DataFolder, "config.xml"));

            Assert.Throws<UnauthorizedAccessException>(() => DataWrapper.SaveConfiguration());
        }
    }
}
