/*
 * Reads Windows Experience Index scores from WinSAT's data store and raises Complete with them.
 * The newest file matching the formal assessment pattern is chosen by last write time. Each score
 * is the text of the first element with the expected name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class HarvesterWindowsRate : Harvest
    {
        public override string Name
        {
            get { return "windows_rate"; }
        }


        public override void Start()
        {
            var data = GetWindowsRateData();
            OnComplete(data);
        }

        public WindowsRateData GetWindowsRateData()
        {
            // %WinDir% expands to the Windows folder, so the search runs in its
            // Performance\WinSAT\DataStore subfolder.
            var assessmentData = new DirectoryInfo($@"{Environment.ExpandEnvironmentVariables("%WinDir%")}\Performance\WinSAT\DataStore\")
                .EnumerateFileSystemInfos("*Formal.Assessment*.xml")
                .OrderByDescending(fi => fi.LastWriteTime)
                .FirstOrDefault();

            // With no assessment on disk, this exception reaches SafeStart and nothing is sent for
            // this harvest.
            if (assessmentData == null)
                throw new FileNotFoundException("WEI assessment xml not found");

            var doc = XDocument.Load(assessmentData.FullName);

            // First throws when an element is absent, so a file missing any one score produces no
            // result at all.
            return
                new WindowsRateData
                {
                    Processor = doc.Descendants("CpuScore").First().Value,
                    Memory = doc.Descendants("MemoryScore").First().Value,
                    Graphics = doc.Descendants("GraphicsScore").First().Value,
                    GamingGraphics = doc.Descendants("GamingScore").First().Value,
                    PrimaryHardDisk = doc.Descendants("DiskScore").First().Value,
                    BaseScore = doc.Descendants("SystemScore").First().Value
                };
        }
    }
}
