namespace Analytics.Events.FVC.MainWindowEvents
{
    /// <summary>
    /// The names of the various promotions that was on sale in FVC.
    /// </summary>
    public enum PromotionType
    {
        MegaPack,
        GoldPack,
        SubtitlesPack,
        SuperSale,

        VideoDownloader,
        AudioConverter,
        YouTubeToMp3Boom,
        MusicBox,
        
        SocialFacebook,
        SocialYoutube
    }
}
