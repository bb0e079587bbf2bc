/*
 * Holds the name, location, duration and size that getTrackProperties copies from a track.
 */
namespace FMiTunesLib
{
    public class TrackProperties
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public int Duration { get; set; }
        public int Size { get; set; }
    }
}
