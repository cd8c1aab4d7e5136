using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for DeleteBtnControl.xaml
    /// </summary>
    public partial class DeleteBtnControl : UserControl
    {
        /// <summary>
        /// Markup-only control; its DeleteBtnDefault and DeleteBtnPress states are declared in
        /// XAML.
        /// </summary>
        public DeleteBtnControl()
        {
            InitializeComponent();
        }
    }
}
