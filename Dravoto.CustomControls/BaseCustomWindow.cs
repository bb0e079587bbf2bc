/*
 * Provides a base window with an optional close button, show and hide storyboards chosen by
 * animation type, and command hooks around rendering and closing. OnApplyTemplate finds the close
 * button and decorator parts and registers the decorator by name for the storyboards. It then
 * builds the storyboards through GetAnimation and wires the close button. A click flows into
 * AnimatedClose, which runs BeforeCloseCommand, optionally plays the hide storyboard, then closes
 * and runs AfterCloseCommand. Every command receives the window as its parameter and is skipped
 * when null.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

#endregion

namespace Dravoto.CustomControls
{
    public class BaseCustomWindow : Window
    {
        #region Constants

        /// <summary>
        /// Looked up in OnApplyTemplate with GetTemplateChild; a template without one of them
        /// simply goes without the button or the animations.
        /// </summary>
        protected const string PART_CloseButton = "PART_CloseButton";
        protected const string PART_Decorator = "PART_Decorator";

        #endregion

        #region Dependency properties

        /// <summary>
        /// Defaults to true, and is applied to the button both in OnApplyTemplate and on later
        /// changes.
        /// </summary>
        public bool HasCloseButton
        {
            get { return (bool) GetValue(HasCloseButtonProperty); }
            set { SetValue(HasCloseButtonProperty, value); }
        }

        public static readonly DependencyProperty HasCloseButtonProperty
            = DependencyProperty.Register("HasCloseButton", typeof(bool), typeof (BaseCustomWindow),
                                          new PropertyMetadata(true, OnHasCloseButtonChanged));

        /// <summary>
        /// Does nothing before the template supplies CloseButton; OnApplyTemplate then applies the
        /// current value itself.
        /// </summary>
        private static void OnHasCloseButtonChanged(DependencyObject dependencyObject,
                                                    DependencyPropertyChangedEventArgs eventArgs)
        {
            var baseCustomWindow = (BaseCustomWindow) dependencyObject;

            if (baseCustomWindow.CloseButton != null)
            {
                if ((bool) eventArgs.NewValue)
                {
                    baseCustomWindow.CloseButton.Visibility = Visibility.Visible;
                }
                else
                {
                    baseCustomWindow.CloseButton.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Executed at the start of AnimatedClose, before any animation, and not on a plain Close
        /// call. CanExecute is not consulted.
        /// </summary>
        public ICommand BeforeCloseCommand
        {
            get { return (ICommand) GetValue(BeforeCloseCommandProperty); }
            set { SetValue(BeforeCloseCommandProperty, value); }
        }

        public static readonly DependencyProperty BeforeCloseCommandProperty
            = DependencyProperty.Register("BeforeCloseCommand", typeof (ICommand), typeof (BaseCustomWindow));

        public ICommand ContentRenderedCommand
        {
            get { return (ICommand) GetValue(ContentRenderedCommandProperty); }
            set { SetValue(ContentRenderedCommandProperty, value); }
        }

        public static readonly DependencyProperty ContentRenderedCommandProperty
            = DependencyProperty.Register("ContentRenderedCommand", typeof (ICommand), typeof (BaseCustomWindow));

        /// <summary>
        /// Runs from OnClosed, so it fires on every close path, unlike AfterCloseCommand, which
        /// only follows AnimatedClose.
        /// </summary>
        public ICommand ClosedCommand
        {
            get { return (ICommand) GetValue(ClosedCommandProperty); }
            set { SetValue(ClosedCommandProperty, value); }
        }

        public static readonly DependencyProperty ClosedCommandProperty
            = DependencyProperty.Register("ClosedCommand", typeof (ICommand), typeof (BaseCustomWindow));

        /// <summary>
        /// Runs after Close returns inside AnimatedClose, either at once or when the hide
        /// storyboard completes. If the close went ahead, ClosedCommand has already run by then.
        /// </summary>
        public ICommand AfterCloseCommand
        {
            get { return (ICommand) GetValue(AfterCloseCommandProperty); }
            set { SetValue(AfterCloseCommandProperty, value); }
        }

        public static readonly DependencyProperty AfterCloseCommandProperty
            = DependencyProperty.Register("AfterCloseCommand", typeof (ICommand), typeof (BaseCustomWindow));

        /// <summary>
        /// Drives ShowAnimation: the change callback resolves a new storyboard, and
        /// InitializeAnimation resolves it again when the template is applied.
        /// </summary>
        public AnimationType ShowAnimationType
        {
            get { return (AnimationType) GetValue(ShowAnimationTypeProperty); }
            set { SetValue(ShowAnimationTypeProperty, value); }
        }

        public static readonly DependencyProperty ShowAnimationTypeProperty
            = DependencyProperty.Register("ShowAnimationType", typeof (AnimationType), typeof (BaseCustomWindow),
                                          new PropertyMetadata(AnimationType.None, OnShowAnimationTypeChanged));

        /// <summary>
        /// Casts the instance to BaseCustomWindow. The show storyboard for the new type replaces
        /// ShowAnimation, and for None it becomes null.
        /// </summary>
        private static void OnShowAnimationTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseCustomWindow window = (BaseCustomWindow) d;

            var animationType = (AnimationType) e.NewValue;

            window.ShowAnimation = window.GetAnimation(animationType, AnimationUsage.ShowWindow);
        }

        public AnimationType HideAnimationType
        {
            get { return (AnimationType) GetValue(HideAnimationTypeProperty); }
            set { SetValue(HideAnimationTypeProperty, value); }
        }

        public static readonly DependencyProperty HideAnimationTypeProperty
            = DependencyProperty.Register("HideAnimationType", typeof (AnimationType), typeof (BaseCustomWindow),
                                          new PropertyMetadata(AnimationType.None, OnHideAnimationTypeChanged));

        /// <summary>
        /// Mirrors the show callback for HideAnimation. Setting None leaves HideAnimation null, so
        /// AnimatedClose closes at once.
        /// </summary>
        private static void OnHideAnimationTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            BaseCustomWindow window = (BaseCustomWindow) d;
            var animationType = (AnimationType) e.NewValue;
            window.HideAnimation = window.GetAnimation(animationType, AnimationUsage.HideWindow);
        }

        /// <summary>
        /// Clones owned by this window; each is null when the type is None, the key is empty or no
        /// resource is found.
        /// </summary>
        protected Storyboard ShowAnimation { get; set; }

        protected Storyboard HideAnimation { get; set; }

        protected ButtonBase CloseButton { get; set; }

        protected Decorator Decorator { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Resolves the key through GetAnimationName, looks it up from this window and returns a
        /// clone, which is a modifiable copy that can be started and given a Completed handler. For
        /// example, OpacityOnly with ShowWindow gives a clone of the show opacity-only storyboard,
        /// while None, an empty key or a missing resource gives null.
        /// </summary>
        protected Storyboard GetAnimation(AnimationType animationType, AnimationUsage animationUsage)
        {
            if (animationType != AnimationType.None)
            {
                string animationName = animationType.GetAnimationName(animationUsage);

                if (string.IsNullOrEmpty(animationName))
                {
                    return null;
                }

                var story = (Storyboard) TryFindResource(animationName);

                return story == null ? null : story.Clone();
            }

            return null;
        }

        /// <summary>
        /// Virtual so subclasses can detach and attach handlers of their own parts; the base
        /// versions handle the close button. OnApplyTemplate calls unsubscribe before the parts are
        /// replaced and subscribe after.
        /// </summary>
        protected virtual void UnsubscribeFromTemplatePartsEvents()
        {
            if (CloseButton != null)
            {
                CloseButton.Click -= CloseButton_Click;
            }
        }

        protected virtual void SubscribeToTemplatePartsEvents()
        {
            if (CloseButton != null)
            {
                CloseButton.Click += CloseButton_Click;
            }
        }

        /// <summary>
        /// Marks the click handled, so it stops routing once the close has started.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            AnimatedClose();
            e.Handled = true;
        }

        /// <summary>
        /// Animates only when a storyboard exists and HideAnimationType is still not None;
        /// otherwise it closes at once. AfterCloseCommand follows Close on both paths; in the
        /// animated case it runs from the Completed handler.
        /// </summary>
        public void AnimatedClose()
        {
            if (BeforeCloseCommand != null) BeforeCloseCommand.Execute(this);

            if (HideAnimation != null && HideAnimationType != AnimationType.None)
            {
                HideAnimation.Completed += WindowHideAnimationCompleted;
                BeginStoryboard(HideAnimation);
            }
            else
            {
                Close();

                if (AfterCloseCommand != null) AfterCloseCommand.Execute(this);
            }
        }

        /// <summary>
        /// Virtual so subclasses can change what happens when the hide storyboard ends; the base
        /// closes and then runs AfterCloseCommand.
        /// </summary>
        protected virtual void WindowHideAnimationCompleted(object sender, EventArgs e)
        {
            Close();

            if (AfterCloseCommand != null) AfterCloseCommand.Execute(this);
        }

        /// <summary>
        /// Visibility is applied here because OnHasCloseButtonChanged did nothing while the button
        /// was missing. The decorator has to be fetched before InitializeAnimation, which needs it
        /// for name registration and for building the storyboards.
        /// </summary>
        public override void OnApplyTemplate()
        {
            UnsubscribeFromTemplatePartsEvents();
            
            base.OnApplyTemplate();

            CloseButton = GetTemplateChild(PART_CloseButton) as ButtonBase;

            if (CloseButton != null)
            {
                CloseButton.Visibility = HasCloseButton ? Visibility.Visible : Visibility.Collapsed;
            }

            Decorator = GetTemplateChild(PART_Decorator) as Decorator;

            InitializeAnimation();

            SourceInitialized += BaseCustomWindow_SourceInitialized;

            SubscribeToTemplatePartsEvents();
        }

        /// <summary>
        /// Starts the show storyboard once the window has a handle. It is not started without the
        /// decorator, which is the element registered by name for the storyboards.
        /// </summary>
        private void BaseCustomWindow_SourceInitialized(object sender, EventArgs e)
        {
            if (ShowAnimation != null && ShowAnimationType != AnimationType.None && Decorator != null)
            {
                BeginStoryboard(ShowAnimation);
            }
        }

        /// <summary>
        /// Without a decorator, nothing is registered and any storyboards set by the type callbacks
        /// stay as they are. Otherwise the current types are resolved again, so types set before
        /// the template existed get their storyboards.
        /// </summary>
        private void InitializeAnimation()
        {
            if (Decorator == null) return;

            RegisterName(PART_Decorator, Decorator);

            if (ShowAnimationType != AnimationType.None)
            {
                ShowAnimation = GetAnimation(ShowAnimationType, AnimationUsage.ShowWindow);
            }

            if (HideAnimationType != AnimationType.None)
            {
                HideAnimation = GetAnimation(HideAnimationType, AnimationUsage.HideWindow);
            }
        }

        /// <summary>
        /// Calls the base first, so ContentRendered handlers run before the command.
        /// </summary>
        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            if (ContentRenderedCommand != null) ContentRenderedCommand.Execute(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            if (ClosedCommand != null) ClosedCommand.Execute(this);
        }

        #endregion
    }
}
