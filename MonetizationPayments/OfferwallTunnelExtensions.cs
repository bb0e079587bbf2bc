/*
 * Turns a tunnel value into the short string used for analytics. SpeedUp reports "speed" only when
 * the build toggle is on and the split test is rolled with the Enabled group. Otherwise it shares
 * "default" with Common.
 */
using System;
using SplitTesting;
using Toggling;

namespace Monetization.Payments
{
    public static class OfferwallTunnelExtensions
    {
        public static string ToAnalyticString(this OfferwallTunnel tunnel)
        {
            if (Configuration.IsEnabled<FoundlingBuildConfigToggle>() &&
                SplitTesting.SplitTests.Get<SplitTesting.Tests.SpeedUpFoundlingSplitTest>().AddedAndRolledWith(
                    SplitTesting.Tests.SpeedUpFoundlingSplitTest.Groups.Enabled) &&
                tunnel == OfferwallTunnel.SpeedUp)
                return "speed";

            switch (tunnel)
            {
                case OfferwallTunnel.Common:
                case OfferwallTunnel.SpeedUp:
                    return "default";
                case OfferwallTunnel.DvdOffer:
                    return "dvd";
                case OfferwallTunnel.Mp3Offer:
                    return "mp3";
                case OfferwallTunnel.PasteUrlOffer:
                    return "paste_url";
                default:
                    // Any value not listed throws ArgumentOutOfRangeException, so each new tunnel
                    // value needs a case here.
                    throw new ArgumentOutOfRangeException(nameof(tunnel), tunnel, null);
            }
        }
    }
}
