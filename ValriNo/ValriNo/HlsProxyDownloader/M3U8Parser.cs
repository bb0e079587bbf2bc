/*
 * Turns M3U8 playlist text into an M3U8Content in one pass over its lines. The line after an
 * EXTINF tag is taken as a chunk URI and its duration is added up. The line after an
 * EXT-X-STREAM-INF tag is stored as a variant URI, keyed by the quality and bandwidth read from
 * the tag's attributes. Other tags, and lines that do not start with '#', are skipped. Passing an
 * existing M3U8Content appends to its chunks, duration and qualities instead of starting fresh.
 */
using System;
using System.Linq;
using System.Globalization;

namespace ValriNo.HlsProxyDownloader
{
    public class M3U8Parser
    {
        public M3U8Content Parse(string data, M3U8Content m3U8Content = null)
        {
            if (m3U8Content == null)
            {
                m3U8Content = new M3U8Content();
            }

            // Removing carriage returns makes CRLF and LF files split the same way; empty input
            // gives one empty line, which fails the header check below.
            var lines = data.Replace("\r", "").Split('\n');
            if (lines.Any())
            {
                if (lines[0] != "#EXTM3U")
                {
                    throw new InvalidOperationException("The provided URL does not link to a well-formed M3U8 playlist.");
                }

                for (var i = 1; i < lines.Length; i++)
                {
                    var line = lines[i];
                    if (line.StartsWith("#"))
                    {
                        // Only the text between the first and second colon becomes the value. Tags
                        // without a colon, such as the one that ends a playlist, give a single
                        // part and are skipped.
                        var metadataInfo = line.Substring(1).Split(':');
                        if (metadataInfo.Length >= 2)
                        {
                            var key = metadataInfo[0];
                            var value = metadataInfo[1];
                            string result;
                            switch (key)
                            {
                                case "EXT-X-ALLOW-CACHE":
                                case "EXT-X-VERSION":
                                case "EXT-X-MEDIA-SEQUENCE":
                                    continue;
                                // The tag must be followed by another line; if it is the last
                                // line, lines[i + 1] throws IndexOutOfRangeException.
                                case "EXTINF":
                                    // чанк
                                    result = lines[i+1];
                                    double chunkVal;

                                    // "#EXTINF:10.010," gives the value "10.010,", and removing
                                    // the comma leaves "10.010". The invariant culture reads the
                                    // dot as the decimal mark, so Duration grows by 10.01. A title
                                    // after the comma, or a sign, makes the parse fail and adds
                                    // nothing, but the chunk is still recorded.
                                    if (double.TryParse(value.Replace(",", ""), NumberStyles.AllowDecimalPoint,
                                        CultureInfo.InvariantCulture, out chunkVal))
                                    {
                                        m3U8Content.Duration += chunkVal;
                                    }
                                    m3U8Content.Chunks.Add(result);
                                    break;
                                case "EXT-X-STREAM-INF":
                                    result = lines[i + 1];

                                    var quality = ExtractQualityInfo(value);

                                    if (!m3U8Content.Qualities.ContainsKey(quality))
                                    {
                                        m3U8Content.Qualities.Add(quality, result);
                                    }
                                    // Url ends up as the URI of the last variant tag in the file.
                                    m3U8Content.Url = result;
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("The provided URL does not contain any data.");
            }

            return m3U8Content;
        }

        /// <summary>
        /// Attributes are split on commas and then on '='. For
        /// PROGRAM-ID=1,BANDWIDTH=1280000,VIDEO="720p" the result is p720 with bandwidth 1280000. A
        /// missing VIDEO gives Unknown, and a missing BANDWIDTH gives 0.
        /// </summary>
        private M3U8QualityInfo ExtractQualityInfo(string values)
        {
            var quality = VideoQuality.Unknown;
            var bandwidth = 0;

            var splittedValues = values.Split(',');

            foreach (var splittedValue in splittedValues)
            {
                var valueInfo = splittedValue.Split('=');

                if (valueInfo.Length >= 2)
                {
                    var key = valueInfo[0];
                    var value = valueInfo[1];

                    switch (key)
                    {
                        case "PROGRAM-ID":
                            continue;
                        case "BANDWIDTH":
                            // A non-numeric or overflowing value sets bandwidth to 0, the same as
                            // when the attribute is absent.
                            if (!int.TryParse(value, out bandwidth))
                            {
                                bandwidth = 0;
                            }
                            continue;
                        case "VIDEO":
                            quality = GetVideoQualityEntity(value);
                            break;
                    }
                }
            }

            return new M3U8QualityInfo(quality, bandwidth);
        }

        private VideoQuality GetVideoQualityEntity(string videoValue)
        {
            // The value is matched with its quotes and is case-sensitive; any value not listed,
            // unquoted ones included, maps to Unknown.
            switch (videoValue)
            {
                case "\"chunked\"":
                    return VideoQuality.Chunked;
                case "\"high\"":
                    return VideoQuality.High;
                case "\"medium\"":
                    return VideoQuality.Medium;
                case "\"low\"":
                    return VideoQuality.Low;
                case "\"mobile\"":
                    return VideoQuality.Mobile;
                case "\"144p\"":
                    return VideoQuality.p144;
                case "\"240p\"":
                    return VideoQuality.p240;
                case "\"360p\"":
                    return VideoQuality.p360;
                case "\"480p\"":
                    return VideoQuality.p480;
                case "\"720p\"":
                    return VideoQuality.p720;
                case "\"1080p60\"":
                    return VideoQuality.p1080p60;
                case "\"1080p30\"":
                    return VideoQuality.p1080p30;
                case "\"720p60\"":
                    return VideoQuality.p720p60;
                case "\"720p30\"":
                    return VideoQuality.p720p30;
                case "\"540p60\"":
                    return VideoQuality.p540p60;
                case "\"540p30\"":
                    return VideoQuality.p540p30;
                case "\"480p60\"":
                    return VideoQuality.p480p60;
                case "\"480p30\"":
                    return VideoQuality.p480p30;
                case "\"360p60\"":
                    return VideoQuality.p360p60;
                case "\"360p30\"":
                    return VideoQuality.p360p30;
                case "\"240p60\"":
                    return VideoQuality.p240p60;
                case "\"240p30\"":
                    return VideoQuality.p240p30;
                case "\"144p60\"":
                    return VideoQuality.p144p60;
                case "\"144p30\"":
                    return VideoQuality.p144p30;
                default:
                    return VideoQuality.Unknown;
            }
        }
    }
}
