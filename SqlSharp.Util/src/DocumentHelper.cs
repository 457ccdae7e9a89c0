/*
 * Reads and edits the text of the active SQL editor document, and builds a connection string from
 * the active query window, using the extensibility model and script factory held in ServiceCache.
 * The static methods do the work. The explicit IDocumentAccessor and IConnectionHelper members
 * forward to them, and the instance methods act on the same active document, so callers can use
 * either the class or its interfaces. GetStatements prefers the current selection and falls back
 * to the whole document. New documents are created by the script factory and then filled by
 * inserting text at the end of whatever becomes the active document.
 */
using System;
using System.Net;
using EnvDTE;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UI.VSIntegration.Editors;
using IConnectionHelper = MiveZa.SSMS.Interface.IConnectionHelper;
using IDocumentAccessor = MiveZa.SSMS.Interface.IDocumentAccessor;
using System.Data.Common;

namespace SqlSharp.Util
{
    public class DocumentHelper : IDocumentAccessor, IConnectionHelper
    {
        public static string GetActiveDocumentSelectionText()
        {
            // With no active document there is no selection to read, so null is returned before
            // anything is dereferenced.
            if (ServiceCache.ExtensibilityModel.ActiveDocument == null)
            {
                return null;
            }

            var selection = (TextSelection)ServiceCache.ExtensibilityModel.ActiveDocument.Selection;

            if (selection != null)
            {
                return selection.Text;
            }

            return null;
        }

        public static string GetActiveDocumentText()
        {
            // Precondition: a text document is active. Its full text is read through an edit point
            // running from the start point to the end point.
            var document = (TextDocument)ServiceCache.ExtensibilityModel.ActiveDocument.Object("TextDocument");

            var point = document.StartPoint.CreateEditPoint();

            return point.GetText(document.EndPoint);
        }

        public static string GetStatements()
        {
            var statements = GetActiveDocumentSelectionText();

            // A null, empty or whitespace-only selection counts as no selection. For example, a
            // selection of "  " returns the full document text instead.
            if (string.IsNullOrWhiteSpace(statements))
            {
                return GetActiveDocumentText();
            }

            return statements;
        }

        public static string GetConnString()
        {
            var scriptFactory = ServiceCache.ScriptFactory;
            var currentlyActiveConnectionWindow = scriptFactory.CurrentlyActiveWndConnectionInfo;

            // With no active query window there is no connection, and an empty string is returned
            // rather than null.
            if (currentlyActiveConnectionWindow == null)
            {
                return string.Empty;
            }

            var uiconn = currentlyActiveConnectionWindow.UIConnectionInfo;

            // A user name equal to the current machine name, a backslash and the Windows user name
            // selects Integrated Security; any other name is written as uid and pwd. In both cases
            // the database comes from the DATABASE advanced option.
            if (uiconn.UserName == Dns.GetHostName() + @"\" + Environment.UserName)
            {
                return string.Format("Server={0};Integrated Security=true;Database={1};", uiconn.ServerName, uiconn.AdvancedOptions["DATABASE"]);
            }

            return string.Format("Server={0};uid={1};pwd={2};Database={3};", uiconn.ServerName, uiconn.UserName, uiconn.Password, uiconn.AdvancedOptions["DATABASE"]);
        }

        public static void NewScriptDocument(string text)
        {
            // uiconn stays null when no query window is active, so the new script opens without a
            // connection.
            UIConnectionInfo uiconn = null;

            if (ServiceCache.ScriptFactory.CurrentlyActiveWndConnectionInfo != null)
            {
                uiconn = ServiceCache.ScriptFactory.CurrentlyActiveWndConnectionInfo.UIConnectionInfo;
            }

            ServiceCache.ScriptFactory.CreateNewBlankScript(ScriptType.Sql, uiconn, null);

            // The blank script just created is the active document, and the text is appended at
            // its end point.
            var document = (TextDocument)ServiceCache.ExtensibilityModel.Application.ActiveDocument.Object(null);

            var point = document.EndPoint.CreateEditPoint();

            point.Insert(text);
        }
    
        string IDocumentAccessor.GetActiveDocumentSelectionText()
        {
            return GetActiveDocumentSelectionText();
        }

        string IDocumentAccessor.GetActiveDocumentText()
        {
            return GetActiveDocumentText();
        }

        string IConnectionHelper.GetConnString()
        {
            return GetConnString();
        }

        public void ReplaceSelection(string text)
        {
            var selection = (TextSelection)ServiceCache.ExtensibilityModel.ActiveDocument.Selection;
            // vsInsertFlagsContainNewText leaves the selection covering the inserted text.
            selection.Insert(text, (int)vsInsertFlags.vsInsertFlagsContainNewText);
        }

        public void Overwrite(string text)
        {
            var document = (TextDocument)ServiceCache.ExtensibilityModel.ActiveDocument.Object("TextDocument");
            var point = document.StartPoint.CreateEditPoint();
            // Deleting from the start point to the end point empties the document, and the same
            // edit point, now at the start, receives the new text.
            point.Delete(document.EndPoint);
            point.Insert(text);
        }

        /// <summary>
        /// A SqlScript opens on the active window's connection, a SqlPlain one without a
        /// connection.
        /// </summary>
        public void NewDocument(string text, MiveZa.SSMS.Interface.ScriptType scriptType = MiveZa.SSMS.Interface.ScriptType.SqlScript)
        {
            if (scriptType == MiveZa.SSMS.Interface.ScriptType.SqlScript)
            {
                NewScriptDocument(text);
                return;
            }
            // Every scriptType other than SqlScript takes this path. The script is created with no
            // connection argument, and the text goes in at its end point.
            ServiceCache.ScriptFactory.CreateNewBlankScript(ScriptType.Sql);
            var document = (TextDocument)ServiceCache.ExtensibilityModel.ActiveDocument.Object(null);
            document.EndPoint.CreateEditPoint().Insert(text);
        }
    }
}
