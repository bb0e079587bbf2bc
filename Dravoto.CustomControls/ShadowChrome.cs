/*
 * Puts a DropShadowEffect on the decorator's single child and rebuilds it whenever HasShadow or
 * ShadowSize changes or the child is replaced. Each change makes a new effect instead of editing
 * the old one. With HasShadow false, the child's Effect is set to null.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Dravoto.CustomControls
{
    /// <summary>
    /// Draws the window's drop shadow around its child, ShadowSize wide, while HasShadow.
    /// </summary>
    public class ShadowChrome : Decorator
    {
        public static readonly DependencyProperty HasShadowProperty =
            DependencyProperty.Register("HasShadow", typeof(bool), typeof(ShadowChrome),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnShadowChanged));

        /// <summary>
        /// Used as the blur radius, in device-independent pixels, with a default of 10.
        /// </summary>
        public static readonly DependencyProperty ShadowSizeProperty =
            DependencyProperty.Register("ShadowSize", typeof(double), typeof(ShadowChrome),
                new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsRender, OnShadowChanged));

        public bool HasShadow
        {
            get { return (bool)GetValue(HasShadowProperty); }
            set { SetValue(HasShadowProperty, value); }
        }

        public double ShadowSize
        {
            get { return (double)GetValue(ShadowSizeProperty); }
            set { SetValue(ShadowSizeProperty, value); }
        }

        private static void OnShadowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ShadowChrome)d).ApplyShadow();
        }

        /// <summary>
        /// Without this, a child set after the properties would get no shadow, because the property
        /// callbacks ran before that child existed.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            ApplyShadow();
        }

        private void ApplyShadow()
        {
            if (Child == null) return;
            // Depth 0 centres the shadow under the child, so it shows equally on every side at
            // half opacity; turning the shadow off also clears any effect set on the child
            // elsewhere.
            Child.Effect = HasShadow
                ? new DropShadowEffect { Color = Colors.Black, BlurRadius = ShadowSize, ShadowDepth = 0, Opacity = 0.5 }
                : null;
        }
    }
}
