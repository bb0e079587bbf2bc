/*
 * Keeps per-user registry records of which harvests were delivered. The value is named after the
 * harvester and holds the time of the successful send.
 */
using System;
using System.Globalization;
using Common.Tools;

namespace DataCollection.Harvests
{
    public class HarvestRegedit
    {
        public const string RegeditPath = @"SOFTWARE\Dravoto\Common";

        private readonly global::Common.Tools.Regedit _regeditCurrentUser;

        public HarvestRegedit()
        {
            _regeditCurrentUser = new global::Common.Tools.Regedit(Hive.CurrentUser, RegeditPath);
        }

        public void Set(string harvesterName)
        {
            using (var session = _regeditCurrentUser.OpenSession())
            {
                // Invariant culture keeps the stored timestamp format independent of the user's
                // locale.
                session.SetValue(harvesterName, DateTime.Now.ToString(CultureInfo.InvariantCulture));
            }
        }

        public bool IsExist(string harvesterName)
        {
            using (var session = _regeditCurrentUser.OpenReadonlySession())
            {
                // A missing value reads back as the empty default, so only a non-blank stored
                // string counts as recorded.
                return !string.IsNullOrWhiteSpace(session.GetValue(harvesterName, string.Empty));
            }
        }
    }
}
