using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using Launcher.DataManager;
using Launcher.Properties;
using Launcher.ViewModels;
using Norbezo.Models;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// The data folder, the licence key file and the static settings are shared: these tests run
    /// one at a time.
    /// </summary>
    [CollectionDefinition("Launcher data", DisableParallelization = true)]
    public class LauncherDataCollection
    {
    }

    /// <summary>
    /// Each test starts as after a first start (English only, password "a", 90 s) without the data
    /// folder, and gets a temp folder for its dummy programs and pictures; all is removed afterwards.
    /// </summary>
    public abstract class TestBase : IDisposable
    {
        protected static readonly string CommonData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        protected static readonly string BellabexFolder = Path.Combine(CommonData, "Bellabex");
        protected static readonly string DataFolder = Path.Combine(BellabexFolder, "LauncherV2");
        protected static readonly string KeyFile = Path.Combine(CommonData, "LicenseCheck", "LauncherV2.key");
        protected readonly string TempFolder = Path.Combine(Path.GetTempPath(), "launcher-tests-" + Guid.NewGuid().ToString("N"));

        protected TestBase()
        {
            RemoveDataFolder();
            Directory.CreateDirectory(TempFolder);
            SetLanguages(ELanguage.EN);
            GlobalSettings.Instance.Password = Encoding.Unicode.GetBytes("a");
            GlobalSettings.Instance.IdleTimer = 90;
            DataWrapper.CategoryViewModels = null;
            DataWrapper.LauncherRights = null;
            DataWrapper.LicenseActive = false;
        }

        public void Dispose()
        {
            RemoveDataFolder();
            if (File.Exists(KeyFile))
            {
                File.Delete(KeyFile);
            }
            Directory.Delete(TempFolder, true);
            SetLanguages(ELanguage.EN);
        }

        /// <summary>
        /// Makes the given languages the available ones; the first becomes the current one.
        /// </summary>
        protected static void SetLanguages(params ELanguage[] languages)
        {
            GlobalSettings.Instance.AvailableLanguages.Clear();
            foreach (var language in languages)
            {
                GlobalSettings.Instance.AvailableLanguages.Add(language);
            }
            GlobalSettings.Instance.CurrentLanguage = languages[0];
        }

        /// <summary>
        /// The text of a resource in the current language; it must exist.
        /// </summary>
        protected static string Text(string key)
        {
            var text = Resources.ResourceManager.GetString(key, Resources.Culture);
            Assert.False(string.IsNullOrEmpty(text), "missing resource " + key);
            return text;
        }

        protected string TempFile(string name, string content = "dummy")
        {
            var path = Path.Combine(TempFolder, name);
            File.WriteAllText(path, content);
            return path;
        }

        /// <summary>
        /// A complete program (EN and FR texts) whose dummy executable and line picture lie in the
        /// temp folder, outside the data folder.
        /// </summary>
        protected ApplicationViewModel NewProgram(string folder, string english, string french, bool closable = true)
        {
            var program = new ApplicationViewModel();
            program.Model.NameFolder = folder;
            program.Model.LocalizedName[ELanguage.EN] = english;
            program.Model.LocalizedName[ELanguage.FR] = french;
            program.Model.LocalizedDescription[ELanguage.EN] = english + " description";
            program.Model.LocalizedDescription[ELanguage.FR] = french + " description";
            program.Model.AppPath = TempFile(folder + ".exe");
            program.Model.PictureLinePath = TempFile(folder + "_line.png", folder + " line");
            program.Model.IsClosable = closable;
            return program;
        }

        protected static CategoryViewModel NewCategory(string id, string english, string french, params ApplicationViewModel[] programs)
        {
            var category = new CategoryViewModel();
            category.Model.CategoryId = id;
            category.Model.LocalizedName[ELanguage.EN] = english;
            category.Model.LocalizedName[ELanguage.FR] = french;
            foreach (var program in programs)
            {
                category.Applications.Add(program);
            }
            return category;
        }

        /// <summary>
        /// Writes the data folder with the program's own save code, as closing the settings does.
        /// </summary>
        protected static void Save(params CategoryViewModel[] categories)
        {
            DataWrapper.CategoryViewModels = new ObservableCollection<CategoryViewModel>(categories);
            DataWrapper.SaveConfiguration();
        }

        protected static IEnumerable<string> ProgramFolders(CategoryViewModel category)
        {
            return category.Applications.Select(a => a.Model.NameFolder);
        }

        private static void RemoveDataFolder()
        {
            if (Directory.Exists(BellabexFolder))
            {
                Directory.Delete(BellabexFolder, true);
            }
        }
    }
}
