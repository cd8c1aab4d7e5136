using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Launcher.ViewModels;
using Launcher.Views.Converters;
using Norbezo.Models;

namespace Launcher.Views.MainScreens
{
    /// <summary>
    /// One program tile: its line or grid picture, name and description, framed by its selection
    /// state. A tap runs TouchUpCommand, which starts the program unless the tile was dragged; a
    /// move past App.TapTolerance runs TouchMoveCommand, which marks it dragged.
    /// </summary>
    /// <remarks>
    /// The tile is manipulation-enabled so that it, not the list above it, captures the touch:
    /// its TouchMove and TouchUp then reach it, while the manipulation events still bubble to
    /// LauncherView's handlers on CategoriesList.
    /// </remarks>
    public partial class ApplicationView : UserControl
    {
        /// <summary>
        /// Distance between two tiles in Line view: a tile 300 wide plus its margin of 10 on each
        /// side.
        /// </summary>
        public const double LineStep = 320;

        private static readonly IValueConverter PictureConverter = new ImagePathConverter();

        /// <summary>
        /// Where the press on this tile began, in window coordinates since the tile itself moves
        /// with a drag; null when no press began here.
        /// </summary>
        private Point? _pressPoint;

        public ApplicationViewModel ViewModel
        {
            get { return DataContext as ApplicationViewModel; }
        }

        public ApplicationView()
        {
            InitializeComponent();
            ApplyVisualState(VisualProperties.Instance.VisualState);
            VisualProperties.Instance.VisualStateChanged += OnVisualStateChanged;
            Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            VisualProperties.Instance.VisualStateChanged -= OnVisualStateChanged;
        }

        private void OnVisualStateChanged(object sender, EVisualState visualState)
        {
            ApplyVisualState(visualState);
        }

        /// <summary>
        /// Line view: the line picture on a 300 x 320 tile. Grid view: the grid picture on a
        /// 190 x 230 tile, four to a row of the 850 wide column.
        /// </summary>
        private void ApplyVisualState(EVisualState visualState)
        {
            var isGrid = visualState == EVisualState.Grid;
            Width = isGrid ? 190 : 300;
            Height = isGrid ? 230 : 320;
            Picture.SetBinding(Image.SourceProperty, new Binding(isGrid ? "Model.PictureGridPath" : "Model.PictureLinePath") { Converter = PictureConverter });
        }

        /// <summary>
        /// Left unhandled: the press must still start the manipulation that drags the lists.
        /// </summary>
        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            _pressPoint = e.GetTouchPoint(null).Position;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.StylusDevice == null)
                _pressPoint = e.GetPosition(null);
        }

        private void OnTouchMove(object sender, TouchEventArgs e)
        {
            OnMoved(e.GetTouchPoint(null).Position);
            e.Handled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.StylusDevice == null && e.LeftButton == MouseButtonState.Pressed)
                OnMoved(e.GetPosition(null));
        }

        /// <summary>
        /// A press that has wandered past the tap tolerance is a drag, so its touch-up must not
        /// start the program.
        /// </summary>
        private void OnMoved(Point position)
        {
            if (_pressPoint.HasValue && ViewModel != null && (position - _pressPoint.Value).Length > App.TapTolerance)
                ViewModel.TouchMoveCommand.Execute(null);
        }

        /// <summary>
        /// TouchUp and MouseLeftButtonUp of a press that began on this tile run TouchUpCommand,
        /// which publishes ApplicationEvent only when IsManipulated is false. TouchUp is left
        /// unhandled because LauncherView's Categories_OnTouchUp snaps the list on it; a mouse
        /// event promoted from a touch carries a StylusDevice and is skipped, as that touch was
        /// already served here.
        /// </summary>
        private void OnApplicationClick(object sender, InputEventArgs e)
        {
            var mouseEvent = e as MouseEventArgs;
            if (mouseEvent != null && mouseEvent.StylusDevice != null)
                return;

            var pressedHere = _pressPoint.HasValue;
            _pressPoint = null;
            if (pressedHere && ViewModel != null)
                ViewModel.TouchUpCommand.Execute(null);
        }
    }
}
