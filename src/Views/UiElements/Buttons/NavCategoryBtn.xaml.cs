using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Arrow to the previous or next category, drawn pointing up; markup-only like the other
    /// buttons, joined to its command where it is used.
    /// </summary>
    public partial class NavCategoryBtn : UserControl
    {
        public NavCategoryBtn()
        {
            InitializeComponent();
        }
    }
}
