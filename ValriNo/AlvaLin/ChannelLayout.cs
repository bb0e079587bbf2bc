/*
 * Names multichannel audio layouts by fixed integer codes. The codes are neither consecutive nor
 * ordered by channel count, so an integer cast to this enum may match no member.
 */
namespace AlvaLin
{
    public enum ChannelLayout
    {
        /// <summary>
        /// Zero, so an enum field that was never assigned reads as this member.
        /// </summary>
        FM_CH_LAYOUT_UNKNOWN        = 0x00000000,
        FM_CH_LAYOUT_STEREO         = 0x00000003,
        FM_CH_LAYOUT_2_1            = 0x00000103,
        FM_CH_LAYOUT_MONO           = 0x00000004,
        FM_CH_LAYOUT_QUAD           = 0x00000033,
        FM_CH_LAYOUT_SURROUND       = 0x00000007,
        FM_CH_LAYOUT_4POINT0        = 0x00000107,
        FM_CH_LAYOUT_2_2            = 0x00000603,
        FM_CH_LAYOUT_5POINT0        = 0x00000607,
        FM_CH_LAYOUT_5POINT0_BACK   = 0x00000037,
        FM_CH_LAYOUT_5POINT1        = 0x0000060F,
        FM_CH_LAYOUT_5POINT1_BACK   = 0x0000003F,
        FM_CH_LAYOUT_7POINT0        = 0x00000637,
        FM_CH_LAYOUT_7POINT1        = 0x0000063F,
        FM_CH_LAYOUT_7POINT1_WIDE   = 0x000000FF,
        FM_CH_LAYOUT_STEREO_DOWNMIX = 0x60000000
    }
}
