/*
 * Maps each purchase-form source to the lowercase label sent to analytics. Several sources share
 * one label, so the mapping cannot be reversed. Any value without a case throws instead of
 * producing a label.
 */
using System;

namespace Monetization.Payments
{
    public static class PurchaseFormSourceExtensions
    {

        /// <summary>
        /// Every new source value needs a case here; otherwise calling this for that value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string ToAnalyticsString(this MegaPackPurchaseFormSource purchaseFormSource)
        {
            switch (purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromMenu:
                {
                    return "help_menu";
                }
        
                // Ad-driven opens report as main_window rather than a label of their own.
                case MegaPackPurchaseFormSource.FromAds:
                {
                    return "main_window";
                }
           
                // The main-window button has its own label, distinct from the main_window label
                // used for ads.
                case MegaPackPurchaseFormSource.FromMainWindowButton:
                {
                    return "new_megapack_button";
                }
        
                case MegaPackPurchaseFormSource.FromWizard:
                {
                    return "wizard";
                }
           
                case MegaPackPurchaseFormSource.FromCustomWatermark:
                {
                    return "custom_watermark";
                }

                // The regular and DVD banners share one label, so analytics cannot tell them apart
                // by this string.
                case MegaPackPurchaseFormSource.FromBanner:
                case MegaPackPurchaseFormSource.FromDvdBanner:
                {
                    return "banner";
                }
                    
                // Both format-properties sources share one label. The MP3, high-quality,
                // add-preset and unlock-presets variants below each get their own.
                case MegaPackPurchaseFormSource.FromFormatProperties:
                case MegaPackPurchaseFormSource.FromDvdFormatProperties:
                {
                    return "format_properties_window";
                }
         
                // The MP3 format-properties source adds an _mp3 suffix to the shared
                // format-properties label.
                case MegaPackPurchaseFormSource.FromFormatPropertiesMP3:
                {
                    return "format_properties_window_mp3";
                }
               
                case MegaPackPurchaseFormSource.FromFormatPropertiesHighQuality:
                {
                    return "format_properties_high_quality";
                }
               
                // Add-preset uses add_preset, without the format_properties prefix that the
                // neighbouring cases carry.
                case MegaPackPurchaseFormSource.FromFormatPropertiesAddPreset:
                {
                    return "add_preset";
                }
               
                case MegaPackPurchaseFormSource.FromFormatPropertiesUnlockPresets:
                {
                    return "format_properties_unlock_presets";
                }
        
                // Regular and DVD notification popups collapse to one label, while the MP3 and
                // quality popups stay separate.
                case MegaPackPurchaseFormSource.FromNotificationPopup:
                case MegaPackPurchaseFormSource.FromDvdNotificationPopup:
                {
                    return "notification_popup";
                }
               
                case MegaPackPurchaseFormSource.FromNotificationPopupMP3:
                {
                    return "notification_popup_mp3";
                }

                case MegaPackPurchaseFormSource.FromQualityNotificationPopup:
                {
                    return "quality_notification_popup";
                }         
                case MegaPackPurchaseFormSource.FromTrayOffer:
                {
                    return "tray_offer";
                }
             
                case MegaPackPurchaseFormSource.FromExit:
                {
                    return "exit";
                }
            
                case MegaPackPurchaseFormSource.FromConversion:
                {
                    return "conversion";
                }
            
                // Conversion with logo removal is kept apart from plain conversion and from
                // second_conversion below.
                case MegaPackPurchaseFormSource.FromConversionRemoveLogo:
                {
                    return "conversion_remove_logo";
                }
           
                // Pasting a URL reports as paste_url; the DVD paste case further down uses
                // dvd_pasted.
                case MegaPackPurchaseFormSource.FromPasteUrl:
                {
                    return "paste_url";
                }

                case MegaPackPurchaseFormSource.FromMp3Offerwall:
                {
                    return "mp3_offerwall";
                }
              
                // Editor and editor button are separate labels: editor versus editor_button.
                case MegaPackPurchaseFormSource.FromEditor:
                {
                    return "editor";
                }
              
                case 	MegaPackPurchaseFormSource.FromAddSubtitles:
                {
                    return "add_subtitles";
                }

                case MegaPackPurchaseFormSource.FromEditorButton:
                {
                    return "editor_button";
                }
                    
                case MegaPackPurchaseFormSource.FromSecondConversion:
                {
                    return "second_conversion";
                }
                    
                case MegaPackPurchaseFormSource.FromPlayerAfterConversion:
                {
                    return "player_after_conversion";
                }

                // The slow-speed popup reports as speed_notification_popup, not under a slow-speed
                // label.
                case MegaPackPurchaseFormSource.FromSlowSpeedAttentionPopup:
                {
                    return "speed_notification_popup";
                }
                // Speed-related sources raised during conversion carry the during_conversion
                // suffix.
                case MegaPackPurchaseFormSource.FromSlowSpeedAttentionPopupDuringConversion:
                {
                    return "speed_popup_during_conversion";
                }
                case MegaPackPurchaseFormSource.FromSpeedUpButtonDuringConversion:
                {
                    return "speed_up_button_during_conversion";
                }

                // The remaining DVD sources each have their own dvd-prefixed label. This differs
                // from the DVD banner, format-properties and notification cases above, which share
                // labels.
                case MegaPackPurchaseFormSource.FromDvdMenu:
                {
                    return "dvd_menu";
                }
                case MegaPackPurchaseFormSource.FromDvdOfferwall:
                {
                    return "dvd_offerwall";
                }
                case MegaPackPurchaseFormSource.Dvd:
                {
                    return "dvd";
                }
                case MegaPackPurchaseFormSource.DvdAutoClick:
                {
                    return "dvd_auto_click";
                }
                case MegaPackPurchaseFormSource.DvdPasted:
                {
                    return "dvd_pasted";
                }
                default:
                    // Unlisted values, including undefined numeric casts, throw with the offending
                    // value attached.
                    throw new ArgumentOutOfRangeException("purchaseFormSource", purchaseFormSource, null);
            }
        }
    }
}
