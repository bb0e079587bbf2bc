/*
 * Lists the names of running processes from WMI Win32_Process and raises Complete with them in one
 * payload.
 */
using System.Collections.Generic;
using System.Management;
using DataCollection.Data;

namespace DataCollection.Harvests
{
    public class RunnedProcessesHarvester : Harvest
    {
        public override string Name
        {
            get { return "runned_processes"; }
        }

        public override void Start()
        {
            var data = new RunnedProcessesData();
            data.Processes = GetProcesses();

            OnComplete(data);
        }

        public List<ProcessData> GetProcesses()
        {
            var processes = new List<ProcessData>();

            var query = "SELECT * FROM Win32_Process";
            var searcher = new ManagementObjectSearcher(@"root\CIMV2", query);
            var retObjectCollection = searcher.Get();

            // Each row is copied as it comes, so a program running several times appears once per
            // instance.
            foreach (ManagementObject obj in retObjectCollection)
            {
                processes.Add(new ProcessData()
                {
                    Name = GetData(obj, "Name"),
                });
            }
            return processes;
        }

        /// <summary>
        /// A process whose Name has no value yields a null entry instead of throwing.
        /// </summary>
        private string GetData(ManagementObject obj, string name)
        {
            return obj[name]?.ToString();
        }
    }
}
