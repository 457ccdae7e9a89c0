/*
 * Stored-procedure variant that reads the procedure's parameters over the context's connection
 * string. It serializes them directly to XML as template input, without the CodeInfo wrapper used
 * for tables and views.
 */
using System.Data.SqlClient;
using MiveZa.Database.MsSql;
using MiveZa.Xml;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SqlSharp.CodeGen;

namespace MiveZa.SqlSharper.CodeGen
{
    public class ProcedureCodeGenMenuItem : CodeGenMenuItem
    {        
        public ProcedureCodeGenMenuItem()
            : base(ObjectContextMenuGroup.Procedure)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            // Must run first so that Context and the path are set; template errors are not caught
            // here and propagate to the click handler.
            base.GenerateCode(fileName);

            var sqlDb = new MsSql(Context.ConnectionString);
            var parameters = sqlDb.GetSqlParameters(Context.Name,false);             
            var xml = XmlSerializerHelper.GetXmlStringFromObject(parameters);
            Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            ShowCode();
        }
    }
}
