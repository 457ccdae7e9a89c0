/*
 * Makes SQL text by serializing a Table or ProgramScript to XML and running it through an XSLT
 * template. The template lives under SqlTemplates\<server class name>\ in the application base
 * directory, and a missing template raises NotSupportedException. New-object scripts come instead
 * from plain text templates filled with string.Format. Alter scripts are made by rewriting a
 * server's create script with regular expressions. IsSelect judges whether SQL only reads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using MiveZa.Database.Core.Clause;
using MiveZa.Database.Objects;
using MiveZa.IO;
using MiveZa.Xml;

namespace MiveZa.Database.Core.Helpers
{
    public static class ScriptHelper
    {
        private const string MsSqlIdentityOffStatement = "SET   IDENTITY_INSERT   {0}   OFF";
        private const string MsSqlIdentityOnStatement = "SET   IDENTITY_INSERT   {0}   ON";
        /// <summary>
        /// Cached application base directory, set on the first GetAppDir call.
        /// </summary>
        private static string appDir;

        public static string GenerateAlterTableStatement(DbBase server, Table table)
        {
            // For a server class named X, this reads SqlTemplates\X\AlterTable.xslt.
            string file = string.Format("SqlTemplates\\{0}\\AlterTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateCreateTableStatement(DbBase server, Table table)
        {
            string file = string.Format("SqlTemplates\\{0}\\ScriptTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateCreateTableStatement(Type dbType, Table table, TableParts parts)
        {
            string partName = "";
            // TableParts Basic selects the _Basic template, Extend the _Extend template, and any
            // other value the plain ScriptTable template.
            if (parts == TableParts.Basic)
                partName = "_Basic";
            else if (parts == TableParts.Extend)
            {
                partName = "_Extend";
            }
            // For example, type X with Basic gives SqlTemplates\X\ScriptTable_Basic.xslt.
            string file = string.Format("SqlTemplates\\{0}\\ScriptTable{1}.xslt", dbType.Name, partName);
            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateDML(DbBase server, Table table, SqlCommandType commandType)
        {
            string file =
                string.Format("SqlTemplates\\{0}\\Sql_{1}.xslt", server.GetType().Name,
                              Enum.GetName(typeof (SqlCommandType), commandType));

            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateDropTableStatement(DbBase server, Table table)
        {
            string file = string.Format("SqlTemplates\\{0}\\DropTable.xslt", server.GetType().Name);
            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateDropTableStatement(Type type, Table table)
        {
            string file = string.Format("SqlTemplates\\{0}\\DropTable.xslt", type.Name);
            return GenerateStatementByGenerator(file, table);
        }

        public static string GenerateNewObjectStatement(DbBase server, DbObjectType objectType, string authorSign)
        {
            string file = string.Format("{0}\\SqlTemplates\\{1}\\Create{2}.txt", AppDomain.CurrentDomain.BaseDirectory,
                                        server.GetType().Name, Enum.GetName(typeof (DbObjectType), objectType));
            // This template is a .txt file under the base directory, not XSLT. If it is missing,
            // NotSupportedException is thrown.
            if (!File.Exists(file))
                throw new NotSupportedException();

            string text = FileIO.ReadText(file);
            if (!string.IsNullOrEmpty(authorSign))
            {
                // The text is used as a format string, with {0} as the author sign and {1} as
                // today's date in the current culture's short format. Without a sign, the text is
                // returned with its placeholders untouched.
                text = string.Format(text, authorSign, DateTime.Now.Date.ToShortDateString());
            }
            return text;
        }

        public static string GenerateSP(DbBase server, Table table, SqlCommandType commandType, string authorSign)
        {
            string file =
                string.Format("SqlTemplates\\{0}\\SP_{1}.xslt", server.GetType().Name,
                              Enum.GetName(typeof (SqlCommandType), commandType));
            return GenerateStatementByGenerator(file, table);
        }

        public static string GetObjectAlterScript(DbBase server, string objectName, DbObjectType objectType)
        {
            string script = server.GetObjectScript(objectName, objectType);
            // Only a leading "create" plus whitespace is rewritten; the result is returned
            // straight away. For example, "CREATE PROCEDURE p" becomes "ALTER PROCEDURE p".
            if (Regex.IsMatch(script, @"^create\s+", RegexOptions.IgnoreCase | RegexOptions.Compiled))
            {
                return Regex.Replace(script, @"^create\s+", "ALTER ", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            // These rewrites are not anchored, so they change every match anywhere in the script,
            // for instance after a leading comment.
            switch (objectType)
            {
                case DbObjectType.View:
                    script = Regex.Replace(script, @"(CREATE\s+VIEW\s+)", "ALTER VIEW ", RegexOptions.IgnoreCase);
                    break;
                case DbObjectType.Procedure:
                    script = Regex.Replace(script, @"(create\s+proc\s+|CREATE\s+PROCEDURE\s+)", "ALTER PROCEDURE ",
                                           RegexOptions.IgnoreCase);
                    break;
                case DbObjectType.Function:
                    script = Regex.Replace(script, @"(CREATE\s+FUNCTION\s+)", "ALTER FUNCTION ", RegexOptions.IgnoreCase);
                    break;
            }
            return script;
        }

        /// <summary>
        /// Get object create script,such as store procedure,function,view.
        /// </summary>
        public static string GetObjectCreateScript(DbBase server, string objectName, DbObjectType objectType)
        {
            // Wraps the server's script with its name so the Script<type>.xslt template can read
            // both from the XML.
            ProgramScript origScript = new ProgramScript
                            {
                                Name = objectName,
                                Script = server.GetObjectScript(objectName, objectType),
                            };
            string file = string.Format("SqlTemplates\\{0}\\Script{1}.xslt", server.GetType().Name,
                                        Enum.GetName(typeof (DbObjectType), objectType));
            return GenerateStatementByGenerator(file, origScript);
        }

        public static bool IsSelect(string sql)
        {
            // Returns false when any listed keyword followed by whitespace appears anywhere,
            // regardless of case. So "delete from t" is false, while "SELECT created FROM t" is
            // true, because "create" there is followed by "d".
            return !Regex.IsMatch(sql, @"(insert|update|delete|truncate|print|create|drop|alter)\s+", RegexOptions.IgnoreCase);
        }

        private static string GenerateStatementByGenerator(string filePath, object obj)
        {
            // Turns the relative template path into a full path under the application base
            // directory.
            filePath = string.Format( "{0}\\{1}",GetAppDir(),filePath);
            if (!File.Exists(filePath))
                throw new NotSupportedException();
            // The object's XML string is the input that the code generator transforms with the
            // template file.
            return Utility.CodeGenerator.GenerateFromFile(filePath, XmlSerializerHelper.GetXmlStringFromObject(obj));
        }

        private static string GetAppDir()
        {
            if (string.IsNullOrEmpty(appDir))
            {
                // The AppDomain base directory, where the data type and keyword files are read too.
                appDir = AppDomain.CurrentDomain.BaseDirectory;
            }
            return appDir;
        }
    }
}
