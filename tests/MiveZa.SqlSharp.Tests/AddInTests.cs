using System.IO;
using System.Linq;
using System.Reflection;
using MiveZa.SqlSharp.SSMS;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.VS.Extensions.Common.Commands;
using MiveZa.Xml;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class AddInTests : HostTest
    {
        [Fact]
        public void MenuBarOffersTheCommands()
        {
            var items = Host.MenuItem("SQL Sharper").DropDownItems.Cast<System.Windows.Forms.ToolStripItem>().Select(i => i.Text);

            Assert.Equal(new[] {"Format SQL", "Format as IN list", "Format as IN list (quoted)", "Find Object", "Search Stored Procedure", "Cache",
                "Query History", "Export Query Result", "Code Templates", "Browse Project", "Browse Template", "Check Updates"}, items);
        }

        [Fact]
        public void EveryConfiguredEntryLoadsItsCommand()
        {
            var resource = typeof(Connect).Assembly.GetManifestResourceStream("MiveZa.SqlSharp.SSMS.Config.menu.xml");
            var config = XmlSerializerHelper.LoadObjectFromXmlString<AddInCommandConfig>(new StreamReader(resource).ReadToEnd());
            var entries = config.Menus.SelectMany(m => m.SubMenus)
                .Concat(config.ObjectContextMenus.SelectMany(m => m.Children ?? new[] {m}.ToList()));

            foreach (var entry in entries)
            {
                if (entry.ClassName != null)
                    Assert.NotNull(CommandMenu.FindType(entry.ClassName));
                else
                    Assert.NotNull(entry.GenerateSubMenus());
            }
        }

        [Fact]
        public void ExecRunsTheCommandOfTheEntry()
        {
            Host.NewQuery(null).Editor.Text = "1\r\n2";
            Host.ActiveEditor.Editor.SelectAll();

            Click("Format as IN list");

            Assert.Equal(" (\r\n 1,\r\n2 \r\n)", Host.ActiveEditor.Editor.Text);
        }

        [Fact]
        public void ContextMenusFollowTheNodeKind()
        {
            Assert.Equal(new[] {"Schema Document", "Generate Code"}, ContextMenu(Node("")));
            Assert.Equal(new[] {"Schema View", "Select Top 100 Rows DESC", "Stored Procedure Scripts", "Truncate", "Data as INSERT", "Generate Code"},
                ContextMenu(Node("/Table[@Name='Customer' and @Schema='dbo']")));
            Assert.Equal(new[] {"Generate Code"}, ContextMenu(Node("/View[@Name='CustomerOrders' and @Schema='dbo']")));
            Assert.Equal(new[] {"Generate Code"}, ContextMenu(Node("/StoredProcedure[@Name='AddProduct' and @Schema='dbo']")));
            Assert.Empty(ContextMenu(Node("/Folder[@Name='Tables']")));
            Assert.Empty(ContextMenu($"Server[@Name='{Server}']"));
        }

        [Fact]
        public void DisconnectTakesAwayWhatLoadAdded()
        {
            var table = Node("/Table[@Name='Customer' and @Schema='dbo']");
            ContextMenu(table);

            Host.Close();

            Assert.Null(Host.MenuItem("SQL Sharper"));
            Assert.Empty(Host.ObjectExplorer.GetMenuItems(Host.ObjectExplorer.FindNode(table)));
        }
    }
}
