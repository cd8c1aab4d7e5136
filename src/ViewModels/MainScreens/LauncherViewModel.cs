/*
 * Drives the main launcher screen. It holds the category list and the current category, switches
 * between line and grid layouts, and routes direction commands either into the current category or
 * out through NavigationRequested. Load takes the category view models from DataWrapper,
 * initializes them in parallel and selects the first one; Save saves each category in parallel.
 * The layout mode lives in the shared VisualProperties.Instance, so switching it here affects
 * every reader of that object.
 */
using Norbezo.Models;
using Launcher.DataManager;
using Launcher.Models;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Launcher.ViewModels.MainScreens
{
    public class LauncherViewModel : Norbezo.ViewModels.BaseViewModel, Models.IRegion
    {
        /// <summary>
        /// Raised for direction requests that this view model passes outward instead of handling
        /// itself.
        /// </summary>
        public event EventHandler<EDirection> NavigationRequested;
        protected virtual void OnNavigationRequested(EDirection eDirection)
        {
            var handler = NavigationRequested;
            if (handler != null)
            {
                handler(this, eDirection);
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
        public CategoryViewModel CurrentCategory
        {
            get { return _currentCategory; }
            set
            {
                _currentCategory = value;
                OnPropertyChanged("CurrentCategory");
            }
        }
        /// <summary>
        /// Set only by OnSwitch; before the first switch it keeps the default Thickness of all
        /// zeros.
        /// </summary>
        public Thickness VisualStateMargin
        {
            get { return _visualStateMargin; }
            set
            {
                _visualStateMargin = value;
                OnPropertyChanged("VisualStateMargin");
            }
        }
        public string LauncherLogo
        {
            get { return _launcherLogo; }
            set
            {
                _launcherLogo = value;
                OnPropertyChanged("LauncherLogo");
            }
        }

        public string Name { get; set; }
        public ICommand CategoryNavigationCommand { get; set; }
        public ICommand ApplicationNavigationCommand { get; set; }
        public ICommand SwitchingViewCommand { get; set; }

        public LauncherViewModel()
        {
            Name = "Launcher";
            Categories = new ObservableCollection<CategoryViewModel>();

            SwitchingViewCommand = new DelegateCommand(OnSwitch);
            ApplicationNavigationCommand = new DelegateCommand<EDirection?>(OnApplicationNavigation);
            CategoryNavigationCommand = new DelegateCommand<EDirection?>(OnCategoryNavigation);
        }

        /// <summary>
        /// The parameter must be non-null; the direction is passed outward unchanged.
        /// </summary>
        private void OnCategoryNavigation(EDirection? obj)
        {
            OnNavigationRequested(obj.Value);
        }
        /// <summary>
        /// In line mode the current category moves among its own applications, and nothing happens
        /// if there is no current category. In any other mode the direction is converted with
        /// ToVertical and raised outward instead.
        /// </summary>
        private void OnApplicationNavigation(EDirection? obj)
        {
            if (VisualProperties.Instance.VisualState == EVisualState.Line)
            {
                CurrentCategory?.OnApplicationNavigation(obj.Value);
            }
            else
            {
                OnNavigationRequested(obj.Value.ToVertical());
            }
        }
        /// <summary>
        /// Toggles the shared layout mode and sets the side margins to match: 5 on each side in
        /// grid mode, 35 in line mode.
        /// </summary>
        private void OnSwitch()
        {
            if (VisualProperties.Instance.VisualState == EVisualState.Line)
            {
                VisualProperties.Instance.VisualState = EVisualState.Grid;
                VisualStateMargin = new Thickness(5, 0, 5, 0);
            }
            else
            {
                VisualProperties.Instance.VisualState = EVisualState.Line;
                VisualStateMargin = new Thickness(35, 0, 35, 0);
            }
            Console.WriteLine(GC.GetTotalMemory(false));
        }

        /// <summary>
        /// Each category's Save runs on the thread pool in no fixed order. Parallel.For returns
        /// only after every iteration has finished, and exceptions from the iterations come back
        /// wrapped in an AggregateException.
        /// </summary>
        public void Save()
        {
            Parallel.For(0, Categories.Count, index =>
            {
                CategoryViewModel category = Categories[index];
                category.Save();
            });
        }
        public void Load()
        {
            Categories = DataWrapper.CategoryViewModels;
            if (Categories != null && Categories.Count > 0)
            {
                // Reassigns the current value to itself; any effect comes from the VisualState
                // setter.
                VisualProperties.Instance.VisualState = VisualProperties.Instance.VisualState;

                Parallel.For(0, Categories.Count, index =>
                {
                    CategoryViewModel category = Categories[index];
                    category.Initialize();
                });
                // Parallel.For has finished initializing every category before the first one is
                // selected.
                CurrentCategory = Categories[0];
            }
            else
                CurrentCategory = null;

            // Read on every Load, so a logo path written by the interface screen's Close shows up
            // on the next Load.
            LauncherLogo = GlobalSettings.Instance.LogoPath;
        }
        /// <summary>
        /// Nothing is written back here; categories are persisted only through Save.
        /// </summary>
        public void Close()
        {

        }

        private ObservableCollection<CategoryViewModel> _categories;
        private CategoryViewModel _currentCategory;
        private Thickness _visualStateMargin;
        private string _launcherLogo;
    }
}
