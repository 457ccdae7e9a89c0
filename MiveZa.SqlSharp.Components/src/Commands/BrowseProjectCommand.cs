using System;
using System.Diagnostics;
using System.IO;
using MiveZa.VS.Extensions.Common.Commands;
using EnvDTE;

namespace MiveZa.SqlSharp.Components.Commands
{
    using MiveZa.SSMS.AddIn.Common;

    public class BrowseProjectCommand : ICommand
    {
        public void Execute(object arg = null)
        {
            var dte2 = SharedObjects.Host.DTE;
            // The first of the active solution projects is used. If there is none, there is no
            // folder to open.
            var projects = (Array)dte2.ActiveSolutionProjects;
            if (projects.Length == 0)
                return;
            var proj = (Project)projects.GetValue(0);
            string path = Path.GetDirectoryName(proj.FullName);
            Process.Start(path);
        }
    }
}
