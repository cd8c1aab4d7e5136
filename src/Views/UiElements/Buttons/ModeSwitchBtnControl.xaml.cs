using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Switches the launcher between its Line and Grid views: a tap executes Command.
    /// </summary>
    public partial class ModeSwitchBtnControl : UserControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ModeSwitchBtnControl), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Passed to Command; may stay null.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ModeSwitchBtnControl), new PropertyMetadata(null));
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ModeSwitchBtnControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Marked handled so the touch is not promoted to a mouse click as well.
        /// </summary>
        private void OnTouchUp(object sender, TouchEventArgs e)
        {
            ExecuteCommand();
            e.Handled = true;
        }

        /// <summary>
        /// A mouse event promoted from a touch carries a StylusDevice; that touch was already
        /// served by OnTouchUp.
        /// </summary>
        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice == null)
                ExecuteCommand();
        }

        private void ExecuteCommand()
        {
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }
}
