/*
 * Opens the folder from TemplateBrowserHelper.GetSelectedFolderPath by handing the path to
 * Process.Start.
 */
using MiveZa.VS.Extensions.Common.Commands;
using SqlSharp.Util;
using System.Diagnostics;

namespace MiveZa.SqlSharper.Commands
{
    /// <summary>
    /// Browse templates
    /// </summary>
    public class BrowseTemplateCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object arg = null)
        {
            System.Diagnostics.Process.Start(TemplateBrowserHelper.GetSelectedFolderPath());
        }

        #endregion
    }
}
