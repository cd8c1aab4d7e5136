using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Launcher.ViewModels;
using Norbezo.Models;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// One category of the launcher screen: its name over its program tiles (LoopPanel). Line
    /// view makes it a row 380 high with the tiles on one line, shifted so the current program
    /// comes first; Grid view a column 850 wide with the tiles wrapped. LauncherView forwards
    /// horizontal drags to the LoopPanel_On... handlers, and the category's NavigationRequested
    /// (Left/Right) moves to the previous or next program.
    /// </summary>
    public partial class CategoryView : UserControl
    {
        /// <summary>
        /// Written by LauncherView on every drag step: true once the drag has passed
        /// App.TapTolerance on either axis. Cleared here when a drag starts.
        /// </summary>
        public bool _hasMoved;

        /// <summary>
        /// Horizontal shift of the tiles. A settle puts a new transform in place and animates it
        /// from the old one, as LauncherView does for its list.
        /// </summary>
        private TranslateTransform _translate = new TranslateTransform();

        public CategoryViewModel ViewModel
        {
            get { return DataContext as CategoryViewModel; }
        }

        public CategoryView()
        {
            InitializeComponent();
            LoopPanel.RenderTransform = _translate;
            DataContextChanged += OnDataContextChanged;
            Unloaded += OnUnloaded;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldCategory = e.OldValue as CategoryViewModel;
            if (oldCategory != null)
                oldCategory.NavigationRequested -= OnNavigationRequested;

            var category = e.NewValue as CategoryViewModel;
            if (category == null)
                return;
            category.NavigationRequested += OnNavigationRequested;
            VisualProperties.Instance.VisualStateChanged -= OnVisualStateChanged;
            VisualProperties.Instance.VisualStateChanged += OnVisualStateChanged;
            ApplyVisualState(VisualProperties.Instance.VisualState);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            VisualProperties.Instance.VisualStateChanged -= OnVisualStateChanged;
            if (ViewModel != null)
                ViewModel.NavigationRequested -= OnNavigationRequested;
        }

        private void OnVisualStateChanged(object sender, EVisualState visualState)
        {
            ApplyVisualState(visualState);
        }

        /// <summary>
        /// Sizes match the steps LauncherView moves its list by: 380 per row in Line view, 850 per
        /// column in Grid view. In Line view the row is indented 100 so the AppNavLeft arrow does
        /// not cover the current tile, and the previous tile peeks in there.
        /// </summary>
        private void ApplyVisualState(EVisualState visualState)
        {
            if (visualState == EVisualState.Grid)
            {
                Width = 850;
                Height = double.NaN;
                Padding = new Thickness(0);
            }
            else
            {
                Width = double.NaN;
                Height = 380;
                Padding = new Thickness(100, 0, 0, 0);
            }
            MoveTo(CurrentIndex, false);
        }

        /// <summary>
        /// Index of CurrentApplication, 0 when there is none.
        /// </summary>
        private int CurrentIndex
        {
            get { return ViewModel == null ? 0 : Math.Max(0, ViewModel.Applications.IndexOf(ViewModel.CurrentApplication)); }
        }

        /// <summary>
        /// Left goes to the previous program and Right to the next, wrapping around at the ends.
        /// </summary>
        private void OnNavigationRequested(object sender, EDirection direction)
        {
            var count = ViewModel == null ? 0 : ViewModel.Applications.Count;
            if (count == 0)
                return;
            if (direction == EDirection.Left)
                ScrollToApplication((CurrentIndex - 1 + count) % count);
            else if (direction == EDirection.Right)
                ScrollToApplication((CurrentIndex + 1) % count);
        }

        /// <summary>
        /// Makes the program at index (clamped into range) the category's CurrentApplication,
        /// selects its tile, unselects the others and slides the tiles to it.
        /// </summary>
        private void ScrollToApplication(int index)
        {
            var applications = ViewModel.Applications;
            if (applications.Count == 0)
                return;
            index = Math.Min(Math.Max(0, index), applications.Count - 1);
            foreach (ApplicationViewModel application in applications)
            {
                application.SelectionState = ESelectionState.Unselected;
            }
            applications[index].SelectionState = ESelectionState.Selected;
            ViewModel.CurrentApplication = applications[index];
            MoveTo(index, true);
        }

        /// <summary>
        /// Shifts the tiles so the one at index comes first in Line view; Grid view shows them all
        /// unshifted.
        /// </summary>
        private void MoveTo(int index, bool animate)
        {
            var from = _translate;
            var x = VisualProperties.Instance.VisualState == EVisualState.Grid ? 0 : -index * ApplicationView.LineStep;
            _translate = new TranslateTransform(x, 0);
            LoopPanel.RenderTransform = _translate;
            if (animate)
                Norbezo.Utils.UI.AnimateTranslation(from, _translate, .3, new QuarticEase { EasingMode = EasingMode.EaseOut }, LoopPanel);
        }

        /// <summary>
        /// A drag that begins while the tiles still settle takes them from where they are shown.
        /// </summary>
        public void LoopPanel_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            _hasMoved = false;
            var x = _translate.X;
            _translate.BeginAnimation(TranslateTransform.XProperty, null);
            _translate.X = x;
        }

        public void LoopPanel_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            _translate.X += e.DeltaManipulation.Translation.X;
        }

        /// <summary>
        /// The tiles coast with the deceleration LauncherView has set. When that coast (v² / 2d)
        /// would carry them past the first or last tile, the deceleration is raised so they stop
        /// there.
        /// </summary>
        public void LoopPanel_OnManipulationInertiaStarting(object sender, ManipulationInertiaStartingEventArgs e)
        {
            var velocity = e.InitialVelocities.LinearVelocity.X;
            var deceleration = e.TranslationBehavior.DesiredDeceleration;
            if (ViewModel == null || velocity == 0 || double.IsNaN(deceleration) || deceleration <= 0)
                return;
            var end = velocity > 0 ? 0 : -(ViewModel.Applications.Count - 1) * ApplicationView.LineStep;
            var room = Math.Max((end - _translate.X) * Math.Sign(velocity), 1);
            if (velocity * velocity / (2 * deceleration) > room)
                e.TranslationBehavior.DesiredDeceleration = velocity * velocity / (2 * room);
        }

        /// <summary>
        /// The drag is over: the tiles settle on the tile nearest to where they stopped, which
        /// becomes CurrentApplication.
        /// </summary>
        public void LoopPanel_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            if (ViewModel != null)
                ScrollToApplication((int)Math.Round(-_translate.X / ApplicationView.LineStep));
        }
    }
}
