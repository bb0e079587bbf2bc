/*
 * Maps pack types to analytics strings: a snake_case id for each listed pack, and a display name
 * for user-behavior events that covers only nine of them. Unlisted values throw
 * ArgumentOutOfRangeException from either method.
 */
using System;

namespace Monetization.Payments
{
    public static class PackTypeExtensions
    {
        /// <summary>
        /// Handles 23 pack types, including the Message family, which ToUserBehaviorAnalyticsString
        /// does not accept.
        /// </summary>
        public static string ToAnalyticsString(this PackType packType)
        {
            switch (packType)
            {
                case PackType.KingLevel:
                    return "king_level";
                case PackType.SuperSale:
                    return "super_sale";
                case PackType.Gold:
                    return "gold";
                case PackType.RemoveBranding:
                    return "remove_branding";
                case PackType.Subtitles:
                    return "subtitles";
                case PackType.SuperSpeed:
                    return "super_speed";
                case PackType.Web:
                    return "web";
                case PackType.Mp3:
                    return "mp3";
                case PackType.Mega:
                    return "mega";
                case PackType.Infinite:
                    return "infinite";
                case PackType.Premium:
                    return "premium";
                // ConversionPremium reverses its word order to premium_conversion, so queries for
                // this id must use that spelling.
                case PackType.ConversionPremium:
                    return "premium_conversion";
                case PackType.FvdRemoveBranding:
                    return "fvd_remove_branding";
                case PackType.Message:
                    return "message";
                case PackType.MessageTest:
                    return "message_test";
                case PackType.MessageWelcome:
                    return "message_welcome";
                case PackType.MessageSale10:
                    return "message_sale_10";
                case PackType.MessageSale20:
                    return "message_sale_20";
                case PackType.MessageSale30:
                    return "message_sale_30";
                case PackType.MessageSale40:
                    return "message_sale_40";
                case PackType.MessageSale50:
                    return "message_sale_50";
                case PackType.Message3Months:
                    return "message_3_months";
                case PackType.MessageDiscountDtp:
                    return "message_discount_dtp";
                default:
                    throw new ArgumentOutOfRangeException(nameof(packType), packType, null);
            }
        }

        /// <summary>
        /// Only nine packs have a display name; Infinite, Premium, the Message packs and the rest
        /// throw here.
        /// </summary>
        public static string ToUserBehaviorAnalyticsString(this PackType packType)
        {
            switch (packType)
            {
                case PackType.KingLevel:
                    // KingLevel is reported as an exit-offer gold pack, so the label alone
                    // separates it from Gold.
                    return "Exit Offer Gold Pack";
                case PackType.SuperSale:
                    return "Super Sale Pack";
                case PackType.Gold:
                    return "Gold Pack";
                case PackType.RemoveBranding:
                    return "Remove Branding";
                case PackType.Subtitles:
                    return "Subtitles Pack";
                case PackType.SuperSpeed:
                    return "Super Speed";
                case PackType.Web:
                    return "Web Pack";
                case PackType.Mp3:
                    return "Mp3 Pack";
                case PackType.Mega:
                    return "Mega Pack";
                // A pack that can reach user-behavior events needs a case here as well as in
                // ToAnalyticsString, or this throws.
                default:
                    throw new ArgumentOutOfRangeException(nameof(packType), packType, null);
            }
        }
    }
}
