/*
 * Split test offering Enabled and Disabled, each a single static SplitTestGroup, so reference
 * comparisons against CurrentGroup work with these fields.
 */
using System.Collections.Generic;
namespace SplitTesting.Tests
{
    public class CutMP3withAudioLogoSplitTest : ISplitTest
    {
        public class Groups{
            public static SplitTestGroup Enabled = new SplitTestGroup("Enabled");
            public static SplitTestGroup Disabled = new SplitTestGroup("Disabled");
        }

        public string Identifier => "CutMP3withAudioLogo";
        /// <summary>
        /// Only the leading C is lowercased; the later capitals stay as in Identifier.
        /// </summary>
        public string StorageKey => "cutMP3withAudioLogo";
        public string PaymentParametersIdentifier => "CutMP3withAudioLogo";
        public SplitTestGroup CurrentGroup { get; private set; }
        public void Init(SplitTestGroup currentGroup)
        {
            CurrentGroup = currentGroup;
        }

        public IEnumerable<SplitTestGroup> TestGroups => new[] {
Groups.Enabled, Groups.Disabled};
    }
}
