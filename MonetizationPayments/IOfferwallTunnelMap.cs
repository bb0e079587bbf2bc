/*
 * Tracks media formats being added or removed and the purchase source, and exposes a tunnel value.
 */
namespace Monetization.Payments
{
    public interface IOfferwallTunnelMap
    {
        OfferwallTunnel Tunnel { get; }
        void TrackAdded(MediaFormat mediaFormat);
        void SetSource(MegaPackPurchaseFormSource purchaseFormSource);
        void AllTracksRemoved();
        void TrackRemoved(MediaFormat mediaFormat);
    }
}
