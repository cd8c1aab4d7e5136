/*
 * Code-behind for a reusable button control that exposes a ButtonLabel string as a dependency
 * property, so the label can be set or data-bound from XAML; it defaults to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for GenericButtonControl.xaml
    /// </summary>
    public partial class GenericButtonControl : UserControl
    {

        public static readonly DependencyProperty ButtonLabelProperty = DependencyProperty.Register("ButtonLabel", typeof(string), typeof(GenericButtonControl), new PropertyMetadata(null));
        public string ButtonLabel
        {
            get { return (string)GetValue(ButtonLabelProperty); }
            set { SetValue(ButtonLabelProperty, value); }
        }
        public GenericButtonControl()
        {
            InitializeComponent();
        }
    }
}
