using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataCollection;
using DataCollection.Data;
using DataCollection.Harvests;
using DataCollection.Services;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Tests.Helpers;
using Xunit;

namespace Tests.DataCollection
{
    public class DataCollectionTests
    {
        static readonly string ConfigFile = StandIn.ConfigFile;
        static readonly string Server = StandIn.Url;

        class Production : Common.Tools.IEnvironmentProvider
        {
            public Common.Tools.ApplicationEnvironment GetEnvironment() => Common.Tools.ApplicationEnvironment.Production;
        }

        /// <summary>
        /// The server adds to Recorded from its own thread, hence the lock. Only hits with the
        /// telemetry prefix and this user's GUID are kept, so events from earlier runs don't count.
        /// The prefix is cut off before parsing the JSON.
        /// </summary>
        static List<JObject> Received(Guid user)
        {
            lock (StandInServer.Program.Recorded)
                return StandInServer.Program.Recorded.Where(hit => hit.StartsWith("telemetry: ") && hit.Contains(user.ToString()))
                    .Select(hit => JObject.Parse(hit.Substring("telemetry: ".Length))).ToList();
        }

        /// <summary>
        /// Each call rewrites the config the runner reads and uses a new user GUID, so it returns
        /// only the event names sent by this run.
        /// </summary>
        static List<string> Run(bool harvestAllow, bool collectionAllowed, params string[] allowed)
        {
            File.WriteAllText(ConfigFile, new JObject
            {
                ["HarvestAllow"] = harvestAllow,
                ["ReceiverUrl"] = Server + "/api/v1.0/EnvironmentEvents",
                ["AllowedHarvesters"] = new JArray(allowed)
            }.ToString());
            BigDataConfigUriProvider.ReleaseBaseUri = Server;
            var user = Guid.NewGuid();
            new BigDataCollectionRunner(new BigDataConfigUriProvider(new Production()), user, collectionAllowed).Run();
            return Received(user).Select(hit => (string)hit["event"]).ToList();
        }

        [Fact]
        public void Runner_sends_each_allowed_harvest_once_and_marks_it_done()
        {
            // The done-marks are cleared so the first permitted run sends again; false means no
            // throw if the key is already gone.
            Registry.CurrentUser.DeleteSubKeyTree(HarvestRegedit.RegeditPath, false);

            // With either switch off nothing is sent and nothing is marked, which is why hardware
            // still goes out in the third run.
            Assert.Empty(Run(false, true, "hardware"));
            Assert.Empty(Run(true, false, "hardware"));
            var sent = Run(true, true, "hardware", "windows_version");
            Assert.Equal(new[] { "hardware", "windows_version" }, sent.OrderBy(name => name));
            Assert.True(new HarvestRegedit().IsExist("hardware"));
            Assert.False(new HarvestRegedit().IsExist("drives"));
            // Both harvests are now marked done, so a repeat sends nothing.
            Assert.Empty(Run(true, true, "hardware", "windows_version"));
            // Only drives is new, so it alone is sent.
            Assert.Equal(new[] { "drives" }, Run(true, true, "hardware", "drives"));
        }

        [Fact]
        public void SoftwareInstalledHarvest_lists_the_display_names_of_the_uninstall_key()
        {
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\TestsApp";
            // The test writes under HKLM and removes the key in the finally block, even when the
            // assertion fails.
            using (var written = Registry.LocalMachine.CreateSubKey(key))
                written.SetValue("DisplayName", "Tests App 1.0");
            try
            {
                Assert.Contains("Tests App 1.0", new SoftwareInstalledHarvest(new Regedit()).GetInstalledSoftware().Select(data => data.Name));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void HarvesterWindowsRate_reads_the_newest_formal_assessment()
        {
            // A fake WinDir holds the Performance\WinSAT\DataStore folder with one formal
            // assessment file, and the harvester is pointed at it.
            var winDir = Path.Combine(Path.GetTempPath(), "WinDirTest");
            var store = Directory.CreateDirectory(Path.Combine(winDir, "Performance", "WinSAT", "DataStore")).FullName;
            File.WriteAllText(Path.Combine(store, "2020-01-01 Formal.Assessment (Initial).WinSAT.xml"),
                "<WinSAT><WinSPR><SystemScore>5.9</SystemScore><MemoryScore>7.1</MemoryScore><CpuScore>7.2</CpuScore>" +
                "<GraphicsScore>5.9</GraphicsScore><GamingScore>6.0</GamingScore><DiskScore>6.3</DiskScore></WinSPR></WinSAT>");
            var old = Environment.GetEnvironmentVariable("WinDir");
            Environment.SetEnvironmentVariable("WinDir", winDir);
            try
            {
                var rate = new HarvesterWindowsRate().GetWindowsRateData();
                // The expected values trace the XML: Processor is CpuScore 7.2, Memory 7.1,
                // Graphics 5.9, GamingGraphics 6.0, PrimaryHardDisk is DiskScore 6.3, and
                // BaseScore is SystemScore 5.9.
                Assert.Equal(new[] { "7.2", "7.1", "5.9", "6.0", "6.3", "5.9" },
                    new[] { rate.Processor, rate.Memory, rate.Graphics, rate.GamingGraphics, rate.PrimaryHardDisk, rate.BaseScore });
            }
            finally
            {
                // WinDir is restored even when an assertion fails, so later tests see the real
                // value.
                Environment.SetEnvironmentVariable("WinDir", old);
            }
        }

        [Fact]
        public void Wmi_harvesters_report_this_machine()
        {
            // The asserts read the results straight after Start, so they rely on Complete having
            // fired before Start returns.
            CollectData hardware = null, processes = null;
            var hardwareHarvester = new HardwareHarvester();
            hardwareHarvester.Complete += (s, e) => hardware = e;
            hardwareHarvester.Start();
            var processesHarvester = new RunnedProcessesHarvester();
            processesHarvester.Complete += (s, e) => processes = e;
            processesHarvester.Start();

            // The expected name is taken from the first model name line, the same line the WMI
            // stub keeps.
            var modelName = File.ReadAllLines("/proc/cpuinfo").First(line => line.StartsWith("model name")).Split(':')[1].Trim();
            Assert.Equal(modelName, ((HardwareData)hardware).ProcessorData.Single().Name);
            Assert.Single(((HardwareData)hardware).PhysicalMemoryData);
            // /proc/self/comm names this test process, so it must appear among the harvested
            // processes.
            Assert.Contains(File.ReadAllText("/proc/self/comm").Trim(), ((RunnedProcessesData)processes).Processes.Select(p => p.Name));
        }
    }
}
