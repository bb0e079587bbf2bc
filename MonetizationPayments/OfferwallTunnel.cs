/*
 * Lists offerwall tunnels; Common is 0 and therefore the default value.
 */
namespace Monetization.Payments
{
    public enum OfferwallTunnel
    {
        Common,
        DvdOffer,
        Mp3Offer,
        PasteUrlOffer,
        SpeedUp
    }
}
