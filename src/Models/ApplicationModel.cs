/*
 * Describes one launchable application for data binding: its per-language name and description,
 * picture paths, executable path, display order and several flags. Name and Description are views
 * onto the localized dictionaries keyed by GlobalSettings.Instance.CurrentLanguage, so the same
 * object shows different text when the language changes. Initialize subscribes to the locale
 * service's LocaleChanged event and Dispose removes that subscription; while subscribed, each
 * locale change refreshes all bindings. The IDataErrorInfo indexer supplies localized validation
 * messages for the Name, Description, PictureLinePath and AppPath fields.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Norbezo.Localization;
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Properties;

namespace Launcher.Models
{
    public class ApplicationModel : BaseModel, IDataErrorInfo
    {
        #region Members
        /// <summary>
        /// Keyed by language; Description reads and writes only the entry for the current language,
        /// leaving other languages untouched.
        /// </summary>
        private Dictionary<ELanguage, string> _localizedDescription;
        private Dictionary<ELanguage, string> _localizedName;
        private int _order;
        private string _nameFolder;
        private string _pictureLinePath;
        private string _pictureGridPath;
        private string _appPath;
        private string _productName;
        private bool _isClosable;
        private bool _isOmnitapps;
        private string _omnitappsConfigurationName;
        private bool _isDymension;
        #endregion


        #region Properties

        public Dictionary<ELanguage, string> LocalizedDescription
        {
            get { return _localizedDescription; }
            set
            {
                _localizedDescription = value;
                OnPropertyChanged("LocalizedDescription");
            }
        }

        public Dictionary<ELanguage, string> LocalizedName
        {
            get { return _localizedName; }
            set
            {
                _localizedName = value;
                OnPropertyChanged("LocalizedName");
            }
        }

        /// <summary>
        /// Order and NameFolder raise no change notification when set, so bound views do not
        /// refresh when they change.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set
            {
                _order = value;
            }
        }

        public string NameFolder
        {
            get { return _nameFolder; }
            set
            {
                _nameFolder = value;
            }
        }

        public string PictureLinePath
        {
            get { return _pictureLinePath; }
            set
            {
                _pictureLinePath = value;
                OnPropertyChanged("PictureLinePath");
            }
        }
        public string PictureGridPath
        {
            get { return _pictureGridPath; }
            set
            {
                _pictureGridPath = value;
                OnPropertyChanged("PictureGridPath");
            }
        }
        public string AppPath
        {
            get { return _appPath; }
            set
            {
                _appPath = value;
                OnPropertyChanged("AppPath");
            }
        }
        public string ProductName
        {
            get { return _productName; }
            set
            {
                _productName = value;
                OnPropertyChanged("ProductName");
            }
        }
        public bool IsClosable
        {
            get { return _isClosable; }
            set
            {
                _isClosable = value;
                OnPropertyChanged("IsClosable");
            }
        }

        public bool IsOmnitapps
        {
            get { return _isOmnitapps; }
            set
            {
                _isOmnitapps = value;
                OnPropertyChanged("IsOmnitapps");
            }
        }

        public string OmnitappsConfigurationName
        {
            get { return _omnitappsConfigurationName; }
            set
            {
                _omnitappsConfigurationName = value;
                OnPropertyChanged("OmnitappsConfigurationName");
            }
        }
        public bool IsDymension
        {
            get { return _isDymension; }
            set
            {
                _isDymension = value;
                OnPropertyChanged("IsDymension");
            }
        }

        public string Description
        {
            get
            {
                // Gives null, not an exception, when the current language has no entry: a model
                // with text for one language, read while another language is current, returns
                // null, which the indexer reports as AppDataVal_Descr.
                return LocalizedDescription.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedDescription[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                // Adds or overwrites only the current language's entry; LocalizedDescription
                // itself raises no notification here.
                LocalizedDescription[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Description");
            }
        }
        public string Name
        {
            get
            {
                return LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedName[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                LocalizedName[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion
        #region Constructors
        public ApplicationModel()
        {
            _localizedDescription = new Dictionary<ELanguage, string>();
            _localizedName = new Dictionary<ELanguage, string>();
        }
        #endregion

        #region Methods

        private void InitializeLocalization()
        {
        }

        /// <summary>
        /// An empty property name tells bindings that every property changed, so Name and
        /// Description are re-read in the new language.
        /// </summary>
        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            this.OnPropertyChanged("");
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// The static event keeps this model referenced until Dispose runs; calling Initialize
        /// twice subscribes twice, and the handler then runs twice per change.
        /// </summary>
        public void Initialize()
        {
            ResourceManagerService.LocaleChanged += this.OnLocaleChanged;
        }
        /// <summary>
        /// Removes one subscription made by Initialize; removing a handler that was never added has
        /// no effect.
        /// </summary>
        public void Dispose()
        {
            ResourceManagerService.LocaleChanged -= this.OnLocaleChanged;
        }
        #endregion
        #region IDataErrorInfo
        /// <summary>
        /// Returns a localized error message for the named property, or null when it is valid;
        /// names not listed, such as PictureGridPath, always give null.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    // Checks the text for the current language only, so a missing translation in
                    // another language is not reported.
                    case "Description":
                        if (string.IsNullOrEmpty(Description))
                            result = Resources.AppDataVal_Descr;
                        break;
                    case "Name":
                        if (string.IsNullOrEmpty(Name))
                            result = Resources.AppDataVal_Name;
                        break;
                    case "PictureLinePath":
                        // An empty path and a missing file give different messages; the file check
                        // runs on each query, so a file deleted after entry is reported at the
                        // next validation.
                        if (string.IsNullOrEmpty(_pictureLinePath))
                            result = Resources.AppDataVal_Pic;
                        else
                        {
                            if (!File.Exists(_pictureLinePath))
                                result = Resources.AppDataVal_Pic2;
                        }
                        break;
                    case "AppPath":
                        if (string.IsNullOrEmpty(_appPath))
                            result = Resources.AppDataVal_Path;
                        else
                        {
                            // Only a non-empty path reaches DataWrapper.IsAppPathAvailable, and a
                            // false result gives AppDataVal_Path2.
                            if (!DataWrapper.IsAppPathAvailable(_appPath))
                                result = Resources.AppDataVal_Path2;
                        }
                        break;
                }


                return result;
            }
        }

        /// <summary>
        /// Always null; errors are reported only per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }
        #endregion
    }
}
