using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Norbezo.Models;

namespace Launcher.Views.UiElements.Buttons
{
    /// <summary>
    /// Arrow to the previous or next program. It points the way of CommandParameter
    /// (EDirection.Left or Right); a tap executes Command with it.
    /// </summary>
    public partial class NavAppBtn : UserControl
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(NavAppBtn), new PropertyMetadata(null));
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Passed to Command. EDirection.Right also turns the arrow, which is drawn pointing left.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(NavAppBtn), new PropertyMetadata(null, OnCommandParameterChanged));
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public NavAppBtn()
        {
            InitializeComponent();
        }

        private static void OnCommandParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NavAppBtn)d).Arrow.RenderTransform = new RotateTransform(Equals(e.NewValue, EDirection.Right) ? 180 : 0);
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
