/*
 * Flattens a parsed Period into one list of Representation objects, each tagged audio or video and
 * carrying its base URL and segment URLs. The constructor copies the Period's adaptation sets,
 * then runs ExtractRepresentations over them and keeps document order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Interface
{
    public class DashManifest
    {
        public enum Type
        {
            Audio, 
            Video
        }

        public List<AdaptationSet> AdaptationSet { get; }

        public List<Representation> Representations { get; }

        public DashManifest(Period period)
        {
            // period.AdaptationSet must not be null, since ToList throws on a null source.
            AdaptationSet = period.AdaptationSet.ToList();
            Representations = ExtractRepresentations(AdaptationSet);
        }

        private List<Representation> ExtractRepresentations(List<AdaptationSet> adaptationSet)
        {
            var representations = new List<Representation>();

            foreach (var set in adaptationSet)
            {
                // mimeType must be set. Anything not starting with "video", such as "audio/mp4" or
                // "text/vtt", is classed as Audio.
                var type = set.mimeType.StartsWith("video") ? DashManifest.Type.Video : DashManifest.Type.Audio;
                var adaptationRepresentations = set.Representation;
                foreach (var rp in adaptationRepresentations)
                {
                    // Only the representation-level SegmentList is read here, and it counts as
                    // segmented only when it has at least one SegmentURL.
                    bool hasSegment = rp.SegmentList?.SegmentURL != null && rp.SegmentList.SegmentURL.Length > 0;
                    var segmentUrls = new List<string>();
                    if (hasSegment)
                    {
                        // The initialization URL goes first when it is present and not blank.
                        // Example: init "i.mp4" with media "s1" and "s2" gives ["i.mp4", "s1",
                        // "s2"]. With no SegmentURL the list stays empty and HasSegment is false.
                        if (!string.IsNullOrWhiteSpace(rp.SegmentList.Initialization?.sourceURL))
                        {
                            segmentUrls.Add(rp.SegmentList.Initialization.sourceURL);
                        }
                        segmentUrls.AddRange(rp.SegmentList.SegmentURL.Select(s => s.media));
                    }
                    representations.Add(new Representation(rp.id, type, rp.BaseURL, hasSegment, segmentUrls));
                }
            }
            return representations;
        }

        public class Representation
        {
            public Representation(int id, Type type, string baseUrl, bool hasSegment, List<string> segmentUrls)
            {
                Id = id;
                Type = type;
                BaseUrl = baseUrl;
                HasSegment = hasSegment;
                Segments = segmentUrls;
            }


            public int Id { get; private set; }
            public Type Type { get; private set; }
            public string BaseUrl { get; private set; }

            public bool HasSegment { get; private set; }
            public List<string> Segments { get; private set; }
        }
    }
}
