/*
 * Satisfies IOfferwallTunnelMap while storing nothing, and every notification method does nothing.
 */
namespace Monetization.Payments
{
    public class OfferwallTunnelMapStub : IOfferwallTunnelMap
    {
        public OfferwallTunnel Tunnel
        {
            // Because this value is fixed, Common is returned whatever tracks or sources were
            // reported before.
            get { return OfferwallTunnel.Common; }
        }

        public void TrackAdded(MediaFormat mediaFormat)
        {
        }

        public void SetSource(MegaPackPurchaseFormSource purchaseFormSource)
        {
        }

        public void AllTracksRemoved()
        {
        }

        public void TrackRemoved(MediaFormat mediaFormat)
        {
        }
    }
}
