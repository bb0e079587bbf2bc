/*
 * Holds metadata for one found video: address, title, thumbnail, duration in seconds, date,
 * description and view count. It is filled either from given values or by running supplied regexes
 * over a page fragment. In each case group 1 of the first match is the raw value, which the
 * matching *FromStr method cleans up. Unset fields keep their defaults of null, 0 or
 * DateTime.MinValue, and the public *FromStr methods can be called later to overwrite single
 * fields.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;

namespace ValriNo
{
    public class VideoInfo
    {
        private string _url;
        private string _title;
        private string _thumbnailUrl;
        private long _duration;
        private DateTime _date;
        private string _description;
        private int _views;

        /// <summary>
        /// Only non-default arguments are stored; since fields start at those same defaults, the
        /// result is as if all were assigned. popularity is kept as the view count.
        /// </summary>
        public VideoInfo(string url = null, string title = null, string thumbnailUrl = null, long duration = 0,
            DateTime date = new DateTime(), string description = null, int popularity = 0)
        {
            if (url != null)
            {
                this._url = url;
            }
            if (title != null)
            {
                this._title = title;
            }
            if (thumbnailUrl != null)
            {
                this._thumbnailUrl = thumbnailUrl;
            }
            if (duration != 0)
            {
                this._duration = duration;
            }
            if (date > DateTime.MinValue)
            {
                this._date = date;
            }
            if (description != null)
            {
                this._description = description;
            }
            if (popularity != 0)
            {
                this._views = popularity;
            }
        }

        /// <summary>
        /// Regexes run in a fixed order and independently, and a null regex leaves its field at the
        /// default. source must be non-null whenever any regex is given, since Regex.Match throws
        /// on null input.
        /// </summary>
        public VideoInfo(string source, Regex urlMatch = null, Regex titleMatch = null,
            Regex thumbnailMatch = null, Regex durationMatch = null, Regex dateMatch = null, Regex descriptionMatch = null, Regex popularityMatch = null)
        {
            if (urlMatch != null)
            {
                UrlFromStr(source, urlMatch);
            }
            if (titleMatch != null)
            {
                TitleFromStr(source, titleMatch);
            }
            if (thumbnailMatch != null)
            {
                ThumbnailFromStr(source, thumbnailMatch);
            }
            if (durationMatch != null)
            {
                DurationFromStr(source, durationMatch);
            }
            if (dateMatch != null)
            {
                DateFromStr(source, dateMatch);
            }
            if (descriptionMatch != null)
            {
                DescriptionFromStr(source, descriptionMatch);
            }
            if (popularityMatch != null)
            {
                PopularityFromStr(source, popularityMatch);
            }
        }

        public string Url
        {
            set { _url = value; }
            get { return _url; }
        }

        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        public string ThumbnailUrl
        {
            set { _thumbnailUrl = value; }
            get { return _thumbnailUrl; }
        }

        public long Duration
        {
            set { _duration = value; }
            get { return _duration; }
        }

        public DateTime Date
        {
            set { _date = value; }
            get { return _date; }
        }

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        public int Views
        {
            set { _views = value; }
            get { return _views; }
        }

        public void UrlFromStr(string source, Regex urlMatch)
        {
            // Each *FromStr throws ArgumentException on a null regex; the constructor avoids this
            // by skipping null ones.
            if (urlMatch == null)
            {
                throw new ArgumentException();
            }

            var match = urlMatch.Match(source);

            if (match.Success)
            {
                string url = match.Groups[1].ToString();
                if (!url.Contains("youtube.com"))
                {
                    url = "www.youtube.com" + url;
                }
                _url = url;
            }
        }

        public void TitleFromStr(string source, Regex titleMatch)
        {
            if (titleMatch == null)
            {
                throw new ArgumentException();
            }

            var match = titleMatch.Match(source);

            if (match.Success)
            {
                string title = match.Groups[1].ToString();
                // The title is percent-unescaped with plus-to-space first and then HTML-decoded,
                // so '%26amp%3B' ends as '&'; if unescaping throws, title keeps the raw capture.
                HexOperations.fromUTF8toString(title, ref title);
                title = WebUtility.HtmlDecode(title);
                _title = title;
            }
        }

        public void ThumbnailFromStr(string source, Regex thumbnailMatch)
        {
            if (thumbnailMatch == null)
            {
                throw new ArgumentException();
            }

            var match = thumbnailMatch.Match(source);

            if (match.Success)
            {
                string thumbnail = System.Uri.UnescapeDataString(match.Groups[1].ToString());
                _thumbnailUrl = (thumbnail.StartsWith("http:") || thumbnail.StartsWith("https:")) ? thumbnail : "http:" + thumbnail;
            }
        }

        public void DurationFromStr(string source, Regex durationMatch)
        {
            if (durationMatch == null)
            {
                throw new ArgumentException();
            }

            var match = durationMatch.Match(source);

            if (match.Success)
            {
                var value = match.Groups[1].Value;
                // Values with a colon are read as clock time; anything else must be a plain
                // integer of seconds, or Convert.ToInt32 throws out of the caller.
                _duration = value.Contains(':') ? GetDurationFromTimeSpanString(value) : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Strings of seven or more characters, such as '1:02:03', are parsed as hours, minutes and
        /// seconds. Shorter ones get '0:' in front, so '4:05' reads as 0:4:05 and gives 245.
        /// </summary>
        private long GetDurationFromTimeSpanString(string duration)
        {
            if (duration.Length >= 7)
            {
                return Convert.ToInt64(TimeSpan.Parse(duration).TotalSeconds);
            }

            if (duration.Length < 7)
            {
                return Convert.ToInt64(TimeSpan.Parse("0:" + duration).TotalSeconds);
            }

            throw new ArgumentException();
        }

        public void DateFromStr(string source, Regex dateMatch)
        {
            if (dateMatch == null)
            {
                throw new ArgumentException();
            }

            var match = dateMatch.Match(source);

            if (match.Success)
            {
                // A date that DateTime.Parse cannot read in the current culture is swallowed, and
                // the previous _date is kept.
                try
                {
                    _date = DateTime.Parse(match.Groups[1].Value);
                }
                catch
                {
                }
            }
        }

        public void DescriptionFromStr(string source, Regex descriptionMatch)
        {
            if (descriptionMatch == null)
            {
                throw new ArgumentException();
            }

            var match = descriptionMatch.Match(source);
            // Unlike the other fields, a failed match sets the description to an empty string
            // rather than leaving it as it was.
            _description = match.Success ? match.Groups[1].Value : "";
        }

        private void PopularityFromStr(string source, Regex popularityMatch)
        {
            if (popularityMatch == null)
            {                
                throw new ArgumentException();
            }

            var match = popularityMatch.Match(source);

            if (match.Success)
            {
                Match m = Regex.Match(Regex.Replace(match.Groups[1].Value, "[\u00A0 ,.]", ""), @"([0-9]+)");
                if (m.Success)
                {
                    _views = Convert.ToInt32(m.Groups[1].Value);
                }
            }
        }
    }
}
