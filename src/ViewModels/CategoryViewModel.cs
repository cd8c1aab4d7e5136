/*
 * Holds one category of programs for the settings screen: its model, the program view models it
 * contains, the selected program and a selection state. Initialize resets the selection state on
 * every call, but it sets the first program as current and initializes the programs and the model
 * only once, until Dispose clears the flag. CanSave requires a name in the current language and
 * copies it into each available language that has none; Save then writes each program's info along
 * with this category's model. GetLocalizedName fills the names from an XML element, and program
 * navigation requests are passed on through NavigationRequested.
 */
using Norbezo.Localization;
using Norbezo.Models;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.ViewModels.UiElements;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Launcher.ViewModels
{
	public class CategoryViewModel : BaseViewModel
	{
		public ObservableCollection<ApplicationViewModel> Applications { get; set; }

		public CategoryModel Model
		{
			get { return _model; }
			set { _model = value; }
		}

		public ESelectionState SelectionState
		{
			get { return _selectionState; }
			set
			{
				_selectionState = value;
				OnPropertyChanged("SelectionState");
			}
		}

		public ApplicationViewModel CurrentApplication
		{
			get { return _currentApplication; }
			set
			{
				_currentApplication = value;
				OnPropertyChanged("CurrentApplication");
			}
		}

		public CategoryViewModel()
		{
			Applications = new ObservableCollection<ApplicationViewModel>();
			Model = new CategoryModel();
		}

		/// <summary>
		/// A successful check also changes the model, because it fills in the missing names. For
		/// example, if FR is current, the FR name is "Jeux" and the EN name is empty, EN becomes
		/// "Jeux" and the method returns true with an empty message. If the current language has no
		/// name, or only an empty one, the method returns false with the resource error text.
		/// </summary>
		public bool CanSave(out string errorMsg)
		{
			var lCurrentLang = GlobalSettings.Instance.CurrentLanguage;

			if (Model.LocalizedName.ContainsKey(lCurrentLang) && !string.IsNullOrEmpty(Model.LocalizedName[lCurrentLang]))
			{
				foreach (ELanguage language in GlobalSettings.Instance.AvailableLanguages)
				{
					if (!Model.LocalizedName.ContainsKey(language) || string.IsNullOrEmpty(Model.LocalizedName[language]))
					{
						Model.LocalizedName[language] = Model.LocalizedName[lCurrentLang];
					}
				}
			}
			else
			{
				errorMsg = Properties.Resources.CatSave_Error;
				return false;
			}

			errorMsg = "";
			return true;
		}

		public void Save()
		{
			// Each program is written in its own iteration, in no set order, and every write also
			// receives this category's model.
			Parallel.For(0, Applications.Count, index =>
			{
				var lApplicationViewModel = Applications[index];
				DataManager.DataWrapper.WriteApplicationInfo(lApplicationViewModel.Model, Model);
			});
		}

		public void Initialize()
		{
			SelectionState = ESelectionState.None;

			// The guard stops a second call from initializing the programs and the model again.
			// With no programs, CurrentApplication keeps its old value and only the model is
			// initialized.
			if (!_isInitialized)
			{
				if (Applications != null && Applications.Count > 0)
				{
					CurrentApplication = Applications[0];
					Parallel.For(0, Applications.Count, index =>
					{
						var application = Applications[index];
						application.Initialize();
					});
				}
				Model.Initialize();
				_isInitialized = true;
			}
		}

		/// <summary>
		/// After this call Model is null, so Initialize, CanSave and Save must not run until a new
		/// model is set. The flag is reset, so a later Initialize would run in full. The list is
		/// cleared on the WPF dispatcher and not at once, so it may still hold items right after
		/// Dispose returns.
		/// </summary>
		public void Dispose()
		{
			Model.Dispose();
			CurrentApplication = null;
			System.Windows.Application.Current.Dispatcher.InvokeAsync(() => Applications.Clear());
			Model = null;
			_isInitialized = false;
		}

		/// <summary>
		/// Reads only child elements named after FR, ES, EN and DE, adds the value of the first
		/// match for each one to the name map, and skips any language that has no element.
		/// </summary>
		public void GetLocalizedName(XElement currentXElement)
		{
			if (currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault() != null)
			{
				Model.LocalizedName.Add(ELanguage.FR, currentXElement.Elements(ELanguage.FR.ToString()).FirstOrDefault().Value);
			}
			if (currentXElement.Elements(ELanguage.ES.ToString()).FirstOrDefault() != null)
			{
				Model.LocalizedName.Add(ELanguage.ES, currentXElement.Elements(ELanguage.ES.ToString()).FirstOrDefault().Value);
			}
			if (currentXElement.Elements(ELanguage.EN.ToString()).FirstOrDefault() != null)
			{
				Model.LocalizedName.Add(ELanguage.EN, currentXElement.Elements(ELanguage.EN.ToString()).FirstOrDefault().Value);
			}
			if (currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault() != null)
			{
				Model.LocalizedName.Add(ELanguage.DE, currentXElement.Elements(ELanguage.DE.ToString()).FirstOrDefault().Value);
			}
		}
		
		private CategoryModel _model;
		private ESelectionState _selectionState;
		private ApplicationViewModel _currentApplication;
		private bool _isInitialized;

		public event EventHandler<EDirection> NavigationRequested;

		/// <summary>
		/// With no handler attached, nothing happens. The sender is this category, not the program
		/// that asked to navigate.
		/// </summary>
		protected virtual void OnApplicationNavigationRequested(EDirection eDirection)
		{
			NavigationRequested?.Invoke(this, eDirection);
		}

		public void OnApplicationNavigation(EDirection eDirection)
		{
			OnApplicationNavigationRequested(eDirection);
		}
	}
}
