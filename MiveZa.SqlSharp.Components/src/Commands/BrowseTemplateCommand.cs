/*
 * Opens the folder currently selected in the template browser by handing its path to the shell
 * through Process.Start.
 */
using System.Diagnostics;
using MiveZa.VS.Extensions.Common.Commands;
using SsmsAccessorFactory = SqlSharp.Util.SsmsAccessorFactory;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class BrowseTemplateCommand : ICommand
    {
        public void Execute(object arg = null)
        {
            Process.Start(SsmsAccessorFactory.TemplateBrowserAccessor.GetSelectedFolderPath());
        }
    }
}
