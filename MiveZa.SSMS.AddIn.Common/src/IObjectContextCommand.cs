/*
 * Declares the contracts for commands that act on a database object context and for generators of
 * object context menus.
 */
using System.Collections.Generic;
using MiveZa.VS.Extensions.Common.Commands;
using EnvDTE80;
using SqlSharp.Util;

namespace MiveZa.SSMS.AddIn.Common
{
    public interface IObjectContextCommand:ICommand
	{
		DbObjectContext Context { get; set; }
	}

    public interface IObjectContextMenuGenerator
	{
		IEnumerable<ObjectContextMenu> Generate();
	}
}
