using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualBasic.Devices;

namespace GUI.Helpers
{
    /// <summary>
    /// Short texts describing this machine and process, sent with the usage statistics.
    /// </summary>
    public static class EnvironmentHelper
    {
        private static TimeSpan lastCpuTime;
        private static DateTime lastCpuSample;

        /// <summary>
        /// Width x height of every screen, primary first, e.g. "1920x1080; 1280x1024".
        /// </summary>
        public static string GetMonitorResolution()
        {
            return string.Join("; ", Screen.AllScreens
                .OrderByDescending(s => s.Primary)
                .Select(s => s.Bounds.Width + "x" + s.Bounds.Height));
        }

        public static int GetMonitorCount()
        {
            return Screen.AllScreens.Length;
        }

        /// <summary>
        /// The processor's name as Windows reports it (WMI); empty where WMI is not available.
        /// </summary>
        public static string GetProcessorName()
        {
            try
            {
                using (var mo = new ManagementObject("Win32_Processor.DeviceID='CPU0'"))
                    return Convert.ToString(mo["Name"]).Trim();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Installed memory in megabytes, e.g. "16384 MB".
        /// </summary>
        public static string GetRamValue()
        {
            return (new ComputerInfo().TotalPhysicalMemory / 1048576) + " MB";
        }

        /// <summary>
        /// The installed .NET Framework 4 version from the registry (e.g. "4.8.09032"); the
        /// runtime's version where the registry has none.
        /// </summary>
        public static string GetFrameworkVersion()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full"))
                {
                    var version = key == null ? null : key.GetValue("Version") as string;
                    if (!string.IsNullOrEmpty(version))
                        return version;
                }
            }
            catch (Exception)
            {
            }
            return Environment.Version.ToString();
        }

        /// <summary>
        /// Memory the process uses now (working set) in megabytes, e.g. "412 MB".
        /// </summary>
        public static string GetRamUsage()
        {
            using (var process = Process.GetCurrentProcess())
                return (process.WorkingSet64 / 1048576) + " MB";
        }

        /// <summary>
        /// The process's share of all processors since the previous call (since the start on the
        /// first call), in percent, e.g. "3.5%".
        /// </summary>
        public static string GetCpuUsage()
        {
            using (var process = Process.GetCurrentProcess())
            {
                var now = DateTime.Now;
                var cpu = process.TotalProcessorTime;
                var since = lastCpuSample == default(DateTime) ? process.StartTime : lastCpuSample;
                var used = cpu - lastCpuTime;
                lastCpuTime = cpu;
                lastCpuSample = now;

                double wall = (now - since).TotalMilliseconds * Environment.ProcessorCount;
                double percent = wall > 0 ? used.TotalMilliseconds * 100 / wall : 0;
                return percent.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "%";
            }
        }
    }
}
