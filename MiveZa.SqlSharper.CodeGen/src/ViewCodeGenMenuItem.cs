/*
 * View variant that follows the table steps, using cached view metadata wrapped in CodeInfo,
 * serialized to XML and run through the template, but template errors are not caught.
 */
using MiveZa.Database.Objects;
using MiveZa.Xml;
using MiveZa.SSMS.AddIn.Common;
using MiveZa.SqlSharp.CodeGen;
using Cache = SqlSharp.Util.Cache;

namespace MiveZa.SqlSharper.CodeGen
{
    public class ViewCodeGenMenuItem : CodeGenMenuItem
    {          
        public ViewCodeGenMenuItem()
            : base(ObjectContextMenuGroup.View)
        {
        }

        protected override void GenerateCode(string fileName)
        {
            // Base call first so that Context, used for the lookup and CodeInfo fields, is set.
            base.GenerateCode(fileName);

            var view = Cache.DbObjectLoader.GetView(Context);
            var codeInfo = new CodeInfo<View>(view,Context.Server,Context.Database);
            var xml = XmlSerializerHelper.GetXmlStringFromObject(codeInfo);
            Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            ShowCode();
        }
    }
}
