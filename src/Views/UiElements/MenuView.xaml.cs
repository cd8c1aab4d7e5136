using System.Windows;
using System.Windows.Controls;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Interaction logic for MenuView.xaml
    /// </summary>
    public partial class MenuView : UserControl
    {
        /// <summary>
        /// Layout and visual states come entirely from the XAML; nothing is wired here.
        /// </summary>
        public MenuView()
        {
            InitializeComponent();
        }
    }
}
