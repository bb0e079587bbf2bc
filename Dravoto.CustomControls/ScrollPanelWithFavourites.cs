/*
 * Shows items in a horizontal strip that scrolls by whole item widths. The templated MovingHost
 * sits on a Canvas, and its Canvas.Left offset is the scroll position. Buttons, side panels and
 * the mouse wheel add a signed distance to _widthToScroll and start a 20 ms timer. Each tick moves
 * the host by _velocity pixels, brakes near the target, sends it back once it passes an end by
 * Overdraft or more, and stops within 0.6 px. After each move GetLeftAndRightItemOnScreen turns
 * the offset back into the first and last shown indices, clamps the host so no empty slot shows,
 * and enables or disables the buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Dravoto.CustomControls
{
  public class ScrollPanelWithFavourites : ItemsControl
  {
    #region TemplatePart

    /// <summary>
    /// Names looked up in OnApplyTemplate; a missing or mistyped part leaves the matching property
    /// null. The two blur image names have no PART_ prefix and must appear in the template exactly
    /// as written.
    /// </summary>
    private const string PartItemsHost = "PART_ItemsHost";
    private const string PartCanvas = "PART_Canvas";
    private const string PartMovingHost = "PART_MovingHost";
    private const string PartLeftScrollButton = "PART_LeftScrollButton";
    private const string PartRightScrollButton = "PART_RightScrollButton";
    private const string PartScrollArea = "PART_ScrollArea";
    private const string PartLeftFillBorder = "PART_LeftFillBorder";
    private const string PartRightFillBorder = "PART_RightFillBorder";
    private const string PartLeftPanel = "PART_LeftPanel";
    private const string PartRightPanel = "PART_RightPanel";
    private const string PartImageBlurLeft = "ImageBlurLeft";
    private const string PartImageBlurRight = "ImageBlurRight";

    #endregion

    #region Const

    /// <summary>
    /// Timer tick in milliseconds, about fifty ticks a second; the velocities below are pixels per
    /// tick.
    /// </summary>
    private const int MainTimerInterval = 20;
    /// <summary>
    /// Fractions of ItemWidth at which the animation slows: with the default width of 116, braking
    /// starts when less than 46.4 px remain and turns into the fine approach below 17.4 px.
    /// </summary>
    private const double FirstInertiaPart = 0.4;
    private const double SecondInertiaPart = 0.15;
    /// <summary>
    /// Braking factor, applied twice per tick (0.81) in the first stage and repeatedly in the fine
    /// stage.
    /// </summary>
    private const double InertiaValue = 0.9;
    /// <summary>
    /// Default for Overdraft: how far in pixels the host may pass either end before it is sent
    /// back.
    /// </summary>
    private const double OverdraftWidth = 30;
    /// <summary>
    /// Starting speed for a page jump; MouseVelocity is the slower speed for a one-item step.
    /// </summary>
    private const double BaseVelocity = 50;
    private const double MouseVelocity = 25;
    /// <summary>
    /// Remaining distance in pixels at or below which the timer stops and the position counts as
    /// final.
    /// </summary>
    private const double StopCriteria = 0.6;
    private const double DefaultItemWidth = 116;
    /// <summary>
    /// Repeat delay and interval in milliseconds for the scroll RepeatButtons, so holding a button
    /// keeps paging.
    /// </summary>
    private const int DefaultContinuosMovingDelay = 250;
    private const int DefaultContinuosMovingInterval = 150;

    #endregion

    #region Fields

    /// <summary>
    /// Current step in pixels per tick, never negative; the direction comes from the sign of
    /// _widthToScroll.
    /// </summary>
    private double _velocity;
    /// <summary>
    /// Signed distance still to travel: negative moves the host left and brings later items into
    /// view, positive moves it right toward the first item. Clicks add to it, so repeated clicks
    /// during a move stack up.
    /// </summary>
    private double _widthToScroll;
    private readonly DispatcherTimer _timer = new DispatcherTimer();

    #endregion

    #region Public static DependencyProperty

    /// <summary>
    /// Width of one item slot; every index is derived by dividing the host's offset by it, so a new
    /// width recomputes the visible range.
    /// </summary>
    public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register(
      name: nameof(ItemWidth),
      propertyType: typeof(double),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(DefaultItemWidth, OnItemWidthChanged));

    public static readonly DependencyProperty OverdraftProperty = DependencyProperty.Register(
      name: nameof(Overdraft),
      propertyType: typeof(double),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(OverdraftWidth));

    /// <summary>
    /// Index of the item to show first; it is applied when it changes after the template exists and
    /// again on Loaded, and ignored when out of range.
    /// </summary>
    public static readonly DependencyProperty StartItemIndexProperty = DependencyProperty.Register(
      name: nameof(StartItemIndex),
      propertyType: typeof(int),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(0, OnStartItemChanged));

    /// <summary>
    /// Output values: GetLeftAndRightItemOnScreen writes the first and last fully shown indices
    /// here, and the wheel handler also shifts them directly.
    /// </summary>
    public static readonly DependencyProperty LeftItemIndexProperty = DependencyProperty.Register(
      name: nameof(LeftItemIndex),
      propertyType: typeof(int),
      ownerType: typeof(ScrollPanelWithFavourites));

    public static readonly DependencyProperty RightItemIndexProperty = DependencyProperty.Register(
      name: nameof(RightItemIndex),
      propertyType: typeof(int),
      ownerType: typeof(ScrollPanelWithFavourites));

    /// <summary>
    /// Registered as RightScrollButtonCommand, the name that bindings use; it runs with a null
    /// parameter before the right button pages.
    /// </summary>
    public static DependencyProperty RightScrollButtonClickCommandProperty =
      DependencyProperty.Register(
        name: nameof(RightScrollButtonCommand),
        propertyType: typeof(ICommand),
        ownerType: typeof(ScrollPanelWithFavourites));

    public static DependencyProperty LeftScrollButtonClickCommandProperty =
      DependencyProperty.Register(
        name: nameof(LeftScrollButtonCommand),
        propertyType: typeof(ICommand),
        ownerType: typeof(ScrollPanelWithFavourites));

    public static readonly DependencyProperty ContinuosMovingDelayProperty = DependencyProperty.Register(
      name: nameof(ContinuosMovingDelay),
      propertyType: typeof(int),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(DefaultContinuosMovingDelay, OnContinuosMovingDelayChanged));

    public static readonly DependencyProperty ContinuosMovingIntervalProperty = DependencyProperty.Register(
      name: nameof(ContinuousMovingInterval),
      propertyType: typeof(int),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(DefaultContinuosMovingInterval, OnContinuousMovingIntervalChanged));

    /// <summary>
    /// When true, ItemsCount and the element lookups skip items that are null or that are elements
    /// not Visible.
    /// </summary>
    public static readonly DependencyProperty HideInvisibleItemsProperty = DependencyProperty.Register(
      name: nameof(HideInvisibleItems),
      propertyType: typeof(bool),
      ownerType: typeof(ScrollPanelWithFavourites),
      typeMetadata: new PropertyMetadata(false));

    #endregion

    #region Properties

    /// <summary>
    /// The items at LeftItemIndex and RightItemIndex, or null when those items are no
    /// FrameworkElement.
    /// </summary>
    public FrameworkElement LeftElement { get; private set; }

    public FrameworkElement RightElement { get; private set; }

    public TimeSpan ScrollingTime { get; private set; }

    /// <summary>
    /// Upper bound used by every index check; it counts either all items or, with
    /// HideInvisibleItems, only VisibleItems.
    /// </summary>
    public int ItemsCount
    {
      get
      {
        if (HideInvisibleItems == false)
        {
          return Items.Count;
        }

        return VisibleItems.Count();
      }
    }

    /// <summary>
    /// The items that ItemsCount counts, in order; items that are no elements count as visible.
    /// </summary>
    private IEnumerable<object> VisibleItems
    {
      get
      {
        return Items.Cast<object>().Where(item => !HideInvisibleItems
          || item != null && (!(item is FrameworkElement element) || element.Visibility == Visibility.Visible));
      }
    }

    public double ItemWidth
    {
      get { return (double) GetValue(ItemWidthProperty); }
      set { SetValue(ItemWidthProperty, value); }
    }

    private static void OnItemWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var itemsScrollControl = d as ScrollPanelWithFavourites;
      if (itemsScrollControl != null)
      {
        itemsScrollControl.UpdateItemsPosition();
      }
    }

    public double Overdraft
    {
      get { return (double) GetValue(OverdraftProperty); }
      set { SetValue(OverdraftProperty, value); }
    }

    public int StartItemIndex
    {
      get { return (int) GetValue(StartItemIndexProperty); }
      set { SetValue(StartItemIndexProperty, value); }
    }

    /// <summary>
    /// Places the host so the new index is in the first slot: index 3 at width 116 gives
    /// Canvas.Left -348. Changes made before MovingHost exists or outside 0 to ItemsCount - 1 are
    /// dropped here; ScrollPanel_Loaded reads the stored value again.
    /// </summary>
    private static void OnStartItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var itemsScrollControl = (ScrollPanelWithFavourites) d;
      if (itemsScrollControl == null)
      {
        return;
      }

      if (itemsScrollControl.MovingHost == null)
      {
        return;
      }

      if ((int) e.NewValue < 0 || (int) e.NewValue >= itemsScrollControl.ItemsCount)
      {
        return;
      }

      Canvas.SetLeft(itemsScrollControl.MovingHost, -(int) e.NewValue*itemsScrollControl.ItemWidth);
      itemsScrollControl.UpdateItemsPosition();
    }

    public int LeftItemIndex
    {
      get { return (int) GetValue(LeftItemIndexProperty); }
      set { SetValue(LeftItemIndexProperty, value); }
    }

    public int RightItemIndex
    {
      get { return (int) GetValue(RightItemIndexProperty); }
      set { SetValue(RightItemIndexProperty, value); }
    }

    public ICommand RightScrollButtonCommand
    {
      get { return (ICommand) GetValue(RightScrollButtonClickCommandProperty); }
      set { SetValue(RightScrollButtonClickCommandProperty, value); }
    }

    public ICommand LeftScrollButtonCommand
    {
      get { return (ICommand) GetValue(LeftScrollButtonClickCommandProperty); }
      set { SetValue(LeftScrollButtonClickCommandProperty, value); }
    }

    public int ContinuosMovingDelay
    {
      get { return (int) GetValue(ContinuosMovingDelayProperty); }
      set { SetValue(ContinuosMovingDelayProperty, value); }
    }

    /// <summary>
    /// Pushes the new repeat delay to whichever scroll buttons the template supplied.
    /// </summary>
    private static void OnContinuosMovingDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var itemsScrollControl = d as ScrollPanelWithFavourites;
      if (itemsScrollControl != null)
      {
        if (itemsScrollControl.LeftScrollButton != null)
        {
          itemsScrollControl.LeftScrollButton.Delay = (int) e.NewValue;
        }

        if (itemsScrollControl.RightScrollButton != null)
        {
          itemsScrollControl.RightScrollButton.Delay = (int) e.NewValue;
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
      var itemsScrollControl = d as ScrollPanelWithFavourites;
      if (itemsScrollControl != null)
      {
        if (itemsScrollControl.LeftScrollButton != null)
        {
          itemsScrollControl.LeftScrollButton.Interval = (int) e.NewValue;
        }

        if (itemsScrollControl.RightScrollButton != null)
        {
          itemsScrollControl.RightScrollButton.Interval = (int) e.NewValue;
        }
      }
    }

    public bool HideInvisibleItems
    {
      get { return (bool) GetValue(HideInvisibleItemsProperty); }
      set { SetValue(HideInvisibleItemsProperty, value); }
    }

    #endregion

    #region Internal Properties

    /// <summary>
    /// Template parts, set in OnApplyTemplate; each is null when the template lacks it.
    /// </summary>
    internal Canvas ScrollCanvas { get; set; }

    internal StackPanel ScrollItemsHost { get; set; }

    internal ItemsControl MovingHost { get; set; }

    internal Grid ScrollArea { get; set; }

    internal RepeatButton LeftScrollButton { get; set; }

    internal RepeatButton RightScrollButton { get; set; }

    internal Grid LeftPanel { get; set; }

    internal Grid RightPanel { get; set; }

    internal Image ImageBlurRight { get; set; }

    internal Image ImageBlurLeft { get; set; }

    #endregion

    #region Ctor

    public ScrollPanelWithFavourites()
    {
      // The timer is created stopped; the Move methods start it and MoveTimerTick stops it.
      _timer = new DispatcherTimer
      {
        Interval = new TimeSpan(0, 0, 0, 0, MainTimerInterval)
      };
      _timer.Tick += MoveTimerTick;
    }

    #endregion

    /// <summary>
    /// Применение шаблона
    /// </summary>
    public override void OnApplyTemplate()
    {
      // Detaches Click handlers from the previous buttons before the new parts are read, so a
      // reapplied template leaves no handlers on old buttons.
      UnsubscribeFromTemplatePartsEvents();

      LeftScrollButton = GetTemplateChild(PartLeftScrollButton) as RepeatButton;
      RightScrollButton = GetTemplateChild(PartRightScrollButton) as RepeatButton;
      MovingHost = GetTemplateChild(PartMovingHost) as ItemsControl;
      ScrollCanvas = GetTemplateChild(PartCanvas) as Canvas;
      ScrollItemsHost = GetTemplateChild(PartItemsHost) as StackPanel;
      ScrollArea = GetTemplateChild(PartScrollArea) as Grid;
      LeftPanel = GetTemplateChild(PartLeftPanel) as Grid;
      RightPanel = GetTemplateChild(PartRightPanel) as Grid;

      ImageBlurLeft = GetTemplateChild(PartImageBlurLeft) as Image;
      ImageBlurRight = GetTemplateChild(PartImageBlurRight) as Image;

      // Clicking a side panel pages the strip like the scroll buttons, but without running the
      // commands.
      LeftPanel.MouseDown += LeftCirclesPanel_PreviewMouseDown;
      RightPanel.MouseDown += RightCirclesPanel_PreviewMouseDown;

      // Each handler is removed before it is added, so a repeated OnApplyTemplate leaves exactly
      // one subscription.
      MouseWheel -= ScrollPanel_MouseWheel;
      Loaded -= ScrollPanel_Loaded;
      SizeChanged -= ScrollPanel_SizeChanged;
      SizeChanged -= RefreshScrollbarView;
      MouseWheel += ScrollPanel_MouseWheel;
      Loaded += ScrollPanel_Loaded;
      // The window is found only if the control is already inside one when the template is
      // applied; otherwise maximize handling stays off.
      Window window = Window.GetWindow(this);
      if (window != null)
      {
        window.StateChanged -= ParentWindowStateChanged;
        window.StateChanged += ParentWindowStateChanged;
      }
      SizeChanged += ScrollPanel_SizeChanged;
      SizeChanged += RefreshScrollbarView;

      SubscribeToTemplatePartsEvents();
    }

    #region EventHandler

    private void RightCirclesPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      MoveManyElementRight();
    }

    private void LeftCirclesPanel_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      MoveManyElementLeft();
    }

    /// <summary>
    /// Recomputes the layout only when the space around the viewport has room for another item or
    /// has fallen to within 5 px of the current count. With 4 items on screen at width 116, totals
    /// of 580 or more, or 469 or less, trigger it. In between, only the indices are refreshed.
    /// </summary>
    private void RefreshScrollbarView(object sender, SizeChangedEventArgs sizeChangedEventArgs)
    {
      var totalWidth = ScrollArea.ActualWidth + LeftPanel.ActualWidth + RightPanel.ActualWidth;
      if (totalWidth >= (_totalItemsOnScreen + 1)*ItemWidth || totalWidth <= _totalItemsOnScreen*ItemWidth + 5)
      {
        UpdateItemsPosition();
      }
      GetLeftAndRightItemOnScreen();
    }

    /// <summary>
    /// Remembers the first shown item on maximize and scrolls back to it on restore, since the
    /// resize in between changes how many items fit. Index 0 is not restored, and the stored value
    /// is cleared on every restore.
    /// </summary>
    private void ParentWindowStateChanged(object sender, EventArgs e)
    {
      var window = (Window) sender;

      if (window.WindowState == WindowState.Maximized)
      {
        _firstItemIndexBeforeMaximize = LeftItemIndex;
      }
      if (window.WindowState == WindowState.Normal)
      {
        if (_firstItemIndexBeforeMaximize > 0 && _firstItemIndexBeforeMaximize < ItemsCount)
        {
          Canvas.SetLeft(MovingHost, -_firstItemIndexBeforeMaximize*ItemWidth);
        }
        _firstItemIndexBeforeMaximize = 0;
      }
    }

    /// <summary>
    /// Applies StartItemIndex once loaded, because the change callback ignores values set before
    /// MovingHost exists; index 0 needs no move.
    /// </summary>
    private void ScrollPanel_Loaded(object sender, RoutedEventArgs e)
    {
      if (StartItemIndex > 0 && StartItemIndex < ItemsCount && MovingHost != null)
      {
        Canvas.SetLeft(MovingHost, -StartItemIndex*ItemWidth);
      }
      UpdateItemsPosition();
    }

    /// <summary>
    /// Sizes the viewport to whole items, so no partial item shows at either edge.
    /// </summary>
    private void SetCorrectItemsPosition()
    {
      if (ScrollArea == null)
        return;
      ScrollArea.Width = _totalItemsOnScreen * ItemWidth;
    }

    /// <summary>
    /// Only width changes matter; the first measure, when the previous width is 0, is skipped.
    /// </summary>
    private void ScrollPanel_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (e.WidthChanged)
      {
        if (e.PreviousSize.Width == 0)
          return;
        RefreshScrollbarView(sender, e);
      }
    }

    /// <summary>
    /// Обновляет положение элементов
    /// </summary>
    public void UpdateItemsPosition()
    {
      GetLeftAndRightItemOnScreen();
      SetCorrectItemsPosition();
    }

    /// <summary>
    /// Derives the shown range from the host's offset and clamps the host so the last slot never
    /// lies past the last item. With 10 items, width 116 and 540 px usable, 4 fit. An offset of
    /// -812 gives left 7 and right 10, which is past the end. The host therefore moves right by one
    /// item to -696, and the range becomes 6 to 9.
    /// </summary>
    private void GetLeftAndRightItemOnScreen()
    {
      if (MovingHost == null || LeftScrollButton == null || RightScrollButton == null || ItemsCount == 0)
        return;
      // Rounding to the nearest slot lets a host caught mid-animation report the item it is
      // closest to.
      var leftIndex = (int) Math.Abs(Math.Round(Canvas.GetLeft(this.MovingHost)/ItemWidth));
      // The usable width excludes both scroll buttons; at least one slot counts even if nothing
      // fits.
      var totalWidth = ActualWidth - LeftScrollButton.ActualWidth - RightScrollButton.ActualWidth;
      var totalVisibleItemsInContainer =
        Math.Max(1, (int) Math.Floor(totalWidth/ItemWidth));

      // Fewer items than slots: all are shown, and the host moves back by leftIndex widths so the
      // first item sits at the left edge.
      if (totalVisibleItemsInContainer > ItemsCount)
      {
        _totalItemsOnScreen = ItemsCount;
        Canvas.SetLeft(this.MovingHost, Canvas.GetLeft(this.MovingHost) + leftIndex*ItemWidth);
        leftIndex = 0;
      }
      else
      {
        _totalItemsOnScreen = totalVisibleItemsInContainer;
      }
      var rightIndex = leftIndex + _totalItemsOnScreen - 1;
      if (rightIndex >= ItemsCount)
      {
        rightIndex = ItemsCount - 1;
        var tempIndex = rightIndex - _totalItemsOnScreen + 1; 
        var xCoordinateCorrector = leftIndex - tempIndex;
        Canvas.SetLeft(this.MovingHost, Canvas.GetLeft(this.MovingHost) + xCoordinateCorrector * ItemWidth);
        leftIndex = tempIndex;
      }
      LeftItemIndex = leftIndex;
      RightItemIndex = rightIndex;
      LeftScrollButton.IsEnabled = LeftItemIndex != 0;
      RightScrollButton.IsEnabled = !(RightItemIndex == ItemsCount - 1);
      // Positions are taken from VisibleItems, so with HideInvisibleItems the indices skip hidden
      // elements.
      LeftElement = VisibleItems.ElementAt(leftIndex) as FrameworkElement;
      RightElement = VisibleItems.ElementAt(rightIndex) as FrameworkElement;
    }

    /// <summary>
    /// One animation step. The blur images show while the host moves and are hidden whenever it
    /// turns back or stops.
    /// </summary>
    private void MoveTimerTick(object sender, EventArgs e)
    {
      ImageBlurLeft.Visibility = Visibility.Visible;
      ImageBlurRight.Visibility = Visibility.Visible;
      
      int multiplyer = _widthToScroll < 0 ? -1 : 1;
      var currentMovingHostLeftCoordinate = Canvas.GetLeft(MovingHost);
      // The host is Overdraft or more right of its start while still heading right: the distance
      // becomes the way back to offset 0, so from 30 it becomes -30. This tick does not move, and
      // the running timer carries the host back on later ticks.
      if (currentMovingHostLeftCoordinate >= Overdraft && _widthToScroll > 0)
      {
        _widthToScroll = -currentMovingHostLeftCoordinate;
        ImageBlurLeft.Visibility = Visibility.Hidden;
        ImageBlurRight.Visibility = Visibility.Hidden;
        return;
      }

      // The same at the far end, where the host's right edge is Overdraft past the viewport's
      // right edge; the distance becomes the way back to offset ScrollArea.ActualWidth -
      // MovingHost.ActualWidth.
      if (currentMovingHostLeftCoordinate <= ScrollArea.ActualWidth - MovingHost.ActualWidth - Overdraft &&
          _widthToScroll < 0)
      {
        _widthToScroll = -(currentMovingHostLeftCoordinate - (ScrollArea.ActualWidth - MovingHost.ActualWidth));
        ImageBlurLeft.Visibility = Visibility.Hidden;
        ImageBlurRight.Visibility = Visibility.Hidden;
        return;
      }
      var tempWidth = Math.Abs(_widthToScroll);
      if (tempWidth <= StopCriteria)
      {
        _timer.Stop();
        _widthToScroll = 0;
        GetLeftAndRightItemOnScreen();
        ImageBlurLeft.Visibility = Visibility.Hidden;
        ImageBlurRight.Visibility = Visibility.Hidden;
        return;
      }
      // Close to the target, the step shrinks by 0.9 at a time until it no longer exceeds what is
      // left, so the host does not overshoot. With 4.35 px left and a step of 16.4, the loop ends
      // near 4.17. The step never drops below 1 px.
      if (tempWidth < ItemWidth*SecondInertiaPart)
      {
        while (_velocity > tempWidth)
        {
          _velocity *= InertiaValue;
        }
        if (_velocity < 1)
        {
          _velocity = 1;
        }
      }
      else if (tempWidth < ItemWidth*FirstInertiaPart)
      {
        _velocity = _velocity*InertiaValue*InertiaValue;
        if (_velocity < 1)
        {
          _velocity = 1;
        }
      }
      // The remaining distance and the offset change by the same signed step.
      _widthToScroll -= _velocity*multiplyer;
      double newHorizontalOffset = currentMovingHostLeftCoordinate + _velocity*multiplyer;
      Canvas.SetLeft(MovingHost, newHorizontalOffset);
      GetLeftAndRightItemOnScreen();
    }

    /// <summary>
    /// Wheel down scrolls toward later items, wheel up toward earlier ones. If a move the other way
    /// still has more than one item left, whole items are taken off that pending distance instead
    /// of starting a new step. For example, 300 px pending at width 116 loses two items, leaving 68
    /// px, and both indices shift by 2.
    /// </summary>
    private void ScrollPanel_MouseWheel(object sender, MouseWheelEventArgs e)
    {
      if (e.Delta < 0)
      {
        if (_widthToScroll > ItemWidth)
        {
          var tempMoveToItems = Math.Floor(Math.Abs(_widthToScroll/ItemWidth));
          int multiplyer = _widthToScroll > 0 ? 1 : -1;
          _widthToScroll -= ItemWidth*tempMoveToItems*multiplyer;
          int tempIndex = (int) (tempMoveToItems*multiplyer);
          LeftItemIndex += tempIndex;
          RightItemIndex += tempIndex;
        }
        else
        {
          MoveOneElementRight();
        }
      }
      else
      {
        // Mirror case: -300 px pending becomes -68, and both indices shift by -2.
        if (_widthToScroll < -ItemWidth)
        {
          var tempMoveToItems = Math.Floor(Math.Abs(_widthToScroll/ItemWidth));
          int multiplyer = _widthToScroll > 0 ? 1 : -1;
          _widthToScroll -= ItemWidth*tempMoveToItems*multiplyer;
          int tempIndex = (int) (tempMoveToItems*multiplyer);
          LeftItemIndex += tempIndex;
          RightItemIndex += tempIndex;
        }
        else
        {
          MoveOneElementLeft();
        }
      }
    }


    #endregion

    #region UI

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

    /// <summary>
    /// Starts a one-item step toward later items at the slower speed, or disables the right button
    /// if the last item already shows.
    /// </summary>
    private void MoveOneElementRight()
    {
      GetLeftAndRightItemOnScreen();
      if (RightItemIndex == ItemsCount - 1)
      {
        RightScrollButton.IsEnabled = false;
      }
      else
      {
        _velocity = MouseVelocity;
        _widthToScroll -= ItemWidth;
        _timer.Start();
      }
    }

    /// <summary>
    /// Pages toward later items by one screenful, or only up to the last item when less than a page
    /// is left. With 10 items, range 2 to 5 moves 4 items, since 10 &gt; 9. Range 4 to 7 moves 10 -
    /// 7 - 1 = 2 items and disables the right button.
    /// </summary>
    private void MoveManyElementRight()
    {
      GetLeftAndRightItemOnScreen();
      var visibleItemsNumber = RightItemIndex - LeftItemIndex + 1;
      if (ItemsCount > visibleItemsNumber + RightItemIndex)
      {
        _velocity = BaseVelocity;
        _widthToScroll -= ItemWidth*visibleItemsNumber;
        _timer.Start();
      }
      else
      {
        RightScrollButton.IsEnabled = false;
        _velocity = BaseVelocity;
        int rightItemOffset = ItemsCount - RightItemIndex - 1;
        _widthToScroll -= ItemWidth*rightItemOffset;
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
        _velocity = MouseVelocity;
        _widthToScroll += ItemWidth;
        _timer.Start();
      }
    }

    /// <summary>
    /// Pages toward earlier items by a screenful, or just back to item 0 when fewer than a
    /// screenful lie before it. For example, range 2 to 5 moves 2 items and disables the left
    /// button.
    /// </summary>
    private void MoveManyElementLeft()
    {
      GetLeftAndRightItemOnScreen();
      var visibleItemsNumber = RightItemIndex - LeftItemIndex + 1;
      if (LeftItemIndex < visibleItemsNumber)
      {
        LeftScrollButton.IsEnabled = false;
        _velocity = BaseVelocity;
        int leftItemOffset = LeftItemIndex;
        _widthToScroll += ItemWidth*leftItemOffset;
        _timer.Start();
      }
      else
      {
        _velocity = BaseVelocity;
        _widthToScroll += ItemWidth*visibleItemsNumber;
        _timer.Start();
      }
    }

    /// <summary>
    /// _totalItemsOnScreen is the slot count set by GetLeftAndRightItemOnScreen.
    /// _firstItemIndexBeforeMaximize holds LeftItemIndex from the last maximize and is reset to 0
    /// on restore.
    /// </summary>
    private int _totalItemsOnScreen;
    private int _firstItemIndexBeforeMaximize;

    /// <summary>
    /// RepeatButton raises Click repeatedly while held, so each repeat runs the command and pages
    /// again.
    /// </summary>
    private void LeftScrollButton_Click(object sender, RoutedEventArgs e)
    {
      LeftScrollButtonCommand?.Execute(null);
      MoveManyElementLeft();
    }

    private void RightScrollButton_Click(object sender, RoutedEventArgs e)
    {
      RightScrollButtonCommand?.Execute(null);
      MoveManyElementRight();
    }

    #endregion
  }
}
