using System.Windows.Controls;

namespace Launcher.Views.UiElements
{
    /// <summary>
    /// Editor of one program: texts, pictures, path, options and category, with save, exit and
    /// delete. Its DataContext is an ApplicationEditorViewModel.
    /// </summary>
    public partial class ApplicationEditorView : UserControl
    {
        public ApplicationEditorView()
        {
            InitializeComponent();
        }
    }
}
