/*
 * Double-dispatch target; QualityInfo and YouTubeQualityInfo each override Visit to reach their
 * own overload.
 */
namespace AlvaLin
{
    public interface IQualityInfoVisitor
    {
        void Visit(YouTubeQualityInfo youTubeQualityInfo);
        void Visit(QualityInfo qualityInfo);
    }
}
