/*
 * Describes one split test with two groups, Enabled and Disabled, and stores in CurrentGroup
 * whatever group Init receives.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class StayOpenThreePriceOfferSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        public string Identifier => "StayOpenThreePriceOffer";
        /// <summary>
        /// Matches Identifier except for the lowercase first letter.
        /// </summary>
        public string StorageKey => "stayOpenThreePriceOffer";
        public string PaymentParametersIdentifier => "StayOpenThreePriceOffer";
        public SplitTestGroup CurrentGroup { get; private set; }
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        /// <summary>
        /// Returns a new array each time, holding the shared Groups instances.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.Enabled, Groups.Disabled};
    }
}
