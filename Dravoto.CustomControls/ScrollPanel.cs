/*
 * Lays the items in a row inside a host element placed on a Canvas, and scrolls them by changing
 * that host's Canvas.Left. Arrow buttons and the mouse wheel add or remove one ItemWidth from a
 * pending distance and start a 20 ms timer. Each tick moves the host by a velocity that decays
 * near the target, and once the remaining distance is at most 0.6 units the timer stops and the
 * visible range is recomputed. GetLeftAndRightItemOnScreen derives the first and last visible
 * indices from the offset, clamps the offset at the end of the list and enables or disables the
 * arrows. SetCorrectItemsPosition then sizes the scroll area to whole items, and window resizing,
 * maximizing and StartItemIndex all act on the same offset.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Dravoto.CustomControls
{
    public class ScrollPanel : ItemsControl
    {
        private const string PartItemsHost = "PART_ItemsHost";
        private const string PartCanvas = "PART_Canvas";
        private const string PartMovingHost = "PART_MovingHost";
        private const string PartLeftScrollButton = "PART_LeftScrollButton";
        private const string PartRightScrollButton = "PART_RightScrollButton";
        private const string PartScrollArea = "PART_ScrollArea";
        private const string PartLeftFillBorder = "PART_LeftFillBorder";
        private const string PartRightFillBorder = "PART_RightFillBorder";

        /// <summary>
        /// Timer tick period in milliseconds.
        /// </summary>
        private const int MainTimerInterval = 20;
        /// <summary>
        /// Deceleration zones as fractions of ItemWidth; with the default width of 116 they begin
        /// 46.4 and 17.4 units before the target.
        /// </summary>
        private const double FirstInertiaPart = 0.4;
        private const double SecondInertiaPart = 0.15;
        /// <summary>
        /// Per-step velocity multiplier used in both deceleration zones.
        /// </summary>
        private const double InertiaValue = 0.9;
        /// <summary>
        /// Default for Overdraft, the distance the host may travel past either end before the timer
        /// turns it back toward the boundary.
        /// </summary>
        private const double OverdraftWidth = 30;
        /// <summary>
        /// Speed, in units per tick, at the start of every one-item move.
        /// </summary>
        private const double BaseVelocity = 25;
        /// <summary>
        /// Remaining distance at or below which the timer stops.
        /// </summary>
        private const double StopCriteria = 0.6;
        private const double DefaultItemWidth = 116;
        /// <summary>
        /// Defaults in milliseconds for the RepeatButton delay and interval while an arrow is held.
        /// </summary>
        private const int DefaultContinuosMovingDelay = 250;
        private const int DefaultContinuosMovingInterval = 150;

        public static readonly DependencyProperty ItemWidthProperty =
            DependencyProperty.Register("ItemWidth", typeof(double), typeof(ScrollPanel),
            new PropertyMetadata(DefaultItemWidth, OnItemWidthChanged));

        public static readonly DependencyProperty OverdraftProperty =
            DependencyProperty.Register("Overdraft", typeof(double), typeof(ScrollPanel),
            new PropertyMetadata(OverdraftWidth));

        public static readonly DependencyProperty StartItemIndexProperty =
            DependencyProperty.Register("StartItemIndex", typeof(int), typeof(ScrollPanel),
            new PropertyMetadata(0, OnStartItemChanged));

        /// <summary>
        /// Indices of the first and last visible items, written by GetLeftAndRightItemOnScreen.
        /// </summary>
        public static readonly DependencyProperty LeftItemIndexProperty =
            DependencyProperty.Register("LeftItemIndex", typeof(int), typeof(ScrollPanel));

        public static readonly DependencyProperty RightItemIndexProperty =
            DependencyProperty.Register("RightItemIndex", typeof(int), typeof(ScrollPanel));
        
        public static readonly DependencyProperty ContinuosMovingDelayProperty =
            DependencyProperty.Register("ContinuosMovingDelay", typeof(int), typeof(ScrollPanel),
            new PropertyMetadata(DefaultContinuosMovingDelay, OnContinuosMovingDelayChanged));
        
        public static readonly DependencyProperty ContinuosMovingIntervalProperty =
            DependencyProperty.Register("ContinuousMovingInterval", typeof(int), typeof(ScrollPanel),
            new PropertyMetadata(DefaultContinuosMovingInterval, OnContinuousMovingIntervalChanged));

        /// <summary>
        /// Visible boundary items; each is null when its item is not a FrameworkElement, such as a
        /// plain data object.
        /// </summary>
        public FrameworkElement LeftElement { get; private set; }
        public FrameworkElement RightElement { get; private set; }

        private readonly DispatcherTimer _timer = new DispatcherTimer();

        private double _velocity;
        /// <summary>
        /// Distance still to travel. A positive value moves the host right and reveals earlier
        /// items, and a negative value reveals later ones. Clicks add up here, so several quick
        /// clicks queue several items.
        /// </summary>
        private double _widthToScroll;
        /// <summary>
        /// Number of whole items that fit between the arrows, capped at Items.Count.
        /// </summary>
        private int _totalItemsOnScreen;
        /// <summary>
        /// LeftItemIndex captured when the window maximizes, and applied again on restore.
        /// </summary>
        private int _firstItemIndexBeforeMaximize;

        public ScrollPanel()
        {
            _timer = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 0, 0, MainTimerInterval),

            };
            _timer.Tick += MoveTimerTick;
        }

        public TimeSpan ScrollingTime { get; private set; }

        public double ItemWidth
        {
            get { return (double)GetValue(ItemWidthProperty); }
            set { SetValue(ItemWidthProperty, value); }
        }

        private static void OnItemWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ScrollPanel;
            if (control != null)
            {
                control.UpdateItemsPosition();
            }
        }

        public double Overdraft
        {
            get { return (double)GetValue(OverdraftProperty); }
            set { SetValue(OverdraftProperty, value); }
        }

        public int StartItemIndex
        {
            get { return (int)GetValue(StartItemIndexProperty); }
            set { SetValue(StartItemIndexProperty, value); }
        }

        private static void OnStartItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ScrollPanel;
            if (control != null)
            {
                if (control.MovingHost != null)
                {
                    // Only valid indices move the host, to that many item widths left of the start.
                    if ((int) e.NewValue >= 0 && (int) e.NewValue < control.Items.Count)
                    {
                        Canvas.SetLeft(control.MovingHost, -(int) e.NewValue*control.ItemWidth);
                        control.UpdateItemsPosition();
                    }
                }
            }
        }

        public int LeftItemIndex
        {
            get { return (int)GetValue(LeftItemIndexProperty); }
            set { SetValue(LeftItemIndexProperty, value); }
        }

        public int RightItemIndex
        {
            get { return (int)GetValue(RightItemIndexProperty); }
            set { SetValue(RightItemIndexProperty, value); }
        }

        public int ContinuosMovingDelay
        {
            get { return (int) GetValue(ContinuosMovingDelayProperty); }
            set { SetValue(ContinuosMovingDelayProperty, value); }
        }

        private static void OnContinuosMovingDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ScrollPanel;
            if (control != null)
            {
                // Each button is updated only if the template has supplied it.
                if (control.LeftScrollButton != null)
                {
                    control.LeftScrollButton.Delay = (int) e.NewValue;
                }
                if (control.RightScrollButton != null)
                {
                    control.RightScrollButton.Delay = (int) e.NewValue;
                }
            }
        }

        public int ContinuousMovingInterval
        {
            get { return (int) GetValue(ContinuosMovingIntervalProperty); }
            set { SetValue(ContinuosMovingIntervalProperty, value); }
        }

        private static void OnContinuousMovingIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ScrollPanel;
            if (control != null)
            {
                if (control.LeftScrollButton != null)
                {
                    control.LeftScrollButton.Interval = (int) e.NewValue;
                }
                if (control.RightScrollButton != null)
                {
                    control.RightScrollButton.Interval = (int) e.NewValue;
                }
            }
        }

        internal Canvas ScrollCanvas { get; set; }
        internal StackPanel ScrollItemsHost { get; set; }
        internal ItemsControl MovingHost { get; set; }
        internal Grid ScrollArea { get; set; }
        internal RepeatButton LeftScrollButton { get; set; }
        internal RepeatButton RightScrollButton { get; set; }
        internal Border LeftFillBorder { get; set; }
        internal Border RightFillBorder { get; set; }

        public override void OnApplyTemplate()
        {
            // Detaching first means a re-applied template leaves no click handlers on the previous
            // buttons.
            UnsubscribeFromTemplatePartsEvents();

            LeftScrollButton = GetTemplateChild(PartLeftScrollButton) as RepeatButton;
            RightScrollButton = GetTemplateChild(PartRightScrollButton) as RepeatButton;
            MovingHost = GetTemplateChild(PartMovingHost) as ItemsControl;
            ScrollCanvas = GetTemplateChild(PartCanvas) as Canvas;
            ScrollItemsHost = GetTemplateChild(PartItemsHost) as StackPanel;
            ScrollArea = GetTemplateChild(PartScrollArea) as Grid;
            LeftFillBorder = GetTemplateChild(PartLeftFillBorder) as Border;
            RightFillBorder = GetTemplateChild(PartRightFillBorder) as Border;

            MouseWheel -= ScrollPanel_MouseWheel;
            Loaded -= ScrollPanel_Loaded;
            SizeChanged -= ScrollPanel_SizeChanged;
            MouseWheel += ScrollPanel_MouseWheel;
            Loaded += ScrollPanel_Loaded;
            // Window.GetWindow returns null when the control is not yet in a window, and then
            // maximize and restore tracking is not attached.
            var parentWindow = Window.GetWindow(this);
            if (parentWindow != null)
            {
                parentWindow.StateChanged -= ParentWindowStateChanged;
                parentWindow.StateChanged += ParentWindowStateChanged;
            }

            SizeChanged += ScrollPanel_SizeChanged;

            SubscribeToTemplatePartsEvents();
        }

        private void ParentWindowStateChanged(object sender, EventArgs e)
        {
            var window = (Window) sender;
            if (window.WindowState == WindowState.Maximized)
            {
                _firstItemIndexBeforeMaximize = LeftItemIndex;
            }
            if (window.WindowState == WindowState.Normal)
            {
                // Index 0 needs no shift; for any other index, the host moves back to that item.
                // The index is used once, so a restore from minimized does not reapply it.
                if (_firstItemIndexBeforeMaximize > 0 && _firstItemIndexBeforeMaximize < Items.Count)
                {
                    Canvas.SetLeft(MovingHost, -_firstItemIndexBeforeMaximize*ItemWidth);
                }
                _firstItemIndexBeforeMaximize = 0;
            }
        }

        private void ScrollPanel_Loaded(object sender, RoutedEventArgs e)
        {
            if (StartItemIndex > 0 && StartItemIndex < Items.Count)
            {
                if (MovingHost != null)
                {
                    Canvas.SetLeft(MovingHost, -StartItemIndex*ItemWidth);
                }
            }
            // The recompute after shifting clamps the offset if the start index would leave empty
            // space after the last item.
            UpdateItemsPosition();
        }

        private void SetCorrectItemsPosition()
        {
            if (ScrollArea == null) return;

            // Sets the scroll area to exactly the whole items that fit, e.g. 4 × 116 = 464.
            ScrollArea.Width = _totalItemsOnScreen * ItemWidth;
        }

        void ScrollPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                // The first layout pass, growing from zero width, is skipped; Loaded handles the
                // initial positioning.
                if (e.PreviousSize.Width == 0) return;

                double width = ScrollArea.ActualWidth + LeftFillBorder.ActualWidth + RightFillBorder.ActualWidth;

                // Recomputes only when the space now fits one more item or has shrunk to within 5
                // units of the current count. With 5 items of width 116, that means widths of 696
                // and above or 585 and below.
                if (width >= (_totalItemsOnScreen + 1)*ItemWidth || width <= _totalItemsOnScreen*ItemWidth + 5)
                {
                    UpdateItemsPosition();
                }
            }
        }

        private void UpdateItemsPosition()
        {
            GetLeftAndRightItemOnScreen();
            SetCorrectItemsPosition();
        }

        private void GetLeftAndRightItemOnScreen()
        {
            if (MovingHost == null || LeftScrollButton == null || RightScrollButton == null) return;
            if (Items == null || Items.Count == 0) return;

            // The offset is zero or negative while the host is in range, so the index is the
            // absolute value of the rounded ratio. For example, Canvas.Left −350 with width 116
            // gives −3.02, which rounds to −3, so the index is 3.
            var leftItemIndexLocal = (int)Math.Abs(Math.Round(Canvas.GetLeft(MovingHost)/ItemWidth));
            double availableWidth = ActualWidth - LeftScrollButton.ActualWidth - RightScrollButton.ActualWidth;
            var itemsOnScreen = Math.Max(1, (int)Math.Floor(availableWidth/ItemWidth));
            // With more room than items, every item is shown and the host slides back to the start
            // by adding back the scrolled-off width.
            if (itemsOnScreen > Items.Count)
            {
                _totalItemsOnScreen = Items.Count;
                Canvas.SetLeft(MovingHost, Canvas.GetLeft(MovingHost) + leftItemIndexLocal*ItemWidth);
                leftItemIndexLocal = 0;
            }
            else
            {
                _totalItemsOnScreen = itemsOnScreen;
            }
            int rightItemIndexLocal = leftItemIndexLocal + _totalItemsOnScreen - 1;

            // If the window would run past the last item, the last item is pinned to the right
            // edge. For example, 10 items with 4 visible and left index 8 give right index 11,
            // clamped to 9; the new left index is 6, and the host moves right by 2 × ItemWidth.
            if (!(rightItemIndexLocal < Items.Count))
            {
                rightItemIndexLocal = Items.Count - 1;
                var newLeftItemIndex = rightItemIndexLocal - _totalItemsOnScreen + 1;
                var deltaLeftItemIndex = leftItemIndexLocal - newLeftItemIndex;

                Canvas.SetLeft(MovingHost, Canvas.GetLeft(MovingHost) + deltaLeftItemIndex * ItemWidth);
                
                leftItemIndexLocal = newLeftItemIndex;
            }

            LeftItemIndex = leftItemIndexLocal;
            RightItemIndex = rightItemIndexLocal;

            // Each arrow is disabled at its end of the list.
            LeftScrollButton.IsEnabled = LeftItemIndex != 0;
            RightScrollButton.IsEnabled = RightItemIndex != Items.Count - 1;

            LeftElement = Items[leftItemIndexLocal] as FrameworkElement;
            RightElement = Items[rightItemIndexLocal] as FrameworkElement;
        }

        private void MoveTimerTick(object sender, EventArgs e)
        {
            int direction = _widthToScroll < 0 ? -1 : 1;
            double left = Canvas.GetLeft(MovingHost);
            // Past the left boundary by Overdraft while still moving right, the pending distance
            // becomes −left, which leads back to 0; the host does not move on this tick.
            if (left >= Overdraft && _widthToScroll > 0)
            {
                _widthToScroll = -left;
                return;
            }
            // The mirror case at the right end, where the resting offset is the ScrollArea width
            // minus the host width.
            if (left <= ScrollArea.ActualWidth - MovingHost.ActualWidth - Overdraft && _widthToScroll < 0)
            {
                _widthToScroll = -(left - (ScrollArea.ActualWidth - MovingHost.ActualWidth));
                return;
            }
            double absToScroll = Math.Abs(_widthToScroll);
            if (absToScroll <= StopCriteria)
            {
                _timer.Stop();
                _widthToScroll = 0;
                // Recomputes the indices and arrow states once the move is complete.
                GetLeftAndRightItemOnScreen();
            }
            else
            {
                // Close to the target, the velocity is multiplied by 0.9 until it no longer
                // exceeds the remaining distance, with a floor of 1. For example, 25 with 15 left
                // becomes 14.76 after five steps.
                if (absToScroll < ItemWidth*SecondInertiaPart)
                {
                    while (_velocity > absToScroll)
                    {
                        _velocity*= InertiaValue;
                    }
                    if (_velocity < 1)
                    {
                        _velocity = 1;
                    }
                }
                else if (absToScroll < ItemWidth * FirstInertiaPart)
                {
                    // In the wider zone the velocity drops by a factor of 0.81 each tick, e.g.
                    // from 25 to 20.25, with a floor of 1.
                    _velocity = _velocity * InertiaValue * InertiaValue;
                    if (_velocity < 1)
                    {
                        _velocity = 1;
                    }
                }
                // The remaining distance and the position change by the same amount, so their sum
                // stays constant during a move.
                _widthToScroll -= _velocity*direction;

                double scroll = left + _velocity*direction;
                Canvas.SetLeft(MovingHost, scroll);
            }
        }

        private void ScrollPanel_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A negative delta scrolls toward later items. If more than one item of rightward
            // motion is pending, whole items of it are cancelled instead; for example, 250 pending
            // with width 116 drops 2 × 116 and leaves 18.
            if (e.Delta < 0)
            {
                if (_widthToScroll > ItemWidth)
                {
                    double itemsToScroll = Math.Floor(Math.Abs(_widthToScroll/ItemWidth));
                    int direction = _widthToScroll > 0 ? 1 : -1;
                    _widthToScroll -= ItemWidth*itemsToScroll*direction;
                }
                else
                {
                    MoveOneElementRight();
                }
            }
            else
            {
                // Mirror case: pending leftward motion beyond one item is reduced by whole items;
                // otherwise one earlier item is queued.
                if (_widthToScroll < -ItemWidth)
                {
                    double itemsToScroll = Math.Floor(Math.Abs(_widthToScroll/ItemWidth));
                    int direction = _widthToScroll > 0 ? 1 : -1;
                    _widthToScroll -= ItemWidth*itemsToScroll*direction;
                }
                else
                {
                    MoveOneElementLeft();
                }
            }
        }

        private void SubscribeToTemplatePartsEvents()
        {
            if (LeftScrollButton != null)
            {
                LeftScrollButton.Click += LeftScrollButton_Click;
            }
            if (RightScrollButton != null)
            {
                RightScrollButton.Click += RightScrollButton_Click;
            }
        }

        private void UnsubscribeFromTemplatePartsEvents()
        {
            if (LeftScrollButton != null)
            {
                LeftScrollButton.Click -= LeftScrollButton_Click;
            }
            if (RightScrollButton != null)
            {
                RightScrollButton.Click -= RightScrollButton_Click;
            }
        }

        private void MoveOneElementRight()
        {
            // Indices are refreshed first, so the end check reflects the host's current offset,
            // including any move in progress.
            GetLeftAndRightItemOnScreen();
            if (RightItemIndex == Items.Count - 1)
            {
                RightScrollButton.IsEnabled = false;
            }
            else
            {
                // Velocity restarts at the base speed on each request, while the pending distance
                // keeps adding up.
                _velocity = BaseVelocity;
                _widthToScroll -= ItemWidth;
                _timer.Start();
            }
        }

        private void MoveOneElementLeft()
        {
            GetLeftAndRightItemOnScreen();
            if (LeftItemIndex == 0)
            {
                LeftScrollButton.IsEnabled = false;
            }
            else
            {
                _velocity = BaseVelocity;
                _widthToScroll += ItemWidth;
                _timer.Start();
            }
        }

        /// <summary>
        /// A held RepeatButton raises Click again after its Delay and then every Interval, and each
        /// click queues another item.
        /// </summary>
        private void LeftScrollButton_Click(object sender, RoutedEventArgs e)
        {
            MoveOneElementLeft();
        }

        private void RightScrollButton_Click(object sender, RoutedEventArgs e)
        {
            MoveOneElementRight();
        }
    }
}
