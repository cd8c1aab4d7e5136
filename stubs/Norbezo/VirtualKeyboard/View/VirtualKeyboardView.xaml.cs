// Stand-in for the maker's UI library (Norbezo): code-behind of the keyboard view. Written from the launcher's calls only.
using System.Windows.Controls;

namespace Norbezo.VirtualKeyboard.View
{
    /// <summary>
    /// Touch keyboard; its DataContext is a <see cref="ViewModel.VirtualKeyboardViewModel"/>.
    /// </summary>
    public partial class VirtualKeyboardView : UserControl
    {
        /// <summary>
        /// Creates the view.
        /// </summary>
        public VirtualKeyboardView()
        {
            InitializeComponent();
        }
    }
}
