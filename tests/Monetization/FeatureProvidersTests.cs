/*
 * Checks the providers that build offer and checkout feature lists, and how split tests and a
 * file-count survey change those lists. Roll builds an in-memory split-testing service with a
 * fixed random value, registers one test and installs the service globally through SplitTests.
 * Providers therefore read the chosen group on later calls, and Dispose clears that global state.
 * The Survey fake counts how often it is asked and returns a settable answer. Texts flattens a
 * list into strings, prefixing highlighted entries with "* ", so whole lists compare as arrays.
 */
using System;
using System.Linq;
using Common.Services;
using Monetization.Payments;
using Monetization.Services.TextProviders.Checkout;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.ShoppingCart;
using Monetization.Services.TextProviders.ShoppingCart.FeatureListSelectors;
using Monetization.Services.TextProviders.ShoppingCart.FeatureProviders;
using SplitTesting;
using SplitTesting.Tests;
using Tests.SplitTesting;
using Xunit;

namespace Tests.Monetization
{
    public class FeatureProvidersTests : IDisposable
    {
        class Survey : IFileCountSurveyDetector
        {
            public bool Detected;
            /// <summary>
            /// Counts calls, so a test can show that a path never consulted the survey.
            /// </summary>
            public int Asked;
            public bool IsMultipleFilesSurveyDetect() { Asked++; return Detected; }
        }

        // Rolls the split test into its first group (Enabled) or its second (Disabled).
        internal static void Roll<T>(bool enabled) where T : class, ISplitTest, new()
        {
            // A fixed random value of 0 or 1 picks the group. The test is registered before
            // Initialize so that it takes part in the roll.
            var service = new SplitTestingService(new MemoryVariantStorage(), new RemoteExperiments(), new FixedRandom(enabled ? 0 : 1));
            service.AddSplitTest<T>();
            service.Initialize();
            // Clearing first lets InitWith replace the service from an earlier Roll in the same
            // test, so only the last rolled test is active.
            SplitTests.Clear();
            SplitTests.InitWith(service);
        }

        public void Dispose() => SplitTests.Clear();

        static string[] Texts(System.Collections.Generic.List<PackFeature> features) =>
            features.Select(f => (f.IsHighlighted ? "* " : "") + f.FeatureText).ToArray();

        [Fact]
        public void OfferFeatureProvider_gives_each_kind_on_each_route_its_list_with_the_business_line_and_the_survey_entry()
        {
            var survey = new Survey();
            var provider = new OfferFeatureProvider(survey);
            // The same pairing rules hold on every route. The two trial types share a list, the
            // two subscription types share one, and lifetime and educational share one. Business
            // is the lifetime list with a highlighted commercial line first.
            var routes = new[] { OfferwallTunnel.Common, OfferwallTunnel.DvdOffer, OfferwallTunnel.Mp3Offer, OfferwallTunnel.PasteUrlOffer };
            // The download toggle is off in this build, so no list keeps "Download videos".
            foreach (var route in routes)
            {
                Assert.Equal(Texts(provider.Provide(OfferType.Trial, route)), Texts(provider.Provide(OfferType.ClickToTrialOneDollar, route)));
                Assert.Equal(Texts(provider.Provide(OfferType.SubscriptionMonth, route)), Texts(provider.Provide(OfferType.Subscription20Percent, route)));
                var lifetime = Texts(provider.Provide(OfferType.Unlimited, route));
                Assert.Equal(lifetime, Texts(provider.Provide(OfferType.EducationalDiscount, route)));
                Assert.Equal(new[] { "* Commercial use license" }.Concat(lifetime), Texts(provider.Provide(OfferType.Business, route)));
                Assert.DoesNotContain("Download videos", lifetime.Concat(Texts(provider.Provide(OfferType.Trial, route))).Select(t => t.TrimStart('*', ' ')));
            }
            // The exact lists fix order and highlighting: the Common trial list highlights two
            // lines, and the DvdOffer month list highlights all seven.
            Assert.Equal(new[] { "* Convert to MP3", "* Convert videos at full speed", "Edit videos", "Free updates", "Upload to the web", "High quality presets", "Add subtitles" },
                Texts(provider.Provide(OfferType.Trial, OfferwallTunnel.Common)));
            Assert.Equal(new[] { "* Convert to MP3", "* Convert several files at once", "* Add subtitles", "* Convert videos at full speed", "* Edit videos", "* Free updates", "* High quality presets" },
                Texts(provider.Provide(OfferType.SubscriptionMonth, OfferwallTunnel.DvdOffer)));

            // With the survey detecting many files, lifetime lists on Mp3Offer and Common start
            // with the watermark line, while PasteUrlOffer keeps "Convert to MP3" first.
            survey.Detected = true;
            Assert.Equal("* No watermark on your videos", Texts(provider.Provide(OfferType.Unlimited, OfferwallTunnel.Mp3Offer))[0]);
            Assert.Equal(new[] { "* Commercial use license", "* No watermark on your videos" }, Texts(provider.Provide(OfferType.Business, OfferwallTunnel.Common)).Take(2));
            Assert.Equal("* Convert to MP3", Texts(provider.Provide(OfferType.Unlimited, OfferwallTunnel.PasteUrlOffer))[0]);

            // In its first group, BusinessOffer299SplitTest adds the commercial line to the end of
            // the trial list, and the business list still holds it only once.
            Roll<BusinessOffer299SplitTest>(true);
            Assert.Equal("Commercial use license", Texts(provider.Provide(OfferType.Trial, OfferwallTunnel.Common)).Last());
            Assert.Single(provider.Provide(OfferType.Business, OfferwallTunnel.Common), f => f.FeatureText == "Commercial use license");
            // In the second group, the trial list ends with "Add subtitles" again.
            Roll<BusinessOffer299SplitTest>(false);
            Assert.Equal("Add subtitles", Texts(provider.Provide(OfferType.Trial, OfferwallTunnel.Common)).Last());

            // An offer type or route that the provider does not cover throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => provider.Provide(OfferType.OneYear, OfferwallTunnel.Common));
            Assert.Throws<ArgumentOutOfRangeException>(() => provider.Provide(OfferType.Unlimited, OfferwallTunnel.SpeedUp));
        }

        [Fact]
        public void FoundlingOfferFeatureProvider_highlights_three_trial_lines_and_puts_the_business_line_first()
        {
            var provider = new FoundlingOfferFeatureProvider();
            // All three lifetime types give the same seven lines, each highlighted, on either
            // route.
            var lifetime = Texts(provider.Provide(OfferType.LifetimeStandard, OfferwallTunnel.Common));
            Assert.Equal(new[] { "* Priority support", "* Speed up conversion", "* No watermark", "* Convert to MP3", "* Convert DVDs", "* Add subtitles", "* Free updates" }, lifetime);
            Assert.Equal(lifetime, Texts(provider.Provide(OfferType.LifetimeIntroductory, OfferwallTunnel.DvdOffer)));
            Assert.Equal(lifetime, Texts(provider.Provide(OfferType.LifetimeSubscriptionSix, OfferwallTunnel.Common)));
            // The softbounce trial has the same lines but highlights only the first three.
            Assert.Equal(new[] { true, true, true, false, false, false, false },
                provider.Provide(OfferType.LifetimeSoftbounceTrial, OfferwallTunnel.Common).Select(f => f.IsHighlighted));
            Assert.Equal(new[] { "* Commercial use license" }.Concat(lifetime), Texts(provider.Provide(OfferType.LifetimeBusinessSix, OfferwallTunnel.Common)));
            // Types outside the lifetime family, such as Unlimited, throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => provider.Provide(OfferType.Unlimited, OfferwallTunnel.Common));
        }

        [Fact]
        public void CheckoutTextProviderFactory_gives_trial_month_and_lifetime_texts_by_product()
        {
            var factory = new CheckoutTextProviderFactory();
            // Price, pack and offer type are fixed here; the tests vary only the product.
            ICheckoutTextProvider For(Products product) => factory.GetTextProvider(new Offer(10m, product, PackType.Mega, OfferType.Unlimited));

            var trial = For(Products.Business2020TrialSubscription);
            // Providers are shared static instances, so Same checks identity.
            Assert.Same(CheckoutTextProvider.OneWeekTrial, trial);
            // Texts are plain strings with \n line breaks. The footer keeps its %price% and %date%
            // placeholders unfilled.
            Assert.Equal("Features of the 2 products\n- Convert videos at full speed\n- Convert to MP3\n\n\n\nSpecial offer", trial.Description);
            Assert.Equal("Special price\nYou will be charged %price% on %date%.\nCancel the trial at any time.", trial.CheckoutFooter);
            Assert.Equal(new[] { "The payment failed.", "Thank you for your purchase!", "Loading the checkout..." },
                new[] { trial.ErrorPopupText, trial.SuccessPopupText, trial.LoadingPopupText });
            Assert.Same(CheckoutTextProvider.MonthSubscription, For(Products.Fl20230123SubscriptionMonthly));
            var lifetime = For(Products.MegaPackEverywhereUnlimited);
            Assert.Same(CheckoutTextProvider.Lifetime, lifetime);
            Assert.StartsWith("All product features\n- Convert videos at full speed\n- Convert to MP3\n", lifetime.Description);
            Assert.EndsWith("- Add subtitles\n\nSpecial offer", lifetime.Description);
            // The lifetime title and footer are both empty strings.
            Assert.Equal("", lifetime.Title + lifetime.CheckoutFooter);
        }

        /// <summary>
        /// Builds the factory with real selectors. Each selector gets the survey and one provider
        /// per case: foundling, file-count survey, default and download-enabled build. The
        /// all-features selector also gets a business provider.
        /// </summary>
        static ShoppingCartTextProviderFactory Cart(Survey survey) => new ShoppingCartTextProviderFactory(
            new OneWeekTrialShoppingCartFeatureListSelector(survey, new ShoppingCartOneWeekTrialFoundlingFeatureProvider(),
                new ShoppingCartOneWeekTrialFileCountSurveyFeatureProvider(), new ShoppingCartOneWeekTrialDefaultFeatureProvider(),
                new ShoppingCartOneWeekTrialDownloadEnabledBuildFeatureProvider()),
            new AllFeaturesShoppingCartFeatureListSelector(survey, new ShoppingCartAllFeatureFoundlingFeatureProvider(),
                new ShoppingCartAllFeatureFileCountSurveyFeatureProvider(), new ShoppingCartAllFeatureDefaultFeatureProvider(),
                new ShoppingCartAllFeatureDownloadEnabledBuildFeatureProvider(), new ShoppingCartAllFeatureBusinessFeatureProvider()));

        [Fact]
        public void ShoppingCartTextProviderFactory_chooses_the_feature_lists_as_the_split_tests_and_survey_say()
        {
            var survey = new Survey { Detected = true };
            var cart = Cart(survey);
            Assert.Equal("Convert videos at full speed", cart.AllFeatures.ProductFeatures[0]);
            Assert.Equal("Priority support", cart.AllFeatures.Mp3ProductFeatures[0]);
            Assert.Equal("Features of the 2 products", cart.OneWeekTrial.InAppCheckoutTwoProductFeaturesTitle);
            Assert.Equal("Features of the 3 products", cart.OneWeekTrial.Mp3InAppCheckoutTwoProductFeaturesTitle);
            // Before any roll, the lists come from the default providers, and the survey is never
            // asked even though it would answer yes.
            Assert.Equal(0, survey.Asked);

            // With the survey split test rolled in, the survey's answer picks the list. The answer
            // is read again on each property access, so turning it off switches back to the
            // default list.
            Roll<FileCountSurveyMainSplitTest>(true);
            Assert.Equal("No watermark on your videos", cart.AllFeatures.UrlProductFeatures[0]);
            Assert.Equal("No watermark on your videos", cart.OneWeekTrial.ProductFeatures[0]);
            survey.Detected = false;
            Assert.Equal("Convert videos at full speed", cart.AllFeatures.ProductFeatures[0]);

            // This Roll clears the survey roll, so only the business test is active. It puts the
            // commercial line first in the all-features lists and leaves the one-week trial list
            // unchanged.
            Roll<BusinessOfferSplitTest>(true);
            var all = cart.AllFeatures;
            Assert.Equal(new[] { "Commercial use license", "Convert videos at full speed" }, all.ProductFeatures.Take(2));
            Assert.Equal("Commercial use license", all.DvdProductFeatures[0]);
            Assert.Equal("Convert videos at full speed", cart.OneWeekTrial.ProductFeatures[0]);
            // The second group restores the default first line.
            Roll<BusinessOfferSplitTest>(false);
            Assert.Equal("Convert videos at full speed", cart.AllFeatures.ProductFeatures[0]);
        }
    }
}
