/*
 * Wraps the iTunes COM application object behind methods that each return a State.ErrorCode and
 * pass any data back through ref parameters. Callers can check installation with detectITunes,
 * must call initialize to create the shared iTunes object before any library call, and may drop it
 * with freeITunesLib. Each library method catches all exceptions and maps them to one failure code
 * for its operation, so calling one without a successful initialize yields that code rather than
 * an exception. Tracks and playlists are found by linear search on exact, case-sensitive name
 * match, taking the first hit.
 */
namespace FMiTunesLib
{
    // Require iTunes program
    // If it can not be detected, iTunesLib.dll & interop.iTunesLib.dll & it does not work.
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using iTunesLib; // This is the DCOM interface 

    public class iTunesProcessor
    {
        /// <summary>
        /// Shared COM application object: null until initialize succeeds and again after
        /// freeITunesLib, in which case library calls throw inside their try blocks and return
        /// their own error code.
        /// </summary>
        iTunesApp iTunes;

        public iTunesProcessor()
        { }
        public void freeITunesLib()
        {
            try
            {
                // Only clears the reference; no COM release call is made here.
                iTunes = null;
            }
            catch { }
        }
        /// <summary>
        /// Returns ALL_RIGHT whether or not iTunes is found; the answer travels in isDetected.
        /// </summary>
        public State.ErrorCode detectITunes(ref bool isDetected)
        {
            try
            {
                // Detection only checks that an iTunes key exists under HKEY_CLASSES_ROOT. If
                // registry access throws, CAN_NOT_DETECT_ITUNES is returned and isDetected is left
                // unchanged.
                if (Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("iTunes") != null)
                {
                    // iTunes has been installed
                    isDetected = true;
                }
                else
                {
                    // iTunes has not been installed
                    isDetected = false;
                }
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_DETECT_ITUNES; }
        }
        public State.ErrorCode initialize()
        {
            try
            {
                // Any failure to create the COM object, such as iTunes not being registered,
                // returns CAN_NOT_INITIALIZE_ITUNES and leaves the field as it was.
                iTunes = new iTunesApp();
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_INITIALIZE_ITUNES; }
        }
        public State.ErrorCode addTrack(string filePath)
        {
            if (filePath == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Add Track
                IITOperationStatus iTunesOperationStatus = iTunes.LibraryPlaylist.AddFile(filePath);
                // AddFile reports progress through the status object; polling InProgress every 500
                // ms blocks the caller until the import finishes, so ALL_RIGHT means the import
                // has completed.
                while (iTunesOperationStatus.InProgress)
                {
                    Thread.Sleep(500);
                }
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_ADD_TRACK; }
        }
        public State.ErrorCode addTrack(string filePath, string playlistName)
        {
            // Either argument being null returns SOME_VAL_NOT_DEF before iTunes is touched.
            if (filePath == null || playlistName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Find the Playlist
                IITUserPlaylist foundUserPlaylist = null;
                // The first playlist with an exactly matching name ends the search; if it is not a
                // user playlist the cast yields null and CAN_NOT_FIND_PLAYLIST is returned.
                foreach (IITPlaylist playlist in iTunes.LibrarySource.Playlists)
                {
                    if (playlist.Name.Equals(playlistName))
                    {
                        foundUserPlaylist = playlist as IITUserPlaylist;
                        break;
                    }
                }
                if (foundUserPlaylist == null) { return State.ErrorCode.CAN_NOT_FIND_PLAYLIST; }

                // Add Track
                IITOperationStatus iTunesOperationStatus = foundUserPlaylist.AddFile(filePath);
                // Same 500 ms polling as the library overload, so this call also blocks until the
                // import finishes.
                while (iTunesOperationStatus.InProgress)
                {
                    Thread.Sleep(500);
                }
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_ADD_TRACK; }
        }
        public State.ErrorCode deleteTrack(string trackName)
        {
            if (trackName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Find the Track
                IITFileOrCDTrack foundTrack = null;
                // Searches the whole library, not a playlist, and deletes only the first track
                // with that name; if that track is not a file or CD track the cast yields null and
                // CAN_NOT_FIND_TRACK is returned.
                foreach (IITTrack track in iTunes.LibraryPlaylist.Tracks)
                {
                    if (track.Name.Equals(trackName))
                    {
                        foundTrack = track as IITFileOrCDTrack;
                        break;
                    }
                }
                if (foundTrack == null) { return State.ErrorCode.CAN_NOT_FIND_TRACK; }

                // Delete the Track
                foundTrack.Delete();
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_DELETE_TRACK; }
        }
        public State.ErrorCode createPlaylist(string playlistName)
        {
            if (playlistName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // No check for an existing playlist of that name is made here, and the playlist
                // object iTunes returns is not kept.
                iTunes.CreatePlaylist(playlistName);
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_CREATE_PLAYLIST; }
        }
        public State.ErrorCode deletePlaylist(string playlistName)
        {
            if (playlistName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Find the Playlist
                IITUserPlaylist foundUserPlaylist = null;
                // Same first-match search as addTrack: only a user playlist can be deleted through
                // this method.
                foreach (IITPlaylist playlist in iTunes.LibrarySource.Playlists)
                {
                    if (playlist.Name.Equals(playlistName))
                    {
                        foundUserPlaylist = playlist as IITUserPlaylist;
                        break;
                    }
                }
                if (foundUserPlaylist == null) { return State.ErrorCode.CAN_NOT_FIND_PLAYLIST; }

                // Delete
                foundUserPlaylist.Delete();
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_DELETE_PLAYLIST; }
        }
        /// <summary>
        /// With an empty library the count is zero, the loop is skipped and trackNames becomes a
        /// zero-length array.
        /// </summary>
        public State.ErrorCode getTrackNames(ref string[] trackNames)
        {
            try
            {
                IITTrackCollection iTunesTrackCollection = iTunes.LibraryPlaylist.Tracks;
                IITFileOrCDTrack track;
                // The collection is 1-based: indices run from cnt down to 1 while slots fill from
                // 0 up, so with 3 tracks index 3 lands in slot 0 and index 1 in slot 2.
                int cnt = iTunesTrackCollection.Count;
                trackNames = new string[cnt];
                while (cnt > 0)
                {
                    // A track that is not a file or CD track casts to null, reading its Name then
                    // throws, and the whole call returns CAN_NOT_GET_TRACK_NAMES.
                    track = iTunesTrackCollection[cnt] as IITFileOrCDTrack;
                    trackNames[trackNames.Length - cnt] = track.Name;

                    cnt--;
                }
                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_GET_TRACK_NAMES; }
        }
        public State.ErrorCode getTrackNames(string playlistName, ref string[] trackNames)
        {
            if (playlistName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Find the Playlist: its own tracks are reached through it
                IITPlaylist foundPlaylist = null;
                // Any playlist kind is accepted here, since only its Tracks are read.
                foreach (IITPlaylist playlist in iTunes.LibrarySource.Playlists)
                {
                    if (playlist.Name.Equals(playlistName))
                    {
                        foundPlaylist = playlist;
                        break;
                    }
                }
                if (foundPlaylist == null) { return State.ErrorCode.CAN_NOT_FIND_PLAYLIST; }

                IITTrackCollection iTunesTrackCollection = foundPlaylist.Tracks;
                List<string> trackNameList = new List<string>();

                // Keeps only tracks whose own Playlist property has the requested name; collecting
                // into a list first means the array gets no empty slots for skipped tracks.
                for (int i = 1; i <= iTunesTrackCollection.Count; i++)
                {
                    if (iTunesTrackCollection[i].Playlist.Name.Equals(playlistName))
                    {
                        trackNameList.Add(iTunesTrackCollection[i].Name);
                    }
                }

                trackNames = new string[trackNameList.Count];
                for (int i = 0; i < trackNameList.Count; i++)
                {
                    trackNames[i] = trackNameList[i];
                }

                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_GET_TRACK_NAMES; }
        }
        public State.ErrorCode getPlaylistNames(ref string[] playlistNames)
        {
            try
            {
                int i = 0;
                // The array is sized from Count before enumerating, and every playlist of the
                // library source is listed, not only user playlists.
                playlistNames = new string[iTunes.LibrarySource.Playlists.Count];
                foreach (IITPlaylist playlist in iTunes.LibrarySource.Playlists)
                {
                    playlistNames[i] = playlist.Name;
                    i++;
                }

                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_GET_PLAYLIST_NAMES; }
        }
        public State.ErrorCode getTrackProperties(string trackName, ref TrackProperties trackProperties)
        {
            if (trackName == null) { return State.ErrorCode.SOME_VAL_NOT_DEF; }

            try
            {
                // Find the Track
                IITFileOrCDTrack foundTrack = null;
                // Same first-exact-name search as deleteTrack, but no not-found check follows: a
                // missing or non-file track leaves foundTrack null, the first property read
                // throws, and CAN_NOT_GET_TRACK_PROPERTIES is returned after trackProperties has
                // already been replaced by a new empty object.
                foreach (IITTrack track in iTunes.LibraryPlaylist.Tracks)
                {
                    if (track.Name.Equals(trackName))
                    {
                        foundTrack = track as IITFileOrCDTrack;
                        break;
                    }
                }

                trackProperties = new TrackProperties();
                trackProperties.Name = foundTrack.Name;
                // Values are copied as iTunes reports them: duration in seconds and size in bytes.
                trackProperties.Duration = foundTrack.Duration;
                trackProperties.Location = foundTrack.Location;
                trackProperties.Size = foundTrack.Size;

                return State.ErrorCode.ALL_RIGHT;
            }
            catch { return State.ErrorCode.CAN_NOT_GET_TRACK_PROPERTIES; }
        }
    }
}
