/*
 * Generates stored-procedure code for the Context table. The table, with its server and database,
 * is serialized to XML and run through the XSLT template that arg names. The result opens in a new
 * document.
 */
using SqlSharp.Util;
using SqlSharp.Util.Cache;
using VsShell = MiveZa.VS.Extensions.Common.Commands;
using MiveZa.SqlSharp.CodeGen;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.Xml;
using MiveZa.Database.Objects;

namespace MiveZa.SqlSharp.Components.Commands
{
    public class SpGenCommand : IObjectContextCommand
    {
        public void Execute(object arg = null)
        {
            var context = Context;
           
            // arg is required here because it names the template.
            string opName = arg.ToString();

            var table = DbObjectLoader.GetTable(context);
            var codeInfo = new CodeInfo<Table>(table, context.Server, context.Database);

            var xmlString = MiveZa.Xml.XmlSerializerHelper.GetXmlStringFromObject(codeInfo);
            string code = CodeGen.Util.CodeGenerator.GenerateFromFile(GetSpTemplatePath(opName), xmlString);
            SsmsAccessorFactory.DocumentAccessor.NewDocument(code);
        }

        public string GetSpTemplatePath(string commandName)
        {
            // Example: arg Insert resolves to InnerTemplate\Table\Sql\Sp_Insert.xslt under
            // Paths.AddinRoot.
            return string.Format(@"{0}\InnerTemplate\Table\Sql\Sp_{1}.xslt", Paths.AddinRoot, commandName);
        }

        public DbObjectContext Context { get; set; }
    }
}
