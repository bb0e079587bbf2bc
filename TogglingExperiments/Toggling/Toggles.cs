namespace Toggling
{
    // Build toggles: each tells how this build was compiled (DefineConstants); none is set here.
    public class FoundlingBuildConfigToggle : IConfigToggle
    {
#if FOUNDLING_BUILD
        public bool IsEnabled => true;
#else
        public bool IsEnabled => false;
#endif
    }

    public class DownloadEnabledBuildConfigToggle : IConfigToggle
    {
#if DOWNLOAD_ENABLED_BUILD
        public bool IsEnabled => true;
#else
        public bool IsEnabled => false;
#endif
    }

    public class FreeFvcConfigToggle : IConfigToggle
    {
#if FREE_FVC_BUILD
        public bool IsEnabled => true;
#else
        public bool IsEnabled => false;
#endif
    }

    // Features still in the works: off until finished.
    public class PaddleEmergencyFeature : IIncompleteFeature
    {
        public bool IsEnabled => false;
    }

    public class PlaylistsDownloadFeature : IIncompleteFeature
    {
        public bool IsEnabled => false;
    }
}
