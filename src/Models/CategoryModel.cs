/*
 * Describes one category of applications for data binding: a directory, display order, identifier,
 * flag and per-language name. Name reads and writes the LocalizedName entry for
 * GlobalSettings.Instance.CurrentLanguage. Between Initialize and Dispose, each locale change
 * refreshes all bindings. The IDataErrorInfo indexer validates only Name.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Norbezo.Localization;
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Properties;

namespace Launcher.Models
{
    public class CategoryModel : BaseModel, IDataErrorInfo
    {
        #region Members
        private string _directory;
        private bool _isDymension;
        private int _order;
        private string _categoryId;
        private Dictionary<ELanguage, string> _localizedName;

        #endregion

        public string Directory
        {
            get { return _directory; }
            set
            {
                _directory = value;
                OnPropertyChanged("Directory");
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

        /// <summary>
        /// Order and CategoryId raise no change notification when set.
        /// </summary>
        public int Order
        {
            get { return _order; }
            set
            {
                _order = value;
            }
        }
        public string CategoryId
        {
            get { return _categoryId; }
            set
            {
                _categoryId = value;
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


        public string Name
        {
            get
            {
                // Null when the current language has no entry, which the indexer reports as
                // CatDataVal_Name.
                return LocalizedName.ContainsKey(GlobalSettings.Instance.CurrentLanguage) ? LocalizedName[GlobalSettings.Instance.CurrentLanguage] : null;
            }
            set
            {
                // Writes only the current language's entry; other languages keep their values.
                LocalizedName[GlobalSettings.Instance.CurrentLanguage] = value;
                OnPropertyChanged("Name");
            }
        }


        #region Constructors
        public CategoryModel()
        {
            this._localizedName = new Dictionary<ELanguage, string>();
        }
        #endregion

        /// <summary>
        /// An empty property name tells bindings that every property changed, so Name is re-read in
        /// the new language.
        /// </summary>
        private void OnLocaleChanged(object sender, LocaleChangedEventArgs e)
        {
            this.OnPropertyChanged("");
        }

        /// <summary>
        /// The static event holds this model until Dispose unsubscribes it; each Initialize call
        /// adds one more subscription.
        /// </summary>
        public void Initialize()
        {
            ResourceManagerService.LocaleChanged += this.OnLocaleChanged;
        }

        public void Dispose()
        {
            ResourceManagerService.LocaleChanged -= this.OnLocaleChanged;
        }

        #region IDataErrorInfo

        /// <summary>
        /// Null means valid; only Name is checked, and only for the current language.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string result = null;
                switch (columnName)
                {
                    case "Name":
                        if (string.IsNullOrEmpty(Name))
                            result = Resources.CatDataVal_Name;
                        break;
                }

                return result;
            }
        }

        /// <summary>
        /// Always null; errors are reported per property through the indexer.
        /// </summary>
        public string Error
        {
            get { return null; }
        }

        #endregion

    }
}
