using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Interaction logic for EditNameBtnControl.xaml
    /// </summary>
    public partial class EditNameBtnControl : UserControl
    {
        /// <summary>
        /// Markup-only control, with no properties or visual states of its own.
        /// </summary>
        public EditNameBtnControl()
        {
            InitializeComponent();
        }
    }
}
