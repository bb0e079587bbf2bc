/*
 * Drives the offer panel and pack window view models through in-test texts, features and designs,
 * with no real UI. The offer panel is checked for its layout, which depends on the number of
 * offers, and for its duplicate-type refusal, default lifetime selection and description
 * switching. It is also checked for its payment events and for the busy flag, which hiding clears.
 * The window is checked to show exactly one of its three panels at a time, to reject a panel it
 * does not own, and to raise CloseClicked while hiding the offer panel on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Monetization.Model;
using Monetization.Payments;
using Monetization.Services.DesignProviders;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.ViewModels;
using SplitTesting.Tests;
using Xunit;

namespace Tests.Monetization
{
    public class ViewModelsTests
    {
        /// <summary>
        /// Each text returns a distinct marker word, so an assertion shows which property the view
        /// model read.
        /// </summary>
        class Texts : IPackFormsTextProvider
        {
            public string PurchaseHeader => "header";
            public string PurchaseBodyTopText => "top";
            public string PurchaseBodyDescriptionText => "description";
            public string PurchaseBodyAdditionalDescriptionText => "additional";
            public string DescriptionTextForUnlimitedOffer => "lifetime";
            public string DescriptionTextForWeekSubscriptionOffer => "week";
            public string DescriptionTextForMonthSubscriptionOffer => "month";
            public string BusinessPackSubheader => "business";
            public string ExtraFeaturesTitle => "extra";
            public string PayPalButtonText => "PayPal";
            public string PayWithCardButtonText => "Card";
        }

        class Features : IOfferFeatureProvider
        {
            /// <summary>
            /// Returns one feature whose text names the offer type and tunnel it was asked for,
            /// which shows what the view model passed in.
            /// </summary>
            public List<PackFeature> Provide(OfferType offerType, OfferwallTunnel offerwallTunnel) =>
                new List<PackFeature> { new PackFeature { FeatureText = offerType + " in " + offerwallTunnel } };
        }

        /// <summary>
        /// The price is 10 plus the offer type's enum value, so each type gets its own price; the
        /// product is always the same.
        /// </summary>
        static IOffer Offer(OfferType type, PackType pack = PackType.Mega) => new Offer(10m + (int)type, Products.MegaPackEverywhereUnlimited, pack, type);

        /// <summary>
        /// Every panel built here uses the DvdOffer tunnel, which the feature texts asserted below
        /// echo.
        /// </summary>
        static OfferViewModel Panel(params OfferType[] types) =>
            new OfferViewModel(types.Select(t => Offer(t)), new Texts(), new Features(), OfferwallTunnel.DvdOffer);

        [Fact]
        public void OfferViewModel_lays_out_the_offers_selects_the_lifetime_one_and_pays_with_the_selection()
        {
            // The layout follows the offer count: two, three and four offers give TwoPrices,
            // ThreePrices and FourPrices.
            Assert.Equal(OfferPricesViewType.TwoPrices, Panel(OfferType.Unlimited, OfferType.Business).OfferPricesViewType);
            Assert.Equal(OfferPricesViewType.ThreePrices, Panel(OfferType.Unlimited, OfferType.Business, OfferType.SubscriptionWeek).OfferPricesViewType);
            var panel = Panel(OfferType.Unlimited, OfferType.Business, OfferType.SubscriptionWeek, OfferType.SubscriptionMonth);
            Assert.Equal(OfferPricesViewType.FourPrices, panel.OfferPricesViewType);
            // Two offers of the same type are refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => Panel(OfferType.Unlimited, OfferType.Unlimited));
            Assert.Equal(PaymentButtonCountsVariants.OneButton, panel.PaymentButtonCountsVariant);
            // A single offer from the MessageDiscountDtp pack switches the panel to two payment
            // buttons, while the Mega pack panel above has one.
            Assert.Equal(PaymentButtonCountsVariants.TwoButtons,
                new OfferViewModel(new[] { Offer(OfferType.Unlimited, PackType.MessageDiscountDtp) }, new Texts(), new Features(), OfferwallTunnel.Common).PaymentButtonCountsVariant);

            // The lifetime offer is selected by default, so the description and features start
            // from Unlimited.
            Assert.Equal(OfferType.Unlimited, panel.SelectedOffer.Type);
            Assert.Equal("lifetime", panel.DescriptionLabelText);
            Assert.Equal("Unlimited in DvdOffer", panel.PackFeatures.Single().FeatureText);
            Assert.True(panel.IsPackFeaturesVisible);
            FeatureProvidersTests.Roll<BusinessOffer299SplitTest>(true);
            // While the split test is on, a panel with a business offer also exposes
            // non-commercial features, built for the Unlimited type.
            Assert.Equal("Unlimited in DvdOffer", Panel(OfferType.Unlimited, OfferType.Business).NonCommercialPackFeatures.Single().FeatureText);
            // The split test registry is static, so clearing it here keeps the rolled-on test from
            // affecting anything that follows.
            global::SplitTesting.SplitTests.Clear();
            panel.SelectedOfferType = OfferType.SubscriptionWeek;
            Assert.Equal("week", panel.DescriptionLabelText);

            var paid = new List<string>();
            // The handler records IsBusy while the event is raised; the expected True shows the
            // panel is already busy when it notifies listeners.
            panel.OnPayPalButtonClicked += o => paid.Add("paypal " + o.Type + " busy " + panel.IsBusy);
            panel.OnPayWithCardButtonClicked += o => paid.Add("card " + o.Type);
            panel.OnPayWithCardFromPriceLabelClicked += o => paid.Add("price " + o.Type);
            panel.OnAlreadyHaveKeyButtonClicked += () => paid.Add("key");
            // Each command raises its event with the offer selected at that moment, which is the
            // weekly one after the change above.
            panel.PayPalCommand.Execute(null);
            panel.PayWithCardCommand.Execute(null);
            panel.PayWithCardFromPriceCommand.Execute(null);
            Assert.True(panel.IsBusy);
            // Hiding the panel clears the busy flag, and the already-have-key command leaves it
            // cleared.
            panel.IsVisible = false;
            Assert.False(panel.IsBusy);
            panel.AlreadyHaveKeyCommand.Execute(null);
            Assert.False(panel.IsBusy);
            Assert.Equal(new[] { "paypal SubscriptionWeek busy True", "card SubscriptionWeek", "price SubscriptionWeek", "key" }, paid);
            panel.IsVisible = true;
            // Showing the panel again resets the selection to the lifetime offer.
            Assert.Equal(OfferType.Unlimited, panel.SelectedOfferType);
        }

        /// <summary>
        /// One class stands in for both the enter-key and waiting-key panels, since each needs only
        /// an IsVisible flag.
        /// </summary>
        class Panel2 : IEnterKeyViewModel, IWaitingKeyViewModel
        {
            public bool IsVisible { get; set; }
        }

        class Design : IOfferDesignProvider
        {
            public OfferDesign GetOfferDesign() => OfferDesign.BusinessOfferButton;
        }

        [Fact]
        public void PackStateViewModel_shows_one_panel_at_a_time_and_closes()
        {
            var offer = Panel(OfferType.Unlimited, OfferType.Business);
            var enterKey = new Panel2 { IsVisible = true };
            var waiting = new Panel2();
            // The title comes from the texts' PurchaseHeader and the design from the design
            // provider.
            var window = new PackStateViewModel(new Texts(), new Design()) { OfferViewModel = offer, EnterKeyViewModel = enterKey, WaitingKeyViewModel = waiting };
            Assert.Equal("header", window.Title);
            Assert.Equal(OfferDesign.BusinessOfferButton, window.OfferDesign);

            window.SwitchTo(waiting);
            // Switching shows only the target panel and hides the other two, including the
            // enter-key panel that started out visible.
            Assert.Equal(new[] { false, false, true }, new[] { offer.IsVisible, enterKey.IsVisible, waiting.IsVisible });
            window.SwitchTo(offer);
            Assert.Equal(new[] { true, false, false }, new[] { offer.IsVisible, enterKey.IsVisible, waiting.IsVisible });
            // A panel that is not one of the window's three is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => window.SwitchTo(new Panel2()));

            var closed = 0;
            window.CloseClicked += () => closed++;
            window.CloseCommand.Execute(null);
            Assert.Equal(1, closed);
            // The close command raises CloseClicked once and hides the offer panel.
            Assert.False(offer.IsVisible);
        }
    }
}
