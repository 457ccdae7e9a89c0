/*
 * Gives a class its table name; without it, OrmMetaCache uses the class name.
 */
using System;
namespace MiveZa.Data.ORM
{
    public class TableAtrribute : Attribute
    {
        public TableAtrribute(string table)
        {
            Table = table;
        }

        public string Table { get; set; }

        
    }
}
