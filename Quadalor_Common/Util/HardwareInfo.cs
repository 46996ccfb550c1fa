/*
 * Reads hardware serial numbers through WMI: each getter passes a class and property to Query,
 * which selects that property and returns the first instance's trimmed value.
 */
using System.Linq;
using System.Management;

namespace Quadalor_Common.Util
{
    /// <summary>
    /// 本机硬件序列号（WMI），用来算机器码
    /// </summary>
    public static class HardwareInfo
    {
        public static string GetCPUNumber()
        {
            return Query("Win32_Processor", "ProcessorId");
        }

        public static string GetHardDiskNumber()
        {
            return Query("Win32_DiskDrive", "SerialNumber");
        }

        public static string GetMemoryNumber()
        {
            return Query("Win32_PhysicalMemory", "SerialNumber");
        }

        /// <summary>
        /// 第一个 wmiClass 实例的 property 值
        /// </summary>
        private static string Query(string wmiClass, string property)
        {
            using (var searcher = new ManagementObjectSearcher("SELECT " + property + " FROM " + wmiClass))
            {
                // No instances, or a null value on the first instance, give ""; later instances
                // are never consulted.
                return searcher.Get().Cast<ManagementObject>().Select(x => x[property]?.ToString().Trim()).FirstOrDefault() ?? "";
            }
        }
    }
}
