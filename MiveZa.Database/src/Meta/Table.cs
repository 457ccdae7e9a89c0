/*
 * Describes one table: its columns, indices, foreign keys and constraints, plus relation lists to
 * detail, extended and many-to-many tables and a script text. Equals compares the four structural
 * lists by count and then position by position. GetColumnString joins the column names with
 * commas.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MiveZa.Database.Meta
{
    [Serializable]
    public class Table : DbObject
    {

        /// <summary>
        /// The four structural lists start empty, so Equals and GetColumnString can read them
        /// without null checks on a new table.
        /// </summary>
        public Table()
        {
            this.Columns = new List<Column>();
            this.Indices = new List<Index>();
            this.ForeignKeys = new List<ForeignKey>();
            this.Constraints = new List<Constraint>();
        }

        /// <summary>
        /// 列
        /// </summary>
        [Category("Columns")]
        public List<Column> Columns { get; set; }

        /// <summary>
        /// 依赖于当前表的其它表
        /// </summary>
        public List<TableRelation> DetailTables { get; set; }= new List<TableRelation>();

        /// <summary>
        /// 当前表的扩展表，一一对应
        /// </summary>
        public List<TableRelation> ExtendedTables { get; set; }  = new List<TableRelation>();

        public List<Constraint> Constraints { get; set; }

        public List<ForeignKey> ForeignKeys { get; set; }

        public List<Index> Indices { get; set; }

        /// <summary>
        /// 相关的多对多表
        /// </summary>
        public List<TableRelation>  Many2ManyDetailTables { get; set; }  = new List<TableRelation>();

        public string Script { get; set; }

        /// <summary>
        /// 判断两表是否相同
        /// </summary>
        public bool Equals(Table table)
        {
            // The same instance is equal to itself before any list is checked.
            if (ReferenceEquals(this, table))
                return true;

            if (table == null)
                return false;

            // A null list on either side makes the tables unequal, even when both sides are null.
            if (Columns == null || table.Columns == null || Columns.Count != table.Columns.Count)
                return false;

            if (Constraints == null || table.Constraints == null || Constraints.Count != table.Constraints.Count)
                return false;

            if (ForeignKeys == null || table.ForeignKeys == null || ForeignKeys.Count != table.ForeignKeys.Count)
                return false;

            if (Indices == null || table.Indices == null || Indices.Count != table.Indices.Count)
                return false;

            // Items are compared by index, so the same columns in a different order count as
            // different. Name, Script and the relation lists are not compared.
            int i = 0;
            foreach (var col in Columns)
            {
                if (!col.Equals(table.Columns[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var cons in Constraints)
            {
                if (!cons.Equals(table.Constraints[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var index in Indices)
            {
                if (!index.Equals(table.Indices[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var index in Indices)
            {
                if (!index.Equals(table.Indices[i]))
                    return false;
                i++;
            }

            i = 0;
            foreach (var fk in ForeignKeys)
            {
                if (!fk.Equals(table.ForeignKeys[i]))
                    return false;
                i++;
            }

            return true;
        }

        /// <summary>
        /// 以逗号分割的所有列
        /// </summary>
        public string GetColumnString()
        {
            // A null column list gives an empty string.
            if (Columns == null)
            {
                return string.Empty;
            }
            string[] colArr = new string[Columns.Count];
            int i = 0;
            foreach (var col in Columns)
            {
                colArr[i] = col.Name;
                i++;
            }
            // Columns Id and Name give "Id,Name", with no spaces or brackets.
            return string.Join(",", colArr);
        }
    }
}
