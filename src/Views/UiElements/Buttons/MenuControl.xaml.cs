/*
 * Code-behind for a menu button control that exposes two dependency properties, a ButtonLabel
 * string and an IconData geometry. Both default to null, so they can be set, styled or bound from
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for MenuControl.xaml
    /// </summary>
    public partial class MenuControl : UserControl
    {
        public static readonly DependencyProperty ButtonLabelProperty = DependencyProperty.Register("ButtonLabel", typeof(string), typeof(MenuControl), new PropertyMetadata(null));
        public string ButtonLabel
        {
            get { return (string)GetValue(ButtonLabelProperty); }
            set { SetValue(ButtonLabelProperty, value); }
        }

        /// <summary>
        /// Typed as StreamGeometry, so the getter's cast and any assignment accept only that
        /// geometry subclass.
        /// </summary>
        public static readonly DependencyProperty IconDataProperty = DependencyProperty.Register("IconData", typeof (StreamGeometry), typeof (MenuControl), new PropertyMetadata(null));
        public StreamGeometry IconData
        {
            get { return (StreamGeometry) GetValue(IconDataProperty); }
            set { SetValue(IconDataProperty, value); }
        }

        public MenuControl()
        {
            InitializeComponent();
        }
    }
}
