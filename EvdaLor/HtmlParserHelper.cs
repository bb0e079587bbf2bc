/*
 * Chooses a site handler for a URL by testing its host against a fixed sequence of substrings. The
 * first match wins, and a generic handler is the fallback when none match. It also checks
 * connectivity before parsing: a DNS lookup, then a test request through the proxy when one is
 * configured, turning failures into the exceptions that HtmlParser maps to error codes. The
 * YouTube handler's events are forwarded to static callbacks, so subscribers are set once for
 * every parse.
 */
using System;
using System.Net;
using Common.Tools;
using ValriNo.SupportedSite;
using GlobalSettings;
using SupportedSite;

namespace EvdaLor
{
    public static class HtmlParserHelper
    {
        public static ValriNo.AbstractSite TryFind(ref string url, bool snifferEnabled)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                url = "http://" + url;
                // If the prefixed string is still invalid, this constructor throws; HtmlParser
                // catches that as a general exception and reports INPUT_URL_ERROR.
                uri = new Uri(url);
            }

            // Matching uses a case-sensitive Contains on the host, so order matters: an earlier
            // substring captures any host it occurs in before later tests run. For example, any
            // host containing "break" stops there, and the "vk" test catches every remaining host
            // with that letter pair.
            if (uri.Host.Contains(@"myvideo"))
                return new MyVideo();
            if (uri.Host.Contains(@"xvideos"))
                return new xVideos();
            if (uri.Host.Contains(@"tube8"))
                return new Tube8();
            if (uri.Host.Contains(@"youjizz"))
                return new YouJizz();
            if (uri.Host.Contains(@"jizzhut"))
                return new JizzHut();
            if (uri.Host.Contains(@"redtube"))
                return new RedTube();
            if (uri.Host.Contains(@"xnxx"))
                return new XNXX();
            if (uri.Host.Contains(@"xhamster"))
                return new xHamster();
            if (uri.Host.Contains(@"photobucket"))
                return new Photobucket();
            if (uri.Host.Contains(@"break"))
                return new Break();
            if (uri.Host.Contains("dailymotion"))
                return new Dailymotion();
            if (uri.Host.Contains(@"liveleak"))
                return new LiveLeak();
            if (uri.Host.Contains(@"metacafe"))
                return new Metacafe();
            // This branch also inspects the full URI, so a search token anywhere in the URL
            // selects this handler whatever the host.
            if (uri.Host.Contains(@"youtube") || 
                uri.Host.Contains(@"youtu.be") || 
                uri.AbsoluteUri.Contains("ytsearch") || 
                uri.Host.Contains("www.youtube-nocookie.com"))
            {
                var youTube = new YouTube();
                // Each event is forwarded through lambdas that read the static callbacks when the
                // event is raised, so callbacks assigned after TryFind returns are still used; a
                // null callback is skipped.
                youTube.ParsingSucceed += () =>
                {
                    if (OnYoutubeParsingSucceeded != null) OnYoutubeParsingSucceeded();
                };
                youTube.ParsingFailed += (errorUrl, errorMessage) =>
                {
                    if (OnYoutubeFailed != null) OnYoutubeFailed(errorUrl, errorMessage);
                };
                youTube.ParsingIssueOccured += issue =>
                {
                    if (OnYoutubeIssueOccured != null) OnYoutubeIssueOccured(issue);
                };
                youTube.ParsingStarted += parserTypeName =>
                {
                    if (OnYoutubeParseStarted != null) OnYoutubeParseStarted(parserTypeName);
                };
                return youTube;
            }

            if (uri.Host.Contains(@"veoh"))
                return new Veoh();
            if (uri.Host.Contains(@"pornotube"))
                return new PornoTube();
            if (uri.Host.Contains(@"facebook"))
                return new Facebook();
            if (uri.Host.Contains(@"stupidvideos"))
                return new StupidVideos();
            if (uri.Host.Contains(@"mtvmusic"))
                return new MtvNetworkService();
            if (uri.Host.Contains(@"mtv"))
                return new MtvNetworkService();
            if (uri.Host.Contains(@"nicovideo"))
                return new NicoVideo();
            if (uri.Host.Contains(@"youporn"))
                return new YouPorn();
            if (uri.Host.Contains(@"video.google"))
                return new GoogleVideo();
            if (uri.Host.Contains(@"hulu"))
                return new Hulu();
            if (uri.Host.Contains(@"rtl-now"))
                return new RtlNow();
            if (uri.Host.Contains(@"drive.google"))
                return new GoogleDrive();
            if (uri.Host.Contains(@"vevo"))
                return new Vevo();
            if (uri.Host.Contains(@"tubeplus"))
                return new TunePlus();                
            if (uri.Host.Contains(@"comedycentral") ||
                uri.Host.Contains(@"thedailyshow") ||
                uri.Host.Contains(@"southparkstudios") ||
                uri.Host.Contains(@"colbertnation") ||
                uri.Host.Contains(@"atom") ||
                uri.Host.Contains(@"jokes") ||
                uri.Host.Contains(@"ultimatefighter") ||
                uri.Host.Contains(@"tvland") ||
                uri.Host.Contains(@"vh1"))
                return new MtvNetworkService();
            if (uri.Host.Contains(@"vkontakte") || uri.Host.Contains(@"vk"))
                return new VKontakte();
            if (uri.Host.Contains(@"rutube"))
                return new Rutube();
            if (uri.Host.Contains(@"video.mail.ru"))
                return new VideoMail();
            if (uri.Host.Contains(@"video.yandex.ru"))
                return new VideoYandex();
            if (uri.Host.Contains(@"movieclips"))
                return new MovieClips();
            if (uri.Host.Contains(@"howcast"))
                return new Howcast();
            if (uri.Host.Contains(@"myspace"))
                return new MySpace();
            if (uri.Host.Contains(@"vimeo"))
                return new Vimeo();
            if (uri.Host.Contains("ted.com"))
                return new Ted();
            if (uri.Host.Contains("say-move.org"))
                return new Saymove();
            if (uri.Host.Contains("video.fc2.com"))
                return new VideoFc2();
            if (uri.Host.Contains("himado.in"))
                return new HimadoIn();
            if (uri.Host.Contains("pandora.tv"))
                return new Pandora();
            if (uri.Host.Contains("pideo.net"))
                return new Pideo();
            if (uri.Host.Contains("56.com"))
                return new _56com();
            if (uri.Host.Contains("youku"))
                return new YoukuNet();
            if (uri.Host.Contains("pornhub"))
                return new PornHub(new DownloaderCommon.CurlHelper());
            if (uri.Host.Contains("globotv"))
                return new Globotv();
            if (uri.Host.Contains("dropbox"))
                return new Dropbox();
            if (uri.Host.Contains("twitch"))
                return new Twitch();

            // No host matched: sniffer-enabled callers get the capture-library site, others the
            // follower site. The cast gives the conditional expression a common type.
            return snifferEnabled 
                ? (ValriNo.AbstractSite) new CaptureLibSite() 
                : new YouTubeFollower();
        }

        /// <summary>
        /// Static, so one assignment applies to every handler created afterwards and to all
        /// threads. The three properties are replaced wholesale, while OnYoutubeParseStarted is an
        /// event that accepts several subscribers.
        /// </summary>
        public static System.Action OnYoutubeParsingSucceeded { get; set; }

        public static System.Action<string, string> OnYoutubeFailed { get; set; }

        public static System.Action<YoutubeIssue> OnYoutubeIssueOccured { get; set; }

        public static event System.Action<string> OnYoutubeParseStarted;

        /// <summary>
        /// Throws if connectivity fails or if url is not a valid absolute URI; the Uri object is
        /// built only for that check and discarded.
        /// </summary>
        internal static void IsAlive(string url)
        {
            CheckInternet();
            new Uri(url);
        }

        private static void CheckInternet()
        {
            try
            {
                // Any failure of this lookup becomes InternetNotConnectedException, whatever the
                // underlying cause.
                Dns.GetHostEntry("www.google.com");
            }
            catch
            {
                throw new InternetNotConnectedException();
            }

            try
            {
                // The proxy test runs only when a proxy is set. A 10000 ms timeout bounds it, and
                // any exception, including the timeout, becomes ProxyErrorException.
                if (!string.IsNullOrEmpty(HttpGen.Instance().GlobalInfo.m_proxy))
                {
                    var request = HttpGen.Instance().CreateRequest("https://www.google.com", true);
                    request.Timeout = 10000;
                    HttpGen.Instance().GetResponse(request);
                }
            }
            catch
            {
                throw new ProxyErrorException();
            }
        }
    }
}
