/*
 * Picks a concrete detection mode from the video's site ID and, for some sites, its redirect URL;
 * Detector.Open uses it to replace Auto. Sites that aren't listed get Medium, the FFMpeg probe.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using AlvaLin;

namespace ValriNo
{
    static class AutoDetectHelper
    {
        /// <summary>
        /// Only Fast, Medium or NoDetect are ever assigned, never Auto. The redirect checks are
        /// case-sensitive substring tests, so a redirect URL containing "youtube" anywhere sends
        /// NarodRu, Lurkmore, Vk, Axn and Moevideo to Fast. A null redirect URL keeps them on
        /// Medium.
        /// </summary>
        internal static void Detect(SingleVideoInfo vInfo, out DetectMode mode)
        {
            mode = DetectMode.Medium;
            switch (vInfo.m_siteID)
            {
                case SiteID.Dailymotion:
                case SiteID.PeerTV:
                    mode = DetectMode.Fast;
                    break;
                case SiteID.NarodRu:
                case SiteID.Lurkmore:
                case SiteID.Vk:
                case SiteID.Axn:
                    if (vInfo.m_redirectUrl != null && vInfo.m_redirectUrl.Contains("youtube"))
                    {
                        mode = DetectMode.Fast;
                    }
                    else
                    {
                        mode = DetectMode.Medium;
                    }
                    break;
                case SiteID.Lordfilm:
                    mode = DetectMode.Fast;
                    break;
                case SiteID.Dota2lounge:
                    mode = DetectMode.Fast;
                    break;
                case SiteID.Baramba:
                    mode = DetectMode.Fast;
                    break;
                case SiteID.Kinostreaming:
                    mode = DetectMode.Fast;
                    break;
                case SiteID.Moevideo:
                    if (vInfo.m_redirectUrl != null && vInfo.m_redirectUrl.Contains("youtube"))
                    {
                        mode = DetectMode.Fast;
                    }
                    else
                    {
                        mode = DetectMode.Medium;
                    }
                    break;
                // Videfree checks three Fast conditions in order: a youtube redirect, a rutube
                // redirect, then canUseFFMpegDetect being false. It stays on Medium only when none
                // holds.
                case SiteID.Videfree:
                    if (vInfo.m_redirectUrl != null && vInfo.m_redirectUrl.Contains("youtube"))
                    {
                        mode = DetectMode.Fast;
                    }
                    else if (vInfo.m_redirectUrl != null && vInfo.m_redirectUrl.Contains("rutube"))
                    {
                        mode = DetectMode.Fast;
                    }
                    else if (!vInfo.canUseFFMpegDetect)
                    {
                        mode = DetectMode.Fast;
                    }
                    else 
                    {
                         mode = DetectMode.Medium;
                    }
                    break;
                // NoDetect makes Open skip probing and report completion at once.
                case SiteID.Tiscali:
                    mode = DetectMode.NoDetect;
                    break;
                default:
                    mode = DetectMode.Medium;
                    break;
            }
        }
    }
}
