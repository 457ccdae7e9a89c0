/*
 * Searches the connected database for objects whose name or module definition contains the user's
 * keywords, and passes the matches to the base control for display. The constructor calls Limits
 * with only the P object type and then calls FixDb. Search pulls rows lazily from GetItems, so the
 * data reader stays open while BindItems enumerates them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiveZa.Data;
using MiveZa.Database.MsSql;
using System.Data.Common;
using System.Data.SqlClient;
using MiveZa.Database.Objects;

namespace MiveZa.SqlSharp.Components.ObjectFinder
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SpFindControl : FindControl
    {
        public SpFindControl()
        {
            Limits(new List<ShortObjectTypes> { ShortObjectTypes.P });
            FixDb();
        }

        protected override void Search() 
        {
            BindItems(GetItems());
        }


        private IEnumerable<ResultItem> GetItems()
        {
            var helper = new DbHelper("System.Data.SqlClient", DbNode.ConnectionString);
            // The database name is bracket-quoted into the three-part names, and the keywords go
            // in as a parameter wrapped in %. The left join keeps objects that have no module row,
            // so a name match still returns them. Rows sort by type: U, V, P, FN, TF, then all
            // others.
            using (var reader = helper.ExecuteReader(string.Format(@"SELECT id, name, xtype,schemaName,definition
        from (
         SELECT a.id, a.name, a.xtype,c.definition,b.name schemaName,  
         (case a.xtype 
        when 'U' then 1
        when 'V' then 2
        when 'P' then 3
        when 'FN' then 4
        when 'TF' then 5
        else 99
        end  
        ) as SortNo
        FROM  {0}.sys.sysobjects  a
        join {0}.sys.sysusers  b on  a.uid=b.uid
        left outer     JOIN  {0}.sys.sql_modules  c
        ON  a.id = c.object_id 
        WHERE (c.definition LIKE @search or a.name  LIKE @search)
        and a.xtype in ({1})
        ) t 
        ORDER BY SortNo
         ", QuoteName(DbNode.Database),GetFilter()), System.Data.CommandType.Text, new SqlParameter("@search", "%" + Keywords + "%")))
            {
                while (reader.Read())
                {
                    var item = new ResultItem();
                    item.Id = reader.GetInt32(0);
                    item.Text = reader.GetString(1);
                    // xtype is a fixed-width code such as "P "; an empty char array makes TrimEnd
                    // strip trailing whitespace, giving "P".
                    item.Type = reader.GetString(2).TrimEnd(new char[] { });
                    item.Schema = reader.GetString(3);
                    // Definition is read through ToString, so a null definition from the left join
                    // becomes an empty string.
                    item.Definition = reader["definition"].ToString();
                   // Because of yield, the reader is disposed only when enumeration ends or the
                   // enumerator is disposed.
                   yield return item;
                }
            }
        }

        private static string QuoteName(string name)
        {
            // Doubling closing brackets keeps the name inside one identifier, e.g. my]db becomes
            // [my]]db]; null becomes [].
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }
    }
}
