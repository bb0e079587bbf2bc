// Stand-in for WMI (System.Management), which does nothing under Mono. Compiled into the
// libraries that query it off Windows only. It answers the Win32_* classes the harvesters ask for
// from what Linux tells of this machine (/proc, /sys, /etc/os-release); a class Linux has no fact
// for gives no rows.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        readonly Dictionary<string, object> _properties;

        public ManagementObject(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        /// <summary>
        /// A property the row lacks gives null in this stub, unlike System.Management, which throws
        /// a ManagementException.
        /// </summary>
        public object this[string name] => _properties.TryGetValue(name, out var value) ? value : null;
    }

    public class ManagementObjectCollection : IEnumerable
    {
        readonly List<ManagementObject> _objects;

        public ManagementObjectCollection(List<ManagementObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator GetEnumerator() => _objects.GetEnumerator();
    }

    public class ManagementObjectSearcher
    {
        readonly string _className;

        public ManagementObjectSearcher(string queryString)
        {
            // Only the class after FROM is read; WHERE clauses and column lists are ignored,
            // unlike WMI, which applies them.
            _className = Regex.Match(queryString, @"\bFROM\s+(\w+)", RegexOptions.IgnoreCase).Groups[1].Value;
        }

        /// <summary>
        /// The scope is ignored here; in System.Management it names the WMI namespace the query
        /// runs in.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString) : this(queryString)
        {
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(Rows().Select(row => new ManagementObject(row)).ToList());
        }

        IEnumerable<Dictionary<string, object>> Rows()
        {
            switch (_className.ToLowerInvariant())
            {
                case "win32_processor":
                    var cpu = Fields("/proc/cpuinfo");
                    return new[] { new Dictionary<string, object> { { "Name", cpu.Get("model name") }, { "NumberOfCores", cpu.Get("cpu cores") } } };
                // This gives one row holding the machine's total memory, where WMI gives one row
                // per memory module.
                case "win32_physicalmemory":
                    var total = Fields("/proc/meminfo").Get("MemTotal")?.Split(' ')[0];
                    return total == null ? new Dictionary<string, object>[0]
                        : new[] { new Dictionary<string, object> { { "Capacity", (ulong.Parse(total) * 1024).ToString() } } };
                case "win32_diskdrive":
                    return Directory.GetDirectories("/sys/block").Where(dir => File.Exists(Path.Combine(dir, "device/model")))
                        .Select(dir => new Dictionary<string, object>
                        {
                            { "DeviceID", "/dev/" + Path.GetFileName(dir) },
                            { "Manufacturer", Read(Path.Combine(dir, "device/vendor")) },
                            { "Model", Read(Path.Combine(dir, "device/model")) },
                            { "Size", (ulong.Parse(Read(Path.Combine(dir, "size"))) * 512).ToString() }
                        });
                case "win32_process":
                    return Directory.GetDirectories("/proc").Where(dir => Path.GetFileName(dir).All(char.IsDigit) && File.Exists(Path.Combine(dir, "comm")))
                        .Select(dir => new Dictionary<string, object> { { "Name", Read(Path.Combine(dir, "comm")) } });
                case "win32_operatingsystem":
                    var os = Fields("/etc/os-release", '=');
                    return new[] { new Dictionary<string, object> { { "Caption", os.Get("PRETTY_NAME")?.Trim('"') }, { "Version", Read("/proc/sys/kernel/osrelease") } } };
                default:
                    return new Dictionary<string, object>[0];
            }
        }

        static string Read(string path)
        {
            try { return File.ReadAllText(path).Trim(); }
            catch (IOException) { return null; }
        }

        static Dictionary<string, string> Fields(string path, char separator = ':')
        {
            var fields = new Dictionary<string, string>();
            foreach (var line in (Read(path) ?? "").Split('\n').Where(line => line.Contains(separator)))
            {
                var parts = line.Split(new[] { separator }, 2);
                if (!fields.ContainsKey(parts[0].Trim()))
                    fields[parts[0].Trim()] = parts[1].Trim();
            }
            return fields;
        }
    }

    static class FieldsExtensions
    {
        public static string Get(this Dictionary<string, string> fields, string name) => fields.TryGetValue(name, out var value) ? value : null;
    }
}
