// Stand-in for iTunesLib, the media player's COM server (not to be had here): an in-memory
// library with the members FMiTunesLib's iTunesProcessor calls. It keeps one library playlist and
// user playlists; AddFile reads the track's name, duration and size from the file (through
// ffprobe) and adds it to the library and, for a user playlist, to that playlist too.
// Collections are 1-based, as the server's are; Delete removes a track or a playlist.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace iTunesLib
{
    public interface IITOperationStatus
    {
        bool InProgress { get; }
    }

    public interface IITPlaylist
    {
        string Name { get; }
        IITTrackCollection Tracks { get; }
    }

    public interface IITUserPlaylist : IITPlaylist
    {
        IITOperationStatus AddFile(string filePath);
        void Delete();
    }

    public interface IITLibraryPlaylist : IITPlaylist
    {
        IITOperationStatus AddFile(string filePath);
    }

    public interface IITTrack
    {
        string Name { get; }
        IITPlaylist Playlist { get; }
    }

    public interface IITFileOrCDTrack : IITTrack
    {
        string Location { get; }
        int Duration { get; }
        int Size { get; }
        void Delete();
    }

    public interface IITTrackCollection : IEnumerable
    {
        int Count { get; }
        IITTrack this[int index] { get; }
    }

    public interface IITPlaylistCollection : IEnumerable
    {
        int Count { get; }
    }

    public interface IITSource
    {
        IITPlaylistCollection Playlists { get; }
    }

    /// <summary>
    /// Each iTunesApp here starts an empty library of its own and runs no player, where the COM
    /// class opens the player and its saved library.
    /// </summary>
    public class iTunesApp
    {
        readonly Library _library = new Library();

        public IITLibraryPlaylist LibraryPlaylist => _library.LibraryPlaylist;
        public IITSource LibrarySource => _library;

        public IITPlaylist CreatePlaylist(string playlistName)
        {
            var playlist = new Playlist(_library, playlistName);
            _library.Playlists.Add(playlist);
            return playlist;
        }

        class Status : IITOperationStatus
        {
            /// <summary>
            /// AddFile has finished before it returns, so InProgress is always false here; the
            /// server's AddFile can still be adding when it returns.
            /// </summary>
            public bool InProgress => false;
        }

        class Library : IITSource, IITPlaylistCollection
        {
            public readonly List<Playlist> Playlists = new List<Playlist>();
            public readonly Playlist LibraryPlaylist;

            public Library()
            {
                LibraryPlaylist = new Playlist(this, "Library");
                Playlists.Add(LibraryPlaylist);
            }

            IITPlaylistCollection IITSource.Playlists => this;
            public int Count => Playlists.Count;
            public IEnumerator GetEnumerator() => Playlists.ToList().GetEnumerator();
        }

        class Playlist : IITUserPlaylist, IITLibraryPlaylist, IITTrackCollection
        {
            readonly Library _library;
            public readonly List<FileTrack> Items = new List<FileTrack>();

            public Playlist(Library library, string name)
            {
                _library = library;
                Name = name;
            }

            public string Name { get; }
            public IITTrackCollection Tracks => this;
            public int Count => Items.Count;
            public IITTrack this[int index] => Items[index - 1].In(this);
            public IEnumerator GetEnumerator() => Items.Select(t => t.In(this)).ToList().GetEnumerator();

            public IITOperationStatus AddFile(string filePath)
            {
                var track = new FileTrack(_library, filePath);
                _library.LibraryPlaylist.Items.Add(track);
                if (this != _library.LibraryPlaylist)
                    Items.Add(track);
                return new Status();
            }

            public void Delete()
            {
                if (this == _library.LibraryPlaylist)
                    throw new InvalidOperationException("The library playlist can't be deleted");
                _library.Playlists.Remove(this);
            }
        }

        class FileTrack
        {
            readonly Library _library;

            public FileTrack(Library library, string filePath)
            {
                if (!File.Exists(filePath))
                    throw new FileNotFoundException("No such file", filePath);
                _library = library;
                Location = Path.GetFullPath(filePath);
                Size = (int)new FileInfo(filePath).Length;
                var probe = Probe(filePath);
                Name = probe.TryGetValue("TAG:title", out var title) ? title : Path.GetFileNameWithoutExtension(filePath);
                Duration = probe.TryGetValue("duration", out var duration)
                    ? (int)Math.Round(double.Parse(duration, CultureInfo.InvariantCulture)) : 0;
            }

            public string Name { get; }
            public string Location { get; }
            public int Duration { get; }
            public int Size { get; }

            public IITFileOrCDTrack In(Playlist playlist) => new TrackView(this, playlist);

            public void DeleteFrom(Playlist playlist)
            {
                foreach (var each in _library.Playlists.Where(p => playlist == _library.LibraryPlaylist || p == playlist))
                    each.Items.Remove(this);
            }

            static Dictionary<string, string> Probe(string filePath)
            {
                var info = new ProcessStartInfo("ffprobe", $"-v error -show_entries format=duration:format_tags=title -of default=nw=1 \"{filePath}\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                using (var process = Process.Start(info))
                {
                    var output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    return output.Split('\n').Select(l => l.Trim().Split(new[] { '=' }, 2)).Where(p => p.Length == 2)
                        .GroupBy(p => p[0]).ToDictionary(g => g.Key, g => g.First()[1]);
                }
            }
        }

        // A track as seen through one playlist: its Playlist is the one it was reached from.
        class TrackView : IITFileOrCDTrack
        {
            readonly FileTrack _track;

            public TrackView(FileTrack track, Playlist playlist)
            {
                _track = track;
                Playlist = playlist;
            }

            public string Name => _track.Name;
            public IITPlaylist Playlist { get; }
            public string Location => _track.Location;
            public int Duration => _track.Duration;
            public int Size => _track.Size;

            // From the library the track leaves every playlist; from a user playlist, that one only.
            public void Delete() => _track.DeleteFrom((Playlist)Playlist);
        }
    }
}
