using System;
using System.Diagnostics;
using System.IO;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using MiveZa.VS.Extensions.Common.Commands;

namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// Browse current project folder
    /// </summary>
    public class BrowseProjectCommand:ICommand
    {
        #region ICommand Members

        public void Execute(object arg = null)
        {
            var dteModel = ServiceCache.ExtensibilityModel;
            // Only the first entry of ActiveSolutionProjects is used. With no active project,
            // there is no folder to open.
            var projects = (Array)dteModel.ActiveSolutionProjects;
            if (projects.Length == 0)
                return;
            var project = (Project)projects.GetValue(0);
            var folder = Path.GetDirectoryName(project.FullName);
            // Starting a directory path opens it in the Windows shell file browser.
            System.Diagnostics.Process.Start(folder);
        }

        #endregion
    }
}
