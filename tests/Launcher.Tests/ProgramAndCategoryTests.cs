/*
 * Covers deleting programs from the data folder and from categories, and the save checks of
 * program and category view models and models. NewProgram builds programs with real files, so
 * faults are made by clearing a field or deleting one of those files. CanSave either returns false
 * with a resource message, or returns true with an empty message after copying the
 * current-language name and description into each available language left empty. Languages that
 * are not available are not added.
 */
using System.IO;
using System.Linq;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Editing, checking and deleting programs and categories.
    /// </summary>
    [Collection("Launcher data")]
    public class ProgramAndCategoryTests : TestBase
    {
        [Fact]
        public void DeleteApplication_RemovesProgramFolderAndEntry()
        {
            var chess = NewProgram("chess", "Chess", "Echecs");
            Save(NewCategory("games", "Games", "Jeux", chess, NewProgram("poker", "Poker", "Poker")));

            // Removes the folder and the entry in the loaded categories. Reloading shows that the
            // configuration on disk lost the entry too.
            DataWrapper.DeleteApplication(chess);

            Assert.False(Directory.Exists(Path.Combine(DataFolder, "chess")));
            Assert.True(Directory.Exists(Path.Combine(DataFolder, "poker")));
            Assert.Equal(new[] { "poker" }, ProgramFolders(DataWrapper.CategoryViewModels[0]));
            DataWrapper.LoadConfiguration();
            Assert.Equal(new[] { "poker" }, ProgramFolders(Assert.Single(DataWrapper.CategoryViewModels)));
        }

        [Fact]
        public void DeleteApplicationOfCategory_RemovesSavedAndUnsavedPrograms()
        {
            var chess = NewProgram("chess", "Chess", "Echecs");
            var games = NewCategory("games", "Games", "Jeux", chess);
            Save(games);
            // Added since the last save, as the settings' add button does: no folder yet.
            var added = new ApplicationViewModel();
            // A folder name with nothing on disk behind it, so deleting this program has no folder
            // to remove.
            added.Model.NameFolder = "20261213120000";
            games.Applications.Add(added);

            // The unsaved program is deleted first, then the saved one. Both entries go, but only
            // the saved one had a folder.
            DataWrapper.DeleteApplication(games, added);
            DataWrapper.DeleteApplication(games, chess);

            Assert.Empty(games.Applications);
            Assert.False(Directory.Exists(Path.Combine(DataFolder, "chess")));
        }

        [Theory]
        [InlineData("empty name", nameof(Resources.AppSave_ErrorField))]
        [InlineData("no description", nameof(Resources.AppSave_ErrorField))]
        [InlineData("no picture", nameof(Resources.AppSave_ErrorField))]
        [InlineData("no program", nameof(Resources.AppSave_ErrorField))]
        [InlineData("picture gone", nameof(Resources.AppSave_ErrorPicture))]
        [InlineData("program gone", nameof(Resources.AppSave_ErrorExe))]
        public void ApplicationCanSave_IncompleteProgram_IsRefusedWithItsMessage(string fault, string messageKey)
        {
            var program = NewProgram("editor", "Editor", "Editeur");
            // Empty fields give AppSave_ErrorField, while a path to a deleted file gives the
            // picture or exe message, so the file's existence is checked separately from
            // emptiness.
            switch (fault)
            {
                case "empty name": program.Model.Name = ""; break;
                case "no description": program.Model.LocalizedDescription.Clear(); break;
                case "no picture": program.Model.PictureLinePath = ""; break;
                case "no program": program.Model.AppPath = null; break;
                case "picture gone": File.Delete(program.Model.PictureLinePath); break;
                case "program gone": File.Delete(program.Model.AppPath); break;
            }

            Assert.False(program.CanSave(out var message));
            Assert.Equal(Text(messageKey), message);
        }

        [Fact]
        public void ApplicationCanSave_CompleteProgram_FillsEmptyAvailableLanguagesFromCurrentOne()
        {
            SetLanguages(ELanguage.EN, ELanguage.FR, ELanguage.ES);
            var program = NewProgram("editor", "Editor", "Editeur");
            // FR is emptied and ES was never set, so both take the English name. FR's description
            // was already set and is kept.
            program.Model.LocalizedName[ELanguage.FR] = "";

            Assert.True(program.CanSave(out var message));

            Assert.Equal("", message);
            Assert.Equal("Editor", program.Model.LocalizedName[ELanguage.FR]);
            Assert.Equal("Editor", program.Model.LocalizedName[ELanguage.ES]);
            Assert.Equal("Editeur description", program.Model.LocalizedDescription[ELanguage.FR]);
            Assert.Equal("Editor description", program.Model.LocalizedDescription[ELanguage.ES]);
            Assert.False(program.Model.LocalizedName.ContainsKey(ELanguage.DE));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        public void CategoryCanSave_WithoutNameInCurrentLanguage_IsRefused(string name)
        {
            SetLanguages(ELanguage.EN, ELanguage.FR);
            var category = new CategoryViewModel();
            category.Model.LocalizedName[ELanguage.FR] = "Outils";
            // A null row leaves Name unset and an empty row sets it empty. Both are refused even
            // though FR has a name, because only the current language counts.
            if (name != null)
            {
                category.Model.Name = name;
            }

            Assert.False(category.CanSave(out var message));
            Assert.Equal(Text(nameof(Resources.CatSave_Error)), message);
        }

        [Fact]
        public void CategoryCanSave_Named_FillsEmptyAvailableLanguages()
        {
            SetLanguages(ELanguage.EN, ELanguage.FR, ELanguage.ES);
            var category = NewCategory("tools", "Tools", "Outils");
            category.Model.LocalizedName[ELanguage.ES] = "";

            Assert.True(category.CanSave(out var message));

            Assert.Equal("", message);
            Assert.Equal("Outils", category.Model.LocalizedName[ELanguage.FR]);
            Assert.Equal("Tools", category.Model.LocalizedName[ELanguage.ES]);
            Assert.False(category.Model.LocalizedName.ContainsKey(ELanguage.DE));
        }

        [Theory]
        [InlineData("Name", "", nameof(Resources.AppDataVal_Name))]
        [InlineData("Description", "", nameof(Resources.AppDataVal_Descr))]
        [InlineData("PictureLinePath", "", nameof(Resources.AppDataVal_Pic))]
        [InlineData("PictureLinePath", "missing.png", nameof(Resources.AppDataVal_Pic2))]
        [InlineData("AppPath", "", nameof(Resources.AppDataVal_Path))]
        [InlineData("AppPath", "missing.exe", nameof(Resources.AppDataVal_Path2))]
        public void ApplicationModel_InvalidField_GivesItsMessage(string column, string value, string messageKey)
        {
            var model = NewProgram("editor", "Editor", "Editeur").Model;
            // A complete program gives null for the column before it is broken.
            Assert.Null(model[column]);

            // An empty value stays empty. Other values become paths to files in TempFolder that do
            // not exist, which gives the "missing" messages (Pic2, Path2).
            var newValue = value == "" ? value : Path.Combine(TempFolder, value);
            // The column name serves both as the property to set and as the indexer key to read.
            typeof(ApplicationModel).GetProperty(column).SetValue(model, newValue);

            Assert.Equal(Text(messageKey), model[column]);
        }

        [Fact]
        public void CategoryModel_Name_IsRequiredInCurrentLanguage()
        {
            var model = new CategoryModel();
            // A name in a language other than the current one does not satisfy the check. Once the
            // current language has a name, the message goes away.
            model.LocalizedName[ELanguage.FR] = "Outils";
            Assert.Equal(Text(nameof(Resources.CatDataVal_Name)), model["Name"]);

            model.Name = "Tools";

            Assert.Null(model["Name"]);
        }
    }
}
