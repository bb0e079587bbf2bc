/*
 * Exercises the pack and purchase-flow types against small in-test doubles: a key store that
 * counts deletions and a checker that returns a preset result. Each pack is built against a
 * checker that refuses keys. This shows that a refused key is neither stored nor announced, and
 * that a stored key is dropped once the checker reports the license invalid. License flags are
 * shown to mirror the check result. The purchase state machine is driven trigger by trigger while
 * its events are logged in order. The speed pack placement machine is shown to write each click's
 * placement into the payment parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Experiments.Tools;
using Common.Tools.License;
using Monetization.Packs;
using Monetization.Payments;
using Monetization.Services;
using Stubs.License;
using Xunit;

namespace Tests.Monetization
{
    public class PacksTests
    {
        /// <summary>
        /// In-memory key store: Read returns whatever Save last stored, and Delete clears the key
        /// so the tests can assert on null.
        /// </summary>
        class Storage : ILicenseStorage
        {
            public string Key;
            /// <summary>
            /// Counts Delete calls; a pack that drops its key goes through Delete, which also nulls
            /// Key.
            /// </summary>
            public int Deleted;
            public string Read() => Key;
            public void Save(string key) => Key = key;
            public void Delete() { Deleted++; Key = null; }
        }

        /// <summary>
        /// One factory per pack type, so the refusal test runs the same steps on every pack with a
        /// fresh store and checker.
        /// </summary>
        static readonly Func<ILicenseStorage, ILicenseChecker, IPack>[] Packs =
        {
            (s, c) => new GoldPack(s, c), (s, c) => new MediaAccessPack(s, c), (s, c) => new MegaPack(s, c),
            (s, c) => new RemoveBrandingPack(s, c), (s, c) => new SubtitlesPack(s, c), (s, c) => new SuperSalePack(s, c),
            (s, c) => new SuperSpeedPack(s, c), (s, c) => new WebPack(s, c),
        };

        [Fact]
        public void Packs_refuse_keys_the_checker_refuses_and_drop_a_key_it_invalidates()
        {
            // Each pack gets its own store and checker, so state left by one pack cannot affect
            // the next.
            foreach (var create in Packs)
            {
                var storage = new Storage();
                var checker = new RefusingLicenseChecker();
                var pack = create(storage, checker);
                var activated = 0;
                pack.Activated += p => activated++;
                // With the checker refusing, activation must leave no trace: the pack stays
                // uninstalled, nothing is saved and Activated never fires.
                pack.Activate("ABCD-1234");
                Assert.False(pack.IsInstalled);
                Assert.Null(storage.Key);
                Assert.Equal(0, activated);

                storage.Key = "STORED-KEY";
                // A pack built over a store that already holds a key reads it at construction, so
                // GetLicense reports that key even though the checker rejects it.
                pack = create(storage, checker);
                Assert.Equal("STORED-KEY", pack.GetLicense().Key);
                Assert.False(pack.GetLicense().IsKeyValid());
                Assert.False(pack.IsInstalled);
                // When the checker raises its invalid-license event, the pack deletes the stored
                // key, leaving Key null.
                checker.RaiseLicenseInvalid();
                Assert.Null(storage.Key);
            }
        }

        /// <summary>
        /// Checker double whose CheckKey ignores the key and the online flag and returns the preset
        /// Result, so each License flag can be set directly.
        /// </summary>
        class Verdict : ILicenseChecker
        {
            public KeyValidationResult Result;
            public KeyValidationResult CheckKey(string key, bool online) => Result;
            public event EventHandler LicenseInvalid;
        }

        [Fact]
        public void License_flags_are_the_check_result_and_any_failing_flag_makes_it_unusable()
        {
            // A key that is valid but expired still gives CanBeUsedOnThisPc false, so one failing
            // flag is enough to block use. The second case shows the same with blacklisted and
            // activated-elsewhere.
            var license = new License(new Verdict { Result = new KeyValidationResult { IsKeyValid = true, IsKeyExpired = true } }, "K");
            Assert.Equal(new[] { true, true, false, false }, new[] { license.IsKeyValid(), license.IsKeyExpired(), license.IsKeyBlacklisted(), license.IsKeyActivatedOnAnotherPC() });
            Assert.False(license.CanBeUsedOnThisPc);
            license = new License(new Verdict { Result = new KeyValidationResult { IsKeyValid = true, IsKeyBlackListed = true, IsKeyActivatedOnOtherPc = true } }, "K");
            Assert.Equal(new[] { true, false, true, true }, new[] { license.IsKeyValid(), license.IsKeyExpired(), license.IsKeyBlacklisted(), license.IsKeyActivatedOnAnotherPC() });
            Assert.False(license.CanBeUsedOnThisPc);
        }

        [Fact]
        public void Purchase_dialog_moves_through_its_states_and_raises_each_event()
        {
            // The test reads the event list right after each Fire call, so with this executor
            // every handler must have run before Fire returns.
            var machine = new InfinitePackStateMachine(new SyncExecutor());
            var events = new List<string>();
            machine.OfferShow += (s, e) => events.Add("offer");
            machine.UrlPayPalOpening += (s, e) => events.Add("paypal " + e.Offer.Price);
            machine.UrlFastspringOpening += (s, e) => events.Add("fastspring " + e.Offer.Price);
            machine.EnterKeyShow += (s, e) => events.Add("enter key");
            machine.EnterKeyTyping += (s, e) => events.Add("typing " + e.Key);
            machine.EnterKeyAccept += (s, e) => events.Add("accept " + e.Key);
            machine.EnterKeyInstalled += (s, e) => events.Add("installed " + e.Key);
            machine.SuccessDialog += (s, e) => events.Add("success");
            // The handler records CurrentState when Completed fires; the expected entry "completed
            // in Completed" shows the machine is in Completed at that moment.
            machine.Completed += () => events.Add("completed in " + machine.CurrentState);
            var offer = new Offer(19.95m, Products.MegaPackEverywhereUnlimited, PackType.Mega, OfferType.Unlimited);

            machine.Fire(InfinitePackStateMachineTrigger.OfferShow);
            machine.Fire(InfinitePackStateMachineTrigger.OfferPayPalButtonClicked, offer);
            Assert.Equal(InfinitePackStateMachine.State.OpenPayPalUrl, machine.CurrentState);
            machine.Fire(InfinitePackStateMachineTrigger.UrlOpened);
            machine.Fire(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, "A");
            machine.Fire(InfinitePackStateMachineTrigger.EnterKeyKeyChanged, "AB");
            machine.Fire(InfinitePackStateMachineTrigger.EnterKeyAccept, "AB");
            machine.Fire(InfinitePackStateMachineTrigger.SuccessDialogShow);
            machine.Fire(InfinitePackStateMachineTrigger.SuccessDialogOkClicked);
            // After the success dialog is confirmed, the machine has already passed through
            // Completed and returned to Initial.
            Assert.Equal(InfinitePackStateMachine.State.Initial, machine.CurrentState);
            // Initial also accepts EnterKeyInstalledShow, and CloseClicked from there returns to
            // Initial without raising Completed a second time, as the final event list shows.
            machine.Fire(InfinitePackStateMachineTrigger.EnterKeyInstalledShow, "KEY");
            machine.Fire(InfinitePackStateMachineTrigger.CloseClicked);
            Assert.Equal(new[] { "offer", "paypal 19.95", "enter key", "typing A", "typing AB", "accept AB", "success", "completed in Completed", "installed KEY" }, events);
            Assert.Equal(InfinitePackStateMachine.State.Initial, machine.CurrentState);

            // UrlOpened is not allowed from Initial. The exception message lists the triggers
            // fired so far, including EnterKeyInstalledShow, and the state is left unchanged.
            var refused = Assert.Throws<InvalidOperationException>(() => machine.Fire(InfinitePackStateMachineTrigger.UrlOpened));
            Assert.Contains("Triggers stack:", refused.Message);
            Assert.Contains("EnterKeyInstalledShow", refused.Message);
            Assert.Equal(InfinitePackStateMachine.State.Initial, machine.CurrentState);

            var graph = machine.ExportToDotGraph();
            Assert.Contains("digraph", graph);
            Assert.Contains("OpenFastSpringUrl", graph);
        }

        /// <summary>
        /// Parameter builder double in which only the additional parameters are backed by a real
        /// dictionary; the experiment and JSON members are inert.
        /// </summary>
        class Parameters : IExtendablePaymentParametersBuilder
        {
            public readonly Dictionary<string, string> Additional = new Dictionary<string, string>();
            public IDictionary<string, string> GetAdditionalParameters() => Additional;
            public void SetAdditionalParameter(string key, string value) => Additional[key] = value;
            public void RemoveAdditionalParameter(string key) => Additional.Remove(key);
            public bool IsExistsAdditionalParameter(string key) => Additional.ContainsKey(key);
            public void CleanAdditionalParameters() => Additional.Clear();
            public IDictionary<string, string> GetExperimentsParameters() => new Dictionary<string, string>();
            public void SetExperimentParameter(string experimentName, string experimentCase) { }
            public void CleanExperimentsParameters() { }
            public string ToJson() => "";
        }

        [Fact]
        public void Speed_pack_placement_follows_the_last_click_and_sets_the_payment_parameter()
        {
            var parameters = new Parameters();
            var machine = new SpeedPackOfferPlacementStateMachine(parameters);
            // Before any click, the placement turns into an empty analytics string.
            Assert.Equal("", machine.CurrentPlacement.ToAnalyticsString());
            var clicks = new Action[] { machine.HandleHelpMenuButtonClicked, machine.HandleButtonOnConversionWindowClicked, machine.HandleButtonOnTrayOfferClicked };
            var expected = new[] { "menu", "conversion_window", "tray_offer" };
            for (var i = 0; i < clicks.Length; i++)
            {
                // Each click replaces the placement, and the same analytics string is written
                // under the fvc_speedpack_oneclick_from key, overwriting the previous click's
                // value.
                clicks[i]();
                Assert.Equal(expected[i], machine.CurrentPlacement.ToAnalyticsString());
                Assert.Equal(expected[i], parameters.Additional["fvc_speedpack_oneclick_from"]);
            }
        }
    }
}
