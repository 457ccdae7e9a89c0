/*
 * Checks that loading the add-in hangs its main menu and context menu entries on the right Object
 * Explorer node kinds, and that closing the host takes them away again. HostTest supplies the
 * host, the node paths and the context menu reading.
 */
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    public class AddInTests : HostTest
    {
        [Fact]
        public void LoadHangsTheEntriesOnTheirNodeKindsAndDisconnectTakesThemAway()
        {
            var table = Node("/Table[@Name='Customer' and @Schema='dbo']");
            Assert.NotEmpty(Host.MenuItem("SQL Sharper").DropDownItems);
            Assert.Equal(new[] {"Schema Document", "Generate Code"}, ContextMenu(Node("")));
            Assert.Equal(new[] {"Schema View", "Select Top 100 Rows DESC", "Stored Procedure Scripts", "Truncate", "Data as INSERT", "Generate Code"},
                ContextMenu(table));
            Assert.Equal(new[] {"Generate Code"}, ContextMenu(Node("/View[@Name='CustomerOrders' and @Schema='dbo']")));
            Assert.Equal(new[] {"Generate Code"}, ContextMenu(Node("/StoredProcedure[@Name='AddProduct' and @Schema='dbo']")));
            // Folder nodes and the server node get no add-in entries.
            Assert.Empty(ContextMenu(Node("/Folder[@Name='Tables']")));
            Assert.Empty(ContextMenu($"Server[@Name='{Server}']"));

            // Closing the host disconnects the add-in, which removes both the main menu and the
            // node entries.
            Host.Close();

            Assert.Null(Host.MenuItem("SQL Sharper"));
            Assert.Empty(Host.ObjectExplorer.GetMenuItems(Host.ObjectExplorer.FindNode(table)));
        }
    }
}
