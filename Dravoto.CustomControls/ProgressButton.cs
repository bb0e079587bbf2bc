/*
 * Draws progress as a disc template part whose size grows with Progress relative to MaxProgress.
 * The disc is blue while Progress is within the limit and turns red once Progress exceeds it. The
 * brushes and both Border parts are set up in OnApplyTemplate, and the property-changed callbacks
 * do nothing before then, because they check EllipseProgress first. Mouse handlers enlarge the
 * disc on hover by a fixed ratio, remember its previous size, and restore it on leave or press.
 * Hover and progress updates therefore write the same Width and Height.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Dravoto.CustomControls
{
    public class ProgressButton : Button, INotifyPropertyChanged
    {
        /// <summary>
        /// Template part names looked up in OnApplyTemplate; both parts are cast to Border, so any
        /// other element type leaves the property null.
        /// </summary>
        private const string PartEllipseProgress = "EllipseProgress";
        private const string PartWhiteDisc = "WhiteDisc";

        public static readonly DependencyProperty MaxProgressProperty =
           DependencyProperty.Register("MaxProgress", typeof(double), typeof(ProgressButton),
           new PropertyMetadata(OnMaxProgressPropertyChanged));

        /// <summary>
        /// Bubbling routed event raised only by MaxProgressEvent; the MaxProgress property callback
        /// does not raise it.
        /// </summary>
        public static readonly RoutedEvent MaxProgressPropertyEvent = EventManager.RegisterRoutedEvent("MaxProgressChanged",
                                                                           RoutingStrategy.Bubble,
                                                                           typeof(RoutedEventHandler),
                                                                           typeof(ProgressButton));

        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(ProgressButton),
            new PropertyMetadata(OnProgressPropertyChanged));

        public static readonly RoutedEvent ProgressPropertyEvent = EventManager.RegisterRoutedEvent("ProgressChanged",
                                                                           RoutingStrategy.Bubble,
                                                                           typeof(RoutedEventHandler),
                                                                           typeof(ProgressButton));

        public event PropertyChangedEventHandler PropertyChanged;

        public double MaxProgress 
        { 
            get { return (double)GetValue(MaxProgressProperty); }
            set { SetValue(MaxProgressProperty, value); }
        }

        private static void OnMaxProgressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ProgressButton;
            if (control != null)
            {
                // Nothing happens until the template has supplied EllipseProgress.
                if (control.EllipseProgress != null)
                {
                    control.MaxProgress = (double)e.NewValue;
                    OnProgressPropertyChanged(control, new DependencyPropertyChangedEventArgs(ProgressProperty, control.Progress, control.Progress));
                }
            }
        }

        public event RoutedEventHandler MaxProgressChanged
        {
            add { AddHandler(MaxProgressPropertyEvent, value); }
            remove { RemoveHandler(MaxProgressPropertyEvent, value); }
        }

        /// <summary>
        /// Raises MaxProgressChanged from this control; changing MaxProgress itself does not call
        /// this.
        /// </summary>
        public void MaxProgressEvent()
        {
            var newEventArgs = new RoutedEventArgs(MaxProgressPropertyEvent);
            RaiseEvent(newEventArgs);
        }

        public double Progress
        {
            get
            {
                return (double)GetValue(ProgressProperty);
            }
            set
            {
                SetValue(ProgressProperty, value);
            }
        }

        private static void OnProgressPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as ProgressButton;
            if (control != null)
            {
                if (control.EllipseProgress != null)
                {
                    // The diameter maps Progress linearly from the 24-unit indent at zero to
                    // EllipseProgress.MaxWidth at MaxProgress, as indent + Progress/MaxProgress ×
                    // (MaxWidth − indent). Example: MaxWidth 100, MaxProgress 10 and Progress 5
                    // give (5×76 + 10×24)/10 = 62. MaxProgress must be non-zero for a meaningful
                    // result.
                    var indent = 24;
                    var progressDiameter = (int)(((double)e.NewValue * (control.EllipseProgress.MaxWidth - indent) + control.MaxProgress * indent) / control.MaxProgress);

                    // Over the limit only the colors change, and the disc keeps the size it had
                    // when Progress last fit.
                    if (control.MaxProgress < (double)e.NewValue)
                    {
                        // Comparing by reference against the shared static brush skips reassigning
                        // brushes that are already red.
                        if (control.EllipseProgress.Background != RedBrush)
                        {
                            control.EllipseProgress.Background = RedBrush;
                            control.EllipseProgress.BorderBrush = BorderRedBrush;
                            control.WhiteDisc.BorderBrush = RedBrushOfWhiteDisc;
                        }
                    }
                    else
                    {
                        // An even diameter is made odd, so 62 becomes 61; Width is then 61 and
                        // Height 62 after the increment below.
                        if (progressDiameter % 2 == 0)
                        {
                            --progressDiameter;
                        }
                        control.EllipseProgress.Width = control.EllipseProgress.Height = progressDiameter;

                        ++control.EllipseProgress.Height;

                        if (control.EllipseProgress.Background != BlueBrush)
                        {
                            control.EllipseProgress.Background = BlueBrush;
                            control.EllipseProgress.BorderBrush = BorderBlueBrush;
                            control.WhiteDisc.BorderBrush = BlueBrushOfWhiteDisc;
                        }
                    }
                }
            }
        }

        public event RoutedEventHandler ProgressChanged
        {
            add { AddHandler(ProgressPropertyEvent, value); }
            remove { RemoveHandler(ProgressPropertyEvent, value); }
        }

        /// <summary>
        /// Raises ProgressChanged from this control; the Progress property callback does not raise
        /// it.
        /// </summary>
        public void ProgressEvent()
        {
            var newEventArgs = new RoutedEventArgs(ProgressPropertyEvent);
            RaiseEvent(newEventArgs);
        }

        internal Border EllipseProgress { get; set; }
        internal Border WhiteDisc { get; set; }

        /// <summary>
        /// These brushes are static, so every ProgressButton shares them. Each OnApplyTemplate
        /// replaces them with new instances, and the callbacks compare backgrounds against
        /// whichever instances are current.
        /// </summary>
        public static LinearGradientBrush BlueBrush;
        public static LinearGradientBrush RedBrush;
        public static SolidColorBrush BorderBlueBrush;
        public static SolidColorBrush BorderRedBrush;

        public static LinearGradientBrush BlueBrushOfWhiteDisc;
        public static SolidColorBrush RedBrushOfWhiteDisc;

        /// <summary>
        /// Disc size saved on mouse enter, before enlarging, and restored on mouse leave.
        /// </summary>
        private double _lastWidth;
        private double _lastHeight;

        public override void OnApplyTemplate()
        {
            BlueBrush = new LinearGradientBrush(Color.FromRgb(37, 192, 249), Color.FromRgb(27, 134, 169), new Point(0.5, 0), new Point(0.5, 1));
            RedBrush = new LinearGradientBrush(Color.FromRgb(255, 111, 114), Color.FromRgb(238, 66, 69), new Point(0.5, 0), new Point(0.5, 1)); 
           
            BorderBlueBrush = new SolidColorBrush(Color.FromRgb(34, 152, 196)); 
            BorderRedBrush = new SolidColorBrush(Color.FromRgb(226, 69, 72)); 

            EllipseProgress = GetTemplateChild(PartEllipseProgress) as Border;
            if (EllipseProgress != null)
            {
                // The initial size scales MaxHeight by the progress ratio, without the indent used
                // in the callback. Zero collapses the disc. An even value d sets Width d−1 and
                // Height d, and an odd value leaves the template's size as it is.
                var progressDiameter = MaxProgress > 0 ? (int)(EllipseProgress.MaxHeight * Progress / MaxProgress) : 0;
                if (progressDiameter == 0)
                {
                    EllipseProgress.Width = EllipseProgress.Height = 0;
                }
                else
                {
                    if (progressDiameter % 2 == 0)
                    {
                        EllipseProgress.Width = --progressDiameter;
                        EllipseProgress.Height = ++progressDiameter;
                    }
                }

                EllipseProgress.Background = BlueBrush;
            }

            WhiteDisc = GetTemplateChild(PartWhiteDisc) as Border;

            BlueBrushOfWhiteDisc = new LinearGradientBrush(Color.FromRgb(33, 167, 238), Color.FromRgb(21, 133, 186), new Point(0.5, 0), new Point(0.5, 1));
            RedBrushOfWhiteDisc = new SolidColorBrush(Color.FromRgb(215, 204, 204));
            // WhiteDisc is used here without a null check, so the template must contain a Border
            // named WhiteDisc.
            WhiteDisc.BorderBrush = BlueBrushOfWhiteDisc;

            // These handlers resize EllipseProgress, so they are attached only after it has been
            // looked up above.
            MouseEnter -= ProgressButton_MouseEnter;
            MouseLeave -= ProgressButton_MouseLeave;
            PreviewMouseDown -= ProgressButton_PreviewMouseDown;
            PreviewMouseUp -= ProgressButton_PreviewMouseUp;
            MouseEnter += ProgressButton_MouseEnter;
            MouseLeave += ProgressButton_MouseLeave;
            PreviewMouseDown += ProgressButton_PreviewMouseDown;
            PreviewMouseUp += ProgressButton_PreviewMouseUp;
        }

        /// <summary>
        /// Releasing the button re-runs the hover logic, which saves the current size and enlarges
        /// the disc again.
        /// </summary>
        private void ProgressButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            ProgressButton_MouseEnter(null, null);
        }

        /// <summary>
        /// Pressing shrinks the disc back to the saved size, as if the mouse had left; neither
        /// handler reads its arguments, so null is passed.
        /// </summary>
        private void ProgressButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ProgressButton_MouseLeave(null, null);
        }

        private void ProgressButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            EllipseProgress.Width = _lastWidth;
            EllipseProgress.Height = _lastHeight;
        }

        private void ProgressButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            _lastWidth = EllipseProgress.Width;
            _lastHeight = EllipseProgress.Height;

            // Scales the disc by 90/82 and keeps odd widths. For example, Height 62 gives 90×62/82
            // = 68.04, truncated to 68; that is even, so Width becomes 69 and Height 70. If the
            // scaled value is odd, nothing changes and the disc stays at its saved size.
            var progressDiameter = (int)(90 * EllipseProgress.Height / 82);
            if (progressDiameter % 2 == 0)
            {
                EllipseProgress.Width = ++progressDiameter;
                EllipseProgress.Height = ++progressDiameter;
            }
        }
    }
}
