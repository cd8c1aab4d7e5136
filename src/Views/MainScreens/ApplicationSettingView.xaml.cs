using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Launcher.ViewModels.MainScreens;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// Applications page: the categories, the programs of the current category and the program
    /// editor. The data is loaded each time the page opens.
    /// </summary>
    public partial class ApplicationSettingView : UserControl
    {
        public ApplicationSettingViewModel ViewModel
        {
            get { return DataContext as ApplicationSettingViewModel; }
        }

        public ApplicationSettingView()
        {
            InitializeComponent();
            // Deferred to Loaded priority, so the DataContext given by the region's DataTemplate is
            // set. The editor's categories are loaded first: GetData selects a category, which the
            // editor's category ComboBox can only keep once its list is filled.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                if (ViewModel != null)
                {
                    ViewModel.EditorViewModel.GetData();
                    ViewModel.GetData();
                }
            }));
        }
    }

    /// <summary>
    /// Passes the program list's selection to the editor, but never writes back the null the list
    /// reports when the edited program leaves it (moved by a save, or another category shown), so
    /// the editor keeps its program until the view model clears it.
    /// </summary>
    public class KeepSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ?? Binding.DoNothing;
        }
    }
}
