/*
 * Split test with five groups named A to E, each a static SplitTestGroup whose instance identity,
 * not its name, decides equality with CurrentGroup.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class LinkFieldFoundlingSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup A = new SplitTestGroup("A");
            public static SplitTestGroup B = new SplitTestGroup("B");
            public static SplitTestGroup C = new SplitTestGroup("C");
            public static SplitTestGroup D = new SplitTestGroup("D");
            public static SplitTestGroup E = new SplitTestGroup("E");
        }

        public string Identifier => "LinkFieldFoundling";
        public string StorageKey => "linkFieldFoundling";
        public string PaymentParametersIdentifier => "LinkFieldFoundling";
        public SplitTestGroup CurrentGroup { get; private set; }
        /// <summary>
        /// Stores whichever group it receives, without checking that it is one of the five.
        /// </summary>
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        /// <summary>
        /// Five entries, in order A, B, C, D, E, in a new array on every read.
        /// </summary>
        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.A, Groups.B, Groups.C, Groups.D, Groups.E};
    }
}
