/*
 * Backs the program settings screen: a list of categories, the selected category and an editor
 * view model for its programs. GetData takes the category list from DataWrapper and initializes
 * each category; UnLoad unloads the editor and drops the list, and Close calls UnLoad. Adding
 * categories and programs is capped by the limits in DataWrapper.LauncherRights. Deleting a
 * category first removes each of its programs through DataWrapper. Setting CurrentCategory also
 * sets the editor's selected category, so the editor must exist before the first selection.
 */
using System;
using System.Collections.ObjectModel;
using Norbezo.Localization;
using Norbezo.ViewModels;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.UiElements;
using Prism.Commands;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Launcher.Views;

namespace Launcher.ViewModels.MainScreens
{
	public class ApplicationSettingViewModel : BaseViewModel, IRegion
	{
		private string _newCategoryName;
		private bool _isNameEditable;
		private CategoryViewModel _currentCategory;
		private ApplicationEditorViewModel _editorViewModel;
		private ObservableCollection<CategoryViewModel> _categories;
		private string _name;

		public string NewCategoryName
		{
			get { return _newCategoryName; }
			set
			{
				_newCategoryName = value;
				OnPropertyChanged("NewCategoryName");
			}
		}

		public bool IsNameEditable
		{
			get { return _isNameEditable; }
			set
			{
				_isNameEditable = value;
				OnPropertyChanged("IsNameEditable");
			}
		}

		/// <summary>
		/// EditorViewModel must already be set when this runs, and a null category is passed on to
		/// the editor as well.
		/// </summary>
		public CategoryViewModel CurrentCategory
		{
			get { return _currentCategory; }
			set
			{
				_currentCategory = value;
				EditorViewModel.SelectedCategory = value;
				OnPropertyChanged("CurrentCategory");
			}
		}

		public ApplicationEditorViewModel EditorViewModel
		{
			get { return _editorViewModel; }
			set
			{
				_editorViewModel = value;
				OnPropertyChanged("EditorViewModel");
			}
		}

		public ObservableCollection<CategoryViewModel> Categories
		{
			get { return _categories; }
			set
			{
				_categories = value;
				OnPropertyChanged("Categories");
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

		public ICommand AddCategoryCommand { get; set; }
		public ICommand EditNameCommand { get; set; }
		public ICommand AddApplicationCommand { get; set; }
		public ICommand DeleteAllCommand { get; set; }

		public ApplicationSettingViewModel()
		{
			AddCategoryCommand = new DelegateCommand(OnAddCategory);
			EditNameCommand = new DelegateCommand(OnEditName);
			AddApplicationCommand = new DelegateCommand(OnAddApplication);
			DeleteAllCommand = new DelegateCommand(OnDeleteAll);
			// Created before anything sets CurrentCategory, because that setter uses the editor.
			EditorViewModel = new ApplicationEditorViewModel();
			Name = Resources.Settings_Applications.ToUpper();
			ResourceManagerService.LocaleChanged += OnLocaleChanged;
		}

		private void OnLocaleChanged(object s, LocaleChangedEventArgs e)
		{
			Name = Resources.Settings_Applications.ToUpper();
		}

		private void OnDeleteAll()
		{
			// Nothing happens without a selected category or unless the user answers Yes.
			if (CurrentCategory != null && LauncherMessageBox.Show(Resources.MessageBox_Categorie, Resources.MessageBox_Title, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
			{
				// The loop ends only when Applications is empty, so it depends on
				// DataWrapper.DeleteApplication taking each program out of the list.
				while (CurrentCategory.Applications.Count > 0)
				{
					var application = CurrentCategory.Applications[0];
					DataWrapper.DeleteApplication(CurrentCategory, application);
					application.Dispose();
				}
				EditorViewModel.CurrentApplication = null;
				CurrentCategory.Applications.Clear();
				Categories.Remove(CurrentCategory);
				// After the removal, the first remaining category becomes current, or null when
				// none are left, which also clears the editor's category.
				if (Categories.Count > 0)
				{
					CurrentCategory = Categories[0];
				}
				else
				{
					CurrentCategory = null;
				}
			}
		}

		private void OnAddApplication()
		{
			// The program limit comes from the licence rights, which must already be set. Above
			// the limit, or with no category left, the click only clears keyboard focus.
			if (CurrentCategory != null && CurrentCategory.Applications.Count < DataWrapper.LauncherRights.RightDetail.ProgramLimit)
			{
				var lApplication = new ApplicationViewModel();
				// The folder name is a timestamp to the millisecond, for example 20240131142305123,
				// so two programs added within the same second get different names.
				lApplication.Model.NameFolder = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
				CurrentCategory.Applications.Add(lApplication);
				lApplication.Initialize();
			}
			// The focus clear is queued on the dispatcher at Render priority instead of running at
			// once.
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
		}

		/// <summary>
		/// The null check makes a second call, or a call before GetData, do nothing.
		/// </summary>
		public void UnLoad()
		{
			if (Categories == null)
			{
				return;
			}
			EditorViewModel.Unload();
			Categories = null;
		}

		private void OnEditName()
		{
			IsNameEditable = !IsNameEditable;
		}

		/// <summary>
		/// Each category's own guard keeps repeated GetData calls from initializing its programs
		/// twice. The editor's program is cleared before the first category is selected, and with
		/// no categories CurrentCategory keeps its old value.
		/// </summary>
		public void GetData()
		{
			Categories = DataWrapper.CategoryViewModels;

			if (Categories != null)
			{
				Parallel.For(0, Categories.Count, index =>
				{
					var category = Categories[index];
					category.Initialize();
				});
				EditorViewModel.CurrentApplication = null;
				if (Categories.Count > 0)
				{
					CurrentCategory = Categories[0];
				}
			}
		}
		
		/// <summary>
		/// Categories must already be loaded by GetData. An empty name falls back to the
		/// NewCat_Name resource, the field is cleared after the add, and the new category becomes
		/// current.
		/// </summary>
		private void OnAddCategory()
		{
			// Above the category limit from the licence, nothing is added. The category id is a
			// timestamp to the millisecond, like the program folder names.
			if (Categories.Count < DataWrapper.LauncherRights.RightDetail.CategoryLimit)
			{
				if (string.IsNullOrEmpty(NewCategoryName))
				{
					NewCategoryName = Resources.NewCat_Name;
				}
				var cat = new CategoryViewModel();
				cat.Model.CategoryId = System.DateTime.Now.ToString("yyyyMMddHHmmssfff");
				cat.Model.Name = NewCategoryName;
				cat.Initialize();
				Categories.Add(cat);
				NewCategoryName = "";
				CurrentCategory = cat;
			}
			Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(Keyboard.ClearFocus));
		}

		public void Close()
		{
			UnLoad();
		}
	}
}
