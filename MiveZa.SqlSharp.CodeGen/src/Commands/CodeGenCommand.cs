/*
 * Turns a chosen XSLT template into generated code for a database object and shows it in SSMS.
 * Execute passes the template file to GenerateCode. Each subclass override first calls the base to
 * record the file path, loads its object's metadata through Context, serializes it to XML and
 * transforms it with the template into Code, then calls ShowCode. ShowCode chooses the output from
 * the template path: a query document for templates under a sql folder, otherwise a code window
 * whose highlighting comes from the language folder in the path. Context must be set before
 * Execute runs.
 */
namespace MiveZa.SqlSharp.CodeGen.Commands
{
    using SSMS.AddIn.Common;
    using Controls;
    using Database.Objects;
    using Database.Core;
    using Database = MiveZa.Database.Objects.Database;
    using System;
    using System.Reflection;
    using SSMS.Interface;
    using System.IO;
    using VS.Extensions.Common;
    using WindowHelper = SSMS.AddIn.Common.WindowHelper;
    using VS.Extensions.Common.Commands;
    using Xml;
    using global::SqlSharp.Util;
    using global::SqlSharp.Util.Cache;
    using Database.MsSql;
    using System.Data.SqlClient;
    using System.Windows.Forms;

    /// <summary>
    /// Generate code.
    /// </summary>
    public abstract class CodeGenCommand : IObjectContextCommand
    {
        /// <summary>
        /// Parallel to _supportedLang: the highlighting name at each index belongs to the folder
        /// name at the same index, so both arrays must keep the same order and length.
        /// </summary>
        private readonly string[] _hightLight = new[] { "C#", "VBNet", "PHP", "Java", "HTML","XML" };
        private readonly string[] _supportedLang = new string[] { "CSharp", "VB", "PHP", "Java", "Html","XML" };
        private string _fileName;

        /// <summary>
        /// Set by the subclass overrides; ShowCode does nothing while it is null or empty.
        /// </summary>
        protected string Code;

        protected void GenerateCode(TemplateFile file)
        {
            if (file == null)
            {
                return;
            }
            GenerateCode(file.Location);
        }

        /// <summary>
        /// Overrides must call this first, because ShowCode, GetHighLightName and the window
        /// caption all read the stored path.
        /// </summary>
        protected virtual void GenerateCode(string file)
        {
            _fileName = file;
        }

 
        protected void ShowCode()
        {
            if(string.IsNullOrEmpty(Code))
            {
                return;
            }

            // Any template under a folder named "sql" opens in a query window instead of the code
            // editor. Separators are compared as backslashes, whatever the file system gave.
            if(_fileName.Replace('/', '\\').IndexOf("\\sql\\",StringComparison.CurrentCultureIgnoreCase)>=0)
            {
                ShowSql();
                return;
            }

            ShowOthers();
        }

        private void ShowSql()
        {
            SsmsAccessorFactory.DocumentAccessor.NewDocument(Code);
        }

        /// <summary>
        /// Returns the highlighting for the first name in _supportedLang that appears as a whole
        /// path segment; for example, a path containing \VB\Entity.xslt yields VBNet. With no match
        /// it returns an empty string, and ShowOthers then skips SetHighlighting.
        /// </summary>
        private string GetHighLightName()
        {
            int idx = 0;
            foreach (var lang in _supportedLang)
            {
                if(_fileName.Replace('/', '\\').IndexOf("\\" + lang + "\\",StringComparison.CurrentCultureIgnoreCase)>=0)
                {
                    return _hightLight[idx];
                }
                idx++;
            }
            return string.Empty;
        }

        private void ShowOthers()
        {
            // The caption joins the object name and the template name, so Context.Name Orders with
            // Entity.xslt gives Orders-Entity; a fresh Guid is made on every call.
            var winInfo = new WindowInfo()
                {
                    AssemblyLocation = Assembly.GetExecutingAssembly().Location,
                    Caption = string.Format("{0}-{1}",Context.Name,Path.GetFileNameWithoutExtension(_fileName)),
                    ClassName = typeof (CodeWindow).FullName,
                    Guid = string.Format("{{{0}}}",Guid.NewGuid()),
                    IsDocument = true,
            };
            var control = WindowHelper.AddWindow(winInfo) as CodeWindow;
            var highligh = GetHighLightName();
            if(!string.IsNullOrEmpty(highligh))
            {
                control.SetHighlighting(highligh);
            }
            control.CodeText = Code;
        }

        /// <summary>
        /// Any argument that is not a TemplateFile becomes null, so GenerateCode(TemplateFile)
        /// returns without generating anything.
        /// </summary>
        public void Execute(object arg = null)
        {
            GenerateCode(arg as TemplateFile);
        }

        public DbObjectContext Context { get; set; }
    }

    public class DatabaseCodeGenCommand : CodeGenCommand
    {
        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            
            // Tables are loaded with their columns, together with views and procedures, into one
            // Database object, so the template sees the whole schema.
            var db = new MsSql(Context.ConnectionString);

            var database = new Database
            {
                Name = Context.Database,
                Tables = db.GetTables(TableItemOptions.Column),
                Views = db.GetViews(),
                Procedures = db.GetProcedures(),
            };
            var codeMetaData = new CodeInfo<Database>(database, Context.Server, Context.Database);
            var xml = XmlSerializerHelper.GetXmlStringFromObject(codeMetaData);

            Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);

            // ShowOthers builds the window caption from Context.Name, so it is set to the database
            // name before ShowCode runs.
            Context.Name = Context.Database;
           
            ShowCode();
        }
    }

    public class ProcedureCodeGenCommand : CodeGenCommand
    {
        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);
            var db = new MsSql(Context.ConnectionString);
            // The SpParameter list, which XmlSerializer can write (a SqlParameter's DBNull value
            // it cannot).
            var parameters = db.GetSpParameters(Context.Name, false);

            // The parameter list is serialized on its own, without a CodeInfo wrapper, so
            // procedure templates get no server, database or author values.
            var xml = XmlSerializerHelper.GetXmlStringFromObject(parameters);

            Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            ShowCode();
        }
    }

    public class TableCodeGenCommand : CodeGenCommand
    {
        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);

            Table table = DbObjectLoader.GetTableRealTime(Context);

            var codeMetaData = new CodeInfo<Table>(table, Context.Server, Context.Database);
            var xml = XmlSerializerHelper.GetXmlStringFromObject(codeMetaData);

            // A failed transform is reported in a message box and leaves Code as it was; ShowCode
            // then shows whatever Code already held, or nothing if it is empty.
            try
            {
                Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            ShowCode();
        }
    }

    public class ViewCodeGenCommand : CodeGenCommand
    {
        protected override void GenerateCode(string fileName)
        {
            base.GenerateCode(fileName);

            MiveZa.Database.Objects.View view = DbObjectLoader.GetView(Context);

            var codeMetaData = new CodeInfo<MiveZa.Database.Objects.View>(view, Context.Server, Context.Database);
            var xml = XmlSerializerHelper.GetXmlStringFromObject(codeMetaData);

            Code = Util.CodeGenerator.GenerateFromFile(fileName, xml);
            ShowCode();
        }
    }
}
