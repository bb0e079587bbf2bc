/*
 * Drives iTunesProcessor against generated audio files and the registry. The constructor writes
 * two AAC tones, one tagged with the title "Test Song" and one untagged, and requires initialize()
 * to succeed. Dispose deletes both files, and xUnit creates a new instance for each test, so every
 * test starts from fresh files and a fresh processor. Each call returns a State.ErrorCode and
 * passes data back through a ref parameter, and the tests check both the code and the data.
 */
using System;
using System.IO;
using FMiTunesLib;
using Microsoft.Win32;
using Tests.Helpers;
using Xunit;

namespace Tests.FMiTunesLib
{
    public class iTunesProcessorTests : IDisposable
    {
        readonly string _song = Path.Combine(Path.GetTempPath(), "itunes-song.m4a");
        readonly string _other = Path.Combine(Path.GetTempPath(), "itunes-other.m4a");
        readonly iTunesProcessor _processor = new iTunesProcessor();

        public iTunesProcessorTests()
        {
            // The 3-second length and the title tag feed the duration and name checks below. The
            // second file has no title, so it is listed by its file name.
            Ffmpeg.Run($"-f lavfi -i sine=frequency=440:sample_rate=44100 -t 3 -metadata title=\"Test Song\" -c:a aac \"{_song}\"");
            Ffmpeg.Run($"-f lavfi -i sine=frequency=220:sample_rate=44100 -t 2 -c:a aac \"{_other}\"");
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.initialize());
        }

        public void Dispose()
        {
            File.Delete(_song);
            File.Delete(_other);
        }

        [Fact]
        public void detectITunes_looks_for_the_registry_key()
        {
            var detected = true;
            // Passing false makes the delete a no-op when the key is absent, so the check starts
            // from a missing key. detected starts true to show that the call overwrites it.
            Registry.ClassesRoot.DeleteSubKeyTree("iTunes", false);
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.detectITunes(ref detected));
            Assert.False(detected);

            // Close releases the handle CreateSubKey returns; an empty key is enough for detection
            // to report true.
            Registry.ClassesRoot.CreateSubKey("iTunes").Close();
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.detectITunes(ref detected));
            Assert.True(detected);
            Registry.ClassesRoot.DeleteSubKeyTree("iTunes", false);
        }

        [Fact]
        public void Tracks_go_to_the_library_and_to_playlists_and_are_listed()
        {
            // addTrack with a playlist name puts the track in that playlist; without one, the
            // track only reaches the library.
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.createPlaylist("Mix"));
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.addTrack(_song, "Mix"));
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.addTrack(_other));

            string[] names = null;
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.getTrackNames(ref names));
            // The tagged file is named by its title, and the untagged one by its file name without
            // the .m4a extension. The expected order is not the order in which the tracks were
            // added.
            Assert.Equal(new[] { "itunes-other", "Test Song" }, names);
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.getTrackNames("Mix", ref names));
            Assert.Equal(new[] { "Test Song" }, names);
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.getPlaylistNames(ref names));
            // Library is listed as a playlist next to the one created.
            Assert.Equal(new[] { "Library", "Mix" }, names);

            TrackProperties properties = null;
            // Properties are looked up by track name. Duration is in whole seconds, 3 for the
            // 3-second tone, and Size is the file length in bytes cast to int.
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.getTrackProperties("Test Song", ref properties));
            Assert.Equal(_song, properties.Location);
            Assert.Equal(3, properties.Duration);
            Assert.Equal((int)new FileInfo(_song).Length, properties.Size);
        }

        [Fact]
        public void Tracks_and_playlists_are_deleted()
        {
            _processor.createPlaylist("Mix");
            _processor.addTrack(_song, "Mix");
            // Deleting the track also removes it from Mix, which then lists as an empty array
            // rather than null.
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.deleteTrack("Test Song"));
            string[] names = null;
            _processor.getTrackNames("Mix", ref names);
            Assert.Empty(names);

            // After Mix is deleted, only Library remains.
            Assert.Equal(State.ErrorCode.ALL_RIGHT, _processor.deletePlaylist("Mix"));
            _processor.getPlaylistNames(ref names);
            Assert.Equal(new[] { "Library" }, names);
        }

        [Fact]
        public void Bad_inputs_give_their_error_codes()
        {
            string[] names = null;
            TrackProperties properties = null;
            // Each bad input has its own code: a null path, a missing file, an unknown playlist,
            // an unknown track, and deleting Library.
            Assert.Equal(State.ErrorCode.SOME_VAL_NOT_DEF, _processor.addTrack(null));
            Assert.Equal(State.ErrorCode.CAN_NOT_ADD_TRACK, _processor.addTrack("/no/such/file.m4a"));
            Assert.Equal(State.ErrorCode.CAN_NOT_FIND_PLAYLIST, _processor.addTrack(_song, "Nowhere"));
            Assert.Equal(State.ErrorCode.CAN_NOT_FIND_PLAYLIST, _processor.deletePlaylist("Nowhere"));
            Assert.Equal(State.ErrorCode.CAN_NOT_FIND_PLAYLIST, _processor.getTrackNames("Nowhere", ref names));
            Assert.Equal(State.ErrorCode.CAN_NOT_FIND_TRACK, _processor.deleteTrack("Nothing"));
            Assert.Equal(State.ErrorCode.CAN_NOT_GET_TRACK_PROPERTIES, _processor.getTrackProperties("Nothing", ref properties));
            Assert.Equal(State.ErrorCode.CAN_NOT_DELETE_PLAYLIST, _processor.deletePlaylist("Library"));
            // A new processor that never had initialize() called cannot list tracks.
            Assert.Equal(State.ErrorCode.CAN_NOT_GET_TRACK_NAMES, new iTunesProcessor().getTrackNames(ref names));
        }
    }
}
