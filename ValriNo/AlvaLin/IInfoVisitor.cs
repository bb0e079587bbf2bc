/*
 * Double-dispatch target: each shown AbstractInfo subclass overrides Visit to call the overload
 * for its own type.
 */
namespace AlvaLin
{
    public interface IInfoVisitor
    {
        void Visit(SingleVideoInfo info);
        void Visit(ListVideoInfo info);
        void Visit(ListListVideoInfo info);
        void Visit(UserChannelInfo info);
        void Visit(FullEpisodeInfo info);
    }
}
