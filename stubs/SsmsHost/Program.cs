// SSMS stand-in: starts the host window, with the SQL Server stand-in when given its data file,
// and loads the add-in of the command line or of a registration file.
//   SsmsHost.exe (--data <file> [--port <n>] | --server <connection string>)
//                [--addin <assembly> <class> | --registration <file>] [--project <project file>]
//                [--templates <folder>]
// A registration file has the lines "Assembly=<path>" (relative to the file) and "Class=<ProgID>".
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SqlServerStandIn;

namespace SsmsHost
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            string data = null, server = null, assembly = null, progId = null, project = null, templates = null;
            var port = 0;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--data": data = args[++i]; break;
                    case "--port": port = int.Parse(args[++i]); break;
                    case "--server": server = args[++i]; break;
                    case "--project": project = Path.GetFullPath(args[++i]); break;
                    case "--templates": templates = Path.GetFullPath(args[++i]); break;
                    case "--addin": assembly = Path.GetFullPath(args[++i]); progId = args[++i]; break;
                    case "--registration":
                        var file = args[++i];
                        var lines = File.ReadAllLines(file).Select(l => l.Split(new[] { '=' }, 2)).Where(l => l.Length == 2).ToDictionary(l => l[0].Trim(), l => l[1].Trim());
                        assembly = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(file)), lines["Assembly"]));
                        progId = lines["Class"];
                        break;
                }
            }
            Application.EnableVisualStyles();
            using (var sqlServer = data != null ? TdsServer.Start(data, port) : null)
            using (var host = new HostForm(server ?? sqlServer.ConnectionString("master")))
            {
                host.Project = project;
                host.TemplatesFolder = templates ?? host.TemplatesFolder;
                if (assembly != null)
                {
                    host.Shown += (s, e) => LoadAddIn(host, assembly, progId);
                }
                Application.Run(host);
            }
        }

        private static void LoadAddIn(HostForm host, string assembly, string progId)
        {
            try
            {
                host.LoadAddIn(assembly, progId);
            }
            catch (Exception ex)
            {
                host.Output.Add("Add-ins").OutputString($"Loading {progId} from {assembly} failed:\r\n{ex}\r\n");
            }
        }
    }
}
