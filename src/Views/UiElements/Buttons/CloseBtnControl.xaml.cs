using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for CloseBtnControl.xaml
    /// </summary>
    public partial class CloseBtnControl : UserControl
    {
        /// <summary>
        /// Markup-only control; its CloseBtnDefault and CloseBtnPress states are declared in XAML.
        /// </summary>
        public CloseBtnControl()
        {
            InitializeComponent();
        }
    }
}
