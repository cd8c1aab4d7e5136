/*
 * Switches the menu between two visual states whenever a MenuViewModel data context reports a
 * MenuVisibility change. EVisibility.Visible maps to MenuVisible and every other value to
 * MenuCollapsed, with the transition animated.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Launcher.ViewModels.UiElements;
using Norbezo.Models;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for MenuView.xaml
    /// </summary>
    public partial class MenuView : UserControl
    {
        /// <summary>
        /// Layout comes from the XAML; the MenuVisible and MenuCollapsed states follow the view
        /// model's MenuVisibility.
        /// </summary>
        public MenuView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Subscribes only when the new context is a MenuViewModel, and ignores null and other
        /// types. Nothing is unsubscribed from the previous context.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var viewModel = e.NewValue as MenuViewModel;
            if (viewModel != null)
                viewModel.PropertyChanged += OnViewModelPropertyChanged;
        }

        private void OnViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "MenuVisibility") return;

            var visible = ((MenuViewModel)sender).MenuVisibility == EVisibility.Visible;
            VisualStateManager.GoToElementState(LayoutRoot, visible ? "MenuVisible" : "MenuCollapsed", true);
        }
    }
}
