/*
 * Lists pack kinds numbered implicitly from KingLevel at 0, so Premium is 10 and
 * MessageDiscountDtp is 22. Inserting a member renumbers every member after it.
 */
namespace Monetization.Payments
{
    public enum PackType
    {
        KingLevel,
        SuperSale,
        Gold,
        RemoveBranding,
        Subtitles,
        SuperSpeed,
        Web,
        Mp3,
        Mega,
        Infinite,
        Premium,

        ConversionPremium,

        FvdRemoveBranding,
        Message,
        MessageTest,
        MessageWelcome,
        MessageSale10,
        MessageSale20,
        MessageSale30,
        MessageSale40,
        MessageSale50,
        Message3Months,
        MessageDiscountDtp
    }
}
