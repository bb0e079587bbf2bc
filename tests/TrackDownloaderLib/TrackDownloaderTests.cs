/*
 * Checks that TrackDownloader reads an MP4 audio track's sample tables the same way as an
 * independent parse of the raw boxes. Mp4Files is built once for the whole class through
 * IClassFixture: it generates two files with ffmpeg in the temp folder and deletes them
 * afterwards. AudioTables walks moov, trak, mdia, minf and stbl itself and rebuilds the chunk
 * offsets, the sample sizes and the bytes per chunk. AssertAgreesWithTables opens a downloader and
 * compares its lists with those values. The same comparison runs for a local path, for a file
 * whose stsc table lies far into the file, and over HTTP range requests answered by LocalServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AlvaLin;
using GlobalSettings;
using Tests.Helpers;
using TrackDownloaderLib;
using Xunit;

namespace Tests.TrackDownloaderLib
{
    public class Mp4Files : IDisposable
    {
        public readonly string Plain = Path.Combine(Path.GetTempPath(), "track-plain.mp4");
        // Long enough that the audio stsc table sits late in the first 512 KB.
        public readonly string LateTable = Path.Combine(Path.GetTempPath(), "track-late.mp4");

        public Mp4Files()
        {
            // Two synthetic lavfi inputs: a small test-pattern video and a 440 Hz sine tone at 48
            // kHz, so the files need no external media.
            const string sources = "-f lavfi -i testsrc=size=16x16:rate=125/4 -f lavfi -i sine=frequency=440:sample_rate=48000";
            // +faststart moves the moov box to the front of the file, so the sample tables precede
            // the media data.
            Ffmpeg.Run($"{sources} -t 60 -c:v libx264 -preset ultrafast -c:a aac -movflags +faststart \"{Plain}\"");
            Ffmpeg.Run($"{sources} -t 525 -c:v libx264 -preset ultrafast -c:a aac -movflags +faststart \"{LateTable}\"");
        }

        public void Dispose()
        {
            File.Delete(Plain);
            File.Delete(LateTable);
        }
    }

    // The audio track's own tables, read straight from the MP4 boxes.
    class AudioTables
    {
        /// <summary>
        /// Offsets holds one stco entry per chunk and Sizes one stsz entry per sample; ChunkSizes
        /// is the byte total of the samples in each chunk, derived from stsc.
        /// </summary>
        public List<int> Offsets = new List<int>(), Sizes = new List<int>(), ChunkSizes = new List<int>();
        public int StscPosition;

        /// <summary>
        /// Each Single() throws if a box is missing or repeated, so a malformed file fails loudly
        /// here, not as a mismatch later.
        /// </summary>
        public AudioTables(byte[] data, uint trackId)
        {
            var stbl = FindTrack(data, Find(data, 0, data.Length, "moov").Single(), trackId);
            var stsc = Find(data, stbl.Item1, stbl.Item2, "stsc").Single();
            var stsz = Find(data, stbl.Item1, stbl.Item2, "stsz").Single();
            var stco = Find(data, stbl.Item1, stbl.Item2, "stco").Single();
            StscPosition = stsc.Item1;
            // stco body: 4 bytes of version and flags, the entry count at +4, then 4-byte offsets
            // from +8.
            for (var i = 0; i < U32(data, stco.Item1 + 4); i++) Offsets.Add(U32(data, stco.Item1 + 8 + 4 * i));
            // stsz body: version and flags, the fixed sample size at +4, the count at +8, then the
            // per-sample sizes from +12.
            for (var i = 0; i < U32(data, stsz.Item1 + 8); i++) Sizes.Add(U32(data, stsz.Item1 + 12 + 4 * i));
            // stsc body: entry count at +4, then 12-byte entries whose first two fields are
            // first_chunk and samples_per_chunk.
            var entries = U32(data, stsc.Item1 + 4);
            var sample = 0;
            for (var chunk = 1; chunk <= Offsets.Count; chunk++)
            {
                // Takes the last stsc run whose first_chunk is at most this chunk. For example,
                // with entries (1,2) and (3,5), chunks 1 and 2 get 2 samples each and every chunk
                // from 3 on gets 5.
                var entry = Enumerable.Range(0, entries).Last(e => U32(data, stsc.Item1 + 8 + 12 * e) <= chunk);
                var count = U32(data, stsc.Item1 + 12 + 12 * entry);
                // Sums the next count sample sizes; sample carries the position across chunks, so
                // each sample is counted exactly once.
                ChunkSizes.Add(Sizes.Skip(sample).Take(count).Sum());
                sample += count;
            }
        }

        /// <summary>
        /// Reads a big-endian 32-bit value, the byte order used by MP4 box fields.
        /// </summary>
        static int U32(byte[] d, int at) => (d[at] << 24) | (d[at + 1] << 16) | (d[at + 2] << 8) | d[at + 3];

        // (start of the body, end) of each child box of that type
        static IEnumerable<Tuple<int, int>> Find(byte[] d, int from, int to, string type)
        {
            for (var at = from; at + 8 <= to; at += U32(d, at))
                if (Encoding.ASCII.GetString(d, at + 4, 4) == type)
                    yield return Tuple.Create(at + 8, at + U32(d, at));
        }

        /// <summary>
        /// Returns the stbl body of the trak whose tkhd carries trackId.
        /// </summary>
        static Tuple<int, int> FindTrack(byte[] d, Tuple<int, int> moov, uint trackId)
        {
            foreach (var trak in Find(d, moov.Item1, moov.Item2, "trak"))
            {
                var tkhd = Find(d, trak.Item1, trak.Item2, "tkhd").Single();
                // In a version-0 tkhd the track ID sits 12 bytes into the body, after
                // version/flags and the two timestamps.
                if (U32(d, tkhd.Item1 + 12) != trackId) continue;
                var mdia = Find(d, trak.Item1, trak.Item2, "mdia").Single();
                var minf = Find(d, mdia.Item1, mdia.Item2, "minf").Single();
                return Find(d, minf.Item1, minf.Item2, "stbl").Single();
            }
            // Reached only when no trak carries the requested ID.
            throw new ArgumentException("no such track");
        }
    }

    public class TrackDownloaderTests : IClassFixture<Mp4Files>
    {
        /// <summary>
        /// The sine input is given second to ffmpeg, so the audio stream is track 2 in both
        /// generated files.
        /// </summary>
        const uint AudioTrack = 2;
        readonly Mp4Files _files;

        public TrackDownloaderTests(Mp4Files files)
        {
            _files = files;
            // xUnit builds a new instance for each test, so the global settings are reset to
            // defaults before every test.
            GlobalSettings.GlobalSettings.Init(new GlobalInfo());
        }

        static void AssertAgreesWithTables(TrackDownloader downloader, string path)
        {
            var tables = new AudioTables(File.ReadAllBytes(path), AudioTrack);
            // Open must succeed before the downloader's lists are read.
            Assert.True(downloader.Open());
            Assert.Equal(tables.Offsets, downloader.StartPosition);
            Assert.Equal(tables.ChunkSizes, downloader.ChunkSize);
            Assert.Equal(tables.Sizes, downloader.SampleSizeInfo);
            // TotalSize must equal the sum of all audio sample sizes, not the size of the file.
            Assert.Equal(tables.Sizes.Sum(), downloader.TotalSize);
        }

        [Fact]
        public void Audio_chunks_of_a_local_file_agree_with_its_tables()
        {
            AssertAgreesWithTables(new TrackDownloader(new QualityInfo(_files.Plain, new List<SerializeableCookie>()), AudioTrack), _files.Plain);
            // Runs AudioTableParser directly on the same file.
            var parser = new AudioTableParser(_files.Plain, AudioTrack);
            parser.ParseAudioTable();
            var perChunk = parser.GetSampleCountInOneChunkArray().ToArray();
            // The per-chunk sample counts must be identical on a second call, so getting them must
            // not consume or change parser state.
            Assert.Equal(perChunk, parser.GetSampleCountInOneChunkArray());
        }

        [Fact]
        public void A_large_stsc_table_late_in_the_first_512_KB_is_read_whole()
        {
            var tables = new AudioTables(File.ReadAllBytes(_files.LateTable), AudioTrack);
            // Checks the fixture itself: if the generated file no longer puts stsc this far in,
            // the downloader check below would not cover a table near the 512 KB mark.
            Assert.True(tables.StscPosition + 24 * tables.Offsets.Count > 512 * 1024);
            AssertAgreesWithTables(new TrackDownloader(new QualityInfo(_files.LateTable, new List<SerializeableCookie>()), AudioTrack), _files.LateTable);
        }

        [Fact]
        public void Audio_chunks_of_the_same_file_over_http_agree_with_its_tables()
        {
            var bytes = File.ReadAllBytes(_files.Plain);
            using (var server = new LocalServer(context =>
            {
                // Only explicit "bytes=a-b" ranges are honoured. Anything else gets the whole file
                // with status 200; for example, bytes=100-199 skips 100 bytes and returns 100 with
                // status 206.
                var range = Regex.Match(context.Request.Headers["Range"] ?? "", @"bytes=(\d+)-(\d+)");
                if (!range.Success)
                {
                    LocalServer.Write(context, bytes);
                    return;
                }
                var from = int.Parse(range.Groups[1].Value);
                context.Response.StatusCode = 206;
                LocalServer.Write(context, bytes.Skip(from).Take(int.Parse(range.Groups[2].Value) - from + 1).ToArray());
            }))
            {
                // The URL variant of QualityInfo is built without a cookie list; its tables must
                // still match the local file's, byte for byte.
                AssertAgreesWithTables(new TrackDownloader(new QualityInfo(server.Url + "video.mp4"), AudioTrack), _files.Plain);
            }
        }

        [Fact]
        public void A_missing_track_or_a_small_file_fails_to_open()
        {
            // No trak has ID 7, so Open reports failure with false instead of throwing.
            Assert.False(new TrackDownloader(new QualityInfo(_files.Plain, new List<SerializeableCookie>()), 7).Open());
            var small = Path.GetTempFileName();
            // 1000 zero bytes contain no readable box, so opening must fail cleanly.
            File.WriteAllBytes(small, new byte[1000]);
            Assert.False(new TrackDownloader(new QualityInfo(small, new List<SerializeableCookie>()), AudioTrack).Open());
            File.Delete(small);
        }
    }
}
