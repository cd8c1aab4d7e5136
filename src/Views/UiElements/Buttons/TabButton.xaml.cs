/*
 * A user control whose code-behind holds a single string dependency property, TabName; its layout
 * comes from its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for TabButton.xaml
    /// </summary>
    public partial class TabButton : UserControl
    {
        /// <summary>
        /// Registered with a null default, so TabName reads null until a value is set or bound. The
        /// CLR wrapper below only forwards to GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty TabNameProperty =
                                                        DependencyProperty.Register("TabName",
                                                                                    typeof(string),
                                                                                    typeof(TabButton),
                                                                                    new PropertyMetadata(null));
        
        public string TabName
        {
            get { return (string)GetValue(TabNameProperty); }
            set { SetValue(TabNameProperty, value); }
        }

        public TabButton()
        {
            InitializeComponent();
        }
    }
}
