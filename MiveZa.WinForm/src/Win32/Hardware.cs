/*
 * Both ids come from one helper that runs a WMI query and returns the first non-blank value of a
 * single property across all returned objects.
 */
using System;
using System.Linq;
using System.Management;

namespace MiveZa.WinForm.Win32
{
    /// <summary>
    /// Identifies the machine by its hardware through WMI. Each id is empty where WMI does not
    /// give one.
    /// </summary>
    public static class Hardware
    {
        public static string GetCpuID()
        {
            return GetFirstValue("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");
        }

        public static string GetHardDiskID()
        {
            return GetFirstValue("SELECT SerialNumber FROM Win32_PhysicalMedia", "SerialNumber");
        }

        private static string GetFirstValue(string query, string property)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(query))
                {
                    // Convert.ToString turns a null property into an empty string, and blank
                    // values are skipped after trimming, so a machine whose first disk has no
                    // serial still gets the next disk's serial.
                    return searcher.Get().Cast<ManagementObject>()
                        .Select(o => Convert.ToString(o[property])?.Trim())
                        .FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? string.Empty;
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}
