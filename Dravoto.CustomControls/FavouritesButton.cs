/*
 * Shows a button whose template star image toggles a favourite flag on mouse down, switches the
 * image's tooltip between two configured texts and raises the bubbling IsFavouriteChanged event.
 * OnApplyTemplate hooks the image and sets the first tooltip from the current flag.
 */
#region

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace Dravoto.CustomControls
{
    public class FavouritesButton : Button
    {
        #region Constants

        /// <summary>
        /// The name of the template image that receives the clicks and carries the tooltip.
        /// </summary>
        private const string PartImageStar = "imageStar";

        #endregion

        #region TemplateParts

        /// <summary>
        /// Changed by clicking the star. Setting it from code neither updates the tooltip nor
        /// raises IsFavouriteChanged, because the change callback does nothing.
        /// </summary>
        public bool IsFavourite
        {
            get { return (bool) GetValue(IsFavouriteProperty); }
            set { SetValue(IsFavouriteProperty, value); }
        }

        public static readonly DependencyProperty IsFavouriteProperty
            = DependencyProperty.Register("IsFavourite", typeof (bool), typeof (FavouritesButton),
                                          new PropertyMetadata(false, OnIsFavouritePropertyChanged));

        private static void OnIsFavouritePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region Routed Events

        /// <summary>
        /// Registered under the name IsFavouriteChanged and raised only through IsFavouriteEvent.
        /// The star handler calls that method after the flag and tooltip are updated, so handlers
        /// read the new IsFavourite.
        /// </summary>
        public static readonly RoutedEvent IsFavouritePropertyEvent
            = EventManager.RegisterRoutedEvent("IsFavouriteChanged",
                                               RoutingStrategy.Bubble,
                                               typeof (RoutedEventHandler),
                                               typeof (FavouritesButton)
            );


        public event RoutedEventHandler IsFavouriteChanged
        {
            add { AddHandler(IsFavouritePropertyEvent, value); }
            remove { RemoveHandler(IsFavouritePropertyEvent, value); }
        }

        /// <summary>
        /// Public so other code can raise the change event too; RaiseEvent fills in this button as
        /// the source, since the arguments leave it unset.
        /// </summary>
        public void IsFavouriteEvent()
        {
            var routedEventArgs = new RoutedEventArgs(IsFavouritePropertyEvent);

            RaiseEvent(routedEventArgs);
        }

        #endregion

        #region Properties

        internal Image ImageStar { get; set; }

        #region Tooltip Dependency properties

        /// <summary>
        /// Shown while IsFavourite is false; a null value leaves whatever tooltip the image already
        /// has.
        /// </summary>
        public string StarToFavToolTip
        {
            get { return (string) GetValue(StarToFavToolTipProperty); }
            set { SetValue(StarToFavToolTipProperty, value); }
        }

        public static readonly DependencyProperty StarToFavToolTipProperty
            = DependencyProperty.Register("StarToFavToolTip", typeof (string), typeof (FavouritesButton),
                                          new PropertyMetadata(null, null));

        /// <summary>
        /// Shown while IsFavourite is true, with the same null rule.
        /// </summary>
        public string StarFromFavToolTip
        {
            get { return (string) GetValue(StarFromFavToolTipProperty); }
            set { SetValue(StarFromFavToolTipProperty, value); }
        }

        public static readonly DependencyProperty StarFromFavToolTipProperty
            = DependencyProperty.Register("StarFromFavToolTip", typeof (string), typeof (FavouritesButton),
                                          new PropertyMetadata(null, null));

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Expects the template to contain the star image. The tooltip follows the flag at this
        /// moment; for example, IsFavourite true with StarFromFavToolTip set shows that text.
        /// </summary>
        public override void OnApplyTemplate()
        {
            ImageStar = GetTemplateChild(PartImageStar) as Image;

            ImageStar.MouseDown += ImageStar_MouseDown;

            if (!IsFavourite)
            {
                if (StarToFavToolTip != null)
                {
                    ImageStar.ToolTip = StarToFavToolTip;
                }
            }
            else
            {
                if (StarFromFavToolTip != null)
                {
                    ImageStar.ToolTip = StarFromFavToolTip;
                }
            }
        }

        /// <summary>
        /// Flips the flag, shows the tooltip for the new state and then raises the event. For
        /// example, a click on a non-favourite sets IsFavourite true and shows StarFromFavToolTip.
        /// Handled stops the mouse-down from routing further.
        /// </summary>
        private void ImageStar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (IsFavourite)
            {
                IsFavourite = false;

                if (StarToFavToolTip != null)
                {
                    ImageStar.ToolTip = StarToFavToolTip;
                }
            }
            else
            {
                IsFavourite = true;

                if (StarFromFavToolTip != null)
                {
                    ImageStar.ToolTip = StarFromFavToolTip;
                }
            }

            IsFavouriteEvent();

            e.Handled = true;
        }

        #endregion
    }
}
