using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for BackBtnControl.xaml
    /// </summary>
    public partial class BackBtnControl : UserControl
    {
        /// <summary>
        /// Markup-only control; its BackBtnDefault and BackBtnPress states are declared in XAML.
        /// </summary>
        public BackBtnControl()
        {
            InitializeComponent();
        }
    }
}
