// Stand-in for System.Management (WMI): ManagementClass("Win32_Processor" / "Win32_DiskDrive").GetInstances()
// with ProcessorId and Model, read from this machine (/proc/cpuinfo, /sys/block/*/device/model).
// It only reports hardware data; it knows nothing of licence keys.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace System.Management
{
    /// <summary>A WMI class; only Win32_Processor and Win32_DiskDrive are known.</summary>
    public class ManagementClass
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            if (path == null)
                throw new ArgumentNullException("path");
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            // Only these two class names are answered, and any other throws NotSupportedException
            // here, whereas WMI on Windows can enumerate any class it defines.
            if (string.Equals(className, "Win32_Processor", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(Hardware.Processors());
            if (string.Equals(className, "Win32_DiskDrive", StringComparison.OrdinalIgnoreCase))
                return new ManagementObjectCollection(Hardware.DiskDrives());
            throw new NotSupportedException("System.Management stand-in: WMI class '" + className + "' is not available.");
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject
    {
        private readonly PropertyDataCollection properties = new PropertyDataCollection();

        /// <summary>
        /// An instance holds only the pairs passed here, a ProcessorId or a Model, whereas WMI
        /// objects carry every property their class defines.
        /// </summary>
        internal ManagementObject(params string[] nameValuePairs)
        {
            for (int i = 0; i + 1 < nameValuePairs.Length; i += 2)
                properties.Add(new PropertyData(nameValuePairs[i], nameValuePairs[i + 1]));
        }

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }
    }

    public class PropertyDataCollection : IEnumerable
    {
        private readonly List<PropertyData> items = new List<PropertyData>();

        internal void Add(PropertyData data)
        {
            items.Add(data);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public PropertyData this[string propertyName]
        {
            get
            {
                foreach (PropertyData data in items)
                    if (string.Equals(data.Name, propertyName, StringComparison.OrdinalIgnoreCase))
                        return data;
                // A missing property throws KeyNotFoundException here, whereas the indexer of the
                // real PropertyDataCollection throws a ManagementException.
                throw new KeyNotFoundException("System.Management stand-in: property '" + propertyName + "' not found.");
            }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class PropertyData
    {
        private readonly string name;
        private readonly object value;

        internal PropertyData(string name, object value)
        {
            this.name = name;
            this.value = value;
        }

        public string Name
        {
            get { return name; }
        }

        public object Value
        {
            get { return value; }
        }
    }

    /// <summary>Reads this machine's processor and disk data from Linux's /proc and /sys.</summary>
    internal static class Hardware
    {
        /// <summary>
        /// One Win32_Processor per physical package (x86 "physical id"; otherwise one), with ProcessorId
        /// as 16 hex digits like Windows' CPUID-based value: 8 digits of feature bits, then 8 of the signature.
        /// x86: CPUID(1).EDX rebuilt from the "flags" names, then CPUID(1).EAX from family/model/stepping.
        /// arm64: AT_HWCAP rebuilt from the "Features" names, then MIDR_EL1 from implementer/variant/
        /// architecture/part/revision.
        /// </summary>
        internal static List<ManagementObject> Processors()
        {
            List<ManagementObject> result = new List<ManagementObject>();
            List<Dictionary<string, string>> blocks = ReadCpuInfo();
            HashSet<string> packages = new HashSet<string>();
            foreach (Dictionary<string, string> block in blocks)
            {
                string package = Get(block, "physical id") ?? "0";
                if (!packages.Add(package))
                    continue;
                string id = ProcessorId(block);
                if (id != null)
                    result.Add(new ManagementObject("ProcessorId", id));
            }
            return result;
        }

        /// <summary>One Win32_DiskDrive per block device that has a model name.</summary>
        internal static List<ManagementObject> DiskDrives()
        {
            List<ManagementObject> result = new List<ManagementObject>();
            string[] devices;
            try
            {
                devices = Directory.GetDirectories("/sys/block");
            }
            catch (Exception)
            {
                // Without /sys/block the result is simply empty, so a caller gets no drives
                // instead of the exception the real package raises outside Windows.
                return result;
            }
            Array.Sort(devices, StringComparer.Ordinal);
            foreach (string device in devices)
            {
                string modelFile = Path.Combine(Path.Combine(device, "device"), "model");
                string model;
                try
                {
                    if (!File.Exists(modelFile))
                        continue;
                    model = File.ReadAllText(modelFile).Trim();
                }
                catch (Exception)
                {
                    continue;
                }
                if (model.Length > 0)
                    result.Add(new ManagementObject("Model", model));
            }
            return result;
        }

        private static List<Dictionary<string, string>> ReadCpuInfo()
        {
            List<Dictionary<string, string>> blocks = new List<Dictionary<string, string>>();
            string[] lines;
            try
            {
                lines = File.ReadAllLines("/proc/cpuinfo");
            }
            catch (Exception)
            {
                // An unreadable /proc/cpuinfo yields no processors rather than an error, whereas
                // the real System.Management package throws PlatformNotSupportedException on any
                // system other than Windows.
                return blocks;
            }
            Dictionary<string, string> current = null;
            foreach (string line in lines)
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    if (line.Trim().Length == 0)
                        current = null;
                    continue;
                }
                if (current == null)
                {
                    current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    blocks.Add(current);
                }
                string key = line.Substring(0, colon).Trim();
                if (!current.ContainsKey(key))
                    current[key] = line.Substring(colon + 1).Trim();
            }
            // Keep only the blocks that describe a processor (arm64 kernels may add a trailing "Hardware" block).
            blocks.RemoveAll(b => Get(b, "cpu family") == null && Get(b, "CPU implementer") == null);
            return blocks;
        }

        private static string Get(Dictionary<string, string> block, string key)
        {
            string value;
            return block.TryGetValue(key, out value) ? value : null;
        }

        private static string ProcessorId(Dictionary<string, string> block)
        {
            if (Get(block, "cpu family") != null)
            {
                // CPUID(1).EDX bit names as Linux lists them (word 0 of its feature bits); null = reserved.
                string[] edxBits =
                {
                    "fpu", "vme", "de", "pse", "tsc", "msr", "pae", "mce", "cx8", "apic", null, "sep",
                    "mtrr", "pge", "mca", "cmov", "pat", "pse36", "pn", "clflush", null, "dts", "acpi", "mmx",
                    "fxsr", "sse", "sse2", "ss", "ht", "tm", "ia64", "pbe"
                };
                // EDX is rebuilt from the kernel's flag names rather than read with CPUID, so a
                // feature the kernel leaves out of "flags" counts as a 0 bit even where the raw
                // CPUID value has it set.
                uint edx = Bits(Get(block, "flags"), edxBits);
                uint family = Number(Get(block, "cpu family"));
                uint model = Number(Get(block, "model"));
                uint stepping = Number(Get(block, "stepping"));
                uint baseFamily = family >= 0xF ? 0xFu : family;
                uint extFamily = family >= 0xF ? family - 0xF : 0;
                uint eax = (stepping & 0xF) | ((model & 0xF) << 4) | ((baseFamily & 0xF) << 8)
                           | (((model >> 4) & 0xF) << 16) | ((extFamily & 0xFF) << 20);
                return edx.ToString("X8") + eax.ToString("X8");
            }
            if (Get(block, "CPU implementer") != null)
            {
                // AT_HWCAP bit names as Linux lists them in "Features" on arm64 (bits 0..31).
                string[] hwcapBits =
                {
                    "fp", "asimd", "evtstrm", "aes", "pmull", "sha1", "sha2", "crc32", "atomics", "fphp",
                    "asimdhp", "cpuid", "asimdrdm", "jscvt", "fcma", "lrcpc", "dcpop", "sha3", "sm3", "sm4",
                    "asimddp", "sha512", "sve", "asimdfhm", "dit", "uscat", "ilrcpc", "flagm", "ssbs", "sb",
                    "paca", "pacg"
                };
                uint hwcap = Bits(Get(block, "Features"), hwcapBits);
                uint midr = ((Number(Get(block, "CPU implementer")) & 0xFF) << 24)
                            | ((Number(Get(block, "CPU variant")) & 0xF) << 20)
                            | ((Number(Get(block, "CPU architecture")) & 0xF) << 16)
                            | ((Number(Get(block, "CPU part")) & 0xFFF) << 4)
                            | (Number(Get(block, "CPU revision")) & 0xF);
                return hwcap.ToString("X8") + midr.ToString("X8");
            }
            return null;
        }

        private static uint Bits(string names, string[] bitNames)
        {
            uint bits = 0;
            if (names == null)
                return bits;
            HashSet<string> present = new HashSet<string>(
                names.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < bitNames.Length; i++)
                if (bitNames[i] != null && present.Contains(bitNames[i]))
                    bits |= 1u << i;
            return bits;
        }

        /// <summary>Parses "0x41", "8" or "AArch64"-style values; non-numbers count as 0.</summary>
        private static uint Number(string text)
        {
            if (text == null)
                return 0;
            uint value;
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return uint.TryParse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) ? value : 0;
            return uint.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
