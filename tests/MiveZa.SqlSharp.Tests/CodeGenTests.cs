/*
 * Drives the Generate Code menu of Object Explorer nodes and the Code Templates manager window
 * through their WinForms controls. Each test checks the generated text, the window it lands in, or
 * the template files under the user's Personal folder. GenerateCode selects a node and returns its
 * Generate Code item, Sub steps one level down a drop-down by text, and Find searches a control
 * tree for the first control of a type. Every test that writes into UserTableFolder removes what
 * it created in a finally block, so later menus and trees see the folder unchanged.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ICSharpCode.TextEditor;
using MiveZa.SqlSharp.CodeGen.Controls;
using MiveZa.WinForm.Editor;
using Xunit;

namespace MiveZa.SqlSharp.Tests
{
    /// <summary>
    /// Generate Code on Object Explorer's nodes with the built-in templates, and the code template manager.
    /// </summary>
    public class CodeGenTests : HostTest
    {
        /// <summary>
        /// Path suffix given to Node for the dbo.Customer table. The tests pass an empty suffix for
        /// the database node itself, whose captions show the name Shop.
        /// </summary>
        private const string Customer = "/Table[@Name='Customer' and @Schema='dbo']";

        /// <summary>
        /// User templates for table nodes are kept here: Personal/SQL Sharper/Templates/Table. The
        /// tests expect files here to show up under My Templates in the table menu, and under the
        /// second child of My Templates in the manager tree.
        /// </summary>
        private static readonly string UserTableFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "SQL Sharper", "Templates", "Table");

        /// <summary>
        /// Selects the node and then reads that same node's menu items. Single makes the test fail
        /// unless there is exactly one Generate Code entry.
        /// </summary>
        private ToolStripMenuItem GenerateCode(string node)
        {
            Host.SelectNode(Node(node));
            return Host.ObjectExplorer.GetMenuItems(Host.ObjectExplorer.FindNode(Node(node))).OfType<ToolStripMenuItem>().Single(i => i.Text == "Generate Code");
        }

        /// <summary>
        /// OfType skips separators and other non-menu items. No match, or two matches for the text,
        /// throws and fails the test.
        /// </summary>
        private static ToolStripMenuItem Sub(ToolStripMenuItem item, string text) => item.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == text);

        /// <summary>
        /// Depth-first search that returns the control itself if it is a T. Otherwise it returns
        /// the first non-null result from its children, in order, or null when the subtree holds
        /// none. Example: a view that holds a panel that holds a TreeView yields that TreeView.
        /// </summary>
        private static T Find<T>(Control control) where T : Control =>
            control as T ?? control.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(c => c != null);

        [Fact]
        public void MenuMirrorsTheTemplateFolders()
        {
            var menu = GenerateCode(Customer);

            // The top-level entries are the template folders. My Templates is expected after the
            // built-in folders.
            Assert.Contains("CSharp", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Contains("Sql", menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.Equal("My Templates", menu.DropDownItems.Cast<ToolStripItem>().Last().Text);
            // The comparison is order-sensitive, so the CSharp folder for a table must list
            // exactly Class and nothing else.
            Assert.Equal(new[] {"Class"}, Sub(menu, "CSharp").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }

        /// <summary>
        /// Each row gives the node path, the template under CSharp, the expected window caption
        /// (object name, a hyphen, then the template name) and a fragment the output must contain.
        /// </summary>
        [Theory]
        [InlineData(Customer, "Class", "Customer-Class", "public class Customer\n{\n    public int Id { get; set; }\n    public string Name { get; set; }\n    public string Email { get; set; }\n    public DateTime CreatedOn { get; set; }\n}")]
        [InlineData("/View[@Name='CustomerOrders' and @Schema='dbo']", "Class", "CustomerOrders-Class", "public class CustomerOrders\n{\n    public string CustomerName { get; set; }\n    public int OrderId")]
        [InlineData("/StoredProcedure[@Name='AddProduct' and @Schema='dbo']", "Parameters", "AddProduct-Parameters",
            "    new SqlParameter(\"@Name\", SqlDbType.NVarChar, 80),\n    new SqlParameter(\"@Price\", SqlDbType.Decimal) { Precision = 10, Scale = 2 },\n    new SqlParameter(\"@NewId\", SqlDbType.Int) { Direction = ParameterDirection.InputOutput },\n};")]
        [InlineData("", "Names", "Shop-Names", "public static class Tables\n    {\n        public const string Customer = \"Customer\";")]
        public void CSharpTemplateShowsItsCodeInACodeWindow(string node, string template, string caption, string code)
        {
            Sub(Sub(GenerateCode(node), "CSharp"), template).PerformClick();

            // The Single lookup fails if no window, or more than one, has the caption. The cast
            // throws unless the window's Object is a CodeWindow.
            var window = (CodeWindow)Host.Windows.Single(w => w.Caption == caption).Object;
            // Line endings are normalised to \n so the expected fragments can be written with \n
            // whatever the editor stores.
            Assert.Contains(code, window.CodeText.Replace("\r\n", "\n"));
            Assert.Equal("C#", Find<TextEditorControl>(window).HighlightingName);
        }

        [Fact]
        public void DocumentTemplateListsTheDatabasesTablesAndColumns()
        {
            // Runs the doc template of the Document folder on the database node.
            Sub(Sub(GenerateCode(""), "Document"), "doc").PerformClick();

            var code = ((CodeWindow)Host.Windows.Single(w => w.Caption == "Shop-doc").Object).CodeText;
            // The output is HTML with one heading per table and one cell per column. OrderLine and
            // UnitPrice show that tables and columns beyond Customer are covered.
            Assert.Contains("<h2>OrderLine</h2>", code);
            Assert.Contains("<td>UnitPrice</td>", code);
        }

        [Fact]
        public void SqlTemplateOpensAQueryDocument()
        {
            Sub(Sub(GenerateCode(Customer), "Sql"), "Select").PerformClick();

            // Sql templates go to a query editor, not a code window. The text is a SELECT of
            // Customer's columns in table order.
            Assert.Equal("SELECT [Id], [Name], [Email], [CreatedOn]\nFROM [Customer]\n", Host.ActiveEditor.Editor.Text.Replace("\r\n", "\n"));
            Assert.DoesNotContain(Host.Windows, w => w.Object is CodeWindow);
        }

        [Fact]
        public void TemplateThatFailsShowsTheErrorAndNoWindow()
        {
            var file = Path.Combine(UserTableFolder, "Broken.xslt");
            // The select expression is just "(", so the stylesheet loads but fails when it is run.
            File.WriteAllText(file, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\"><xsl:template match=\"/\"><xsl:value-of select=\"(\" /></xsl:template></xsl:stylesheet>");
            try
            {
                string message = null;
                // Registered before the click because the error box is modal. The handler records
                // the box's text and presses OK.
                Dialogs.OnModal(f => { message = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

                // The menu entry is the file name without .xslt.
                Sub(Sub(GenerateCode(Customer), "My Templates"), "Broken").PerformClick();

                Assert.Equal("Unexpected token '<eof>' in the expression.\n(<-- ", message);
                // A template that fails leaves no CodeWindow open.
                Assert.DoesNotContain(Host.Windows, w => w.Object is CodeWindow);
            }
            finally
            {
                // Deleted even when an assertion fails, so Broken does not appear in the menus of
                // later tests.
                File.Delete(file);
            }
        }

        [Fact]
        public void ManagerSavesANewTemplateOfTheUserFolder()
        {
            Click("Code Templates");
            var window = Host.Windows.Single(w => w.Caption == "Code Templates");
            window.Activate();
            var view = (CodeTemplateView)window.Object;
            var tree = Find<TreeView>(view);
            Assert.Equal(new[] {"Built-in Templates", "My Templates"}, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Built-in groups follow node types in this order, so index 1 is Table. The user Table
            // folder is found the same way, as tree.Nodes[1].Nodes[1].
            Assert.Equal(new[] {"Database", "Table", "View", "Procedure"}, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("Class", tree.Nodes[0].Nodes[1].Nodes.Cast<TreeNode>().Single(n => n.Text == "CSharp").Nodes[0].Text);
            var buttons = Find<ToolStrip>(view).Items;
            // Selecting the Table folder under My Templates decides where New Template puts its
            // file, which is checked as Template.xslt in UserTableFolder.
            tree.SelectedNode = tree.Nodes[1].Nodes[1];

            buttons.Cast<ToolStripItem>().Single(b => b.Text == "New Template").PerformClick();
            var file = Path.Combine(UserTableFolder, "Template.xslt");
            try
            {
                var editor = Find<CodeEditor>(view);
                // Puts Hello inside the root template rule, so the saved file can be matched
                // exactly.
                editor.Text = editor.Text.Replace("match=\"/\">", "match=\"/\">Hello");
                buttons.Cast<ToolStripItem>().Single(b => b.Text == "Save").PerformClick();

                Assert.Contains("<xsl:template match=\"/\">Hello</xsl:template>", File.ReadAllText(file));
                // Saving must write the edited text and clear the editor's Modified flag.
                Assert.False(editor.Modified);
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Creates a subfolder of UserTableFolder with one .xslt file per name, each file holding
        /// its own name. It then opens the manager and selects and returns the folder's node under
        /// My Templates, Table. Example: ("Twins", "A", "B") writes Twins/A.xslt containing A and
        /// Twins/B.xslt containing B. The lookup by folder name throws if the tree does not show
        /// the folder.
        /// </summary>
        private TreeNode ManagerNode(string folder, params string[] files)
        {
            Directory.CreateDirectory(Path.Combine(UserTableFolder, folder));
            foreach (var file in files)
                File.WriteAllText(Path.Combine(UserTableFolder, folder, file + ".xslt"), file);
            Click("Code Templates");
            var tree = Find<TreeView>((Control)Host.Windows.Single(w => w.Caption == "Code Templates").Object);
            return tree.SelectedNode = tree.Nodes[1].Nodes[1].Nodes.Cast<TreeNode>().Single(n => n.Text == folder);
        }

        /// <summary>
        /// Starts a label edit, types into the TextBox that the TreeView hosts for the edit, and
        /// ends the edit with cancel set to false. The new label therefore goes through the tree's
        /// label-edit handling, as a user's typing would.
        /// </summary>
        private static void Rename(TreeNode node, string name)
        {
            node.BeginEdit();
            Find<TextBox>(node.TreeView).Text = name;
            node.EndEdit(false);
        }

        [Fact]
        public void ManagerRenamingATemplateOntoAnotherKeepsBoth()
        {
            var folder = ManagerNode("Twins", "A", "B");
            try
            {
                string message = null;
                Dialogs.OnModal(f => { message = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

                // Selects A and renames it to B, a name that is already taken.
                Rename(folder.TreeView.SelectedNode = folder.Nodes.Cast<TreeNode>().Single(n => n.Text == "A"), "B");

                // The rename is refused: both nodes remain and A.xslt still holds A.
                Assert.EndsWith("B.xslt' already exists.", message);
                Assert.Equal(new[] {"A", "B"}, folder.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(n => n));
                Assert.Equal("A", File.ReadAllText(Path.Combine(UserTableFolder, "Twins", "A.xslt")));
            }
            finally
            {
                // The recursive delete removes the folder together with the files ManagerNode
                // wrote.
                Directory.Delete(Path.Combine(UserTableFolder, "Twins"), true);
            }
        }

        [Fact]
        public void ManagerRenamingAFolderMovesItsOpenTemplate()
        {
            var folder = ManagerNode("Entities");
            try
            {
                var view = (CodeTemplateView)Host.Windows.Single(w => w.Caption == "Code Templates").Object;
                // New Template creates an entry in Entities and starts its label edit.
                // EndEdit(true) cancels that edit, so the default name Template stays.
                Find<ToolStrip>(view).Items.Cast<ToolStripItem>().Single(b => b.Text == "New Template").PerformClick();
                folder.Nodes[0].EndEdit(true);

                Rename(folder, "Models");
                var editor = Find<CodeEditor>(view);
                editor.Text = "Hello";
                // The template opened before the folder was renamed must now be saved into Models.
                view.SaveFile();

                Assert.Equal("Hello", File.ReadAllText(Path.Combine(UserTableFolder, "Models", "Template.xslt")));
            }
            finally
            {
                // Uses the node's current text, so cleanup targets the folder under whatever name
                // it has when the test ends.
                Directory.Delete(Path.Combine(UserTableFolder, folder.Text), true);
            }
        }

        [Fact]
        public void ManagerKeepsAFolderThatStillHoldsTemplates()
        {
            var folder = ManagerNode("Full", "A");
            try
            {
                string message = null;
                // Two dialogs are answered in order: Yes to the delete confirmation, then OK on
                // the error box, whose text is captured.
                Dialogs.OnModal(f => Dialogs.Press(f, "Yes"), f => { message = Dialogs.Message(f); Dialogs.Press(f, "OK"); });

                // "&Delete" is the item text including its mnemonic ampersand.
                folder.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "&Delete").PerformClick();

                Assert.Equal("Directory not empty", message);
                // TreeNode.TreeView is null once a node is removed, so a non-null value shows the
                // folder node was kept.
                Assert.NotNull(folder.TreeView);
            }
            finally
            {
                Directory.Delete(Path.Combine(UserTableFolder, "Full"), true);
            }
        }
    }
}
