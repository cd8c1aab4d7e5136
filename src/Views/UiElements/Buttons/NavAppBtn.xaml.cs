using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Arrow to the previous or next program, drawn pointing left; markup-only like the other
    /// buttons, joined to its command where it is used.
    /// </summary>
    public partial class NavAppBtn : UserControl
    {
        public NavAppBtn()
        {
            InitializeComponent();
        }
    }
}
