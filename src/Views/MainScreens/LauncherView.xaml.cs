/*
 * Shows the launcher's categories as one list moved by a single translate transform: in Line view
 * they stack vertically and step along Y, in Grid view they sit side by side and step along X. A
 * touch drag moves the list and previews the neighbouring category once it passes a quarter step,
 * and on touch-up ScrollToIndex snaps to a category, makes it the view model's CurrentCategory and
 * animates the transform there. In Line view a mostly horizontal drag is handed to the current
 * CategoryView's LoopPanel instead. View-model navigation requests and visual-state changes reuse
 * the same scroll path, a one-second timer refreshes the clock text, and Unloaded triggers
 * Dispose.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Norbezo;
using Norbezo.Models;
using Norbezo.Utils;
using Launcher.DataManager;
using Launcher.Models;
using Launcher.ViewModels;
using Launcher.Core;
using Launcher.ViewModels.MainScreens;
using Launcher.Views.UiElements.Buttons;
using Point = System.Windows.Point;
using Timer = System.Threading.Timer;

namespace Launcher.Views.MainScreens
{
	/// <summary>
	/// Interaction logic for LauncherView.xaml
	/// </summary>
	public partial class LauncherView : UserControl, IDisposable
	{
		#region Properties

		/// <summary>
		/// The live translation of CategoriesList, kept at Children[0] of Transform; ScrollToIndex
		/// and OnVisualStateChanged replace it with a new object, while a drag shifts it in place.
		/// </summary>
		private TranslateTransform _translate;
		/// <summary>
		/// Value of _translate on the mode's axis (Y in Line, X in Grid) when a manipulation
		/// starts; drag drift is measured against it.
		/// </summary>
		private double _originTranslate;
		private bool _isAnimating;
		/// <summary>
		/// Distance between neighbouring categories on the scroll axis: 380 in Line view (or the
		/// measured row height after first load) and 850 in Grid view. Category i sits at 360 - i *
		/// _offset.
		/// </summary>
		private double _offset;

		public LauncherViewModel ViewModel
		{
			// Returns null whenever DataContext is not a LauncherViewModel.
			get { return DataContext as LauncherViewModel; }
			set { DataContext = value; }
		}

		/// <summary>
		/// Render transform of CategoriesList; the scroll code swaps its Children[0], so _translate
		/// must stay the first child.
		/// </summary>
		public TransformGroup Transform;

		#endregion //Properties

		#region Constructor

		public LauncherView()
		{
			// Init
			InitializeComponent();
			Transform = new TransformGroup();
			// Starts at the position of index 0 in Line layout: Y = 360 - 0 * offset.
			_translate = new TranslateTransform(0, 360);
			Transform.Children.Add(_translate);
			CategoriesList.RenderTransform = Transform;
			CategoriesList.RenderTransformOrigin = new Point(.5, .5);
			DateText.Text = DateTime.Now.ToString("HH:mm");
			_dateTimer = new DispatcherTimer();
			_dateTimer.Tick += DateTimerOnTick;
			_dateTimer.Interval = new TimeSpan(0, 0, 0, 1);
			_dateTimer.Start();
			// Render priority runs ahead of the Loaded-priority callback queued below, so
			// categories are loaded before the subscriptions and the initial scroll use them.
			Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
			{
				ViewModel.Load();
			}));

			Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
			{
				ViewModel.NavigationRequested += OnCategoryNavigationRequested;

				VisualProperties.Instance.VisualStateChanged += OnVisualStateChanged;
				// Load raised VisualStateChanged before this subscription: a new view starts in the
				// current mode, as CategoryView does.
				OnVisualStateChanged(this, VisualProperties.Instance.VisualState);

				if (ViewModel.CurrentCategory != null)
				{
					ViewModel.CurrentCategory.SelectionState = ESelectionState.Selected;
					// The container exists only once its item has been generated; without it the
					// method returns early and the arrow check below is skipped.
					var container = CategoriesList.ItemContainerGenerator.ContainerFromItem(ViewModel.CurrentCategory) as FrameworkElement;
					if (container == null)
						return;
					// In Line view the step size comes from the measured row height, and a drag
					// must pass a quarter of it to preview the neighbour; Grid keeps its 850.
					if (VisualProperties.Instance.VisualState != EVisualState.Grid)
					{
						_offset = container.ActualHeight;
						_threshold = _offset/4;
					}
					// Example: Line view with a 380-high row and current index 2 gives Y = 360 -
					// 760 = -400.
					ScrollToIndex(ViewModel.Categories.IndexOf(ViewModel.CurrentCategory));
				}
				CheckArrowVisibility();
			}));

			Unloaded += OnUnloaded;
		}
		#endregion //Constructor

		#region Manipulation

		/// <summary>
		/// Wraps around at both ends, unlike the touch path, which clamps: with 5 categories, Up
		/// from 0 goes to 4 and Down from 4 goes to 0. Starts from _currentIndex, the index last
		/// set by ScrollToIndex or a manipulation start.
		/// </summary>
		private void OnCategoryNavigationRequested(object sender, EDirection eDirection)
		{
			int toIndex;
			if (eDirection == EDirection.Up)
			{
				toIndex = _currentIndex - 1;
				if (toIndex < 0)
					toIndex =  ViewModel.Categories.Count - 1;
			}
			else
			{
				toIndex = _currentIndex + 1;
				if (toIndex > ViewModel.Categories.Count - 1)
					toIndex = 0;
			}
			ScrollToIndex(toIndex);
		}

		private void DateTimerOnTick(object sender, EventArgs eventArgs)
		{
			// Shows hours and minutes only, so with a one-second tick the text is at most a second
			// behind.
			DateText.Text = DateTime.Now.ToString("HH:mm");
		}

		private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
		{
			// Unloading the view releases its transform, subscriptions and timer.
			Dispose();
		}
		
		/// <summary>
		/// Reads VisualProperties.Instance.VisualState rather than the eVisualState argument.
		/// Resets _offset to the mode's fixed step, rebuilds the translate for the current index,
		/// sets the panel orientation and animates there over half a second. Example: Grid at index
		/// 1 gives X = 360 - 850 = -490, Y = 180 and a threshold of 212.5.
		/// </summary>
		private void OnVisualStateChanged(object sender, EVisualState eVisualState)
		{
		    // The clone keeps the old position as the animation's start value, because _translate
		    // is replaced by a new object below.
		    var oldTransform = _translate.Clone();
		    CategoriesList.RenderTransformOrigin = new Point(.5, .5);
			if(ViewModel.Categories!=null)
			switch (VisualProperties.Instance.VisualState)
			{
				case EVisualState.Line:
					_offset = 380;
					_translate = new TranslateTransform(0, 360 - ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _offset);
					_threshold = _offset / 4;
					break;
				case EVisualState.Grid:
					_offset = 850;
					_translate = new TranslateTransform(360 - ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _offset, 180);
					_threshold = _offset / 4;
					break;
				default:
					_offset = 380;
					_translate = new TranslateTransform(0, 360 - ViewModel.Categories.IndexOf(ViewModel.CurrentCategory) * _offset);
					_threshold = _offset / 4;
					break;
			}

			// The categories stack vertically in Line view and side by side in Grid view.
			if (Core.Utils.GetChildOfType<StackPanel>(CategoriesList) is StackPanel categoriesPanel)
				categoriesPanel.Orientation = VisualProperties.Instance.VisualState == EVisualState.Grid ? Orientation.Horizontal : Orientation.Vertical;

			// replace the translate transform in the group renderTransform property
			var transformGroup = CategoriesList.RenderTransform as TransformGroup;
			// Swapping the child rather than assigning a new RenderTransform keeps the public
			// Transform field pointing at the group in use.
			transformGroup.Children[0] = _translate;
            
            QuarticEase easing = new QuarticEase()
            {
                EasingMode = EasingMode.EaseOut
            };
            Norbezo.Utils.UI.AnimateTranslation(oldTransform, _translate, .5, easing, CategoriesList);

		    // The current category is deselected here and selected again at Render priority, after
		    // the layout change has been queued.
		    if (ViewModel.CurrentCategory != null)
				ViewModel.CurrentCategory.SelectionState = ESelectionState.Unselected;
			this.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
			{
				// Set current item
                if (ViewModel != null &&  ViewModel.CurrentCategory != null)
				ViewModel.CurrentCategory.SelectionState = ESelectionState.Selected;
			    CheckArrowVisibility();
			}));
		}

		/// <summary>
		/// Only an ongoing horizontal move gets these decelerations and is passed to the LoopPanel;
		/// for vertical drags the event is left unhandled.
		/// </summary>
		private void Categories_OnManipulationInertia(object sender, ManipulationInertiaStartingEventArgs e)
		{
			if (_horizontalMove)
			{
				e.TranslationBehavior.DesiredDeceleration = 0.0048;
				e.RotationBehavior.DesiredDeceleration = 0.00072;
				if (_currentCategory != null)
					_currentCategory.LoopPanel_OnManipulationInertiaStarting(_currentCategory.LoopPanel, e);
				e.Handled = true;
			}
		}

		private void CategoriesList_OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
		{
			// Completion is forwarded only for horizontal moves; vertical drags are settled by
			// Categories_OnTouchUp.
			if (_horizontalMove)
			{
				if (_currentCategory != null)
					_currentCategory.LoopPanel_OnManipulationCompleted(_currentCategory.LoopPanel, e);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Runs on each touch delta in a fixed order: oversized steps are dropped, the
		/// CategoryView's _hasMoved flag is set from cumulative travel, an ongoing horizontal move
		/// is forwarded, and only then is the list moved. In each mode only deltas dominant along
		/// the mode's axis move the list.
		/// </summary>
		private void Categories_OnManipulationDelta(object sender, ManipulationDeltaEventArgs e)
		{
			// Debounces manipulations: ignores if they are too fast
			if (e.DeltaManipulation.Translation.LengthSquared > 15000) // experimental value
			{
				return;
			}
			// Debounce cumulative manipulations: ignore if they are too small
			if (Math.Abs(e.CumulativeManipulation.Translation.X) > App.TapTolerance || Math.Abs(e.CumulativeManipulation.Translation.Y) > App.TapTolerance)
			{
				if (_currentCategory != null)
					_currentCategory._hasMoved = true;
			}
			else
			{
				if (_currentCategory != null)
					_currentCategory._hasMoved = false;
			}

			// Once a horizontal move has started, horizontal-dominant deltas keep going to the
			// LoopPanel; vertical-dominant ones fall through and move the list.
			if (_horizontalMove)
			{
				if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
				{
					if (_currentCategory != null)
						_currentCategory.LoopPanel_OnManipulationDelta(_currentCategory.LoopPanel, e);
					e.Handled = true;
					return;
				}
			}

			// While _isAnimating is set, deltas are marked handled without moving the list.
			if (_isAnimating)
			{
				e.Handled = true;
				return;
			}

			switch (VisualProperties.Instance.VisualState)
			{
				case EVisualState.Line:
					if (Math.Abs(e.DeltaManipulation.Translation.X) < Math.Abs(e.DeltaManipulation.Translation.Y))
					{
						var currentCategory = ViewModel.CurrentCategory;
						if (currentCategory != null)
						{
							// Here only a single step past TapTolerance marks the applications;
							// the Grid and default branches mark them on every delta.
							if (Math.Abs(e.DeltaManipulation.Translation.X) > App.TapTolerance || Math.Abs(e.DeltaManipulation.Translation.Y) > App.TapTolerance)
							{
								//If user manipulated application
								//sets all applications' IsManipulated property to true and
								//this way get to avoid unwanted clicks to application
								//(see ApplicationView.xaml.cs OnApplicationClick method)
								Parallel.For(0, currentCategory.Applications.Count, index =>
								{
									// Parallel.For only queues one dispatcher call per
									// application; the IsManipulated writes run later on the UI
									// thread, after this handler returns.
									Dispatcher.InvokeAsync(new Action(() =>
									{
										currentCategory.Applications[index].IsManipulated = true;
									}));
								});
							}

							// Not clamped during the drag; the snap on touch-up brings the list
							// back to a valid index.
							_translate.Y += e.DeltaManipulation.Translation.Y;

							// Positive drift is a drag down, toward the previous category.
							// Example: threshold 95, origin -400, drag down 120 gives Y = -280 and
							// a drift of 120, so index - 1 is previewed as Selected; at index 0 no
							// preview happens.
							if ((_translate.Y - _originTranslate) > _threshold && _currentIndex > 0)
							{
								// We are above threshold + hysterisys  (UP)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex - 1].SelectionState = ESelectionState.Selected;
							}
							else if ((_translate.Y - _originTranslate) < -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
							{
								// We are below -threshold - hysterisys  (DOWN)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex + 1].SelectionState = ESelectionState.Selected;
							}
							else
							{
								// Back inside the band: queued calls unselect any other previewed
								// category, while the current one is selected at once.
								Parallel.For(0, ViewModel.Categories.Count, index =>
								{
									Dispatcher.InvokeAsync(new Action(() =>
									{
										var category = ViewModel.Categories[index];
										if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
										{
											category.SelectionState = ESelectionState.Unselected;
										}
									}));
								});
								// We are in the middle (selection = current)
								currentCategory.SelectionState = ESelectionState.Selected;
							}
						}
						e.Handled = true;
					}
					else if(_currentCategory!=null && _currentCategory.LoopPanel!=null)
					{
						// A mostly horizontal delta in Line view hands this gesture to the
						// LoopPanel; later horizontal deltas take the early branch above.
						_horizontalMove = true;
						_currentCategory.LoopPanel_OnManipulationDelta(_currentCategory.LoopPanel, e);
						e.Handled = true;
					}
					break;
				case EVisualState.Grid:
					// Grid scrolls along X; vertical-dominant deltas neither move the list nor are
					// marked handled.
					if (Math.Abs(e.DeltaManipulation.Translation.X) > Math.Abs(e.DeltaManipulation.Translation.Y))
					{
						var currentCategory = ViewModel.CurrentCategory;
						if (currentCategory != null)
						{
							//If user manipulated application
							//sets all applications' IsManipulated property to true and
							//this way get to avoid unwanted clicks to application
							//(see ApplicationView.xaml.cs OnApplicationClick method)
							Parallel.For(0, currentCategory.Applications.Count, index =>
							{
								Dispatcher.InvokeAsync(new Action(() =>
								{
									currentCategory.Applications[index].IsManipulated = true;
								}));
							});

							_translate.X += e.DeltaManipulation.Translation.X;
							// Example: Grid threshold 212.5; a drag right of 250 from the origin
							// previews the category to the left, if there is one.
							if ((_translate.X - _originTranslate) > _threshold && _currentIndex > 0)
							{
								// We are above threshold + hysterisys  (UP)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex - 1].SelectionState = ESelectionState.Selected;
							}
							else if ((_translate.X - _originTranslate) < -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
							{
								// We are below -threshold - hysterisys  (DOWN)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex + 1].SelectionState = ESelectionState.Selected;
							}
							else
							{
								Parallel.For(0, ViewModel.Categories.Count, index =>
								{
									Dispatcher.InvokeAsync(new Action(() =>
									{
										var category = ViewModel.Categories[index];
										if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
										{
											category.SelectionState = ESelectionState.Unselected;
										}
									}));
								});
								// We are in the middle (selection = current)
								currentCategory.SelectionState = ESelectionState.Selected;
							}
						}
						e.Handled = true;
					}
					break;
				default:
					// Mirrors Line view but has no horizontal hand-off to the LoopPanel.
					if (Math.Abs(e.DeltaManipulation.Translation.X) < Math.Abs(e.DeltaManipulation.Translation.Y))
					{
						var currentCategory = ViewModel.CurrentCategory;
						if (currentCategory != null)
						{
							//If user manipulated application
							//sets all applications' IsManipulated property to true and
							//this way get to avoid unwanted clicks to application
							//(see ApplicationView.xaml.cs OnApplicationClick method)
							Parallel.For(0, currentCategory.Applications.Count, index =>
							{
								Dispatcher.InvokeAsync(new Action(() =>
								{
									currentCategory.Applications[index].IsManipulated = true;
								}));
							});

							_translate.Y += e.DeltaManipulation.Translation.Y;

							if ((_translate.Y - _originTranslate) > _threshold && _currentIndex > 0)
							{
								// We are above threshold + hysterisys  (UP)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex - 1].SelectionState = ESelectionState.Selected;
							}
							else if ((_translate.Y - _originTranslate) < -_threshold && _currentIndex < ViewModel.Categories.Count - 1)
							{
								// We are below -threshold - hysterisys  (DOWN)
								currentCategory.SelectionState = ESelectionState.Unselected;
								ViewModel.Categories[_currentIndex + 1].SelectionState = ESelectionState.Selected;
							}
							else
							{
								Parallel.For(0, ViewModel.Categories.Count, index =>
								{
									Dispatcher.InvokeAsync(new Action(() =>
									{
										var category = ViewModel.Categories[index];
										if (category.SelectionState == ESelectionState.Selected && category != currentCategory)
										{
											category.SelectionState = ESelectionState.Unselected;
										}
									}));
								});
								// We are in the middle (selection = current)
								ViewModel.CurrentCategory.SelectionState = ESelectionState.Selected;
							}
						}
						e.Handled = true;
					}
				break;
			}
		}

		/// <summary>
		/// Quarter of _offset: the drift needed to preview a neighbour during a drag. Set together
		/// with _offset and 0 until then.
		/// </summary>
		private double _threshold = 0;

		/// <summary>
		/// Starts from ViewModel.CurrentCategory's index, not _currentIndex. Example: Grid with
		/// threshold 212.5 released at a drift of +250 calls ScrollToIndex(index - 1); a drift of
		/// 0.1 or less leaves everything as is.
		/// </summary>
		private void Categories_OnTouchUp(object sender, TouchEventArgs e)
		{
			// Computed fresh from _offset, so it matches _threshold whenever both were set from
			// the same step.
			var threshold = _offset/4d;

			// Any residual movement along the mode's axis snaps. Past a quarter step it goes to the
			// neighbour, otherwise back to the current index. ScrollToIndex clamps, so at the ends the
			// list returns to where it was.
			if (Math.Abs((VisualProperties.Instance.VisualState == EVisualState.Grid ? _translate.X : _translate.Y) - _originTranslate) > 0.1)
			{
				if (ViewModel.Categories != null && ViewModel.CurrentCategory != null)
				{
					var index = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);

					switch (VisualProperties.Instance.VisualState)
					{
						case EVisualState.Line:
							if (_translate.Y - _originTranslate > threshold)
							{
								ScrollToIndex(index - 1);
							}
							else if (_translate.Y - _originTranslate < -threshold)
							{
								ScrollToIndex(index + 1);
							}
							else
							{
								ScrollToIndex(index);
							}
							break;
						case EVisualState.Grid:
							if (_translate.X - _originTranslate > threshold)
							{
								ScrollToIndex(index - 1);
							}
							else if (_translate.X - _originTranslate < -threshold)
							{
								ScrollToIndex(index + 1);
							}
							else
							{
								ScrollToIndex(index);
							}
							break;
						default:
							if (_translate.Y - _originTranslate > threshold)
							{
								ScrollToIndex(index - 1);
							}
							else if (_translate.Y - _originTranslate < -threshold)
							{
								ScrollToIndex(index + 1);
							}
							else
							{
								ScrollToIndex(index);
							}
							break;
					}
					// Runs after ScrollToIndex, so it clears IsManipulated on the applications of
					// the newly current category.
					foreach (ApplicationViewModel application in ViewModel.CurrentCategory.Applications)
					{
						application.IsManipulated = false;
					}
				}
			}
		}

		/// <summary>
		/// Index of the current category at manipulation start, also updated by ScrollToIndex; used
		/// for neighbour previews and navigation requests.
		/// </summary>
		private int _currentIndex;
		/// <summary>
		/// CategoryView generated for the current category, looked up at manipulation start;
		/// receives forwarded horizontal gestures and may be null.
		/// </summary>
		private CategoryView _currentCategory;
		/// <summary>
		/// Set when a Line-view drag turns horizontal; cleared at each manipulation start.
		/// </summary>
		private bool _horizontalMove;
		private DispatcherTimer _dateTimer;

		private void Categories_OnManipulationStarting(object sender, ManipulationStartingEventArgs e)
		{
			// While _isAnimating is set the whole setup is skipped and the event stays unhandled.
			if (!_isAnimating)
			{
				// Deltas are measured in the main window's coordinates, which stay fixed while the
				// list itself moves.
				e.ManipulationContainer = System.Windows.Application.Current.MainWindow;
				switch (VisualProperties.Instance.VisualState)
				{
					case EVisualState.Line:
						_originTranslate = _translate.Y;
						break;
					case EVisualState.Grid:
						_originTranslate = _translate.X;
						break;
					default:
						_originTranslate = _translate.Y;
						break;
				}
				_currentIndex = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
				_horizontalMove = false;
				_currentCategory = Core.Utils.GetChildOfType<Launcher.Views.MainScreens.CategoryView>(CategoriesList.ItemContainerGenerator.ContainerFromItem(ViewModel.CurrentCategory));
				if (_currentCategory != null)
					_currentCategory.LoopPanel_OnManipulationStarting(_currentCategory.LoopPanel, e);
				e.Handled = true;
			}
		}

		#endregion //Manipulation

		#region Functions

		/// <summary>
		/// Clamps index to the list, e.g. with 5 categories -1 becomes 0 and 7 becomes 4, so drags
		/// past the ends return to the same category. Builds a new translate at 360 - index *
		/// _offset on the mode's axis, moves selection from the old current category and all its
		/// applications to the new one, then animates half a second from the old position.
		/// </summary>
		private void ScrollToIndex(int index)
		{
			var oldTransform = _translate.Clone();

			if(ViewModel.Categories!=null)
			{
				index = Math.Min(Math.Max(0, index), ViewModel.Categories.Count - 1);
				switch (VisualProperties.Instance.VisualState)
				{
					case EVisualState.Line:
						_translate = new TranslateTransform(0, 360 - index*_offset);
						// replace the translate transform in the group renderTransform property
						var transformGroup = CategoriesList.RenderTransform as TransformGroup;
						transformGroup.Children[0] = _translate;
						break;
					case EVisualState.Grid:
						_translate = new TranslateTransform(360 - index * _offset, 180);
						// replace the translate transform in the group renderTransform property
						var transformGroup2 = CategoriesList.RenderTransform as TransformGroup;
						transformGroup2.Children[0] = _translate;
						break;
					default:
						_translate = new TranslateTransform(0, 360 - index * _offset);
						// replace the translate transform in the group renderTransform property
						var transformGroup3 = CategoriesList.RenderTransform as TransformGroup;
						transformGroup3.Children[0] = _translate;
						break;
				}

				if (ViewModel.CurrentCategory != null)
				{
					ViewModel.CurrentCategory.SelectionState = ESelectionState.Unselected;
					foreach (ApplicationViewModel application in ViewModel.CurrentCategory.Applications)
					{
						application.SelectionState = ESelectionState.Unselected;
					}
				}

				ViewModel.CurrentCategory = ViewModel.Categories[index];
			}
			if (ViewModel.CurrentCategory != null)
			{
				ViewModel.CurrentCategory.SelectionState = ESelectionState.Selected;
				// In Line view the category's current application is selected as well.
				if (VisualProperties.Instance.VisualState == EVisualState.Line)
					ViewModel.CurrentCategory.CurrentApplication.SelectionState = ESelectionState.Selected;
			}
            QuarticEase easing = new QuarticEase()
            {
                EasingMode = EasingMode.EaseOut
            };
            Norbezo.Utils.UI.AnimateTranslation(oldTransform, _translate, .5, easing, CategoriesList);
		    // Keeps _currentIndex in step for later navigation requests.
		    _currentIndex = index;

            CheckArrowVisibility();
		}

	    /// <summary>
	    /// Category arrows collapse at the first and last index. With no current category or no
	    /// application list, all four arrows become Hidden, overriding the first two lines. In Line
	    /// view the application arrows show only with more than one application; in Grid view they
	    /// follow the category index, since categories move sideways there.
	    /// </summary>
	    private void CheckArrowVisibility()
	    {
	        var index = ViewModel.Categories.IndexOf(ViewModel.CurrentCategory);
            CatNavUp.Visibility = index == 0 ? Visibility.Collapsed : Visibility.Visible;
            CatNavDown.Visibility = index == ViewModel.Categories.Count-1 ? Visibility.Collapsed : Visibility.Visible;

            if (ViewModel.CurrentCategory == null || ViewModel.CurrentCategory.Applications == null)
            {
                AppNavLeft.Visibility = AppNavRight.Visibility = CatNavUp.Visibility = CatNavDown.Visibility = Visibility.Hidden;
            }
            else
            {
                if (VisualProperties.Instance.VisualState == EVisualState.Line)
                    AppNavLeft.Visibility = AppNavRight.Visibility = ViewModel.CurrentCategory.Applications.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                else
                {
                    AppNavLeft.Visibility = index == 0 ? Visibility.Collapsed : Visibility.Visible;
                    AppNavRight.Visibility = index == ViewModel.Categories.Count-1 ? Visibility.Collapsed : Visibility.Visible;
                }
            }
	    }

		/// <summary>
		/// Acts only when called on the dispatcher thread, where the Invoke runs synchronously.
		/// Detaches the transform and items, unsubscribes the view-model and visual-state handlers,
		/// stops the clock timer and nulls the fields and CategoriesList.
		/// </summary>
		public void Dispose()
		{
			if (Dispatcher.CheckAccess())
			{
				Dispatcher.Invoke(() =>
				{
					if (Transform != null)
						Transform.Children.Clear();

					_translate = null;
					Transform = null;

					if (CategoriesList != null)
					{
						CategoriesList.RenderTransform = null;
						CategoriesList.ItemsSource = null;
						CategoriesList.Items.Clear();
					}
					CategoriesList = null;

					// Unsubscribing depends on ViewModel still being set, so it must come before
					// ViewModel is cleared below.
					if (ViewModel != null)
					{
						VisualProperties.Instance.VisualStateChanged -= OnVisualStateChanged;
						ViewModel.NavigationRequested -= OnCategoryNavigationRequested;
					}
					ViewModel = null;
					if (_dateTimer != null)
					{
						_dateTimer.Stop();
						_dateTimer.Tick -= DateTimerOnTick;
					}
					_dateTimer = null;
				});
			}
		}

        /// <summary>
        /// Runs the same cleanup as Unloaded, subject to Dispose's dispatcher-thread check.
        /// </summary>
        ~LauncherView()
        {
            Dispose();
        }

		#endregion Functions

    }
}
