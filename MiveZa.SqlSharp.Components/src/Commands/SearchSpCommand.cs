/*
 * Shows the stored-procedure search tool window, which hosts SpFindControl. The fixed Guid
 * identifies the window, so a second run activates the existing window instead of adding another.
 */
using System.Windows.Forms;
using VsShell = MiveZa.VS.Extensions.Common.Commands;
using System.Reflection;
using VsWindow = MiveZa.VS.Extensions.Common;
using MiveZa.SSMS.AddIn.Common;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class SearchSpCommand : VsShell.ICommand
    {

        const string Guid = "{78E4BC07-176C-4B3D-A1F6-6BFE182F7C19}";
        const string Text = "Search Stored Procedure";
      
        public void Execute(object arg = null)
        {
            var window = WindowHelper.FindWindowByGuid(Guid);
            if (window != null)
            {
                window.Activate();
                return;
            }

            var wi = new VsWindow.WindowInfo()
            {
                AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                ClassName = typeof(MiveZa.SqlSharp.Components.ObjectFinder.SpFindControl).FullName,
                Caption = Text,
                Width = 450, Height = 350,
                Guid = Guid
            };

            // AddWindow creates the 450 by 350 tool window from the assembly location and control
            // type name given in wi.
            WindowHelper.AddWindow(wi);

        }
    }
}
