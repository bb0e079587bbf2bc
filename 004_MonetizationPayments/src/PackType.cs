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

        FvdRemoveBranding
    }
}
