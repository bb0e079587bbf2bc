/*
 * Implements a borderless WPF window whose chrome (title bar, min/max buttons, eight resize-edge
 * rectangles, shadow decorator and header area) comes from named template parts.
 * Dependency-property callbacks push visibility and colour onto those parts when they exist, and
 * OnApplyTemplate fetches the parts and applies the current property values to them.
 * OnApplyTemplate records the requested window state and forces Normal; SourceInitialized then
 * measures the nearest monitor, builds the system menu and reapplies that state through Maximize,
 * which swaps shadow, margins, menu items and resizability, while ToNormal reverses those changes.
 * Edge rectangles start native resizing through WM_SYSCOMMAND, and the header drags the window on
 * left click or shows the system menu on right click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace Dravoto.CustomControls
{
  /// <summary>
  /// Also implements IDragStartStopHandler; drag start and finish are surfaced both as instance
  /// events and as the DragMove commands.
  /// </summary>
  public class NonRectWindow : BaseCustomWindow, IDragStartStopHandler
  {
    /// <summary>
    /// Each visibility callback below acts only when its template part has already been fetched;
    /// before that, OnApplyTemplate applies the current value itself.
    /// </summary>
    public static readonly DependencyProperty HasTitleBarProperty =
        DependencyProperty.Register("HasTitleBar", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true, OnHasTitleBarChanged));
    public static readonly DependencyProperty HasMinButtonProperty =
        DependencyProperty.Register("HasMinButton", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true, OnHasMinButtonChanged));
    public static readonly DependencyProperty HasMaxButtonProperty =
        DependencyProperty.Register("HasMaxButton", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true, OnHasMaxButtonChanged));
    public static readonly DependencyProperty HasShadowProperty =
        DependencyProperty.Register("HasShadow", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true, OnHasShadowChanged));
    public static readonly DependencyProperty AllowsResizingProperty =
        DependencyProperty.Register("AllowsResizing", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true, OnAllowsResizingChanged));
    public static DependencyProperty CustomTitleProperty = DependencyProperty.Register("CustomTitle", typeof(UIElement), typeof(NonRectWindow), new PropertyMetadata(null, null));
    /// <summary>
    /// Selects the built-in title or CustomTitle; the change callback does nothing while
    /// CustomTitle is null.
    /// </summary>
    private static DependencyProperty TitleBarTypeProperty = DependencyProperty.Register("TitleBarType", typeof(TitleType), typeof(NonRectWindow), new PropertyMetadata(TitleType.Standart, OnTitleBarTypeChanged));
    public static DependencyProperty LeftTitleIndentProperty = DependencyProperty.Register("LeftTitleIndent", typeof(int), typeof(NonRectWindow), new PropertyMetadata(DefaultLeftTitleIndent));
    public static DependencyProperty RightTitleIndentProperty = DependencyProperty.Register("RightTitleIndent", typeof(int), typeof(NonRectWindow), new PropertyMetadata(DefaultRightTitleIndent));
    public static DependencyProperty CustomIconProperty = DependencyProperty.Register("CustomIcon", typeof(ImageSource), typeof(NonRectWindow), new PropertyMetadata(null, OnCustomIconChanged));
    public static DependencyProperty AllowsDesaturateProperty = DependencyProperty.Register("AllowsDesaturate", typeof(bool), typeof(NonRectWindow), new PropertyMetadata(true));
    /// <summary>
    /// Only a non-null colour repaints the header, so setting null keeps the current brush; while
    /// HeaderArea is not yet fetched, SubscribeToTemplatePartsEvents applies the colour later.
    /// </summary>
    public static readonly DependencyProperty CaptionColorProperty = DependencyProperty.Register("CaptionColor", typeof(Color?), typeof(NonRectWindow), new PropertyMetadata(null, (o, args) =>
    {
        var window = (NonRectWindow)o;
        var color = (Color?)args.NewValue;
        if (color.HasValue && window.HeaderArea != null)
          window.HeaderArea.Background = new SolidColorBrush(color.Value);
    }));
    /// <summary>
    /// Value of AllowsResizing that Maximize switched off, restored by ToNormal only when
    /// _allowsResizeChanged says Maximize changed it.
    /// </summary>
    private bool _tempAllowResize;
    private bool _allowsResizeChanged;
    /// <summary>
    /// Override cursor for the resize edge under the mouse; replaced on each enter or press and
    /// disposed by ResetCursor.
    /// </summary>
    private OverrideCursor _cursor;
    private HwndSource _hwndSource;
    private WindowInteropHelper _helper;
    /// <summary>
    /// Working area of the nearest monitor in device-independent units; default(Point) means it
    /// could not be read.
    /// </summary>
    private Point _dpiIndependentSize;
    private const string PART_closeButton = "CloseButton";
    private const string PART_minButton = "MinButton";
    private const string PART_maxButton = "MaxButton";
    /// <summary>
    /// These names are also matched against Rectangle.Name in DisplayResizeCursor and Resize, so
    /// the template's edge rectangles must carry exactly these names.
    /// </summary>
    private const string PART_leftRectangle = "left";
    private const string PART_rightRectangle = "right";
    private const string PART_topRectangle = "top";
    private const string PART_bottomRectangle = "bottom";
    private const string PART_topLeftRectangle = "topLeft";
    private const string PART_topRightRectangle = "topRight";
    private const string PART_bottomLeftRectangle = "bottomLeft";
    private const string PART_bottomRightRectangle = "bottomRight";
    private const string PART_shadowDecorator = "PART_Decorator";
    private const string PART_headerArea = "headerArea";
    private const string PART_baseTitle = "baseTitle";
    private const string PART_customTitle = "customTitle";
    private const string PART_titleGrid = "titleGrid";
    private const int MONITOR_DEFAULTTONEAREST = 2;
    private const int WmSyscommand = 0x0112;
    private const int SW_RESTORE = 9;
    private SystemMenu _systemMenu;
    /// <summary>
    /// State requested before the window handle exists; reapplied in
    /// NonRectWindow_SourceInitialized.
    /// </summary>
    private WindowState _startWindowState;

    public NonRectWindow()
    {
      DefaultStyleKey = typeof(NonRectWindow);
      // WindowLoadedEvent and WindowClosedEvent are static, so every NonRectWindow raises them to
      // the same subscribers, passing itself as sender.
      Loaded += (sender, args) => { if (WindowLoaded != null) WindowLoaded.Execute(null); };
      Loaded += (sender, args) => { if (WindowLoadedEvent != null) WindowLoadedEvent.Invoke(this, EventArgs.Empty); };
      Closed += (sender, args) => { if (WindowClosedEvent != null) WindowClosedEvent.Invoke(this, EventArgs.Empty); };
      DragMoveStartedEvent += (sender, args) => { if (DragMoveStartedCommand != null) DragMoveStartedCommand.Execute(null); };
      DragMoveFinishedEvent += (sender, args) => { if (DragMoveFinishedCommand != null) DragMoveFinishedCommand.Execute(null); };
      // Composition is checked once here; _isAeroEnabled is not refreshed later.
      CheckAeroTheme();
    }

    private bool _isAeroEnabled;

    /// <summary>
    /// With PreserveSig false, a failing HRESULT is thrown as an exception, which CheckAeroTheme
    /// catches.
    /// </summary>
    [DllImport("dwmapi.dll", PreserveSig = false)]
    private static extern bool DwmIsCompositionEnabled();

    [DllImport("user32.dll")]
    public static extern bool GetMonitorInfo(HandleRef hmonitor, [In, Out] MONITORINFOEX monitorInfo);

    [DllImport("user32.dll")]
    private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int dwFlags);

    [DllImport("user32.dll")]
    private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, UInt32 msg, IntPtr wParam, IntPtr lParam);

    public bool HasTitleBar
    {
      get { return (bool)GetValue(HasTitleBarProperty); }
      set
      {
        SetValue(HasTitleBarProperty, value);
      }
    }
    private static void OnHasTitleBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      if (window.TitleBar != null)
      {
        if ((bool)e.NewValue)
        {
          window.TitleBar.Visibility = Visibility.Visible;
        }
        else
        {
          window.TitleBar.Visibility = Visibility.Collapsed;
        }
      }
    }

    public bool HasMinButton
    {
      get { return (bool)GetValue(HasMinButtonProperty); }
      set
      {
        SetValue(HasMinButtonProperty, value);
      }
    }
    private static void OnHasMinButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      if (window.MinButton != null)
      {
        if ((bool)e.NewValue)
        {
          window.MinButton.Visibility = Visibility.Visible;
        }
        else
        {
          window.MinButton.Visibility = Visibility.Collapsed;
        }
      }
    }

    public bool HasMaxButton
    {
      get { return (bool)GetValue(HasMaxButtonProperty); }
      set
      {
        SetValue(HasMaxButtonProperty, value);
      }
    }
    private static void OnHasMaxButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      if (window.MaxButton != null)
      {
        if ((bool)e.NewValue)
        {
          window.MaxButton.Visibility = Visibility.Visible;
        }
        else
        {
          window.MaxButton.Visibility = Visibility.Collapsed;
        }
      }
    }

    public bool HasShadow
    {
      get { return (bool)GetValue(HasShadowProperty); }
      set
      {
        SetValue(HasShadowProperty, value);
      }
    }
    private static void OnHasShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      if (window.ShadowDecorator != null)
      {
        window.ShadowDecorator.HasShadow = (bool)e.NewValue;
      }
    }

    public bool AllowsResizing
    {
      get { return (bool)GetValue(AllowsResizingProperty); }
      set
      {
        SetValue(AllowsResizingProperty, value);
      }
    }
    /// <summary>
    /// Only toggles visibility of the edge rectangles; the mouse handlers are attached in
    /// SubscribeToTemplatePartsEvents, and only when AllowsResizing was true at that moment.
    /// </summary>
    private static void OnAllowsResizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      var rectangles = new List<Rectangle>
      {
        window.LeftRectangle,
        window.RightRectangle,
        window.TopRectangle,
        window.BottomRectangle,
        window.TopLeftRectangle,
        window.TopRightRectangle,
        window.BottomLeftRectangle,
        window.BottomRightRectangle
      };

      foreach (var rectangle in rectangles)
      {
        if (rectangle != null)
        {
          if ((bool)e.NewValue)
          {
            rectangle.Visibility = Visibility.Visible;
          }
          else
          {
            rectangle.Visibility = Visibility.Collapsed;
          }
        }
      }
    }

    public UIElement CustomTitle
    {
      get { return (UIElement)GetValue(CustomTitleProperty); }
      set { SetValue(CustomTitleProperty, value); }
    }

    public TitleType TitleBarType
    {
      get { return (TitleType)GetValue(TitleBarTypeProperty); }
      set { SetValue(TitleBarTypeProperty, value); }
    }
    /// <summary>
    /// When CustomTitle is null nothing changes, and BaseTitle keeps whatever visibility
    /// OnApplyTemplate gave it.
    /// </summary>
    private static void OnTitleBarTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var window = (NonRectWindow)d;
      if (window == null) return;
      if (window.CustomTitle != null)
      {
        if ((TitleType)e.NewValue == TitleType.Standart)
        {
          if (window.BaseTitle != null)
          {
            window.BaseTitle.Visibility = Visibility.Visible;
          }
          window.CustomTitle.Visibility = Visibility.Collapsed;

        }
        else
        {
          if (window.BaseTitle != null)
          {
            window.BaseTitle.Visibility = Visibility.Collapsed;
          }
          window.CustomTitle.Visibility = Visibility.Visible;
        }
      }
    }

    public int LeftTitleIndent
    {
      get { return (int)GetValue(LeftTitleIndentProperty); }
      set { SetValue(LeftTitleIndentProperty, value); }
    }

    public int RightTitleIndent
    {
      get { return (int)GetValue(RightTitleIndentProperty); }
      set { SetValue(RightTitleIndentProperty, value); }
    }

    public ImageSource CustomIcon
    {
      get { return (ImageSource)GetValue(CustomIconProperty); }
      set { SetValue(CustomIconProperty, value); }
    }
    private const int DefaultLeftTitleIndent = 75;
    private const int DefaultRightTitleIndent = 75;
    private static void OnCustomIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public bool AllowsDesaturate
    {
      get { return (bool)GetValue(AllowsDesaturateProperty); }
      set { SetValue(AllowsDesaturateProperty, value); }
    }

    public Color? CaptionColor
    {
      get { return (Color?)GetValue(CaptionColorProperty); }
      set { SetValue(CaptionColorProperty, value); }
    }

    /// <summary>
    /// Any exception, such as a missing or failing dwmapi call, leaves _isAeroEnabled false, which
    /// selects the non-Aero margins in Maximize.
    /// </summary>
    private void CheckAeroTheme()
    {
      try
      {
        if (DwmIsCompositionEnabled())
        {
          _isAeroEnabled = true;
        }
      }
      catch (Exception)
      {
        
      }
    }

    #region WindowLoaded
    /// <summary>
    /// Registered under the name "WindowLoaded" so it matches the WindowLoaded wrapper; the
    /// constructor executes it with a null parameter on Loaded.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("WindowLoaded", typeof(ICommand), typeof(NonRectWindow));
    public static event EventHandler WindowLoadedEvent;
    public static event EventHandler WindowClosedEvent;
    public ICommand WindowLoaded
    {
      get { return (ICommand)GetValue(CommandProperty); }
      set { SetValue(CommandProperty, value); }
    }
    
    #endregion WindowLoaded

    #region CornerRadius
    /// <summary>
    /// Default radius is 5 on every corner; no change callback is registered here.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(NonRectWindow), new PropertyMetadata(new CornerRadius(5), null));
    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }
    #endregion CornerRadius

    #region DragMove-commands
    public static readonly DependencyProperty DragMoveStartedCommandProperty = DependencyProperty.Register("DragMoveStartedCommand", typeof(ICommand), typeof(NonRectWindow), new PropertyMetadata(null, null));
    public static readonly DependencyProperty DragMoveFinishedCommandProperty = DependencyProperty.Register("DragMoveFinishedCommand", typeof(ICommand), typeof(NonRectWindow), new PropertyMetadata(null, null));
    public ICommand DragMoveStartedCommand
    {
      get { return (ICommand)GetValue(DragMoveStartedCommandProperty); }
      set { SetValue(DragMoveStartedCommandProperty, value); }
    }
    public ICommand DragMoveFinishedCommand
    {
      get { return (ICommand)GetValue(DragMoveFinishedCommandProperty); }
      set { SetValue(DragMoveFinishedCommandProperty, value); }
    }
    #endregion

    #region Parts
    internal ButtonBase MinButton { get; private set; }
    internal ButtonBase MaxButton { get; private set; }
    internal UIElement TitleBar { get; private set; }
    internal Rectangle LeftRectangle { get; private set; }
    internal Rectangle RightRectangle { get; private set; }
    internal Rectangle TopRectangle { get; private set; }
    internal Rectangle BottomRectangle { get; private set; }
    internal Rectangle TopLeftRectangle { get; private set; }
    internal Rectangle TopRightRectangle { get; private set; }
    internal Rectangle BottomLeftRectangle { get; private set; }
    internal Rectangle BottomRightRectangle { get; private set; }
    internal ShadowChrome ShadowDecorator { get; private set; }
    internal Control HeaderArea { get; private set; }
    internal UIElement BaseTitle { get; private set; }
    #endregion Parts

    /// <summary>
    /// Fetches every named part, pushes the current property values onto it, then arranges for the
    /// start state to be reapplied once the window handle exists.
    /// </summary>
    public override void OnApplyTemplate()
    {
      // Detaches from the previous template's parts and unhooks SourceInitialized, so re-applying
      // a template does not add the handler twice.
      UnsubscribeFromTemplatePartsEvents();
      SourceInitialized -= NonRectWindow_SourceInitialized;
      base.OnApplyTemplate();
      TitleBar = GetTemplateChild(PART_titleGrid) as UIElement;
      if (TitleBar != null)
      {
        if (HasTitleBar)
        {
          TitleBar.Visibility = Visibility.Visible;
        }
        else
        {
          TitleBar.Visibility = Visibility.Collapsed;
        }
      }
      MaxButton = GetTemplateChild(PART_maxButton) as ButtonBase;
      MinButton = GetTemplateChild(PART_minButton) as ButtonBase;
      if (MaxButton != null)
      {
        if (HasMaxButton)
        {
          MaxButton.Visibility = Visibility.Visible;
        }
        else
        {
          MaxButton.Visibility = Visibility.Collapsed;
        }
      }
      if (MinButton != null)
      {
        if (HasMinButton)
        {
          MinButton.Visibility = Visibility.Visible;
        }
        else
        {
          MinButton.Visibility = Visibility.Collapsed;
        }
      }
      LeftRectangle = GetTemplateChild(PART_leftRectangle) as Rectangle;
      RightRectangle = GetTemplateChild(PART_rightRectangle) as Rectangle;
      TopRectangle = GetTemplateChild(PART_topRectangle) as Rectangle;
      BottomRectangle = GetTemplateChild(PART_bottomRectangle) as Rectangle;
      TopLeftRectangle = GetTemplateChild(PART_topLeftRectangle) as Rectangle;
      TopRightRectangle = GetTemplateChild(PART_topRightRectangle) as Rectangle;
      BottomLeftRectangle = GetTemplateChild(PART_bottomLeftRectangle) as Rectangle;
      BottomRightRectangle = GetTemplateChild(PART_bottomRightRectangle) as Rectangle;
      ShadowDecorator = GetTemplateChild(PART_shadowDecorator) as ShadowChrome;
      if (ShadowDecorator != null)
      {
        ShadowDecorator.HasShadow = HasShadow;
      }
      HeaderArea = GetTemplateChild(PART_headerArea) as Control;
      var customTitle = GetTemplateChild(PART_customTitle) as ContentPresenter;
      if (customTitle != null)
      {
        // Overwrites any CustomTitle set earlier with the presenter's content; content that is not
        // a UIElement makes this cast throw, and null content gives null.
        CustomTitle = (UIElement) customTitle.Content;
      }
      BaseTitle = GetTemplateChild(PART_baseTitle) as UIElement;
      // BaseTitle is the one required part; without it the template is rejected outright.
      if (BaseTitle == null) throw new Exception("Cannot get BaseTitle of NonRectWindow. Make sure you have set window Style to MyWindowStyle");

      if (TitleBarType == TitleType.Standart)
      {
        BaseTitle.Visibility = Visibility.Visible;
        if (CustomTitle != null) CustomTitle.Visibility = Visibility.Collapsed;
      }
      else
      {
        BaseTitle.Visibility = Visibility.Collapsed;
        if (CustomTitle != null) CustomTitle.Visibility = Visibility.Visible;
      }

      // Forcing Normal here and replaying the saved state in SourceInitialized lets Maximize run
      // its margin, shadow and menu setup instead of the window opening maximized with its normal
      // chrome.
      _startWindowState = WindowState;
      WindowState = WindowState.Normal;
      SourceInitialized += NonRectWindow_SourceInitialized;
      SubscribeToTemplatePartsEvents();
    }

    /// <summary>
    /// Uses _helper, which is only created in SetSizeByNearestMonitor during SourceInitialized, so
    /// it must not be called before the handle exists.
    /// </summary>
    public void Restore()
    {
      ShowWindowAsync(_helper.Handle, SW_RESTORE);
    }

    /// <summary>
    /// Order matters: SetMaxHeightForWindow creates _helper, whose handle the system menu needs,
    /// and StateChanged is hooked last so the Maximize replayed here does not also run through
    /// NonRectWindow_StateChanged.
    /// </summary>
    private void NonRectWindow_SourceInitialized(object sender, EventArgs e)
    {
      SetMaxHeightForWindow();
      _systemMenu = new SystemMenu(_helper.Handle);
      switch (_startWindowState)
      {
        case WindowState.Maximized:
          Maximize();
          break;
        case WindowState.Minimized:
          WindowState = WindowState.Minimized;
          break;
      }
      StateChanged += NonRectWindow_StateChanged;
    }

    /// <summary>
    /// Example: a 1920×1040 pixel working area at a 1.5 device scale becomes 1280×693.33 units;
    /// with ShadowSize 10 the offset is 20, so MaxHeight is 713.33. Width is not limited.
    /// </summary>
    private void SetMaxHeightForWindow()
    {
      _dpiIndependentSize = SetSizeByNearestMonitor(this);
      if (_dpiIndependentSize != default(Point))
      {
        //Maximized window + shadow margins = size == maxsize
        //need to correct with margins
        var offset = ShadowDecorator != null ? ShadowDecorator.ShadowSize * 2 : 0;
        MaxHeight = _dpiIndependentSize.Y + offset;
      }
    }
    /// <summary>
    /// Besides returning the working-area size, sets _hwndSource and _helper, which ResizeWindow,
    /// Restore and the system menu depend on. The visual parameter is used only for _hwndSource;
    /// the monitor is found from this window's handle.
    /// </summary>
    private Point SetSizeByNearestMonitor(Visual visual)
    {
      _hwndSource = PresentationSource.FromVisual(visual) as HwndSource;
      _helper = new WindowInteropHelper(this);
      IntPtr monitor = MonitorFromWindow(_helper.Handle, MONITOR_DEFAULTTONEAREST);
      var monitorInfo = new MONITORINFOEX { };
      monitorInfo.cbSize = Marshal.SizeOf(monitorInfo);
      GetMonitorInfo(new HandleRef(this, monitor), monitorInfo);
      var hwndSrc = HwndSource.FromHwnd(_helper.Handle);
      // Without an HwndSource or its CompositionTarget there is no device transform, so
      // default(Point) is returned and SetMaxHeightForWindow leaves MaxHeight alone.
      if (hwndSrc == null) return default(Point);
      if (hwndSrc.CompositionTarget == null) return default(Point);
      // TransformFromDevice converts device pixels to device-independent units using the window's
      // current DPI.
      var matrix = hwndSrc.CompositionTarget.TransformFromDevice;
      var workingAreaRect = monitorInfo.rcWork;
      return matrix.Transform(new Point(workingAreaRect.Right - workingAreaRect.Left, workingAreaRect.Bottom - workingAreaRect.Top));
    }
    /// <summary>
    /// Mirrors state changes made outside this class, such as through the system menu, onto the
    /// chrome; Minimized is ignored.
    /// </summary>
    private void NonRectWindow_StateChanged(object sender, EventArgs e)
    {
      var window = (NonRectWindow)sender;
      if (window.WindowState == WindowState.Maximized)
      {
        Maximize();
      }
      else if (window.WindowState == WindowState.Normal)
      {
        ToNormal();
      }
    }

    /// <summary>
    /// Hooks buttons, edge rectangles and header; called from OnApplyTemplate after all parts are
    /// fetched.
    /// </summary>
    protected override void SubscribeToTemplatePartsEvents()
    {
      base.SubscribeToTemplatePartsEvents();

      if (MinButton != null)
      {
        MinButton.Click += MinButton_Click;
      }
      if (MaxButton != null)
      {
        MaxButton.Click += MaxButton_Click;
      }

      var rectangles = new List<Rectangle>
      {
        LeftRectangle,
        RightRectangle,
        TopRectangle,
        BottomRectangle,
        TopLeftRectangle,
        TopRightRectangle,
        BottomLeftRectangle,
        BottomRightRectangle
      };

      foreach (var rectangle in rectangles)
      {
        if (rectangle != null)
        {
          // Rectangles get no handlers if AllowsResizing is false now; later turning it on only
          // makes them visible.
          if (AllowsResizing)
          {
            rectangle.PreviewMouseLeftButtonDown += Resize;
            rectangle.MouseEnter += DisplayResizeCursor;
            rectangle.MouseLeave += ResetCursor;
          }
        }
      }

      if (HeaderArea != null)
      {
        // Applies a colour set before the template existed, which the CaptionColor callback could
        // not do then.
        if (CaptionColor.HasValue)
          HeaderArea.Background = new SolidColorBrush(CaptionColor.Value);
        HeaderArea.PreviewMouseDoubleClick += HeaderDoubleClick;
        HeaderArea.PreviewMouseDown += HeaderMouseDown;
      }
    }

    protected override void UnsubscribeFromTemplatePartsEvents()
    {
      base.UnsubscribeFromTemplatePartsEvents();

      if (MinButton != null)
      {
        MinButton.Click -= MinButton_Click;
      }
      if (MaxButton != null)
      {
        MaxButton.Click -= MaxButton_Click;
      }
    }

    /// <summary>
    /// Chooses the cursor from the rectangle's Name, so opposite edges and diagonal corners share
    /// one cursor shape.
    /// </summary>
    private void DisplayResizeCursor(object sender, MouseEventArgs e)
    {
      var rectangle = sender as Rectangle;
      if (rectangle != null)
      {
        switch (rectangle.Name)
        {
          case PART_topRectangle:
          case PART_bottomRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNS);
            break;
          case PART_leftRectangle:
          case PART_rightRectangle:
            _cursor = new OverrideCursor(Cursors.SizeWE);
            break;
          case PART_topLeftRectangle:
          case PART_bottomRightRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNWSE);
            break;
          case PART_topRightRectangle:
          case PART_bottomLeftRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNESW);
            break;
        }
      }
    }

    /// <summary>
    /// Sets the cursor for the pressed edge and hands sizing to the system. SendMessage is
    /// synchronous, so ResetCursor runs only after the size command has been handled, when the
    /// button is normally up and the cursor gets disposed.
    /// </summary>
    private void Resize(object sender, MouseButtonEventArgs e)
    {
      var rectangle = sender as Rectangle;
      if (rectangle != null)
      {
        switch (rectangle.Name)
        {
          case PART_topRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNS);
            ResizeWindow(ResizeDirection.Top);
            break;
          case PART_bottomRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNS);
            ResizeWindow(ResizeDirection.Bottom);
            break;
          case PART_leftRectangle:
            _cursor = new OverrideCursor(Cursors.SizeWE);
            ResizeWindow(ResizeDirection.Left);
            break;
          case PART_rightRectangle:
            _cursor = new OverrideCursor(Cursors.SizeWE);
            ResizeWindow(ResizeDirection.Right);
            break;
          case PART_topLeftRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNWSE);
            ResizeWindow(ResizeDirection.TopLeft);
            break;
          case PART_bottomRightRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNWSE);
            ResizeWindow(ResizeDirection.BottomRight);
            break;
          case PART_topRightRectangle:
            _cursor = new OverrideCursor(Cursors.SizeNESW);
            ResizeWindow(ResizeDirection.TopRight);
            break;
          case PART_bottomLeftRectangle:

            _cursor = new OverrideCursor(Cursors.SizeNESW);
            ResizeWindow(ResizeDirection.BottomLeft);
            break;
        }
      }
      ResetCursor(sender, e);
    }

    private void ResizeWindow(ResizeDirection direction)
    {
      // The direction is added to SystemMenu.SC_SIZE in wParam to choose the dragged edge; for
      // example BottomRight adds 8. Uses _hwndSource, so resizing only works after
      // SourceInitialized.
      SendMessage(_hwndSource.Handle, WmSyscommand, (IntPtr)(SystemMenu.SC_SIZE + (int)direction), IntPtr.Zero);
    }

    /// <summary>
    /// Values 1 to 8 follow the Win32 WMSZ_ edge codes added to SC_SIZE, so they must not be
    /// renumbered.
    /// </summary>
    public enum ResizeDirection
    {
      Left = 1,
      Right = 2,
      Top = 3,
      TopLeft = 4,
      TopRight = 5,
      Bottom = 6,
      BottomLeft = 7,
      BottomRight = 8
    }

    public enum TitleType
    {
      Standart = 0,
      Custom = 1
    }

    /// <summary>
    /// While the left button is held, the override is kept, so leaving the rectangle mid-drag does
    /// not drop the resize cursor.
    /// </summary>
    private void ResetCursor(object sender, MouseEventArgs e)
    {
      if (Mouse.LeftButton != MouseButtonState.Pressed)
      {
        _cursor.Dispose();
      }
    }

    /// <summary>
    /// Minimized leaves the menu items as they were. Restore, maximize and minimize items also
    /// follow HasMaxButton and HasMinButton.
    /// </summary>
    private void UpdateMenuItems(WindowState windowState)
    {
      switch (windowState)
      {
        case WindowState.Maximized:
          _systemMenu.EnableMoveItem(false);
          _systemMenu.EnableSizeItem(false);
          _systemMenu.EnableMaxItem(false);
          _systemMenu.EnableRestoreItem(HasMaxButton);
          _systemMenu.EnableMinItem(HasMinButton);
          break;
        case WindowState.Normal:
          _systemMenu.EnableRestoreItem(false);
          _systemMenu.EnableMaxItem(HasMaxButton);
          _systemMenu.EnableMinItem(HasMinButton);
          _systemMenu.EnableMoveItem(true);
          _systemMenu.EnableSizeItem(AllowsResizing);
          break;
      }
    }

    /// <summary>
    /// Expects ShadowDecorator and MaxButton to be present, since both are dereferenced without
    /// checks. The monitor size is re-read because the window may now be on another monitor, and
    /// SizeToContent is set to Manual so content sizing cannot shrink the maximized window.
    /// </summary>
    private void Maximize()
    {
      HasShadow = false;
      SetMaxHeightForWindow();
      
      if (SizeToContent != SizeToContent.Manual)
      {
        SizeToContent = SizeToContent.Manual;
      }
      // Two margin sets are used: the Aero one reserves ShadowSize at the top, and the other pulls
      // the window one unit past each side.
      if (_isAeroEnabled)
      {
        Margin = new Thickness(3, ShadowDecorator.ShadowSize, 3, -1);
      } 
      else
      {
        Margin = new Thickness(-1, 3, -1, 3);
      }
      MaxButton.Content = "max";
      WindowState = WindowState.Maximized;
      UpdateMenuItems(WindowState.Maximized);
      // Resizing is switched off while maximized, and the flag records that ToNormal must switch
      // it back on.
      if (AllowsResizing)
      {
        _tempAllowResize = AllowsResizing;
        _allowsResizeChanged = true;
        AllowsResizing = false;
      }
    }

    /// <summary>
    /// Reverses Maximize: shadow back on, margin equal to the shadow size on all sides, and
    /// resizing restored only if Maximize had disabled it.
    /// </summary>
    private void ToNormal()
    {
      HasShadow = true;
      Margin = new Thickness(ShadowDecorator.ShadowSize);
      MaxButton.Content = "Normal";
      WindowState = WindowState.Normal;
      UpdateMenuItems(WindowState.Normal);
      if (_allowsResizeChanged)
      {
        AllowsResizing = _tempAllowResize;
        _allowsResizeChanged = false;
      }
    }

    private void MinButton_Click(object sender, RoutedEventArgs e)
    {
      WindowState = WindowState.Minimized;
    }

    /// <summary>
    /// Toggles between Normal and Maximized; a minimized window is left alone.
    /// </summary>
    private void MaxButton_Click(object sender, RoutedEventArgs e)
    {
      if (WindowState == WindowState.Maximized)
      {
        ToNormal();
      }
      else if (WindowState == WindowState.Normal)
      {
        Maximize();
      }
    }

    /// <summary>
    /// Only a left double-click toggles, and only when the window offers a maximize button.
    /// </summary>
    private void HeaderDoubleClick(object sender, MouseButtonEventArgs e)
    {
      if (e.ChangedButton != MouseButton.Left) return;

      if (!HasMaxButton) return;

      if (WindowState == WindowState.Normal)
      {
        Maximize();
      }
      else if (WindowState == WindowState.Maximized)
      {
        ToNormal();
      }
    }

    public event EventHandler DragMoveStartedEvent;
    public event EventHandler DragMoveFinishedEvent;
    /// <summary>
    /// Marks every mouse button as handled; middle and other buttons do nothing else.
    /// </summary>
    private void HeaderMouseDown(object sender, MouseButtonEventArgs e)
    {
      e.Handled = true;
      switch (e.ChangedButton)
      {
        case MouseButton.Left:
          if (DragMoveStartedEvent != null) DragMoveStartedEvent.Invoke(this, EventArgs.Empty);
          // DragMove returns only once the mouse is released, so the finished event fires after
          // the move ends.
          DragMove();
          if (DragMoveFinishedEvent != null) DragMoveFinishedEvent.Invoke(this, EventArgs.Empty);
          break;
        case MouseButton.Right:
          // Every element in the visual tree that has a ContextMenu gets it cleared before the
          // system menu is shown, and gets it back afterwards, so those menus cannot open on the
          // same right click.
          var elements = FindInVisualTreeDown(this)
            .ToList()
            .FindAll(HasContextMenu)
            .Cast<FrameworkElement>().ToList();
          // Parallel to elements by index; the restore loop below depends on both lists keeping
          // the same order.
          var menuItems = new List<ContextMenu>(elements.Select(element => element.ContextMenu));
          foreach (var element in elements)
          {
            element.ContextMenu = null;
          }
          // PointToScreen gives device pixels, the coordinates the system menu is shown at.
          var point = PointToScreen(e.GetPosition(this));
          UpdateMenuItems(WindowState);
          _systemMenu.Show(_helper.Handle, (int)point.X, (int)point.Y);
          for (var i = 0; i < elements.Count; i++)
          {
            elements[i].ContextMenu = menuItems[i];
          }
          break;
      }
    }

    /// <summary>
    /// True only for a FrameworkElement whose ContextMenu is set; null and other objects give
    /// false.
    /// </summary>
    private static bool HasContextMenu(DependencyObject obj)
    {
      if (obj == null) return false;
      if (obj is FrameworkElement)
      {
        var element = (FrameworkElement)obj;
        if (element.ContextMenu != null)
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Lazily yields FrameworkElements in depth-first pre-order, starting with obj itself, and also
    /// descends through visuals that are not FrameworkElements; the caller's ToList materializes it
    /// before any ContextMenu is changed.
    /// </summary>
    private static IEnumerable<DependencyObject> FindInVisualTreeDown(DependencyObject obj)
    {
      if (obj != null)
      {
        if (obj is FrameworkElement) yield return obj;
        for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
        {
          foreach (var child in FindInVisualTreeDown(VisualTreeHelper.GetChild(obj, i)))
          {
            if (child != null) yield return child;
          }
        }
      }
    }
  }
}
