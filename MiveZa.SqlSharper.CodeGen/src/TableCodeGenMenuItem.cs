/*
 * Table variant that loads the table's metadata through the cache and wraps it in CodeInfo with
 * the server and database. It then serializes the wrapper to XML, runs the template and shows the
 * result.
 */
using System.Windows.Forms;
using MiveZa.Database.Objects;
using MiveZa.Xml;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SqlSharp.CodeGen;
using Cache = SqlSharp.Util.Cache;

namespace MiveZa.SqlSharper.CodeGen
{
    public class TableCodeGenMenuItem : CodeGenMenuItem
    {
        public TableCodeGenMenuItem()
            : base(ObjectContextMenuGroup.Table)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            var table = Cache.DbObjectLoader.GetTable(Context);
            var codeInfo = new CodeInfo<Table>(table, Context.Server, Context.Database);
            var xml = XmlSerializerHelper.GetXmlStringFromObject(codeInfo);
            // On failure only the message is shown; Code is not reset, so ShowCode then works with
            // whatever value Code already held.
            try
            {
                Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            ShowCode();
        }
    }
}
