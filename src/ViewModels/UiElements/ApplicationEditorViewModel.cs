/*
 * Edits a single application entry. CurrentApplication is assigned from outside and
 * SelectedCategory is the category it should belong to. The file pickers write paths straight into
 * CurrentApplication.Model. Save checks the entry with CanSave and moves the application into
 * SelectedCategory when another category holds it, then publishes a popup. Delete asks for
 * confirmation and removes the entry through DataWrapper. GetData loads the category list, Unload
 * drops all references, and Exit drops only the current application.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Norbezo.Utils;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Launcher.Properties;
using Launcher.ViewModels.MainScreens;
using Launcher.Views;
using Prism.Commands;

namespace Launcher.ViewModels.UiElements
{
    public class ApplicationEditorViewModel : Norbezo.ViewModels.BaseViewModel
    {
        public CategoryViewModel SelectedCategory
        {
            get { return _selectedCategory; }
            set
            {
                _selectedCategory = value;
                OnPropertyChanged("SelectedCategory");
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
        public ObservableCollection<CategoryViewModel> Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        /// <summary>
        /// This and the other NotFilled flags, apart from PictureNotFilled, are set only in
        /// OnSave's failure branch, from the model fields that were empty.
        /// </summary>
        public bool NameNotFilled
        {
            get { return _nameNotFilled; }
            set
            {
                _nameNotFilled = value;
                OnPropertyChanged("NameNotFilled");
            }
        }
        public bool PictureNotFilled
        {
            get { return _pictureNotFilled; }
            set
            {
                _pictureNotFilled = value;
                OnPropertyChanged("PictureNotFilled");
            }
        }
        public bool DescrNotFilled
        {
            get { return _descrNotFilled; }
            set
            {
                _descrNotFilled = value;
                OnPropertyChanged("DescrNotFilled");
            }
        }
        public bool PicNotFilled
        {
            get { return _picNotFilled; }
            set
            {
                _picNotFilled = value;
                OnPropertyChanged("PicNotFilled");
            }
        }
        public bool ExeNotFilled
        {
            get { return _exeNotFilled; }
            set
            {
                _exeNotFilled = value;
                OnPropertyChanged("ExeNotFilled");
            }
        }

        public ICommand SelectPictureCommand { get; set; }
        public ICommand SelectExeCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand ExitCommand { get; set; }
        public ICommand DeleteCommand { get; set; }

        public ApplicationEditorViewModel()
        {
            SelectPictureCommand = new DelegateCommand<object>(OnSelectPicture);
            SelectExeCommand = new DelegateCommand(OnSelectExe);
            SaveCommand = new DelegateCommand(OnSave);
            ExitCommand = new DelegateCommand(OnExit);
            DeleteCommand = new DelegateCommand(OnDelete);
        }

        /// <summary>
        /// Deletes only on Yes; clearing CurrentApplication afterwards ends the editing session.
        /// </summary>
        private void OnDelete()
        {
            if (LauncherMessageBox.Show(Launcher.Properties.Resources.MessageBox_Application, 
                Launcher.Properties.Resources.MessageBox_Title, 
                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                DataWrapper.DeleteApplication(CurrentApplication);
                CurrentApplication = null;
            }
        }
        private void OnExit()
        {
            // Only drops the reference. Paths already written to CurrentApplication.Model stay on
            // that object.
            CurrentApplication = null;
        }
        private void OnSave()
        {
            // Failure brush by default, with CanSave supplying the failure text; both are replaced
            // on success.
            var background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#99000000");
            string text;
            if (CurrentApplication.CanSave(out text))
            {
                // Finds the category that currently holds this application, comparing with ==.
                // Example: if the application is in category A and SelectedCategory is B, it is
                // removed from A and added to B. If no category holds it, nothing is moved and it
                // is not added anywhere.
                CategoryViewModel category = Categories.FirstOrDefault(cat => cat.Applications.Any(app => app == CurrentApplication));
                if (category != null && category != SelectedCategory)
                {
                    category.Applications.Remove(CurrentApplication);
                    SelectedCategory.Applications.Add(CurrentApplication);
                }

                background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#99a2be4b");
                text = Properties.Resources.AppSave_Success;
            }
            else
            {
                // PicNotFilled reflects the line picture path only; the grid picture path is not
                // checked.
                PicNotFilled = String.IsNullOrEmpty(CurrentApplication.Model.PictureLinePath);
                NameNotFilled = String.IsNullOrEmpty(CurrentApplication.Model.Name);
                DescrNotFilled = String.IsNullOrEmpty(CurrentApplication.Model.Description);
                ExeNotFilled = String.IsNullOrEmpty(CurrentApplication.Model.AppPath);
            }

            App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs
            {
                Message = text,
                Background = background,
                ActiveTime = 5
            });
        }

        /// <summary>
        /// "Line" or "Grid" picks which picture path to set. Any other value, a cancelled dialog or
        /// a missing current application leaves the model unchanged, although the dialog is still
        /// shown.
        /// </summary>
        private void OnSelectPicture(object obj)
        {
            string name = obj as string;
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".jpg",
                Filter = "Image files (*.jpg,*.jpeg,*.png,*.bmp)|*.jpg;*.jpeg;*.png;*.bmp|All files (*.*)|*.*"
            };

            bool? result = dlg.ShowDialog();

            if (result == true && CurrentApplication != null)
            {
                switch (name)
                {
                    case "Line":
                        CurrentApplication.Model.PictureLinePath = dlg.FileName;
                        break;
                    case "Grid":
                        CurrentApplication.Model.PictureGridPath = dlg.FileName;
                        break;
                }
            }
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                new Action(System.Windows.Input.Keyboard.ClearFocus));
        }
        /// <summary>
        /// Accepts .exe or .lnk by filter, with an all-files option, and writes the chosen path
        /// into the model only when an application is being edited.
        /// </summary>
        private void OnSelectExe()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog
            {
                DefaultExt = ".exe",
                Filter = "Executable files (*.exe;*.lnk)|*.exe;*.lnk|All files (*.*)|*.*"
            };

            bool? result = dlg.ShowDialog();

            if (result == true && CurrentApplication != null)
            {
                CurrentApplication.Model.AppPath = dlg.FileName;
            }
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render,
                new Action(System.Windows.Input.Keyboard.ClearFocus));
        }

        public void GetData()
        {
            Categories = DataWrapper.CategoryViewModels;
        }
        /// <summary>
        /// Clears the category list, the edited application and the target category.
        /// </summary>
        public void Unload()
        {
            Categories = null;
            CurrentApplication = null;
            SelectedCategory = null;
        }

        private CategoryViewModel _selectedCategory;
        private ApplicationViewModel _currentApplication;
        private ObservableCollection<CategoryViewModel> _categories;

        private bool _nameNotFilled;
        private bool _pictureNotFilled;
        private bool _descrNotFilled;
        private bool _picNotFilled;
        private bool _exeNotFilled;
    }
}
