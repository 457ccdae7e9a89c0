/*
 * Holds process-wide values for the add-in: the host, the SSMS root folder, the add-in path and
 * logo. It also provides a helper that loads an assembly from a file and, by default, checks its
 * public key token.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using MiveZa.VS.Extensions.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using EnvDTE80;


namespace MiveZa.SSMS.AddIn.Common
{
	public class SharedObjects
	{
		public const string DbProviderFactory = "System.Data.SqlClient";
		public static readonly byte[] PublicToken = { 0xB0, 0x3F, 0x5F, 0x7F, 0x11, 0xD5, 0x0A, 0x3A };

		public static Host Host
		{
			get { return Host.Instance; }
		}

		public static string SsmsRoot
		{
			get
			{
				// Falls back to the WinForms startup folder when there is no host instance.
				return Host !=null ? Host.Location : Application.StartupPath;
			}
		}

        public static string AddinPath { get; set; }

		public static Image Logo { get; set; }

		public static Assembly LoadAssembly(string fileName, bool stronglyNamed = true)
		{
			var assemblyName = new AssemblyName { Name = fileName };
			if (stronglyNamed)
				assemblyName.SetPublicKeyToken(PublicToken);
			// The file is loaded by path. The AssemblyName built above only supplies the token
			// that the loaded assembly is compared against.
			var assembly = Assembly.LoadFrom(fileName);
			// A strongly named load takes only an assembly that carries the built name's token.
			if (stronglyNamed && !assembly.GetName().GetPublicKeyToken().SequenceEqual(assemblyName.GetPublicKeyToken()))
				throw new FileLoadException("The assembly does not carry the expected public key token.", fileName);
			return assembly;
		}
	}
}
