/*
 * Checks the text providers of the monetization assembly. Some checks apply to every concrete
 * implementation found by reflection; others pin down the exact strings of single providers. All
 * finds each non-abstract type in the assembly that holds BasePack and implements T with a public
 * parameterless constructor, and creates one of each. The additional-item factory is checked for
 * its three add-ons and for its refusal message. The speed-up feature provider's four lists are
 * checked for length, order and highlighting.
 */
using System;
using System.Linq;
using System.Resources;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services.TextProviders.AdditionalItems;
using Monetization.Services.TextProviders.InApp;
using Monetization.Services.TextProviders.KingLevel;
using Monetization.Services.TextProviders.PackFeatures;
using Monetization.Services.TextProviders.PackForms;
using Monetization.Services.TextProviders.PackInstalled;
using Xunit;

namespace Tests.Monetization
{
    public class TextProvidersTests
    {
        /// <summary>
        /// GetConstructor with Type.EmptyTypes finds only a public parameterless constructor, so
        /// providers that need arguments are skipped instead of failing in
        /// Activator.CreateInstance.
        /// </summary>
        static T[] All<T>() => typeof(BasePack).Assembly.GetTypes()
            .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null)
            .Select(t => (T)Activator.CreateInstance(t)).ToArray();

        [Fact]
        public void Pack_form_installed_king_level_and_in_app_providers_give_their_texts()
        {
            var forms = All<IPackFormsTextProvider>();
            // Exactly six form text providers have a parameterless constructor, so adding or
            // removing one changes this count.
            Assert.Equal(6, forms.Length);
            // Concatenating the three texts treats null as empty, so this passes as long as at
            // least one of them has text.
            Assert.All(forms, f => Assert.False(string.IsNullOrEmpty(f.PurchaseHeader + f.PurchaseBodyTopText + f.PayPalButtonText)));
            Assert.All(forms, f => Assert.Equal("Extra features", f.ExtraFeaturesTitle));
            var trial = new MegaPackEverywhereTrialFormsTextProvider();
            Assert.Equal(new[] { "Buy the Mega Pack", "Trial", "Subscription", "Lifetime", "For business and commercial use" },
                new[] { trial.PurchaseHeader, trial.DescriptionTextForWeekSubscriptionOffer, trial.DescriptionTextForMonthSubscriptionOffer, trial.DescriptionTextForUnlimitedOffer, trial.BusinessPackSubheader });
            Assert.Null(trial.PurchaseBodyAdditionalDescriptionText);
            Assert.Contains("80", new MegaPackEverywhereNewDesignFormsTextProvider().PurchaseBodyDescriptionText);

            var installed = All<IPackInstalledTextProvider>();
            // Unlike the form check, each of the three installed-window texts must be non-empty on
            // its own.
            Assert.All(installed, i => Assert.False(string.IsNullOrEmpty(i.PackInstalledWindowTitle) || string.IsNullOrEmpty(i.PackInstalledWindowText) || string.IsNullOrEmpty(i.PackInstalledButtonText)));
            var gold = new GoldPackInstalledTextProvider();
            Assert.Equal(new[] { "Gold Pack installed", "The Gold Pack was installed successfully.", "OK" },
                new[] { gold.PackInstalledWindowTitle, gold.PackInstalledWindowText, gold.PackInstalledButtonText });
            // The name passed in appears in both the title and the body text.
            var named = new PackInstalledTextProvider("Gold Pack");
            Assert.All(new[] { named.PackInstalledWindowTitle, named.PackInstalledWindowText }, t => Assert.Contains("Gold Pack", t));

            var king = new KingLevelFormsTextProvider();
            Assert.Equal(new[] { "Download in high quality", "Convert to MP3 and AVI", "No branding", "Free updates" }, king.KingPackFeatures);
            Assert.Equal("Buy", king.PayWithCardButtonText);
            Assert.Equal("Install the Web Pack", new WebPackInAppPaymentTextProvider().Title);
            // ExitOfferTextProvider touches WPF's Application, so its subheader format is checked alone.
            var part2 = new ResourceManager("Monetization.Resources.Monetization", typeof(BasePack).Assembly).GetString("ExitOfferSubheaderPart2");
            Assert.Contains("€", string.Format(part2, Currency.Euro.ToCurrencySign()));
            // The formatted text depends on the currency passed, so the dollar and euro versions
            // must differ.
            Assert.NotEqual(string.Format(part2, Currency.Usd.ToCurrencySign()), string.Format(part2, Currency.Euro.ToCurrencySign()));
        }

        [Fact]
        public void AdditionalItemTextProviderFactory_gives_each_add_on_its_texts_and_refuses_other_products()
        {
            var factory = new AdditionalItemTextProviderFactory();
            var texts = new[] { Products.ProgramActivationKey, Products.DownloadInsuranceService, Products.TechnicalSupport }
                .Select(p => factory.GetTextProvider(p)).Select(t => t.Title + ": " + t.Description);
            Assert.Equal(new[] { "Program activation key: Your activation key, sent by e-mail.", "Download insurance: Download your purchase again at any time.",
                "Technical support: Help from our support team." }, texts);
            // Any product that is not an add-on is refused, and the product's name appears in the
            // exception message.
            Assert.Equal("product MegaPackEverywhereUnlimited is not additional item!",
                Assert.Throws<ArgumentException>(() => factory.GetTextProvider(Products.MegaPackEverywhereUnlimited)).Message);
        }

        [Fact]
        public void Speed_up_foundling_features_and_their_business_full_and_short_lists()
        {
            var provider = new MegaPackSpeedUpFoundlingFeaturesTextProvider();
            Assert.Equal(7, provider.PackFeatures.Count);
            // Only the first four of the seven pack features are highlighted.
            Assert.Equal(new[] { true, true, true, true, false, false, false }, provider.PackFeatures.Select(f => f.IsHighlighted));
            Assert.Equal("Convert DVDs", provider.PackFeatures[0].FeatureText);

            var business = provider.GetBusinessFeatures();
            Assert.Equal("Commercial use license", business[0].FeatureText);
            // The business list has eight features, each highlighted, and starts with the
            // commercial-use license.
            Assert.True(business.All(f => f.IsHighlighted) && business.Count == 8);
            var full = provider.GetFullStandartFeatures();
            // The full list starts with the first pack feature and ends with the commercial-use
            // license, and seven of its items are highlighted.
            Assert.Equal(new[] { "Convert DVDs", "Commercial use license" }, new[] { full.First().FeatureText, full.Last().FeatureText });
            Assert.Equal(7, full.Count(f => f.IsHighlighted));
            var shortList = provider.GetShortListFeatures();
            // The short list has eight items with the same four-highlighted prefix as
            // PackFeatures.
            Assert.Equal(new[] { true, true, true, true, false, false, false, false }, shortList.Select(f => f.IsHighlighted));
            // Building the other lists leaves the provider's own features unchanged, so the fifth
            // feature is still not highlighted.
            Assert.False(provider.PackFeatures[4].IsHighlighted);
        }
    }
}
