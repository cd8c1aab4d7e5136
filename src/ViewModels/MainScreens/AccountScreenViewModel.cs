/*
 * Drives the account screen, which shows the licence status and lets the user subscribe or
 * unsubscribe a licence key. CheckLicense, SubscribeLicense and UnSubscribeLicense call the
 * licence manager, update the stored key through Utils and put the resulting rights in
 * DataWrapper.LauncherRights, which the program settings screen reads for its limits.
 * SetFullVersion and SetDemoVersion switch the texts and rebind the two action commands, so the
 * same buttons unsubscribe and cancel when licensed, and validate and return to demo when not. On
 * a locale change the texts are rebuilt from the stored rights and DataWrapper.LicenseActive.
 */
using System.Windows.Input;
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Prism.Commands;
using System;
using Bellabex.LicenseCheck;
using Bellabex.LicenseCheck.Models;
using Bellabex.LicenseCheck.Rights;

namespace Launcher.ViewModels.MainScreens
{
	public class AccountScreenViewModel : BaseViewModel, IRegion, ILicenseManagement
	{
		private string _licenseStatus;
		private string _licenseKey;
		private string _buttonContent;
		private string _validContent;
		private string _cancelContent;
		private bool _licenceVisible;
		private string _name;

		/// <summary>
		/// Both are reassigned by SetDemoVersion and SetFullVersion, so what the bound buttons do
		/// depends on the last version that was set.
		/// </summary>
		private ICommand _licValCommand;
		private ICommand _licDemCommand;

		public string LicenseStatus
		{
			get { return _licenseStatus; }
			set
			{
				_licenseStatus = value;
				OnPropertyChanged("LicenseStatus");
			}
		}

		public string LicenseKey
		{
			get { return _licenseKey; }
			set
			{
				_licenseKey = value;
				OnPropertyChanged("LicenseKey");
			}
		}

		public bool LicenseActive { get; set; }

		public string ButtonContent
		{
			get { return _buttonContent; }
			set
			{
				_buttonContent = value;
				OnPropertyChanged("ButtonContent");
			}
		}

		public string ValidContent
		{
			get { return _validContent; }
			set
			{
				_validContent = value;
				OnPropertyChanged("ValidContent");
			}
		}

		public string CancelContent
		{
			get { return _cancelContent; }
			set
			{
				_cancelContent = value;
				OnPropertyChanged("CancelContent");
			}
		}

		public bool LicenceVisible
		{
			get { return _licenceVisible; }
			set
			{
				_licenceVisible = value;
				OnPropertyChanged("LicenceVisible");
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				OnPropertyChanged("Name");
			}
		}

		public ICommand LicValCommand
		{
			get { return _licValCommand; }
			set
			{
				_licValCommand = value;
				OnPropertyChanged("LicValCommand");
			}
		}

		public ICommand LicDemCommand
		{
			get { return _licDemCommand; }
			set
			{
				_licDemCommand = value;
				OnPropertyChanged("LicDemCommand");
			}
		}

		public ICommand LicenceCommand { get; set; }
		

		/// <summary>
		/// LicValCommand and LicDemCommand stay null until CheckLicense, a successful subscribe or
		/// a successful unsubscribe sets a version.
		/// </summary>
		public AccountScreenViewModel()
		{
			Name = Resources.Settings_Compte.ToUpper();
			LicenceCommand = new DelegateCommand(OnLicense);
			ResourceManagerService.LocaleChanged += OnLocaleChanged;
		}

		private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
		{
			Name = Resources.Settings_Compte.ToUpper();
			// Uses the rights from the last licence call. The full texts need the rights to be
			// present and successful and LicenseActive to be set, and every other case shows the
			// demo texts. Commands are not rebound here.
			if (DataWrapper.LauncherRights != null && DataWrapper.LauncherRights.Success && DataWrapper.LicenseActive)
			{
				LicenseStatus = Resources.Licence_Actif;
				// A successful result that still carries error -2 or -1 switches to the
				// Licence_ActifOffLine text, the same rule that SetFullVersion uses.
				if (DataWrapper.LauncherRights.ErrorNumber == -2 || DataWrapper.LauncherRights.ErrorNumber == -1)
				{
					LicenseStatus = Resources.Licence_ActifOffLine;
				}
				LicenseKey = Utils.DecryptAndGetLauncherV2Key();
				ButtonContent = Resources.Bouton_Licence_Unsub;
				CancelContent = Resources.Bouton_Licence_Can;
				ValidContent = Resources.Bouton_Licence_Conf;
			}
			else
			{
				LicenseStatus = Resources.Licence_Inactif;
				LicenseKey = Resources.Licence_Demo;
				ButtonContent = Resources.Bouton_Licence_Save;
				CancelContent = Resources.Bouton_Licence_Dem;
				ValidContent = Resources.Bouton_Licence_Val;
			}
		}

		/// <summary>
		/// On failure the local key is removed before demo mode is set. The result is stored in
		/// DataWrapper whatever its outcome.
		/// </summary>
		public void CheckLicense()
		{
			LicenseStatus = Resources.Licence_Check;
			var res = LicenseManager.CheckRights<LauncherV2Rights>();
			if (res.Success)
			{
				SetFullVersion(res);
			}
			else
			{
				Utils.CheckAndDeleteLauncherV2Key();
				SetDemoVersion();
			}
			DataWrapper.LauncherRights = res;
		}

		/// <summary>
		/// If the manager returns null, the server-issue text is shown and the stored rights are
		/// left as they were. On success, demo mode follows only if deleting the key reports true;
		/// otherwise an error text is shown and LicenseActive is not changed.
		/// </summary>
		public void UnSubscribeLicense()
		{
			var res = LicenseManager.UnSubscribeTo<LauncherV2Rights>();
			if (res != null)
			{
				if (res.Success)
				{
					if (Utils.CheckAndDeleteLauncherV2Key())
					{
						SetDemoVersion();
					}
					else
					{
						LicenseStatus = Resources.Licence_ErrorSuppr;
					}
				}
				else
				{
					SetLicenseStatus(res);
					// Error 5 maps to the Licence_ErrorAlreadyUse text, and in that case the local
					// key is removed as well.
					if (res.ErrorNumber == 5)
					{
						Utils.CheckAndDeleteLauncherV2Key();
					}
				}
				DataWrapper.LauncherRights = res;
			}
			else
			{
				LicenseStatus = Resources.Licence_ServerIssue;
			}
		}

		/// <summary>
		/// The key is saved together with the program and category limits from the rights before
		/// full mode is set, and if saving fails only an error text is shown. The rights are stored
		/// even when they are null or failed, so LauncherRights can be null afterwards.
		/// </summary>
		public void SubscribeLicense(string licenseKey)
		{
			LauncherV2Rights res = LicenseManager.SubscribeTo<LauncherV2Rights>(licenseKey);
			if (res != null)
			{
				if (res.Success)
				{
					if (Utils.SaveAndEncryptLauncherV2Key(licenseKey, res.RightDetail.ProgramLimit, res.RightDetail.CategoryLimit))
					{
						SetFullVersion(res);
					}
					else
					{
						LicenseStatus = Resources.Licence_ErrorEcriture;
					}
				}
				else
				{
					SetLicenseStatus(res);
				}
			}
			else
			{
				LicenseStatus = Resources.Licence_ServerIssue;
			}
			DataWrapper.LauncherRights = res;
		}

		/// <summary>
		/// Any number not listed, such as 0 or 4, leaves the current status text unchanged.
		/// </summary>
		private void SetLicenseStatus(LauncherV2Rights res)
		{
			switch (res.ErrorNumber)
			{
				case -2:
					LicenseStatus = Resources.Licence_ErrorLogToWebsite;
					break;
				case -1:
					LicenseStatus = Resources.Licence_Demo;
					break;
				case 1:
					LicenseStatus = Resources.Licence_Error1;
					break;
				case 2:
					LicenseStatus = Resources.Licence_ErrorInvalide;
					break;
				case 3:
					LicenseStatus = Resources.Licence_ErrorApp;
					break;
				case 5:
					LicenseStatus = Resources.Licence_ErrorAlreadyUse;
					break;
			}
		}

		/// <summary>
		/// Also clears DataWrapper.LicenseActive, which OnLicense and OnLocaleChanged read.
		/// </summary>
		private void SetDemoVersion()
		{
			LicValCommand = new DelegateCommand(LicOnValidate);
			LicDemCommand = new DelegateCommand(LicOnDemo);
			LicenseStatus = Resources.Licence_Inactif;
			LicenseKey = Resources.Licence_Demo;
			ButtonContent = Resources.Bouton_Licence_Save;
			CancelContent = Resources.Bouton_Licence_Dem;
			ValidContent = Resources.Bouton_Licence_Val;
			LicenceVisible = false;
			DataWrapper.LicenseActive = false;
		}

		/// <summary>
		/// Sets DataWrapper.LicenseActive and shows the key read back from storage, not the typed
		/// one, so on subscribe this must run after the key has been saved.
		/// </summary>
		private void SetFullVersion(LauncherV2Rights res)
		{
			LicValCommand = new DelegateCommand(LicOnUnSubscribe);
			LicDemCommand = new DelegateCommand(LicOnCancel);
			LicenseStatus = Resources.Licence_Actif;
			if (res.ErrorNumber == -2 || res.ErrorNumber == -1)
			{
				LicenseStatus = Resources.Licence_ActifOffLine;
			}
			LicenseKey = Utils.DecryptAndGetLauncherV2Key();
			ButtonContent = Resources.Bouton_Licence_Unsub;
			CancelContent = Resources.Bouton_Licence_Can;
			ValidContent = Resources.Bouton_Licence_Conf;
			LicenceVisible = false;
			DataWrapper.LicenseActive = true;
		}

		/// <summary>
		/// In demo mode the demo text in LicenseKey is cleared, so the opened panel starts with an
		/// empty key field.
		/// </summary>
		private void OnLicense()
		{
			if (!DataWrapper.LicenseActive)
			{
				LicenseKey = "";
			}
			LicenceVisible = true;
		}

		private void LicOnUnSubscribe()
		{
			UnSubscribeLicense();
		}

		/// <summary>
		/// Hides the panel and restores the stored key over anything the user typed.
		/// </summary>
		private void LicOnCancel()
		{
			LicenceVisible = false;
			LicenseKey = Utils.DecryptAndGetLauncherV2Key();
		}

		private void LicOnDemo()
		{
			SetDemoVersion();
			LicenceVisible = false;
		}

		/// <summary>
		/// Subscribes with whatever is currently in the bound LicenseKey field.
		/// </summary>
		private void LicOnValidate()
		{
			SubscribeLicense(LicenseKey);
		}

		public void Close()
		{
		}
	}
}
