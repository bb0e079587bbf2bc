/*
 * Counts added DVD tracks and keeps where the purchase form was opened from, and works out the
 * tunnel from these each time Tunnel is read. The rules run in a fixed priority: the speed-up test
 * first, then the Mp3 offerwall source, then any DVD track, then the remaining sources.
 */
using SplitTesting;
using SplitTesting.Tests;
using Toggling;

namespace Monetization.Payments
{
    public class OfferwallTunnelMap : IOfferwallTunnelMap
    {
        /// <summary>
        /// Never drops below zero, since TrackRemoved only decrements a positive count.
        /// </summary>
        private int _dvdTracksAdded;
        /// <summary>
        /// Holds the enum's default value until SetSource is called; AllTracksRemoved does not
        /// reset it.
        /// </summary>
        private MegaPackPurchaseFormSource _purchaseFormSource;

        /// <summary>
        /// Nothing is cached: each read reruns the toggle, split-test and source checks.
        /// </summary>
        public OfferwallTunnel Tunnel => DefineTunnel();

        public void TrackAdded(MediaFormat mediaFormat)
        {
            if (mediaFormat == MediaFormat.DVD)
                _dvdTracksAdded++;
        }

        public void SetSource(MegaPackPurchaseFormSource purchaseFormSource)
        {
            _purchaseFormSource = purchaseFormSource;
        }

        public void AllTracksRemoved()
        {
            _dvdTracksAdded = 0;
        }

        public void TrackRemoved(MediaFormat mediaFormat)
        {
            if (mediaFormat == MediaFormat.DVD &&
                _dvdTracksAdded > 0)
                _dvdTracksAdded--;
        }

        private OfferwallTunnel DefineTunnel()
        {
            if (Configuration.IsEnabled<FoundlingBuildConfigToggle>() &&
                SplitTests.Get<SpeedUpFoundlingSplitTest>().AddedAndRolledWith(SpeedUpFoundlingSplitTest.Groups.Enabled) &&
                (_purchaseFormSource == MegaPackPurchaseFormSource.FromSpeedUpButtonDuringConversion ||
                 _purchaseFormSource == MegaPackPurchaseFormSource.FromConversion ||
                 _purchaseFormSource == MegaPackPurchaseFormSource.FromTrayOffer))
                return OfferwallTunnel.SpeedUp;

            if (_purchaseFormSource == MegaPackPurchaseFormSource.FromMp3Offerwall)
                return OfferwallTunnel.Mp3Offer;

            // This check runs before the source switch, so a FromPasteUrl source with one DVD
            // track still gives DvdOffer.
            if (_dvdTracksAdded > 0)
                return OfferwallTunnel.DvdOffer;

            switch (_purchaseFormSource)
            {
                case MegaPackPurchaseFormSource.FromPasteUrl:
                    return OfferwallTunnel.PasteUrlOffer;
                case MegaPackPurchaseFormSource.FromDvdOfferwall:
                case MegaPackPurchaseFormSource.Dvd:
                case MegaPackPurchaseFormSource.DvdAutoClick:
                case MegaPackPurchaseFormSource.DvdPasted:
                    return OfferwallTunnel.DvdOffer;
                default:
                    return OfferwallTunnel.Common;
            }
        }
    }
}
