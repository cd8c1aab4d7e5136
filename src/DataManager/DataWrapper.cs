/*
 * Loads and saves the launcher's stored state in one shared data folder under the common
 * application-data directory. That folder holds a global config file, a category file, a logo and
 * background image, and one subfolder per application with its settings XML and its line and grid
 * pictures. LoadConfiguration reads the license rights, the global settings, the categories and
 * then every application folder, places each application in its category, and publishes the sorted
 * result in the static CategoryViewModels list. SaveConfiguration walks that same list, renumbers
 * orders from list position, and writes each application, then the categories, then the global
 * settings. Most stored values go through Utils.Encrypt on write and Utils.DecryptString on read
 * with the same "=" argument, so both directions must change together, and GlobalSettings.Instance
 * is the state shared by the load and save paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Norbezo.Extensions;
using System.IO;
using System.Security;
using System.Xml.Linq;
using Norbezo.Models;
using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Rights;
using Launcher.Core.Helpers;
using Launcher.Models;
using Launcher.ViewModels;
using NLog;


namespace Launcher.DataManager
{
    /// <summary>
    ///     Class handling data manager
    /// </summary>
    public static class DataWrapper
    {
        /// <summary>
        ///     Data folder path
        /// </summary>
        private const string PathDataFolder = "\\Bellabex\\LauncherV2\\";

        /// <summary>
        ///     Application configuration xml file
        /// </summary>
        private const string NameFile = "settings.xml";

        /// <summary>
        ///     Global configuration xml file
        /// </summary>
        private const string ConfigNameFile = "config.xml";

        /// <summary>
        ///     Logo name
        /// </summary>
        private const string LogoNamePath = "logo";

        /// <summary>
        ///     Background name
        /// </summary>
        private const string BackgroundNamePath = "background";

        /// <summary>
        ///     Image grid name
        /// </summary>
        private const string GridNamePath = "image_g";

        /// <summary>
        ///     Image line name
        /// </summary>
        private const string LineNamePath = "image_l";

        /// <summary>
        ///     Category configuration file
        /// </summary>
        private const string CategoryFile = "category.xml";

        /// <summary>
        /// Default security string
        /// </summary>
        private const string DefaultSecurity = "Bellabex";

        /// <summary>
        ///     Info tag definition
        /// </summary>
        private const string InfoTag = "Info";

        /// <summary>
        ///     Description tag definition
        /// </summary>
        private const string DescriptionTag = "Description";

        /// <summary>
        ///     Name tag definition
        /// </summary>
        private const string NameTag = "Name";

        /// <summary>
        ///     IsClosable tag definition
        /// </summary>
        private const string ClosableTag = "IsClosable";

        /// <summary>
        ///     Category tag definition
        /// </summary>
        private const string CategoryTag = "Category";

        /// <summary>
        ///     Order tag definition
        /// </summary>
        private const string OrderAppTag = "Order";

        /// <summary>
        ///    Id tag definition
        /// </summary>
        private const string CategoryIdTag = "Id";

        /// <summary>
        ///     Categories tag definition
        /// </summary>
        private const string CategoriesTag = "Names";

        /// <summary>
        ///     IsBellabex tag definition
        /// </summary>
        private const string IsBellabexTag = "IsBellabex";

        /// <summary>
        ///     IsOmnitapps tag definition
        /// </summary>
        private const string IsOmnitappsTag = "IsOmnitapps";

        /// <summary>
        ///     Configuration name tag definition
        /// </summary>
        private const string ConfigurationNameTag = "Configuration";

        /// <summary>
        /// Link tag definition
        /// </summary>
        private const string LinkTag = "Link";

        /// <summary>
        /// AppPath tag definition
        /// </summary>
        private const string AppPathTag = "Path";

        /// <summary>
        /// AppName tag definition
        /// </summary>
        private const string AppNameTag = "ProductName";

        /// <summary>
        ///     Settings tag definition
        /// </summary>
        private const string SettingsTag = "Settings";

        /// <summary>
        ///     Password tag definition
        /// </summary>
        private const string PasswordTag = "Password";

        /// <summary>
        ///     Idle tag definition
        /// </summary>
        private const string IdleTag = "Idle";

        /// <summary>
        ///     Default language tag definition
        /// </summary>
        private const string DefaultLanguageTag = "Default";

        /// <summary>
        ///     Available languages tag definition
        /// </summary>
        private const string AvailableLanguagesTag = "AvailableLanguages";

        /// <summary>
        ///     Available language tag definition
        /// </summary>
        private const string AvailableLanguageTag = "AvailableLanguage";

        /// <summary>
        /// Shared category list, read by SaveConfiguration, SaveCategories and the first
        /// DeleteApplication overload. LoadConfiguration assigns a new collection rather than
        /// filling the old one, so anyone holding the previous reference keeps the previous list.
        /// </summary>
        public static ObservableCollection<CategoryViewModel> CategoryViewModels;

        /// <summary>
        /// Set by GetLicenceRights at the start of LoadConfiguration; holds
        /// LauncherV2Rights.GetDefault() when the license check does not succeed.
        /// </summary>
        public static LauncherV2Rights LauncherRights { get; set; }

        /// <summary>
        /// Set to true only by a successful license check in GetLicenceRights; nothing in this
        /// class sets it back to false.
        /// </summary>
        public static bool LicenseActive { get; set; }

        /// <summary>
        ///     Get applications
        /// </summary>
        public static void LoadConfiguration()
        {
            // Rights are fetched before any file access, so LauncherRights and LicenseActive are
            // set even on the first-run path that returns early.
            GetLicenceRights();
            var categoriesViewModel = new ObservableCollection<CategoryViewModel>();
            // PathDataFolder starts and ends with a backslash, so file and folder names can be
            // appended directly to this path.
            var dataFolderpath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder;
            // No data folder means nothing was ever saved, so defaults are set and written out.
            // WriteGlobalSettings creates the folder and config file, and the category list is
            // left empty.
            if (!Directory.Exists(dataFolderpath))
            {
                // Setting initial values
                GlobalSettings.Instance.Password = "a".ToSecureString().ToByteArray();
                // WriteGlobalSettings raises any idle value under 15 to 15, so this default is
                // written unchanged.
                GlobalSettings.Instance.IdleTimer = 90;
                GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.EN);
                GlobalSettings.Instance.CurrentLanguage = ELanguage.EN;
                WriteGlobalSettings();
                CategoryViewModels = categoriesViewModel;
                return;
            }

            // load password and timer
            LoadGlobalSettings(Directory.GetFiles(dataFolderpath).FirstOrDefault(f => Path.GetFileName(f).ToLower().Equals(ConfigNameFile)));

            // File names are lowercased before comparison, so "Category.XML" also matches. When
            // there is no file, categories are created only from the ids found in application
            // settings.
            var categoryFile = Directory.GetFiles(dataFolderpath).FirstOrDefault(f => Path.GetFileName(f).ToLower().Equals(CategoryFile));

            if (categoryFile != null)
            {
                // Categories from the file are added first so AddInMyCategory can attach
                // applications to them by CategoryId. Ids that only applications mention get new
                // categories with no localized name.
                LoadCategories(categoriesViewModel, XElement.Load(categoryFile));
            }

            // load logo and background
            var files = Directory.GetFiles(dataFolderpath);
            // The logo and background are found by base name plus one of four image extensions,
            // and the first match in directory order wins. When none is found, null is stored,
            // which clears any earlier path in GlobalSettings.
            string logoPath = null;
            string backgroundPath = null;
            foreach (var f in files)
            {
                // The base-name comparison is case-sensitive while the extension check is
                // lowercased, so "Logo.png" is not picked up but "logo.PNG" is.
                if (Path.GetFileNameWithoutExtension(f) == LogoNamePath)
                {
                    if (f.ToLower().EndsWith(".bmp") || f.ToLower().EndsWith(".jpg") || f.ToLower().EndsWith(".jpeg") || f.ToLower().EndsWith(".png"))
                    {
                        logoPath = f;
                        break;
                    }
                }
            }
            GlobalSettings.Instance.LogoPath = logoPath;

            // Same lookup rule as the logo, applied to the background base name.
            foreach (var f in files)
            {
                if (Path.GetFileNameWithoutExtension(f) == BackgroundNamePath)
                {
                    if (f.ToLower().EndsWith(".bmp") || f.ToLower().EndsWith(".jpg") || f.ToLower().EndsWith(".jpeg") || f.ToLower().EndsWith(".png"))
                    {
                        backgroundPath = f;
                        break;
                    }
                }
            }
            GlobalSettings.Instance.BackgroundPath = backgroundPath;

            // Every subfolder counts as a possible application; one without any .xml file is
            // skipped without a log entry.
            var listDirectory = Directory.GetDirectories(dataFolderpath);
            for (var i = 0; i < listDirectory.Length; i++)
            {
                var currentApplicationViewModel = new ApplicationViewModel();
                // The first .xml file in directory order is taken as the settings file whatever
                // its name, while WriteApplicationInfo always saves under NameFile.
                var settingsFile = Directory.GetFiles(listDirectory[i])
                    .FirstOrDefault(f =>
                    {
                        var extension = Path.GetExtension(f);
                        return extension != null && (extension.ToLower() == ".xml");
                    });
                if (settingsFile != null)
                {
                    var xElement = XElement.Load(settingsFile);
                    var currentApplicationModel = GetApplicationDatas(xElement);

                    //Line
                    var pictureLine = Directory.GetFiles(listDirectory[i]).FirstOrDefault(f => f.ToLower().EndsWith("image_l.jpg") || f.ToLower().EndsWith("image_l.png") || f.ToLower().EndsWith("image_l.bmp") || f.ToLower().EndsWith("image_l.jpeg"));
                    // Pictures are matched only by the ending of the full path, so both
                    // "...\image_l.png" and "...\myimage_l.png" match, and the first in directory
                    // order is used.
                    if (pictureLine != null)
                    {
                        currentApplicationModel.PictureLinePath = pictureLine;
                    }

                    //Grid
                    var pictureGrid = Directory.GetFiles(listDirectory[i]).FirstOrDefault(f => f.ToLower().EndsWith("image_g.jpg") || f.ToLower().EndsWith("image_g.png") || f.ToLower().EndsWith("image_g.bmp") || f.ToLower().EndsWith("image_g.jpeg"));
                    // Without a grid picture, the line picture also serves as the grid picture.
                    // When neither exists, PictureGridPath is set to null.
                    if (pictureGrid != null)
                    {
                        currentApplicationModel.PictureGridPath = pictureGrid;
                    }
                    else
                    {
                        currentApplicationModel.PictureGridPath = pictureLine;
                    }

                    // The folder name identifies the application: DeleteApplication matches on it,
                    // and WriteApplicationInfo writes the settings and pictures back into the
                    // folder of that name.
                    currentApplicationModel.NameFolder = Path.GetFileName(listDirectory[i]);

                    // The view model's own starting model is disposed before the loaded model
                    // takes its place.
                    currentApplicationViewModel.Model.Dispose();
                    currentApplicationViewModel.Model = null;
                    currentApplicationViewModel.Model = currentApplicationModel;

                    // A missing Category tag falls back to the current time as a 14-digit
                    // year-to-second string, and GetSettingValue logs an error. Such an
                    // application therefore gets a category of its own, shared only with another
                    // application loaded within the same second.
                    var category = GetSettingValue(xElement, CategoryTag, DateTime.Now.ToString("yyyyMMddHHmmss"));

                    AddInMyCategory(categoriesViewModel, currentApplicationViewModel, category);
                }
            }

            // Empty categories are gathered first and removed afterwards, because removing from an
            // ObservableCollection while enumerating it throws InvalidOperationException.
            var toRemove = new List<CategoryViewModel>();
            foreach (var cvm in categoriesViewModel)
            {
                // Sort categories apps by order
                if (cvm.Applications != null && cvm.Applications.Count > 0)
                {
                    // Applications are reordered by Order in a new collection; OrderBy is stable,
                    // so equal orders keep folder order. For example, orders 2, 0, 1 become 0, 1,
                    // 2.
                    cvm.Applications = new ObservableCollection<ApplicationViewModel>(cvm.Applications.OrderBy(vm => vm.Model.Order));
                    continue;
                }
                toRemove.Add(cvm);
            }

            foreach (var cvmToRemove in toRemove)
            {
                categoriesViewModel.Remove(cvmToRemove);
            }
            toRemove.Clear();

            // Sort categories by order
            CategoryViewModels = new ObservableCollection<CategoryViewModel>(categoriesViewModel.OrderBy(cat => cat.Model.Order));
        }

        /// <summary>
        /// Loads categories presented in <paramref name="load" /> into the <paramref name="categoriesViewModel" />
        /// </summary>
        /// <param name="categoriesViewModel"></param>
        /// <param name="load"></param>
        private static void LoadCategories(ObservableCollection<CategoryViewModel> categoriesViewModel, XElement load)
        {
            // Each Id element directly under the root becomes one category. The Order and Value
            // attributes are required: a missing one throws NullReferenceException, and a
            // non-numeric Order throws FormatException, which ends the whole load.
            foreach (var cat in load.Elements(CategoryIdTag))
            {
                var cvm = new CategoryViewModel
                {
                    Model =
                    {
                        Order = Convert.ToInt32(cat.Attribute(OrderAppTag).Value),
                        CategoryId = cat.Attribute("Value").Value
                    }

                };
                // The flag attribute is optional; when it is absent or is not "true"/"false", the
                // model keeps its default. SaveCategories writes it as a bool, so it round-trips.
                bool isBellabex;
                if (cat.Attribute(IsBellabexTag) != null && bool.TryParse(cat.Attribute(IsBellabexTag).Value, out isBellabex))
                {
                    cvm.Model.IsDymension = isBellabex;
                }
                // Localized names come from this same element's child elements, which
                // SaveCategories writes with one element per language.
                cvm.GetLocalizedName(cat);
                categoriesViewModel.Add(cvm);
            }
        }

        /// <summary>
        ///     Dispatching applications in front categories
        /// </summary>
        /// <param name="categoriesViewModel"></param>
        /// <param name="currentApplicationViewModel">Application</param>
        /// <param name="category">Category</param>
        private static void AddInMyCategory(ObservableCollection<CategoryViewModel> categoriesViewModel, ApplicationViewModel currentApplicationViewModel, string category)
        {
            // Category ids are compared with exact, case-sensitive string equality, and the first
            // matching category takes the application.
            var currentCategoryViewModel = categoriesViewModel.FirstOrDefault(b => b.Model.CategoryId == category);

            if (currentCategoryViewModel != null)
            {
                currentCategoryViewModel.Applications.Add(currentApplicationViewModel);
            }
            else
            {
                // For an unknown id, a new category is created with only its id set and the
                // model's default Order; it is sorted with the others by that value.
                var categoryViewModel = new CategoryViewModel();
                categoryViewModel.Model.CategoryId = category;
                categoryViewModel.Applications.Add(currentApplicationViewModel);
                categoriesViewModel.Add(categoryViewModel);
            }
        }

        /// <summary>
        ///     Get application values
        /// </summary>
        /// <param name="xElement">Info node</param>
        /// <returns>ApplicationModel</returns>
        private static ApplicationModel GetApplicationDatas(XElement xElement)
        {
            // Each value read here mirrors one written by WriteApplicationInfo, and the encrypted
            // ones are decrypted with the same "=" argument used there.
            var currentApplicationModel = new ApplicationModel();

            // Closable defaults to true when the tag is absent, and also when the tag is present
            // but empty or unparsable (see the bool GetSettingValue).
            currentApplicationModel.IsClosable = GetSettingValue(xElement, ClosableTag, true);

            GetDescriptions(currentApplicationModel, xElement);

            GetNames(currentApplicationModel, xElement);

            // This flag depends only on presence: GetXmlTagValue sets it to whether any element
            // with the tag exists, and WriteApplicationInfo writes an empty element when the flag
            // is on.
            bool isBellabex;
            GetXmlTagValue(xElement, IsBellabexTag, out isBellabex);
            currentApplicationModel.IsDymension = isBellabex;

            // When the flag is on, WriteApplicationInfo writes this element with a child holding
            // an encrypted configuration name. That text does not parse as a bool, so the bool
            // GetSettingValue returns true; when the element is absent, the result is false.
            currentApplicationModel.IsOmnitapps = GetSettingValue(xElement, IsOmnitappsTag, false);

            // The order falls back to "0" when the tag is missing; Convert.ToInt32 throws
            // FormatException if the decrypted text is not a number.
            currentApplicationModel.Order = Convert.ToInt32(GetSettingValue(xElement, OrderAppTag, "0"));

            // Only the first Path and the first ProductName under the Link elements are used. A
            // Link without those children makes ToList()[0] throw ArgumentOutOfRangeException.
            var links = xElement.Descendants(LinkTag);
            var elements = links as IList<XElement> ?? links.ToList();
            if (elements.Any())
            {
                var currentAppPath = elements.Descendants(AppPathTag).ToList()[0].Value;
                // ProductName is stored encrypted while Path is stored in plain text, so only the
                // name is decrypted before the comparison.
                var currentProductName = Utils.DecryptString(elements.Descendants(AppNameTag).ToList()[0].Value, "=");

                // The path is kept only if the file's current product name still matches the
                // stored one, or the stored name is DefaultSecurity. Otherwise both are blanked,
                // and WriteApplicationInfo later carries the empty path through unchanged.
                if (IsAppPathAvailable(currentAppPath, currentProductName))
                {
                    currentApplicationModel.AppPath = elements.Descendants(AppPathTag).ToList()[0].Value;
                    currentApplicationModel.ProductName = currentProductName;
                }
                else
                {
                    currentApplicationModel.AppPath = "";
                    currentApplicationModel.ProductName = "";
                }
            }

            // The configuration name is read only when the flag is set, from the first
            // ConfigurationName under the first matching element; a flag element with no such
            // child throws ArgumentOutOfRangeException.
            if (currentApplicationModel.IsOmnitapps)
            {
                var omnitapps = xElement.Descendants(IsOmnitappsTag);
                var isOmnitappsElements = omnitapps as IList<XElement> ?? omnitapps.ToList();
                if (isOmnitappsElements.Any())
                {
                    currentApplicationModel.OmnitappsConfigurationName = Utils.DecryptString(isOmnitappsElements.Descendants(ConfigurationNameTag).ToList()[0].Value, "=");
                }
            }
            return currentApplicationModel;
        }

        /// <summary>
        /// Each child of the Name element holds one language: its local name (for example "EN") is
        /// mapped by LanguageUtils.GetLanguage, and its decrypted text becomes the name.
        /// WriteApplicationInfo writes these children named by ELanguage.ToString(), so the two
        /// sides match.
        /// </summary>
        private static void GetNames(ApplicationModel applicationModel, XElement xElement)
        {
            var locNames = xElement.Elements(NameTag).Descendants();
            foreach (var locName in locNames)
            {
                applicationModel.LocalizedName.Add(LanguageUtils.GetLanguage(locName.Name.ToString()), Utils.DecryptString(locName.Value, "="));
            }
        }

        /// <summary>
        /// Checks that the file at appPath still carries the stored product name. For example,
        /// "%ProgramFiles%\Tool\tool.exe" splits on '%' into "", "ProgramFiles" and
        /// "\Tool\tool.exe"; the variable's value is normalized through DirectoryInfo and the
        /// remainder is appended. Only parts 1 and 2 are used, so anything after a second variable
        /// is dropped, and any exception, such as an unset variable or a missing file, is logged
        /// and gives false.
        /// </summary>
        private static bool IsAppPathAvailable(string appPath, string productName)
        {
            try
            {
                if (appPath.Contains("%"))
                {
                    var tabappPath = appPath.Split('%', '%');
                    var balise = tabappPath[1];
                    var path = new DirectoryInfo(Environment.GetEnvironmentVariable(balise)).FullName;
                    appPath = path + tabappPath[2];
                }
                // Shortcuts are judged by the product name of their target and other files by
                // their own. Both names are trimmed here and at write time, so surrounding
                // whitespace does not cause a mismatch.
                var targetProductName = appPath.ToLower().EndsWith(".lnk") ? GetLnkTarget(appPath) : (FileVersionInfo.GetVersionInfo(appPath).ProductName);
                // A stored name equal to DefaultSecurity is accepted whatever the file reports, as
                // long as the path resolves and reading its version did not throw.
                if ((targetProductName != null && productName == targetProductName.Trim()) || productName == DefaultSecurity)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex);
                return false;
            }

            return false;
        }
        /// <summary>
        /// Public check that the expanded path points to a file whose version info can be read.
        /// GetVersionInfo throws for a missing file, and that exception is logged and turned into
        /// false, so true means the file was found.
        /// </summary>
        public static bool IsAppPathAvailable(string appPath)
        {
            try { 
            if (appPath.Contains("%"))
            {
                var tabappPath = appPath.Split('%', '%');
                var balise = tabappPath[1];
                var path = new DirectoryInfo(Environment.GetEnvironmentVariable(balise)).FullName;
                appPath = path + tabappPath[2];
            }
                var versionInfo = FileVersionInfo.GetVersionInfo(appPath);
                if (versionInfo != null)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same scheme as GetNames, applied to the Description element: one child per language,
        /// with the value decrypted.
        /// </summary>
        private static void GetDescriptions(ApplicationModel applicationModel, XElement xElement)
        {
            var locDescriptions = xElement.Elements(DescriptionTag).Descendants();

            foreach (var locDescription in locDescriptions)
            {
                applicationModel.LocalizedDescription.Add(LanguageUtils.GetLanguage(locDescription.Name.ToString()), Utils.DecryptString(locDescription.Value, "="));
            }
        }

        /// <summary>
        /// How the bool is resolved, traced case by case: tag absent gives defaultValue; tag
        /// present but empty gives true; decrypted text "False" gives false; text that does not
        /// parse as a bool gives true. So a present tag means true unless it decrypts to false.
        /// </summary>
        private static bool GetSettingValue(XElement xElement, string tag, bool defaultValue = true)
        {
            bool result;
            var value = GetXmlTagValue(xElement, tag, out result);
            if (result)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    bool parsedValue;
                    var isParsed = bool.TryParse(Utils.DecryptString(value, "="), out parsedValue);
                    if (isParsed)
                    {
                        return parsedValue;
                    }
                    return true;
                }
                return true;
            }
            return defaultValue;
        }

        /// <summary>
        /// A missing tag is logged as an error and gives defaultValue. A present but empty tag also
        /// gives defaultValue, without a log entry. Otherwise the decrypted text is returned.
        /// </summary>
        private static string GetSettingValue(XElement xElement, string tag, string defaultValue = "")
        {
            bool result;
            var value = GetXmlTagValue(xElement, tag, out result);

            if (result)
            {
                if (string.IsNullOrEmpty(value))
                {
                    return defaultValue;
                }
                return Utils.DecryptString(value, "=");
            }

            LogManager.GetCurrentClassLogger().Error("Erreur de chargement lors de la lecture du fichier. Impossible de récupérer la balise " + tag);
            return defaultValue;
        }

        /// <summary>
        /// Searches descendants at any depth and returns the first match in document order, so a
        /// same-named element nested elsewhere can be picked up. The out flag tells a missing tag
        /// apart from an empty one, since both return an empty string.
        /// </summary>
        private static string GetXmlTagValue(XElement xelement, string tag, out bool result)
        {
            var elements = xelement.Descendants(tag);
            var xmlElements = elements as IList<XElement> ?? elements.ToList();
            if (xmlElements.Any())
            {
                result = true;
                return xmlElements[0].Value;
            }

            result = false;
            return string.Empty;
        }

        /// <summary>
        ///     Read security informations
        /// </summary>
        private static void LoadGlobalSettings(string xmlFile)
        {
            // The language collection is locked, so code that locks the same collection never sees
            // it between Clear and refill. WriteGlobalSettings, called below on the same thread,
            // can re-enter because Monitor locks are reentrant.
            lock (GlobalSettings.Instance.AvailableLanguages)
            {
                GlobalSettings.Instance.AvailableLanguages.Clear();
                // xmlFile is null when LoadConfiguration found no config.xml; File.Exists(null)
                // returns false, so that case also takes the default branch.
                if (File.Exists(xmlFile))
                {
                    var loadSettings = XElement.Load(xmlFile);
                    var passwordElement = loadSettings.Descendants(PasswordTag).FirstOrDefault();
                    // The password is stored as Base64 of its bytes, not through Utils.Encrypt. A
                    // missing element falls back to the bytes of the built-in default.
                    GlobalSettings.Instance.Password = passwordElement != null ? Convert.FromBase64String(passwordElement.Value) : "a".ToSecureString().ToByteArray();
                    var idleElement = loadSettings.Descendants(IdleTag).FirstOrDefault();
                    // The idle value is decrypted and then parsed with int.Parse, which throws
                    // FormatException on non-numeric text and stops LoadConfiguration. No lower
                    // limit is applied on read; the limit of 15 is applied only when writing.
                    GlobalSettings.Instance.IdleTimer = idleElement != null ? int.Parse(Utils.DecryptString(idleElement.Value, "=")) : 90;

                    // Every descendant of AvailableLanguages is counted, so nested elements are
                    // read as languages too. Each entry is decrypted and mapped; one carrying any
                    // attribute becomes CurrentLanguage, and if several do, the last one wins.
                    var availableLanguagesCount = loadSettings.Descendants(AvailableLanguagesTag).Descendants().Count();
                    for (int i = 0; i < availableLanguagesCount; i++)
                    {
                        GlobalSettings.Instance.AvailableLanguages.Add(LanguageUtils.GetLanguage(Utils.DecryptString(loadSettings.Descendants(AvailableLanguagesTag).Descendants().ElementAt(i).Value, "=")));
                        if (loadSettings.Descendants(AvailableLanguagesTag).Descendants().ElementAt(i).HasAttributes)
                        {
                            GlobalSettings.Instance.CurrentLanguage = LanguageUtils.GetLanguage(Utils.DecryptString(loadSettings.Descendants(AvailableLanguagesTag).Descendants().ElementAt(i).Value, "="));
                        }
                    }

                    // When no languages are listed, EN becomes the only language and the current
                    // one. When languages are listed but none is marked, CurrentLanguage keeps its
                    // earlier value.
                    if (GlobalSettings.Instance.AvailableLanguages.Count == 0)
                    {
                        GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.EN);
                        GlobalSettings.Instance.CurrentLanguage = ELanguage.EN;
                    }
                }
                else
                {
                    //Default value
                    GlobalSettings.Instance.Password = "a".ToSecureString().ToByteArray();
                    // Same defaults as the first-run path in LoadConfiguration; writing them
                    // creates config.xml, so the next load takes the file branch.
                    GlobalSettings.Instance.IdleTimer = 90;

                    //Default language
                    GlobalSettings.Instance.AvailableLanguages.Add(ELanguage.EN);
                    GlobalSettings.Instance.CurrentLanguage = ELanguage.EN;
                    WriteGlobalSettings();
                }
            }
        }

        /// <summary>
        ///     Write application informations
        /// </summary>
        /// <param name="applicationModel"></param>
        /// <param name="category"></param>
        public static void WriteApplicationInfo(ApplicationModel applicationModel, CategoryModel category)
        {
            // Writes one application's settings file into its folder and copies its pictures
            // there. The stored Path keeps AppPath raw, with any %VAR% unexpanded, while
            // ProductName comes from the resolved file, which is exactly the pair
            // IsAppPathAvailable compares on the next load.
            string target;
            string appPath;
            // Uses the same %VAR% expansion as IsAppPathAvailable, but nothing is caught here, so
            // an unset variable or unreadable file throws out to the caller, for example
            // SaveConfiguration.
            if (applicationModel.AppPath.Contains("%"))
            {
                var tabappPath = applicationModel.AppPath.Split('%', '%');
                var balise = tabappPath[1];
                var path = new DirectoryInfo(Environment.GetEnvironmentVariable(balise)).FullName;
                appPath = path + tabappPath[2];
            }
            else
            {
                appPath = applicationModel.AppPath;
            }

            // The product name is taken from the shortcut's target for a .lnk file, stays empty
            // for an empty path, and otherwise comes from the file itself, trimmed, with
            // DefaultSecurity when the file has none. Each of these values is accepted by the
            // load-time check.
            if (appPath.ToLower().EndsWith(".lnk"))
            {
                target = GetLnkTarget(appPath);
            }
            else if (appPath == "")
            {
                // A program whose file was gone at load keeps its empty path until one is chosen.
                target = "";
            }
            else
            {
                target = FileVersionInfo.GetVersionInfo(appPath).ProductName;
                target = target != null ? target.Trim() : DefaultSecurity;
            }
            // Encrypted with the same "=" argument that GetApplicationDatas passes to
            // DecryptString.
            var codedTarget = Utils.Encrypt(target, "=");
            // Closable, Category and Order are encrypted so the GetSettingValue overloads can
            // decrypt them; Path is written in plain text because the loader reads it without
            // decrypting.
            var xElement = new XElement(InfoTag, 
                new XElement(ClosableTag, Utils.Encrypt(applicationModel.IsClosable.ToString(), "=")),
                new XElement(CategoryTag, Utils.Encrypt(category.CategoryId, "=")),
                new XElement(OrderAppTag, Utils.Encrypt(applicationModel.Order.ToString(), "=")),
                new XElement(LinkTag, 
                             new XElement(AppPathTag, applicationModel.AppPath), 
                             new XElement(AppNameTag, codedTarget)));
            // xElement has no parent, so the document adds it directly rather than a copy, and the
            // languages and flags added to xElement below are still saved.
            var xDocument = new XDocument(
                                          new XDeclaration("1.0", "UTF-8", null),
                                                           xElement);

            #region Languages
            // Only EN, DE, FR and ES are written; any other language key in the dictionary, and
            // any null value, is left out of the saved file.
            if (applicationModel.LocalizedDescription != null && applicationModel.LocalizedDescription.Any())
            {
                var xDescElement = new XElement(DescriptionTag);

                if (applicationModel.LocalizedDescription.ContainsKey(ELanguage.EN) && applicationModel.LocalizedDescription[ELanguage.EN] != null)
                {
                    xDescElement.Add(new XElement(ELanguage.EN.ToString(), Utils.Encrypt(applicationModel.LocalizedDescription[ELanguage.EN], "=")));
                }

                if (applicationModel.LocalizedDescription.ContainsKey(ELanguage.DE) && applicationModel.LocalizedDescription[ELanguage.DE] != null)
                {
                    xDescElement.Add(new XElement(ELanguage.DE.ToString(), Utils.Encrypt(applicationModel.LocalizedDescription[ELanguage.DE], "=")));
                }

                if (applicationModel.LocalizedDescription.ContainsKey(ELanguage.FR) && applicationModel.LocalizedDescription[ELanguage.FR] != null)
                {
                    xDescElement.Add(new XElement(ELanguage.FR.ToString(), Utils.Encrypt(applicationModel.LocalizedDescription[ELanguage.FR], "=")));
                }

                if (applicationModel.LocalizedDescription.ContainsKey(ELanguage.ES) && applicationModel.LocalizedDescription[ELanguage.ES] != null)
                {
                    xDescElement.Add(new XElement(ELanguage.ES.ToString(), Utils.Encrypt(applicationModel.LocalizedDescription[ELanguage.ES], "=")));
                }

                xElement.Add(xDescElement);
            }

            // Names follow the same rule as descriptions: only the four listed languages with
            // non-null values are saved.
            if (applicationModel.LocalizedName != null && applicationModel.LocalizedName.Any())
            {
                var xNameElement = new XElement(NameTag);

                if (applicationModel.LocalizedName.ContainsKey(ELanguage.EN) && applicationModel.LocalizedName[ELanguage.EN] != null)
                {
                    xNameElement.Add(new XElement(ELanguage.EN.ToString(), Utils.Encrypt(applicationModel.LocalizedName[ELanguage.EN], "=")));
                }

                if (applicationModel.LocalizedName.ContainsKey(ELanguage.DE) && applicationModel.LocalizedName[ELanguage.DE] != null)
                {
                    xNameElement.Add(new XElement(ELanguage.DE.ToString(), Utils.Encrypt(applicationModel.LocalizedName[ELanguage.DE], "=")));
                }

                if (applicationModel.LocalizedName.ContainsKey(ELanguage.FR) && applicationModel.LocalizedName[ELanguage.FR] != null)
                {
                    xNameElement.Add(new XElement(ELanguage.FR.ToString(), Utils.Encrypt(applicationModel.LocalizedName[ELanguage.FR], "=")));
                }

                if (applicationModel.LocalizedName.ContainsKey(ELanguage.ES) && applicationModel.LocalizedName[ELanguage.ES] != null)
                {
                    xNameElement.Add(new XElement(ELanguage.ES.ToString(), Utils.Encrypt(applicationModel.LocalizedName[ELanguage.ES], "=")));
                }

                xElement.Add(xNameElement);
            }
            #endregion

            // Written as an empty element, because the loader reads this flag from the element's
            // presence alone.
            if (applicationModel.IsDymension)
            {
                xElement.Add(new XElement(IsBellabexTag));
            }

            // The child carries the encrypted configuration name that GetApplicationDatas reads
            // back when the flag is on.
            if (applicationModel.IsOmnitapps)
            {
                var configurationNameElement = new XElement(IsOmnitappsTag, new XElement(ConfigurationNameTag, Utils.Encrypt(applicationModel.OmnitappsConfigurationName, "=")));
                xElement.Add(configurationNameElement);
            } 

            //Check if picture _in app directory and update them
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder))
            {

                // When the folder already exists, the grid picture is copied in as image_g plus
                // the source extension only if its source lies outside that folder. For example, a
                // source "<data folder>\App1\image_g.png" has directory "<data folder>\App1",
                // which plus "\" equals the compared path, so it is left as is.
                if (applicationModel.PictureGridPath != null && File.Exists(applicationModel.PictureGridPath))
                {
                    // The existing grid picture is found by base name only, so any extension
                    // matches.
                    var gridFile = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == GridNamePath);
                    if (gridFile != null)
                    {
                        if (Path.GetDirectoryName(applicationModel.PictureGridPath) + "\\" !=
                            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder +
                            applicationModel.NameFolder + "\\")
                        {
                            // The old file is deleted first because File.Copy without overwrite
                            // throws when the target exists, and a new extension (such as .jpg
                            // replacing .png) would otherwise leave two grid pictures.
                            File.Delete(gridFile);
                            File.Copy(applicationModel.PictureGridPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_g" + Path.GetExtension(applicationModel.PictureGridPath));
                        }
                    }
                    else
                    {
                        File.Copy(applicationModel.PictureGridPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_g" + Path.GetExtension(applicationModel.PictureGridPath));
                    }
                }

                // The line picture follows the same rules. When there is no line file and
                // PictureLinePath is null, nothing is copied.
                var lineFile = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == LineNamePath);
                if (lineFile != null)
                {
                    if (Path.GetDirectoryName(applicationModel.PictureLinePath) + "\\" != Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder + applicationModel.NameFolder + "\\")
                    {
                        File.Delete(lineFile);
                        File.Copy(applicationModel.PictureLinePath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_l" + Path.GetExtension(applicationModel.PictureLinePath));
                    }
                }
                else if (applicationModel.PictureLinePath != null)
                {
                    File.Copy(applicationModel.PictureLinePath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_l" + Path.GetExtension(applicationModel.PictureLinePath));
                }
            }
            else
            {
                // New application folder: PictureLinePath must be set here, because it is copied
                // unconditionally and File.Copy throws ArgumentNullException on null.
                if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder))
                {
                    Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder);
                }

                File.Copy(applicationModel.PictureLinePath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_l" + Path.GetExtension(applicationModel.PictureLinePath));
                // The grid picture is copied only when it is a separate file. When it was the
                // line-picture fallback, the loader falls back to the line picture again.
                if (applicationModel.PictureGridPath != null && applicationModel.PictureGridPath != applicationModel.PictureLinePath)
                {
                    File.Copy(applicationModel.PictureGridPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationModel.NameFolder + "\\image_g" + Path.GetExtension(applicationModel.PictureGridPath));
                }
            }

            // Makes sure the folder exists, then replaces any earlier settings file by deleting it
            // and saving the new document.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\" + applicationModel.NameFolder))
            {
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\" + applicationModel.NameFolder);
            }

            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\" + applicationModel.NameFolder + "\\" + NameFile))
            {
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\" + applicationModel.NameFolder + "\\" + NameFile);
            }

            xDocument.Save(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\" + applicationModel.NameFolder + "\\" + NameFile);
        }

        /// <summary>
        ///     Target lnk file
        /// </summary>
        /// <param name="lnkPath">File path</param>
        /// <returns>Target</returns>
        public static string GetLnkTarget(string lnkPath)
        {
            // Reads the shortcut through the Windows Script Host COM object; CreateShortcut on an
            // existing .lnk path loads it without saving. If the target file is missing,
            // GetVersionInfo throws FileNotFoundException to the caller.
            var shell = new IWshRuntimeLibrary.WshShell();
            var link = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(lnkPath);
            if (FileVersionInfo.GetVersionInfo(link.TargetPath).ProductName != null)
            {
                return FileVersionInfo.GetVersionInfo(link.TargetPath).ProductName.Trim();
            }
            return DefaultSecurity;
        }

        /// <summary>
        /// Finds the application by NameFolder in the first category that holds it, removes it,
        /// deletes its folder with all contents, and disposes the found view model. Only that first
        /// match is handled, and nothing happens when no category holds it.
        /// </summary>
        public static void DeleteApplication(ApplicationViewModel applicationViewModel)
        {
            ApplicationViewModel currentApplicationViewModel;
            foreach (var category in CategoryViewModels)
            {
                currentApplicationViewModel = category.Applications.FirstOrDefault(c => c.Model.NameFolder == applicationViewModel.Model.NameFolder);
                if (currentApplicationViewModel != null)
                {
                    category.Applications.Remove(currentApplicationViewModel);
                    if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + currentApplicationViewModel.Model.NameFolder))
                    {
                        Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + currentApplicationViewModel.Model.NameFolder, true);
                    }
                    currentApplicationViewModel.Dispose();
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the application from the given category and deletes its folder; unlike the other
        /// overload, the view model is not disposed here.
        /// </summary>
        public static void DeleteApplication(CategoryViewModel categoryViewModel, ApplicationViewModel applicationViewModel)
        {
            // A program added since the last save has no folder yet.
            if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationViewModel.Model.NameFolder))
                Directory.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\" + applicationViewModel.Model.NameFolder, true);
            categoryViewModel.Applications.Remove(applicationViewModel);
        }

        /// <summary>
        /// Orders are rewritten from list position before anything is written, so the on-screen
        /// order persists. For example, the second category gets Order 1 and its third application
        /// gets Order 2.
        /// </summary>
        public static void SaveConfiguration()
        {
            if (CategoryViewModels != null)
            {
                for (var i = 0; i < CategoryViewModels.Count; i++)
                {
                    var cvm = CategoryViewModels[i];
                    cvm.Model.Order = i;
                    for (int j = 0; j < cvm.Applications.Count; j++)
                    {
                        var avm = cvm.Applications[j];
                        avm.Model.Order = j;
                        WriteApplicationInfo(avm.Model, cvm.Model);
                    }
                }
            }
            // Categories are saved after the applications and global settings last. SaveCategories
            // reads CategoryViewModels, so it throws when the list was never loaded.
            SaveCategories();
            WriteGlobalSettings();
        }

        /// <summary>
        /// Only categories holding at least one application are saved, which matches
        /// LoadConfiguration dropping empty ones. Localized names are written as plain text, unlike
        /// application names, and are read back by CategoryViewModel.GetLocalizedName.
        /// </summary>
        private static void SaveCategories()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            var root = new XElement(CategoriesTag);
            foreach (var categoryViewModel in CategoryViewModels.Where(c => c.Applications.Any()))
            {
                var catElement = new XElement(CategoryIdTag);
                AddLocalizedName(categoryViewModel, ELanguage.EN, catElement);
                AddLocalizedName(categoryViewModel, ELanguage.DE, catElement);
                AddLocalizedName(categoryViewModel, ELanguage.FR, catElement);
                AddLocalizedName(categoryViewModel, ELanguage.ES, catElement);
                // These attributes are the ones LoadCategories reads: Value is the id, Order an
                // int, and the flag a bool.
                catElement.Add(new XAttribute("Value", categoryViewModel.Model.CategoryId), new XAttribute(OrderAppTag, categoryViewModel.Model.Order), new XAttribute(IsBellabexTag, categoryViewModel.Model.IsDymension));
                root.Add(catElement);
            }

            var xDocument = new XDocument(new XDeclaration("1.0", "UTF-8", null), root);
            // Saved under the lowercase name that LoadConfiguration compares against.
            xDocument.Save(path + "\\category.xml");
        }

        /// <summary>
        /// Languages with no entry in the category's name dictionary are skipped, so the saved
        /// element holds between zero and four language children.
        /// </summary>
        private static void AddLocalizedName(CategoryViewModel currentCategoryViewModel, ELanguage tag, XElement currentXelement)
        {
            if (currentCategoryViewModel.Model.LocalizedName.ContainsKey(tag))
            {
                currentXelement.Add(new XElement(tag.ToString(), currentCategoryViewModel.Model.LocalizedName[tag]));
            }
        }

        /// <summary>
        /// Writes config.xml from GlobalSettings.Instance, then syncs the logo and background files
        /// into the data folder; LoadGlobalSettings and LoadConfiguration read all of these back.
        /// </summary>
        public static void WriteGlobalSettings()
        {
            //Settings file
            var global = new XElement(SettingsTag, new XElement(PasswordTag, Convert.ToBase64String(GlobalSettings.Instance.Password)));
            // Values below 15 are raised to 15 in GlobalSettings itself as well as in the file;
            // for example 10 becomes 15, while 90 stays 90.
            if (GlobalSettings.Instance.IdleTimer < 15)
            {
                GlobalSettings.Instance.IdleTimer = 15;
            }
            global.Add(new XElement(IdleTag, Utils.Encrypt(GlobalSettings.Instance.IdleTimer.ToString(), "=")));

            // The current language gets a Default attribute, and LoadGlobalSettings treats any
            // entry with an attribute as current. With an empty list no element is written, and
            // the loader then falls back to EN.
            if (GlobalSettings.Instance.AvailableLanguages.Count > 0)
            {
                var languages = new XElement(AvailableLanguagesTag);

                foreach (var availableLanguage in GlobalSettings.Instance.AvailableLanguages)
                {
                    if (availableLanguage == GlobalSettings.Instance.CurrentLanguage)
                    {
                        languages.Add(new XElement(AvailableLanguageTag, Utils.Encrypt(availableLanguage.ToString(), "="), new XAttribute(DefaultLanguageTag, true)));
                    }
                    else
                    {
                        languages.Add(new XElement(AvailableLanguageTag, Utils.Encrypt(availableLanguage.ToString(), "=")));
                    }
                }
                global.Add(languages);
            }

            var settings = new XDocument(new XDeclaration("1.0", "UTF-8", null), global);

            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\config.xml"))
            {
                // Creates the data folder; CreateDirectory does nothing when it already exists.
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder);
            }

            LogManager.GetCurrentClassLogger().Error("Verification");
            // The old file is deleted before saving; a failed delete is only logged and the save
            // is still tried, while a failed save is logged and rethrown to the caller.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\config.xml"))
            {
                LogManager.GetCurrentClassLogger().Error("Fichier existe");
                try
                {
                    File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\config.xml");
                }
                catch (Exception ex)
                {
                    LogManager.GetCurrentClassLogger().Error(ex);
                }
            }
            try
            {
                settings.Save(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Bellabex\\LauncherV2\\\\config.xml");
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Error(ex);
                throw;
            }

            //Logo & background
            var pathLogoExist = false;
            // If LogoPath already points into the data folder, that file is kept. Otherwise any
            // existing logo of any extension is deleted and the new one is copied as "logo" plus
            // its extension; for example, "D:\img\brand.jpg" replaces "logo.png" with "logo.jpg".
            if (!string.IsNullOrEmpty(GlobalSettings.Instance.LogoPath))
            {
                //Check if picture _in app directory and delete them

                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\"))
                {
                    var logo = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == LogoNamePath);
                    if (logo != null)
                    {
                        // PathDataFolder ends with a backslash, so the source directory plus "\"
                        // lines up with this folder path when the picture is already inside it.
                        if (Path.GetDirectoryName(GlobalSettings.Instance.LogoPath) + "\\" == Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder)
                        {
                            pathLogoExist = true;
                        }

                        if (!pathLogoExist)
                        {
                            File.Delete(logo);
                        }
                    }
                }
                if (!pathLogoExist)
                {
                    File.Copy(GlobalSettings.Instance.LogoPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\\\logo" + Path.GetExtension(GlobalSettings.Instance.LogoPath));
                }
            }

            // Same rule as the logo; the early return only skips the copy, because this is the
            // last step of the method.
            if (!string.IsNullOrEmpty(GlobalSettings.Instance.BackgroundPath))
            {
                if (Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\"))
                {
                    var background = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == BackgroundNamePath);
                    if (background != null)
                    {
                        if (Path.GetDirectoryName(GlobalSettings.Instance.BackgroundPath) + "\\" == Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder)
                        {
                            return;
                        }
                        File.Delete(background);
                    }
                }
                File.Copy(GlobalSettings.Instance.BackgroundPath, Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\\\background" + Path.GetExtension(GlobalSettings.Instance.BackgroundPath));
            }
            else
            {
                // With BackgroundPath null, Path.GetDirectoryName returns null and the comparison
                // fails, so any stored background file is deleted and the next load finds none.
                var background = Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\\\Bellabex\\LauncherV2\\").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == BackgroundNamePath);
                if (background != null)
                {
                    if (Path.GetDirectoryName(GlobalSettings.Instance.BackgroundPath) + "\\" == Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + PathDataFolder)
                    {
                        return;
                    }
                    File.Delete(background);
                }
            }
        }

        /// <summary>
        /// When the check fails, Utils.CheckAndDeleteLauncherV2Key is called and the default rights
        /// are used, leaving LicenseActive unchanged.
        /// </summary>
        private static void GetLicenceRights()
        {
            LauncherRights = LicenseManager.CheckRights<LauncherV2Rights>();
            if (!LauncherRights.Success)
            {
                Utils.CheckAndDeleteLauncherV2Key();
                LauncherRights = LauncherV2Rights.GetDefault();
            }
            else
            {
                LicenseActive = true;
            }
        }
    }
}
