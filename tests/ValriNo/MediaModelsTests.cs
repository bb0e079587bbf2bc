/*
 * Covers the data models shared by downloads. DownloadHistory is saved to and loaded from a temp
 * file. A SingleVideoInfo is XML-serialized through its AbstractInfo base. The DurationGetter and
 * KeyWordsFromInfo visitors are run over a list. DashManifest is built from a deserialized Period.
 * YouTubeQualityInfo is checked for its headers and audio choice, plus small helpers for
 * connection errors, cookies and RTMP progress. The Video helper builds infos whose title and
 * keyword carry the duration, so each one can be told apart in assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using AlvaLin;
using GlobalSettings;
using Interface;
using Xunit;

namespace Tests.ValriNo
{
    public class MediaModelsTests
    {
        /// <summary>
        /// For example, Video("a", 10) gets the title "T10" and the keywords ["k10"].
        /// </summary>
        static SingleVideoInfo Video(string url, long duration) =>
            new SingleVideoInfo { m_url = url, m_title = "T" + duration, m_duration = duration, Keywords = new List<string> { "k" + duration } };

        [Fact]
        public void DownloadHistory_saves_and_loads_its_items_with_their_format()
        {
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
            var path = Path.GetTempFileName();
            var history = new DownloadHistory(path);
            var quality = new QualityInfo("http://v.example/a.webm") { m_formatType = FormatType.WEBM, m_size = 42 };
            history.Downloads.Add(new DownloadHistory.DownloadHistoryItem(quality, Video("http://v.example/a", 61)));
            // Save writes to the path given to the constructor; a separate instance on the same
            // path reads it back below.
            history.Save();

            var loaded = new DownloadHistory(path);
            loaded.Load();
            var item = Assert.Single(loaded.Downloads);
            Assert.Equal("http://v.example/a", item.PageUrl);
            // The format survives the round trip and prints in lower case.
            Assert.Equal("webm", item.Format.ToString());
            Assert.Equal(42, item.Size);
            // Size comes from the quality object and Duration from the video info, so an item
            // keeps data from both.
            Assert.Equal(61, item.Duration);
            File.Delete(path);
        }

        [Fact]
        public void A_video_info_with_a_dash_manifest_and_youtube_quality_serializes_to_xml()
        {
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
            var video = Video("http://v.example/b", 5);
            // A manifest with an empty adaptation set array must still serialize.
            video.DashManifest = new DashManifest(new Period { AdaptationSet = new AdaptationSet[0] });
            video.AddVideoLinkInfo(new YouTubeQualityInfo("http://v.example/b.mp4"));
            // Serializing through the base type requires XmlSerializer to know SingleVideoInfo as
            // a derived type; the cast back shows the concrete type survives the round trip.
            var serializer = new XmlSerializer(typeof(AbstractInfo));
            var text = new StringWriter();
            serializer.Serialize(text, video);

            var back = (SingleVideoInfo)serializer.Deserialize(new StringReader(text.ToString()));
            Assert.Equal("http://v.example/b", back.m_url);
        }

        [Fact]
        public void Duration_and_keyword_visitors_over_a_list()
        {
            var list = new ListVideoInfo();
            list.m_videoInfo.Add(Video("a", 10));
            list.m_videoInfo.Add(Video("b", 20));
            var duration = new DurationGetter();
            list.Visit(duration);
            // The visitor sums the durations of the list's videos, read as seconds: 10 + 20 = 30.
            Assert.Equal(TimeSpan.FromSeconds(30), duration.Duration);

            var keywords = new KeyWordsFromInfo();
            list.Visit(keywords);
            // Visiting the list gathers no keywords, and asking for them in that state throws
            // rather than returning an empty list.
            Assert.False(keywords.HasKeywords());
            Assert.Throws<NotSupportedException>(() => keywords.Keywords());
            // Visiting a single video directly does gather its keywords.
            list.m_videoInfo[1].Visit(keywords);
            Assert.Equal(new[] { "k20" }, keywords.Keywords());
        }

        [Fact]
        public void DashManifest_lists_the_representations_of_a_period()
        {
            const string xml = "<Period>" +
                "<AdaptationSet mimeType=\"video/mp4\"><Representation id=\"1\"><BaseURL>v.mp4</BaseURL></Representation></AdaptationSet>" +
                "<AdaptationSet mimeType=\"audio/mp4\"><Representation id=\"2\"><SegmentList><Initialization sourceURL=\"init.mp4\"/>" +
                "<SegmentURL media=\"s1.m4s\"/><SegmentURL media=\"s2.m4s\"/></SegmentList></Representation></AdaptationSet></Period>";
            // The XML has no namespace, so it binds to Period's plain element names.
            var period = (Period)new XmlSerializer(typeof(Period)).Deserialize(new StringReader(xml));
            var manifest = new DashManifest(period);

            // Representations come in document order across adaptation sets, each one typed by its
            // set's mimeType.
            var video = manifest.Representations[0];
            Assert.Equal(DashManifest.Type.Video, video.Type);
            Assert.Equal("v.mp4", video.BaseUrl);
            // Without a SegmentList the representation has no segments and is reached through its
            // BaseURL.
            Assert.False(video.HasSegment);
            var audio = manifest.Representations[1];
            Assert.Equal(DashManifest.Type.Audio, audio.Type);
            // The initialization URL comes first, followed by the media segments in order.
            Assert.Equal(new[] { "init.mp4", "s1.m4s", "s2.m4s" }, audio.Segments);
        }

        [Fact]
        public void Quality_headers_and_best_audio()
        {
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
            var quality = new YouTubeQualityInfo("http://v.example/c.mp4");
            Assert.Equal("gzip, deflate", quality.GetHeaders()[HttpRequestHeader.AcceptEncoding]);
            // A quality built from a .mp4 URL reports the mp4 format.
            Assert.Equal("mp4", quality.m_formatType.ToString());
            // No audio has been added yet, so there is no best audio.
            Assert.Null(quality.GetBestAudioQuality());

            // The nested initializer sets Bitrate on the existing m_audio object rather than
            // replacing it, so this relies on the constructor having created m_audio.
            var low = new QualityInfo("http://v.example/low") { m_audio = { Bitrate = 64 } };
            var high = new QualityInfo("http://v.example/high") { m_audio = { Bitrate = 128 } };
            quality.AddAudioLinkInfo(low);
            quality.AddAudioLinkInfo(high);
            // The higher bitrate wins: 128 over 64.
            Assert.Same(high, quality.GetBestAudioQuality());
            // Adding an audio quality sets its m_pageUrl to the owning quality's URL.
            Assert.Equal("http://v.example/c.mp4", high.m_pageUrl);
        }

        [Fact]
        public void Connection_errors_cookies_and_rtmp_progress()
        {
            Assert.Equal(ConnectionError.Timeout, ConnectionError.FromWebException(new WebException("t", WebExceptionStatus.Timeout)));
            // A status with no mapping of its own, such as SecureChannelFailure, maps to
            // UnknownError.
            Assert.Equal(ConnectionError.UnknownError, ConnectionError.FromWebException(new WebException("s", WebExceptionStatus.SecureChannelFailure)));

            // The converted collection is indexed by cookie name and keeps each cookie's domain.
            var cookies = SerializeableCookie.Convert(new List<SerializeableCookie> { new SerializeableCookie { Name = "a", Value = "1", Path = "/", Domain = "v.example" } });
            Assert.Equal("1", cookies["a"].Value);
            Assert.Equal("v.example", cookies["a"].Domain);

            var stream = new MemoryStream();
            // A stream that was never given progress reads 0; progress is set and read per stream
            // object.
            Assert.Equal(0, RtmpProgressProvider.GetProgress(stream));
            RtmpProgressProvider.SetProgress(stream, 0.5);
            Assert.Equal(0.5, RtmpProgressProvider.GetProgress(stream));
        }
    }
}
