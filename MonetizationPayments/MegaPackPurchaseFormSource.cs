/*
 * Lists the places a purchase form can be opened from. Each member is pinned to an explicit
 * number, running without gaps from 0 to 35.
 */
namespace Monetization.Payments
{
    public enum MegaPackPurchaseFormSource
    {
        /// <summary>
        /// FromMenu is 0, so default(MegaPackPurchaseFormSource) and fields never assigned read as
        /// FromMenu.
        /// </summary>
        FromMenu = 0,

        FromAds = 1,
        FromMainWindowButton = 2,
        FromWizard = 3,

        FromCustomWatermark = 4,
        FromBanner = 5,
        FromFormatProperties = 6,
        FromFormatPropertiesMP3 = 7,
        FromFormatPropertiesHighQuality = 8,
        FromFormatPropertiesAddPreset = 9,
        FromNotificationPopup = 10,
        FromNotificationPopupMP3 = 11,
        FromQualityNotificationPopup = 12,
        FromTrayOffer = 13,

        FromExit = 14,
        FromConversion = 15,
        FromConversionRemoveLogo = 16,

        FromPasteUrl = 17,
        FromMp3Offerwall = 18,

        FromEditor = 19,
        FromAddSubtitles = 20,
        FromEditorButton = 21,

        FromSecondConversion = 22,

        FromPlayerAfterConversion = 23,

        FromSlowSpeedAttentionPopup = 24,
        FromSlowSpeedAttentionPopupDuringConversion = 25,
        FromSpeedUpButtonDuringConversion = 26,

        FromFormatPropertiesUnlockPresets = 27,

        FromDvdFormatProperties = 28,
        FromDvdNotificationPopup = 29,
        FromDvdMenu = 30,
        FromDvdBanner = 31,

        FromDvdOfferwall = 32,
        Dvd = 33,
        DvdAutoClick = 34,
        /// <summary>
        /// Because the numbers are explicit, reordering members does not change their values. A new
        /// member needs the next free number, 36, because C# accepts a repeated value and two names
        /// would then compare equal.
        /// </summary>
        DvdPasted = 35
    }
}
