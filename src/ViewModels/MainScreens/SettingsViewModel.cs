/*
 * Lets the user edit settings in two sub-views and saves them when the view is closed. Close first
 * asks every category in DataWrapper, and each of its applications, whether it can be saved. A
 * failure is shown as a popup and nothing is saved. Otherwise Save works off the UI thread: it
 * closes each sub-view, writes the configuration, and disposes and clears the category list. Back
 * on the UI thread it then shows the result and raises CloseSettingRequested.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Launcher.DataManager;
using Launcher.Events;
using Launcher.Models;
using Prism.Commands;
using Norbezo.ViewModels;
using Norbezo.Utils;
using Launcher.Properties;

namespace Launcher.ViewModels.MainScreens
{
    public class SettingsViewModel : BaseViewModel, IContainer, IRegion
    {
        /// <summary>
        /// Raised on the UI thread after each save attempt, whether it succeeded or not; IsLoading
        /// is cleared only after its handlers return.
        /// </summary>
        public event EventHandler CloseSettingRequested;
        private bool _isLoading;
        private IRegion _currentRegion;

        protected virtual void OnCloseSettingRequested()
        {
            CloseSettingRequested?.Invoke(this, new EventArgs());
        }
        public IRegion CurrentRegion
        {
            get { return _currentRegion; }
            set
            {
                _currentRegion = value;
                OnPropertyChanged(nameof(CurrentRegion));
            }
        }
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public string Name { get; set; }
        public ObservableCollection<IRegion> Regions { get; set; }

        public ICommand CloseSettingCommand { get; set; }

        public SettingsViewModel()
        {
            Name = "Settings";
            CloseSettingCommand = new DelegateCommand(Close);

            Regions = new ObservableCollection<IRegion>
            {
                new GeneralSettingViewModel(),
                new ApplicationSettingViewModel()
            };

            CurrentRegion = Regions[0];
        }

        /// <summary>
        /// Bound to CloseSettingCommand; nothing is saved while any category or application fails
        /// its check.
        /// </summary>
        public void Close()
        {
            PopupEventArgs popUpArgs;
            if (!CanSave(out popUpArgs))
            {
                popUpArgs.Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#99FFFFFF");
                App.EventAggregator.GetEvent<PopupEvent>().Publish(popUpArgs);
                return;
            }

            Save();
        }

        private void Save()
        {
            // IsLoading stays true from here until the continuation below runs, so it covers the
            // whole background save.
            IsLoading = true;

            var task = new Task(() => {

                foreach (var region in Regions)
                    region.Close();

                DataWrapper.SaveConfiguration();
                var categories = DataWrapper.CategoryViewModels;
                // Every application of a category is disposed before the category itself, and
                // categories run in parallel. The list is cleared only after Parallel.For has
                // returned, so no iteration reads a cleared list.
                Parallel.For(0, categories.Count, index =>
                {
                    var category = categories[index];
                    foreach (var application in category.Applications)
                        application.Dispose();
                    category.Dispose();
                    
                });

                categories.Clear();

            });
            
            // The continuation runs even if the task faults: the popup then shows the failure,
            // and the close request reloads what is on disk.
            task.ContinueWith(saveTask => {

                // Dispatcher.Invoke brings the popup, the close request and the IsLoading change
                // back to the UI thread, because the continuation may run on a thread-pool thread.
                Application.Current.Dispatcher.Invoke(() => {

                    App.EventAggregator.GetEvent<PopupEvent>().Publish(new PopupEventArgs
                    {
                        ActiveTime = 3,
                        Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#99FFFFFF"),
                        Message = saveTask.IsFaulted ? saveTask.Exception.GetBaseException().Message : Resources.AppSave_Success
                    });

                    OnCloseSettingRequested();
                    IsLoading = false;
                });
                
            });
            task.Start();
        }

        /// <summary>
        /// Runs over the categories in parallel, checking each category and then its applications.
        /// A failing check stops new iterations, and the method returns false with a message such
        /// as "Name : message". When several items fail, the message is whichever failing iteration
        /// wrote it last.
        /// </summary>
        private static bool CanSave(out PopupEventArgs popUpArgs)
        {
            var canSave = true;
            popUpArgs = new PopupEventArgs();
            // An out parameter cannot be used inside the lambda, so this copy is used instead; it
            // refers to the same object, so messages set on it reach the caller.
            var args = popUpArgs;

            Parallel.For(0, DataWrapper.CategoryViewModels.Count, (i, outerLoopState) =>
            {
                string message;
                if (!DataWrapper.CategoryViewModels[i].CanSave(out message))
                {
                    args.Message = DataWrapper.CategoryViewModels[i].Model.Name + " : " + message;
                    canSave = false;
                    outerLoopState.Stop();
                }

                foreach (var application in DataWrapper.CategoryViewModels[i].Applications)
                {
                    if (application.CanSave(out message)) continue;
                    args.Message = application.Model.Name + " : " + message;
                    canSave = false;
                    break;
                }

                if (!canSave)
                       outerLoopState.Stop();
            });

            popUpArgs = args;
            return canSave;
        }
    }
}
