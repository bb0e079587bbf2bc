/*
 * One split test: three text keys, the groups it can assign, and the group stored by Init and read
 * through CurrentGroup.
 */
using System.Collections.Generic;

namespace SplitTesting
{
    public interface ISplitTest
    {
        void Init(SplitTestGroup currentGroup);

        string Identifier { get; }
        string StorageKey { get; }
        string PaymentParametersIdentifier { get; }

        SplitTestGroup CurrentGroup { get; }
        IEnumerable<SplitTestGroup> TestGroups { get; }
    }
}
