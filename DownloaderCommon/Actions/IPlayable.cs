/*
 * Start, stop and restart control; Start takes an untyped parameter object.
 */
namespace DownloaderCommon.Actions
{
    public interface IPlayable
    {
        void Start(object parameters);

        void Stop();

        void Restart();
    }
}
