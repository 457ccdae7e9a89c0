/*
 * Holds the add-in's fixed names and two static helpers: localized text lookup and a machine
 * identifier.
 */
using MiveZa.Localization;
using MiveZa.WinForm.Win32;

namespace MiveZa.SqlSharp.SSMS
{
    class Common
    {
        public const string DbProviderFactory = "System.Data.SqlClient";
        public const string ProductShortName="SQL Sharper";
        public const string ProcessName = "ssms";
        public const string WebSite = "http://www.product-site.example/";
        public const string Domain = "www.product-site.example";

        public static string GetLocalText(string key)
        {
             // Looks the key up in the Language resource under the Connect class's namespace in
             // this assembly.
             return key.GetLocalText(typeof(Connect).Namespace + ".Language", System.Reflection.Assembly.GetExecutingAssembly());

        }

        public static string GetMachineId()
        {
            var machineId = Hardware.GetCpuID();
            // Falls back to the hard disk ID when the CPU ID is null or empty. That result is
            // returned as is, even if empty.
            if (string.IsNullOrEmpty(machineId))
                machineId = Hardware.GetHardDiskID();
            return machineId;
        }

    }
}
