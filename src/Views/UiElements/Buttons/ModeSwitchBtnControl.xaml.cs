using System.Windows.Controls;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Switches between the Line and Grid views; markup-only like the other buttons, joined to its
    /// command where it is used.
    /// </summary>
    public partial class ModeSwitchBtnControl : UserControl
    {
        public ModeSwitchBtnControl()
        {
            InitializeComponent();
        }
    }
}
