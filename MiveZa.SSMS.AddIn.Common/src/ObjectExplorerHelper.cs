/*
 * Reads an Object Explorer node context string with a fixed series of regexes and turns it into
 * either a DbObjectContext or a menu group. Each method tries its patterns in a set priority
 * order, and the first one that matches decides the result. TryToMatch fills in the server and
 * database captures that every pattern shares, and GetContext adds the object name for tables,
 * views and stored procedures.
 */
using System.Text.RegularExpressions;
using SqlSharp.Util;

namespace MiveZa.SSMS.AddIn.Common
{
	public class ObjectExplorerHelper
	{
		public static DbObjectContext GetContext(string nodeContext)
		{
			DbObjectContext context;
			// Tries table, then view, then procedure, then database. A non-null context means a
			// match, because TryToMatch leaves the context null when a pattern fails.
			var match = TryToMatch(ObjectNodeContextRegex.TableRegex, nodeContext, out context);
			if (context != null)
			{
				context.Name = match.Groups["Table"].Value;
				return context;
			}

			match = TryToMatch(ObjectNodeContextRegex.ViewRegex, nodeContext, out context);
			if (context != null)
			{
				context.Name = match.Groups["View"].Value;
				return context;
			}

			match = TryToMatch(ObjectNodeContextRegex.SpRegex, nodeContext, out context);
			if (context != null)
			{
				context.Name = match.Groups["StoredProcedure"].Value;
				return context;
			}

			// Database-level match with no object name; if this pattern also fails, the method
			// returns null.
			TryToMatch(ObjectNodeContextRegex.DbRegexStart, nodeContext, out context);
			return context;
		}

		public static ObjectContextMenuGroup JudgeMenuGroup(string nodeContext)
		{
			// Object patterns are tested before folder patterns and the database pattern is tested
			// last, so a string matching several gets the first group; anything unmatched stays
			// Other.
			var menuGroup = ObjectContextMenuGroup.Other;

			if (ObjectNodeContextRegex.TableRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.Table;
			else if (ObjectNodeContextRegex.ViewRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.View;
			else if (ObjectNodeContextRegex.SpRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.Procedure;
			else if (ObjectNodeContextRegex.TableFolderRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.TableFolder;
			else if (ObjectNodeContextRegex.ViewFolderRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.ViewFolder;
			else if (ObjectNodeContextRegex.SpFolderRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.ProcedureFolder;
			else if (ObjectNodeContextRegex.DbRegex.IsMatch(nodeContext))
				menuGroup = ObjectContextMenuGroup.Database;

			return menuGroup;
		}
		/// <summary>
		/// Returns the Match even when it failed, so callers must check the out context and not
		/// rely on Groups values alone.
		/// </summary>
		private static Match TryToMatch(Regex regex, string nodeContext, out DbObjectContext context)
		{
			context = null;
			var match = regex.Match(nodeContext);
			if (match.Success)
			{
				context = new DbObjectContext()
				{
					Server = match.Groups["Server"].Value,
					Database = match.Groups["Database"].Value,
				};

			}
			return match;
		} 
	}

	/// <summary>
	/// Other is zero and so is the enum's default value.
	/// </summary>
	public enum ObjectContextMenuGroup
	{
		Other = 0,
		Database,
		Table,
		View,
		Procedure,
		TableFolder,
		ViewFolder,
		ProcedureFolder
	}
}
