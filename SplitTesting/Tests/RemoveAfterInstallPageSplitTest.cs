/*
 * Two-group split test, Enabled or Disabled, whose Init stores the group chosen elsewhere so
 * CurrentGroup can be compared with the static Groups fields.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class RemoveAfterInstallPageSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        public string Identifier => "RemoveAfterInstallPage";
        /// <summary>
        /// Identifier with its first character lowercased.
        /// </summary>
        public string StorageKey => "removeAfterInstallPage";
        public string PaymentParametersIdentifier => "RemoveAfterInstallPage";
        public SplitTestGroup CurrentGroup { get; private set; }
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        /// <summary>
        /// Each read returns a fresh array of the shared instances.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.Enabled, Groups.Disabled};
    }
}
