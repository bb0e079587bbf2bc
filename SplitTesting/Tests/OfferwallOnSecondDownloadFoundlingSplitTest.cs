/*
 * Split test with an Enabled and a Disabled group. The three keys come from one name, with
 * StorageKey differing only by its lowercase first letter.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class OfferwallOnSecondDownloadFoundlingSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        public string Identifier => "OfferwallOnSecondDownloadFoundling";
        public string StorageKey => "offerwallOnSecondDownloadFoundling";
        public string PaymentParametersIdentifier => "OfferwallOnSecondDownloadFoundling";
        /// <summary>
        /// Holds null until Init assigns a group; Init accepts any group, including ones outside
        /// TestGroups.
        /// </summary>
        public SplitTestGroup CurrentGroup { get; private set; }
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.Enabled, Groups.Disabled};
    }
}
