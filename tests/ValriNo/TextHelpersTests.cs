/*
 * Checks the text and byte helpers: text between markers, keys cut out of URLs, and byte ranges
 * from a file and over HTTP. It also covers duration and size parsing, URL, JSON and escape
 * decoding, and VideoInfo built from regexes over page text. The HTTP part serves a fixed 100-byte
 * body from LocalServer and honours bytes=a-b ranges with status 206.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using GlobalSettings;
using Tests.Helpers;
using ValriNo;
using Xunit;

namespace Tests.ValriNo
{
    public class TextHelpersTests
    {
        [Fact]
        public void Text_between_markers_and_keys_out_of_urls()
        {
            string element = null;
            int end = 0;
            // In "<b>hi</b>x" the text is at indices 3–4, so end is 5, the index where the closing
            // marker starts.
            Assert.True(Misc.GetHtmlElement("<b>hi</b>x", "<b>", "</b>", ref element, ref end));
            Assert.Equal("hi", element);
            Assert.Equal(5, end);
            // The overload without an end index returns false when the opening marker is missing.
            Assert.False(Misc.GetHtmlElement("<i>hi</i>", "<b>", "</b>", ref element));

            string key = null;
            // The key is cut by a fixed length after the marker (6 characters) here, and up to an
            // end marker in the next call.
            Assert.True(Misc.ParseVideoKey("http://v.example/watch?v=abc123&t=1", "v=", 6, ref key));
            Assert.Equal("abc123", key);
            Assert.True(Misc.ParseVideoKey("http://v.example/watch?v=abc&t=1", "v=", "&", ref key));
            Assert.Equal("abc", key);
            // A URL without the "v=" marker yields false.
            Assert.False(Misc.ParseVideoKey("http://v.example/watch?t=1", "v=", "&", ref key));
        }

        [Fact]
        public void Byte_ranges_of_a_file_and_over_http()
        {
            var bytes = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, bytes);
            byte[] read = null;
            // The end is exclusive: 10 to 20 gives 10 bytes, and 90 to 100 gives the last 10.
            Assert.True(Misc.GetByteSequenceFromFile(path, 10, 20, ref read));
            Assert.Equal(bytes.Skip(10).Take(10), read);
            Assert.True(Misc.GetByteSequenceFromFile(path, 90, 100, ref read));
            Assert.Equal(bytes.Skip(90), read);
            File.Delete(path);

            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
            using (var server = new LocalServer(context =>
            {
                // A request without a range gets the whole body, bytes 0 to 99.
                var range = Regex.Match(context.Request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d+)");
                var from = range.Success ? int.Parse(range.Groups[1].Value) : 0;
                var to = range.Success ? int.Parse(range.Groups[2].Value) : 99;
                if (range.Success) context.Response.StatusCode = 206;
                LocalServer.Write(context, bytes.Skip(from).Take(to - from + 1).ToArray());
            }))
            {
                // The HTTP variant uses the same exclusive end as the file variant: 30 to 40 gives
                // 10 bytes.
                Assert.True(Misc.GetByteSequenceFromHttp(server.Url + "file", 30, 40, ref read));
                Assert.Equal(bytes.Skip(30).Take(10), read);
                long length = 0;
                Assert.True(Misc.GetFileLengthFromHttp(server.Url + "file", ref length));
                // The length is taken from the server's reply to the request.
                Assert.Equal(100, length);
            }
        }

        [Fact]
        public void Durations_and_sizes()
        {
            // Leading text is skipped: 1:02:03 is 3600 + 120 + 3 = 3723, "4:05" is 245, and a bare
            // number counts as seconds.
            Assert.Equal(3723, Misc.TotalSeconds("at 1:02:03"));
            Assert.Equal(245, Misc.TotalSeconds("4:05"));
            Assert.Equal(90, Misc.TotalSeconds("90"));
            var dur = "3 min 20 sec";
            // "3 min 20 sec" is 3 × 60 + 20 = 200, and the result replaces the text in the ref
            // string as digits.
            Assert.True(Misc.ParseSec(ref dur));
            Assert.Equal("200", dur);
            // Units are binary and a comma is the decimal separator: "12,5 Kb" is 12.5 × 1024 =
            // 12800, even with a label in front.
            Assert.Equal(5 * 1024 * 1024, Misc.TotalBytes("5 Mb"));
            Assert.Equal(12.5 * 1024, Misc.TotalBytes("12,5 Kb"));
            Assert.Equal(12.5 * 1024, Misc.TotalBytes("Size: 12,5 Kb"));
        }

        [Fact]
        public void Hex_json_and_partial_utf_decoding()
        {
            string text = null;
            // %2B becomes "+", a literal "+" becomes a space, and %20 becomes a space.
            Assert.True(HexOperations.fromUTF8toString("a%2Bb+c%20d", ref text));
            Assert.Equal("a+b c d", text);
            // Null input yields false rather than an exception.
            Assert.False(HexOperations.fromUTF8toString(null, ref text));
            Assert.Equal("é/x", HexOperations.JSONDecode(@"\u00e9\/x"));
            // A lone \xe9 comes out as é, the character with that code, and \x41 becomes A.
            Assert.Equal("A=é", new PartialUtfUrlDecoder().Decode(@"\x41=\xe9"));
        }

        [Fact]
        public void VideoInfo_is_filled_from_page_text()
        {
            const string page = "<a href=\"/watch/7\">Cats</a><img src=\"//img.example/7.jpg\"><span>4:05</span><b>1,234,567 views</b>";
            // The regexes are passed positionally for url, title, thumbnail and duration, and
            // popularity is passed by name; each takes its value from the first group.
            var info = new VideoInfo(page, new Regex("href=\"([^\"]+)\""), new Regex(">([A-Za-z]+)</a>"),
                new Regex("src=\"([^\"]+)\""), new Regex("<span>([0-9:]+)</span>"), popularityMatch: new Regex("<b>(.+) views</b>"));
            Assert.Equal("Cats", info.Title);
            // The protocol-relative thumbnail address gets "http:" prepended.
            Assert.Equal("http://img.example/7.jpg", info.ThumbnailUrl);
            Assert.Equal(245, info.Duration);
            // Thousands separators are dropped before the number is parsed.
            Assert.Equal(1234567, info.Views);
            // The relative href is prefixed with this host and no scheme.
            Assert.Equal("www.youtube.com/watch/7", info.Url);
        }
    }
}
