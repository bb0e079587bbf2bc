/*
 * Shows a waiting window whose template supplies two images, a main border and an optional close
 * button. OnApplyTemplate finds these parts and registers the images and the border by name, so
 * storyboards taken from resources can address them. It also wires the close button. When the
 * window's source is initialized, the waiting storyboard and the show storyboard start, each gated
 * by its own flag. Cancelling, by the close button or Escape, only raises the Cancel event while
 * CanCancel is true; closing is left to the caller, who can call AnimatedClose to play the hide
 * storyboard first. AnalogWaitingInstance is the concrete subclass, because the base constructor
 * is protected.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

#endregion

namespace Dravoto.CustomControls
{
    public class AnalogWaiting : Window
    {
        #region Properties

        /// <summary>
        /// Set only by InitializeCloseButton from the template part. It is null before a template
        /// is applied or when the template has no such button, and every use checks for that.
        /// </summary>
        internal Button CloseButton { get; private set; }

        #region Dependency properties

        /// <summary>
        /// Read only in the SourceInitialized handler. When true (the default), the waiting
        /// storyboard starts as soon as the window's source exists; changing it later neither
        /// starts nor stops it.
        /// </summary>
        public bool AutoPlay
        {
            get { return (bool) GetValue(AutoPlayProperty); }
            set { SetValue(AutoPlayProperty, value); }
        }

        public static DependencyProperty AutoPlayProperty
            = DependencyProperty.Register("AutoPlay", typeof(bool), typeof (AnalogWaiting),
                                          new PropertyMetadata(true));

        /// <summary>
        /// Checked only at SourceInitialized, so it has to be false before the window is shown to
        /// suppress the show storyboard.
        /// </summary>
        public bool AllowsShowAnimation
        {
            get { return (bool) GetValue(AllowsShowAnimationProperty); }
            set { SetValue(AllowsShowAnimationProperty, value); }
        }

        public static DependencyProperty AllowsShowAnimationProperty
            = DependencyProperty.Register("AllowsShowAnimation", typeof(bool), typeof (AnalogWaiting),
                                          new PropertyMetadata(true));

        /// <summary>
        /// Checked by AnimatedClose; when false, that method closes at once.
        /// </summary>
        public bool AllowsHideAnimation
        {
            get { return (bool) GetValue(AllowsHideAnimationProperty); }
            set { SetValue(AllowsHideAnimationProperty, value); }
        }

        public static DependencyProperty AllowsHideAnimationProperty
            = DependencyProperty.Register("AllowsHideAnimation", typeof(bool), typeof (AnalogWaiting),
                                          new PropertyMetadata(true));

        public string Text
        {
            get { return (string) GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static DependencyProperty TextProperty
            = DependencyProperty.Register("Text", typeof(string), typeof (AnalogWaiting),
                                          new PropertyMetadata(string.Empty));

        /// <summary>
        /// Gates both cancel paths, the close button and Escape, and through OnCanCancelChanged
        /// also the button's visibility. AnimatedClose sets it to false, so a window that is
        /// already fading out can no longer raise Cancel.
        /// </summary>
        public bool CanCancel
        {
            get { return (bool) GetValue(CanCancelProperty); }
            set { SetValue(CanCancelProperty, value); }
        }

        public static DependencyProperty CanCancelProperty
            = DependencyProperty.Register("CanCancel", typeof(bool), typeof (AnalogWaiting),
                                          new PropertyMetadata(true, OnCanCancelChanged));

        /// <summary>
        /// Does nothing while CloseButton is still null. IsCancel makes WPF click the button on
        /// Escape, so it is switched together with the visibility.
        /// </summary>
        private static void OnCanCancelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var analogWaiting = d as AnalogWaiting;
            if (analogWaiting != null)
            {
                if (analogWaiting.CloseButton != null)
                {
                    if ((bool) e.NewValue)
                    {
                        analogWaiting.CloseButton.Visibility = Visibility.Visible;
                        analogWaiting.CloseButton.IsCancel = true;
                    }
                    else
                    {
                        analogWaiting.CloseButton.Visibility = Visibility.Collapsed;
                        analogWaiting.CloseButton.IsCancel = false;
                    }
                }
            }
        }

        public bool IsClosingCorrect
        {
            get { return (bool) GetValue(IsClosingCorrectProperty); }
            set { SetValue(IsClosingCorrectProperty, value); }
        }

        public static readonly DependencyProperty IsClosingCorrectProperty
            = DependencyProperty.Register("IsClosingCorrect", typeof (bool), typeof (AnalogWaiting),
                                          new PropertyMetadata(false));

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Protected, so instances only come from a subclass. TryFindResource returns null when no
        /// resource with that key is reachable yet, in which case DefaultStyleKey becomes null.
        /// </summary>
        protected AnalogWaiting()
        {
            DefaultStyleKey = TryFindResource("AnalogAnimationStyle");
        }

        #endregion

        #region Events

        #region Cancel

        /// <summary>
        /// Raising it never closes the window by itself; a handler has to call Close or
        /// AnimatedClose.
        /// </summary>
        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent("Cancel",
                                                                                          RoutingStrategy.Bubble,
                                                                                          typeof (RoutedEventHandler),
                                                                                          typeof (AnalogWaiting));

        public event RoutedEventHandler Cancel
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// These are resource keys looked up with TryFindResource, not template part names.
        /// </summary>
        private const string WaitingAnimation = "PART_WaitingAnimation";
        private const string WindowShowAnimation = "PART_WindowShowAnimation";
        private const string WindowHideAnimation = "PART_WindowHideAnimation";

        /// <summary>
        /// Each template image is fetched and registered under the same name, so storyboards can
        /// refer to it by that name.
        /// </summary>
        private const string AnimationImage = "image";

        private const string InversedAnimationImage = "image_inverse";

        /// <summary>
        /// Fetched with GetTemplateChild in InitializeCloseButton.
        /// </summary>
        private const string CloseButtonName = "PART_CloseButton";

        private const string TextPart = "PART_Text";

        /// <summary>
        /// The border is registered under the same name it is fetched by, so the show and hide
        /// storyboards can target it.
        /// </summary>
        private const string WindowBasement = "PART_MainBorder";

        private Storyboard _ballStoryboard;

        private Storyboard _windowShowAnimation;
        private Storyboard _windowHideAnimation;

        private Image _image;

        private Image _inverseImage;

        private Border _mainBorder;

        /// <summary>
        /// Plays the hide storyboard and closes when it completes; otherwise closes at once. The
        /// storyboard is the clone made in InitializeWindowAnimation. A frozen storyboard cannot
        /// take a Completed handler, hence the IsFrozen test. CanCancel is cleared before the fade
        /// starts.
        /// </summary>
        public void AnimatedClose()
        {
            if (_windowHideAnimation != null && AllowsHideAnimation && !_windowHideAnimation.IsFrozen)
            {
                CanCancel = false;
                _windowHideAnimation.Completed += WindowHideAnimationCompleted;
                BeginStoryboard(_windowHideAnimation);
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// May run more than once, so handlers come off the current parts before the parts are
        /// looked up again. The close button must be found before SubscribeToTemplatePartsEvents
        /// wires its Click.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Uses the previous CloseButton reference, because InitializeCloseButton below
            // replaces it.
            UnsubscribeToTemplatePartsEvents();
            SourceInitialized -= AnalogWaiting_SourceInitialized;
            KeyUp -= AnalogWaiting_KeyUp;

            base.OnApplyTemplate();

            InitializeWaitingAnimation();
            InitializeWindowAnimation();

            InitializeCloseButton();

            KeyUp += AnalogWaiting_KeyUp;

            SourceInitialized += AnalogWaiting_SourceInitialized;

            SubscribeToTemplatePartsEvents();
        }

        /// <summary>
        /// Applies the CanCancel visibility rule once the button exists, since OnCanCancelChanged
        /// skipped any change made while CloseButton was null.
        /// </summary>
        private void InitializeCloseButton()
        {
            CloseButton = GetTemplateChild(CloseButtonName) as Button;
            if (CloseButton != null)
            {
                if (CanCancel)
                {
                    CloseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    CloseButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Both images must exist; if either is missing, neither is registered and _ballStoryboard
        /// is not looked up, so the waiting animation never starts. The names are registered in
        /// this window's name scope before the storyboard is fetched and later started.
        /// </summary>
        private void InitializeWaitingAnimation()
        {
            _image = (Image) GetTemplateChild(AnimationImage);
            _inverseImage = (Image) GetTemplateChild(InversedAnimationImage);

            if (_image == null || _inverseImage == null) return;

            if (FindName(AnimationImage) != null) UnregisterName(AnimationImage);
            if (FindName(InversedAnimationImage) != null) UnregisterName(InversedAnimationImage);
            RegisterName(AnimationImage, _image);
            RegisterName(InversedAnimationImage, _inverseImage);

            _ballStoryboard = (Storyboard) TryFindResource(WaitingAnimation);
        }

        /// <summary>
        /// The show storyboard is used as found. The hide storyboard is cloned, because Clone
        /// returns a modifiable copy that AnimatedClose can attach Completed to. Without the
        /// border, neither field is set.
        /// </summary>
        private void InitializeWindowAnimation()
        {
            _mainBorder = (Border) GetTemplateChild(WindowBasement);

            if (_mainBorder == null) return;

            if (FindName(WindowBasement) != null) UnregisterName(WindowBasement);
            RegisterName(WindowBasement, _mainBorder);

            _windowShowAnimation = (Storyboard) TryFindResource(WindowShowAnimation);

            var hideAnimation = (Storyboard) TryFindResource(WindowHideAnimation);

            _windowHideAnimation = hideAnimation?.Clone();
        }

        private void SubscribeToTemplatePartsEvents()
        {
            if (CloseButton != null)
            {
                CloseButton.Click += CloseButtonClick;
            }
        }

        private void UnsubscribeToTemplatePartsEvents()
        {
            if (CloseButton != null)
            {
                CloseButton.Click -= CloseButtonClick;
            }
        }

        /// <summary>
        /// Runs once the window handle exists. It starts the waiting storyboard and then the show
        /// storyboard, each only when it was found and its flag allows it.
        /// </summary>
        private void AnalogWaiting_SourceInitialized(object sender, EventArgs e)
        {
            if (_ballStoryboard != null && AutoPlay)
            {
                BeginStoryboard(_ballStoryboard);
            }

            if (_windowShowAnimation != null && AllowsShowAnimation)
            {
                BeginStoryboard(_windowShowAnimation);
            }
        }

        /// <summary>
        /// Both cancel paths raise the same event with this window as source, and neither does
        /// anything while CanCancel is false.
        /// </summary>
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            if (CanCancel) RaiseEvent(new RoutedEventArgs(CancelEvent, this));
        }

        private void AnalogWaiting_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape && CanCancel)
            {
                RaiseEvent(new RoutedEventArgs(CancelEvent, this));
            }
        }

        /// <summary>
        /// Attached only by AnimatedClose, so the window closes after the fade ends.
        /// </summary>
        private void WindowHideAnimationCompleted(object sender, EventArgs e)
        {
            Close();
        }

        #endregion
    }

    /// <summary>
    /// Interaction logic for AnalogWaitingInstance.xaml
    /// </summary>
    public partial class AnalogWaitingInstance : AnalogWaiting
    {
        /// <summary>
        /// The public constructor; InitializeComponent loads the partial XAML, which adds no
        /// content.
        /// </summary>
        public AnalogWaitingInstance()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Sets Style to the resource with that key. When it is not found, TryFindResource yields
        /// null, which clears any explicit style.
        /// </summary>
        public void InitializeStyle()
        {
            Style = (Style) TryFindResource("AnalogWaitingStyle");
        }
    }
}
