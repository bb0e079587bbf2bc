/*
 * Registers two media commands. "tracks" opens an MP4, given as a file or URL, with
 * TrackDownloader and prints its chunk offsets and sizes, their counts and the total size.
 * "itunes" drives an iTunesProcessor: it creates a playlist, adds the file to it and reads back
 * the playlist names, the playlist's track names and the first track's properties.
 */
using System;
using System.Collections.Generic;
using AlvaLin;
using FMiTunesLib;
using GlobalSettings;
using TrackDownloaderLib;

namespace Examples
{
    public static partial class Program
    {
        static void RegisterMediaExamples()
        {
            // tracks <file-or-url> <track-id>: the audio chunk offsets, sizes and total of an MP4
            Commands["tracks"] = args =>
            {
                // Global settings are initialised before the downloader is built, the same order
                // the hls command keeps.
                GlobalSettings.GlobalSettings.Init(new GlobalInfo());
                // The track id goes through uint.Parse, so a negative or non-numeric id throws
                // before anything is opened; no cookies are passed with the source.
                var downloader = new TrackDownloader(new QualityInfo(args[0], new List<SerializeableCookie>()), uint.Parse(args[1]));
                // When Open returns false, the message is printed and none of the downloader's
                // lists are read.
                if (!downloader.Open())
                {
                    Console.WriteLine("can't read the audio tables");
                    return;
                }
                // StartPosition and ChunkSize are read with the same index, so the loop relies on
                // ChunkSize having at least as many entries as StartPosition.
                for (var i = 0; i < downloader.StartPosition.Count; i++)
                    Console.WriteLine($"chunk {i}: offset {downloader.StartPosition[i]}, size {downloader.ChunkSize[i]}");
                Console.WriteLine($"{downloader.StartPosition.Count} chunks, {downloader.SampleSizeInfo.Count} samples, total {downloader.TotalSize} bytes");
            };

            // itunes <file> <playlist>: adds the file to a new playlist and lists what the library holds
            Commands["itunes"] = args =>
            {
                var processor = new iTunesProcessor();
                Console.WriteLine($"initialize: {processor.initialize()}");
                Console.WriteLine($"createPlaylist: {processor.createPlaylist(args[1])}");
                var added = processor.addTrack(args[0], args[1]);
                Console.WriteLine($"addTrack: {added}");
                // Only addTrack's result stops the command. The results of initialize and
                // createPlaylist are printed but not checked, so addTrack runs even if the
                // playlist was not created.
                if (added != FMiTunesLib.State.ErrorCode.ALL_RIGHT)
                    return;
                // One array is reused by ref: it is filled first with the playlist names, then
                // overwritten with the playlist's tracks. names[0] below therefore expects the
                // playlist to hold at least one track.
                string[] names = null;
                processor.getPlaylistNames(ref names);
                Console.WriteLine("playlists: " + string.Join(", ", names));
                processor.getTrackNames(args[1], ref names);
                Console.WriteLine($"tracks of {args[1]}: " + string.Join(", ", names));
                TrackProperties properties = null;
                Console.WriteLine($"getTrackProperties: {processor.getTrackProperties(names[0], ref properties)}");
                Console.WriteLine($"{properties.Name}: {properties.Location}, {properties.Duration} s, {properties.Size} bytes");
            };
        }
    }
}
