/*
 * Names every product the payment code can refer to in one enum with implicit values, running from
 * Unknown at 0 to MegaPackSubscription6MonthSB at 201. Because no member has an explicit number,
 * each value depends on position: deleting or inserting a member renumbers everything after it, so
 * new entries belong at the end. Retired members are kept but tagged Obsolete, so any reference to
 * them produces a warning carrying the given message. The System import serves that attribute, and
 * the SplitTesting imports serve the attribute and test type on
 * MegaPackEverywhereUnlimitedBusiness.
 */
using System;
using SplitTesting;
using SplitTesting.Tests;

namespace Monetization.Payments
{
    public enum Products
    {
        /// <summary>
        /// Unknown is 0, so default(Products) and fields never assigned read as Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// These take values 1 and 2 and carry no Obsolete mark, so references to them produce no
        /// warnings.
        /// </summary>
        InfinitePackUnlimited,
        InfinitePackOneYear,

        
        /// <summary>
        /// Every member from 3 to 54 carries Obsolete with the FVC message. They still hold their
        /// positions, so FvcKingLevel stays 9 and later members keep their numbers.
        /// </summary>
        [Obsolete("must not use in FVC")]
        WebPackOneYear,
        [Obsolete("must not use in FVC")]
        GoldPackOneYear,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackOneYear,
        [Obsolete("must not use in FVC")]
        SubtitlesPackOneYear,
        [Obsolete("must not use in FVC")]
        SuperSpeedPackOneYear,
        [Obsolete("must not use in FVC")]
        Mp3PackOneYear,
        [Obsolete("must not use in FVC")]
        FvcKingLevel,

        /// <summary>
        /// The Gold variants are 10 to 13. SuperSpeed, Web, Mp3, RemoveBranding and Subtitles
        /// repeat the same four variants, while Mega has only the two preselected ones at 22 and
        /// 23.
        /// </summary>
        [Obsolete("must not use in FVC")]
        GoldPackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        GoldPackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        GoldPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        GoldPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        SuperSpeedPackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        SuperSpeedPackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        SuperSpeedPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        SuperSpeedPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        WebPackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        WebPackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        WebPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        WebPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        MegaPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        MegaPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        Mp3PackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        Mp3PackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        Mp3PackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        Mp3PackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        RemoveBrandingPackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        SubtitlesPackOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        SubtitlesPackSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        SubtitlesPackOneMonthPreselected,
        [Obsolete("must not use in FVC")]
        SubtitlesPackSixMonthsPreselected,

        [Obsolete("must not use in FVC")]
        RemoveBrandingPackNewDesignOneMonthSubscription,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackNewDesignSixMonthsSubscription,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackNewDesignUnlimited,

        /// <summary>
        /// Promotion pairs run from 39 to 52, one-month then six-months for each pack in turn.
        /// </summary>
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        RemoveBrandingPackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        SubtitlesPackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        SubtitlesPackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        WebPackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        WebPackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        SuperSpeedPackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        SuperSpeedPackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        Mp3PackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        Mp3PackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        GoldPackOneMonthSubscriptionPromotion,
        [Obsolete("must not use in FVC")]
        GoldPackSixMonthsSubscriptionPromotion,

        [Obsolete("must not use in FVC")]
        MegaPackOneMonthSubscriptionPomotion,
        [Obsolete("must not use in FVC")]
        MegaPackSixMonthsSubscriptionPomotion,

        /// <summary>
        /// These are the last obsolete members, 53 and 54, so MegaPackUnlimited after them is 55.
        /// </summary>
        [Obsolete("must not use in FVC")]
        MegaPackTrialOneWeekSubscriptionExWs218,
        [Obsolete("must not use in FVC")]
        MegaPackOneWeekSubscriptionPromotion10ExWs218,

        /// <summary>
        /// This is the first unmarked run after the obsolete block: MegaPackUnlimited is 55,
        /// MegaPackEverywhereUnlimited is 56 and WebPackUnlimited is 57.
        /// </summary>
        MegaPackUnlimited,
        MegaPackEverywhereUnlimited,
        WebPackUnlimited,

        MegaPackEverywhereSale,

        MegaPackOneWeekTrialSpecial,
        WebPackSale,

        /// <summary>
        /// Unlimited and Sale pairs for each pack run from GoldPackUnlimited at 61 to Mp3PackSale
        /// at 70.
        /// </summary>
        GoldPackUnlimited,
        GoldPackSale,
        RemoveBrandingPackUnlimited,
        RemoveBrandingPackSale,

        SubtitlesPackUnlimited,
        SubtitlesPackSale,
        SuperSpeedPackUnlimited,
        SuperSpeedPackSale,

        Mp3PackUnlimited,
        Mp3PackSale,

        /// <summary>
        /// SuperSalePack is 71 and FvcExitOffer is 72.
        /// </summary>
        SuperSalePack,

        FvcExitOffer,
        
        /// <summary>
        /// This member is 73. Its attribute references BusinessOfferSplitTest, the same type named
        /// on the business price getters in the price provider interfaces.
        /// </summary>
        [ShouldBeRemovedWithExperiment(typeof(BusinessOfferSplitTest))]
        MegaPackEverywhereUnlimitedBusiness,
        
        /// <summary>
        /// These 29 consecutive members run from MegaPackOneMonthSubscription at 74 to
        /// MegaPackEverywhereOneMonth20HonestSubscription at 102.
        /// </summary>
        MegaPackOneMonthSubscription,
        MegaPackSixMonthsSubscription,
        /// <summary>
        /// Week and second-position month promotions for each pack fill 76 to 85. Gold adds
        /// Unlimited variants, which take 86 to 89.
        /// </summary>
        RemoveBrandingPackOneWeekSubscriptionPromotion,
        RemoveBrandingPackOneMonthSecondPositionSubscriptionPromotion,
        SubtitlesPackOneWeekSubscriptionPromotion,
        SubtitlesPackOneMonthSecondPositionSubscriptionPromotion,
        WebPackOneWeekSubscriptionPromotion,
        WebPackOneMonthSecondPositionSubscriptionPromotion,
        SuperSpeedPackOneWeekSubscriptionPromotion,
        SuperSpeedPackOneMonthSecondPositionSubscriptionPromotion,
        Mp3PackOneWeekSubscriptionPromotion,
        Mp3PackOneMonthSecondPositionSubscriptionPromotion,
        GoldPackOneWeekSubscriptionPromotion,
        GoldPackOneWeekSubscriptionUnlimited,
        GoldPackOneMonthSecondPositionSubscriptionPromotion,
        GoldPackOneMonthSubscriptionUnlimited,
        /// <summary>
        /// MegaPackEverywhere week and month subscriptions are 90 to 93, each followed by its
        /// Unlimited twin.
        /// </summary>
        MegaPackEverywhereOneWeekSubscription,
        MegaPackEverywhereOneWeekSubscriptionUnlimited,
        MegaPackEverywhereOneMonthSubscription,
        MegaPackEverywhereOneMonthSubscriptionUnlimited,
        MegaPackEverywhereExitOffer,
        MegaPackWeeklySubscriptionGiftCard,
        MegaPackTrialOneWeekSubscription,
        MegaPackWithoutSubscriptionUnlimited,
        MegaPackWithoutSubscriptionOneYear,
        MegaPackWithoutSubscriptionExitOffer,
        MegaPackWithoutSubscriptionSale,
        MegaPackEverywhereOneMonth60HonestSubscription,
        MegaPackEverywhereOneMonth20HonestSubscription,

        /// <summary>
        /// The one-week trials for each pack are 103 to 108.
        /// </summary>
        RemoveBrandingPackOneWeekTrial,
        SuperSpeedPackOneWeekTrial,
        GoldPackOneWeekTrial,
        SubtitlesPackOneWeekTrial,
        Mp3PackOneWeekTrial,
        WebPackOneWeekTrial,

        /// <summary>
        /// These take values 109 to 117. Number suffixes in names do not set values; for example,
        /// MegaPackEverywhereSale40 is 110.
        /// </summary>
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod,
        MegaPackEverywhereSale40,
        MegaPackEverywhereSale50,
        MegaPackEverywhereExitOffer10,
        MegaPackEverywhereExitOffer30,
        MegaPackEverywhereExitOffer40,
        MegaPackEverywhereUnlimited80,
        MegaPackEverywhereUnlimited100,
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod30,

        /// <summary>
        /// This member is 118 and sits between two AsFirstPeriod entries, so their values are 117
        /// and 119 rather than adjacent.
        /// </summary>
        MegaPackZeroSubscriptionInitial,

        MegaPackTrialOneWeekSubscriptionAsFirstPeriod40,
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod40ImprovedEmails,

        /// <summary>
        /// These take values 121 to 130; MegaPackTrialOneWeekSubscriptionAsFirstPeriod01 is 130,
        /// not 1.
        /// </summary>
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod60,
        MegaPackEverywhereOneMonthHonestSubscription30,
        MegaPackEverywhereOneMonthHonestSubscription40,
        MegaPackEverywhereOneMonthHonestSubscription60,
        MegaPackEverywhereLifeTime50,
        MegaPackEverywhereLifeTime40,
        MegaPackEverywhereSale30,
        MegaPackEverywhereSale20,
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod5,
        MegaPackTrialOneWeekSubscriptionAsFirstPeriod01,
        /// <summary>
        /// PremiumUnlimited is 131 and has no Obsolete mark, unlike PremiumOneYear next to it.
        /// </summary>
        PremiumUnlimited,

        /// <summary>
        /// From here Obsolete carries the FVD message instead. The marked members are 132, 134 to
        /// 138, 141 and 142.
        /// </summary>
        [Obsolete("must not use in FVD")]
        PremiumOneYear,
        /// <summary>
        /// PremiumSale is 133 and stays unmarked between obsolete members.
        /// </summary>
        PremiumSale,

        [Obsolete("must not use in FVD")]
        ConversionPremiumUnlimited,
        [Obsolete("must not use in FVD")]
        ConversionPremiumOneYear,
        [Obsolete("must not use in FVD")]
        ConversionPremiumSale,

        [Obsolete("must not use in FVD")]
        FvdRemoveBrandingPackUnlimited,
        [Obsolete("must not use in FVD")]
        FvdRemoveBrandingPackOneYear,
        /// <summary>
        /// FvdRemoveBrandingPackSale is 139 and FvdKingLevel is 140, both unmarked. FvcKingLevel at
        /// 9 and KingLevel at 185 are separate values.
        /// </summary>
        FvdRemoveBrandingPackSale,
        FvdKingLevel,

        [Obsolete("must not use in FVD")]
        FvdRemoveBrandingSubscriptionMonth,
        [Obsolete("must not use in FVD")]
        FvdPremiumPackSubscriptionMonth,

        /// <summary>
        /// These are unmarked and take 143 and 144.
        /// </summary>
        FvdPremiumPackSubscriptionMonthSecondVer,
        FvdPremiumPackSubscriptionSixMonthSecondVer,

        /// <summary>
        /// MegaPackOneYear is 145, distinct from MegaPackWithoutSubscriptionOneYear at 98.
        /// </summary>
        MegaPackOneYear,

        /// <summary>
        /// These take values 146 to 148.
        /// </summary>
        DownloadInsuranceService,
        ProgramActivationKey,
        TechnicalSupport,

        /// <summary>
        /// These twelve consecutive members take 149 to 160.
        /// </summary>
        RegularIVMegaTwoWeeksTrialSubscriptionPreConversion,
        RegularIVMegaTwoWeeksTrialSubscriptionPostConversion,
        RegularIVMegaTwoWeeksTrialSubscriptionPreConversionSpecial,
        Business2020TrialSubscription,
        DravotoOneWeekTrialSubscriptionPreConversion,
        DravotoOneWeekTrialSubscriptionPostConversion,
        DravotoOneWeekTrialSubscriptionPreConversionSpecial,
        DravotoDLMega201905PreConversionMonthWithDiscount,
        DravotoDLMega201905PostConversionMonthWithDiscount,
        DravotoDLMega201905PreConversionMonthWithoutDiscount,
        DravotoDLMega201905PostConversionMonthWithoutDiscount,
        Fl20230123SubscriptionMonthly,

        /// <summary>
        /// The final run takes 161 to 201, and no member in it is marked Obsolete.
        /// </summary>
        FsCtxPremiumSale,
        FsCtxPremiumSaleAnnual,
        FsCtxPremiumSaleExit,
        FsCtxUnlimitedPremium,
        FsCtxAnnualPremium,
        FsCtxUnlimitedPro,
        FsCtxAnnualPro,
        FsCtxUnlimitedBlueRay,
        FsCtxAnnualBlueRay,
        FsCtxEndlessVideo,
        FsCsrtRemoveBranding1Month,
        FsCsrtEssentialPremium1Month,
        Dravoto89_SubscriptionPremium_1Month,
        Dravoto89_SubscriptionPremium_6Months,
        FsMegaPackOneMonthTrial,
        FsMegaPackEverywhereOneTimeTrialV2,
        NewSubscriptionWeek,
        MegaPackOneMonthTrial,
        /// <summary>
        /// These take values 179 to 181.
        /// </summary>
        FVDPremiumPackSubscription1WeekTrialUnlimited,
        FVDPremiumPackSubscription1WeekSubPromotion,
        FVDPremiumPackSubscription1WeekTrialUnlimitedOffer,
        /// <summary>
        /// GoldPackUnlimitedA is 182, a separate value from GoldPackUnlimited at 61 and
        /// GoldPackUnlimitedExitOffer at 183.
        /// </summary>
        GoldPackUnlimitedA,
        GoldPackUnlimitedExitOffer,
        GoldPack1YearA,
        KingLevel,
        /// <summary>
        /// FVDPremiumPack at 186 through FVDPremiumPack1YearAlternative at 195 are interleaved with
        /// Premium and PremiumConversion entries.
        /// </summary>
        FVDPremiumPack,
        FVDPremiumPackUnlimited,
        FVDPremiumPack1Year,
        PremiumPackSale,
        PremiumPackSaleExitOffer,
        PremiumPackSaleOffer,
        PremiumConversionUnlimited,
        PremiumConversion1Year,
        FVDPremiumPackUnlimitedAlternative,
        FVDPremiumPack1YearAlternative,
        RemoveBrandingSubscription1Month,
        PremiumPackSubscription1Month,
        FVDPremiumPackSubscription1MonthOffer,
        FVDPremiumPackSubscription6MonthsOffer,
        MegaPackSubscription6Month,
        /// <summary>
        /// This is the highest value, 201, and a member added after it gets 202. Casting a larger
        /// int to Products still compiles and runs but matches no name, so Enum.IsDefined returns
        /// false for it.
        /// </summary>
        MegaPackSubscription6MonthSB
    }
}
