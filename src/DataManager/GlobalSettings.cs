/*
 * Holds launcher-wide settings in one lazily created shared instance that views bind to through
 * property-change notifications. Models read CurrentLanguage from it to pick their localized name
 * and description. Setting that property also switches the resource culture and the locale
 * service. The selected language lives in a static field, so SetCurrentLanguage can store it
 * without creating the instance, changing culture or notifying anyone.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.ViewModels;
using Launcher.Models;
using Launcher.Properties;

namespace Launcher.DataManager
{
    public class GlobalSettings : BaseViewModel
    {
        /// <summary>
        /// Created on the first read of Instance; the constructor is private, so Instance is the
        /// only way to get one.
        /// </summary>
        private static GlobalSettings _globalSettingsInstance = null;


        public static GlobalSettings Instance
        {
            get
            {
                if (_globalSettingsInstance == null)
                    _globalSettingsInstance = new GlobalSettings();
                return _globalSettingsInstance;
            }
        }


        private ObservableCollection<ELanguage> _availableLanguages;
        /// <summary>
        /// Static, unlike the other fields, so the getter and SetCurrentLanguage share it whether
        /// or not the instance exists yet.
        /// </summary>
        private static ELanguage _currentLanguage;
        private byte[] _password;
        private string _logoPath;
        private int _idleTimer;
        private string _backgroundPath;

        private GlobalSettings()
        {
            _availableLanguages = new ObservableCollection<ELanguage>();
        }

        public byte[] Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public string LogoPath
        {
            get { return _logoPath; }
            set { _logoPath = value; OnPropertyChanged("LogoPath"); }
        }

        public string BackgroundPath
        {
            get { return _backgroundPath; }
            set { _backgroundPath = value; OnPropertyChanged("BackgroundPath"); }
        }

        public int IdleTimer
        {
            get { return _idleTimer; }
            set { _idleTimer = value; OnPropertyChanged("IdleTimer"); }
        }

        public ELanguage CurrentLanguage
        {
            get { return _currentLanguage; }
            set
            {
                _currentLanguage = value;
                // The culture name is the enum member's name lowercased; if that is not a known
                // culture, CultureInfo throws after _currentLanguage has already changed.
                Resources.Culture = new CultureInfo(value.ToString().ToLower());
                ResourceManagerService.ChangeLocale(value.ToString().ToLower());
                OnPropertyChanged("CurrentLanguage");
            }
        }

        public ObservableCollection<ELanguage> AvailableLanguages
        {
            get { return _availableLanguages; }
            set { _availableLanguages = value; }
        }

        public static void SetCurrentLanguage(ELanguage value)
        {
            _currentLanguage = value;
        }
    }
}
