/*
 * Produces SQL scripts by picking a template file under SqlTemplates, in a subfolder named after
 * the server class, and passing it with a Table or ProgramScript model to the injected
 * IScriptGenerator. Template paths are resolved against the running executable's folder, which is
 * cached after first use, and a missing template raises NotSupportedException.
 * GenerateNewObjectStatement instead reads a .txt template from the app domain base directory and
 * fills it with string.Format. GetObjectAlterScript turns a CREATE script into an ALTER script by
 * regex.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using MiveZa.Database.Meta;

namespace MiveZa.Database.Utilities
{
    /// <summary>
    ///     Generates database sql statements
    /// </summary>
    public class StatementGenerator
    {
        /// <summary>
        /// Filled lazily by GetAppDir and reused for every later template lookup.
        /// </summary>
        string appDir;
        private readonly IScriptGenerator scriptGenerator;

        public StatementGenerator(IScriptGenerator scriptGenerator)
        {
            this.scriptGenerator = scriptGenerator;
        }

        public string GenerateAlterTableStatement(DbBase server, Table table)
        {
            // The path is relative, with backslash separators, and is joined to the executable
            // folder in GenerateStatementByGenerator.
            var templateFilePath = $@"SqlTemplates\{server.GetType().Name}\AlterTable{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        public string GenerateCreateTableStatement(DbBase server, Table table)
        {
            var templateFilePath = $@"SqlTemplates\{server.GetType().Name}\ScriptTable{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        public string GenerateCreateTableStatement(Type dbType, Table table, TableParts parts)
        {
            var tablePartsStr = "";
            // Any value other than Basic or Extend adds no suffix and selects the plain
            // ScriptTable template.
            switch (parts)
            {
                case TableParts.Basic:
                    tablePartsStr = "_Basic";
                    break;
                case TableParts.Extend:
                    tablePartsStr = "_Extend";
                    break;
            }
            var templateFilePath =
                $@"SqlTemplates\{dbType.Name}\ScriptTable{tablePartsStr}{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        /// <summary>
        /// Generate standard Select, Insert, Update, Delete statements for the specified table
        /// </summary>
        public string GenerateDML(DbBase server, Table table, SqlCommandType commandType)
        {
            // The file name is "Sql_" followed by the name of the SqlCommandType member.
            var templateFilePath =
                $@"SqlTemplates\{server.GetType().Name}\Sql_{Enum.GetName(typeof(SqlCommandType), commandType)}{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        /// <summary>
        /// Generate drop table statements for the specified table
        /// </summary>
        public string GenerateDropTableStatement(DbBase server, Table table)
        {
            var templateFilePath = $@"SqlTemplates\{server.GetType().Name}\DropTable{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        /// <summary>
        /// Generate drop table statements for the specified table
        /// </summary>
        public string GenerateDropTableStatement(Type type, Table table)
        {
            var templateFilePath = $@"SqlTemplates\{type.Name}\DropTable{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        /// <summary>
        /// Generate new program object for new use .
        /// </summary>
        public string GenerateNewObjectStatement(DbBase server, DbObjectType objectType, string authorSign)
        {
            // This template comes from the app domain base directory, not from GetAppDir, and is
            // read as text without the script generator.
            var tplFile = AppDomain.CurrentDomain.BaseDirectory + @"\SqlTemplates\" + server.GetType().Name
                                                               + @"\Create" + Enum.GetName(typeof(DbObjectType), objectType)
                                                               + ".txt";
            if (!File.Exists(tplFile))
            {
                throw new NotSupportedException();
            }

            var tplContent = File.ReadAllText(tplFile);
            if (!string.IsNullOrEmpty(authorSign))
            {
                // The template's {0} receives authorSign and {1} the current date. With no author
                // sign, the text is returned unformatted, so its placeholders stay in place. When
                // formatting runs, literal braces in the template must be doubled.
                tplContent = string.Format(tplContent, authorSign, DateTime.Now.Date.ToShortDateString());
            }

            return tplContent;
        }

        public string GenerateSP(DbBase server, Table table, SqlCommandType commandType, string authorSign)
        {
            // The file name is "SP_" followed by the SqlCommandType member name, under the
            // server's template folder.
            var templateFilePath = $@"SqlTemplates\{server.GetType().Name}\SP_{Enum.GetName(typeof(SqlCommandType), commandType)}{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, table);
        }

        public string GetObjectAlterScript(DbBase server, string objectName, DbObjectType objectType)
        {
            var script = server.GetObjectScript(objectName, objectType);
            // Only CREATE at the very start is replaced. "CREATE VIEW v AS ..." becomes "ALTER
            // VIEW v AS ...".
            if (Regex.IsMatch(script, @"^create\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                return Regex.Replace(script, @"^create\s+", "ALTER ", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            // This handles scripts where CREATE is not the first text, such as after a leading
            // comment. Every match of the pattern is replaced, and other object types pass through
            // unchanged.
            switch (objectType)
            {
                case DbObjectType.View:
                    script = Regex.Replace(script, @"(CREATE\s+VIEW\s+)", "ALTER VIEW ", RegexOptions.IgnoreCase);
                    break;
                case DbObjectType.Procedure:
                    script = Regex.Replace(script, @"(create\s+proc\s+|CREATE\s+PROCEDURE\s+)", "ALTER PROCEDURE ", RegexOptions.IgnoreCase);
                    break;
                case DbObjectType.Function:
                    script = Regex.Replace(script, @"(CREATE\s+FUNCTION\s+)", "ALTER FUNCTION ", RegexOptions.IgnoreCase);
                    break;
            }
            return script;
        }

        public string GetObjectCreateScript(DbBase server, string objectName, DbObjectType objectType)
        {
            var script = server.GetObjectScript(objectName, objectType);

            // The server's script is wrapped with the object name so the Script<ObjectType>
            // template can use both.
            var model = new ProgramScript()
                        {
                            Name = objectName,
                            Script = script
                        };

            var templateFilePath = $@"SqlTemplates\{server.GetType().Name}\Script{Enum.GetName(typeof(DbObjectType), objectType)}{scriptGenerator.TemplateExt}";
            return GenerateStatementByGenerator(templateFilePath, model);

        }

        string GenerateStatementByGenerator(string filePath,object data)
        {
            // A relative path is joined to the executable folder, and a template that does not
            // exist raises NotSupportedException.
            filePath = Path.Combine(GetAppDir(),filePath);
            if (!File.Exists(filePath))
            {
                throw new NotSupportedException();
            }
            return scriptGenerator.GenerateFromFile(filePath, data);
        }

        string GetAppDir()
        {
            if (string.IsNullOrEmpty(appDir))
            {
                // The folder of the process's main module file is computed once and cached.
                appDir =  Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName);
            }
            return appDir;
        }
    }
}
