/*
 * Turns a TableChangeData into one SQL script, using a dialect-specific clause builder chosen from
 * its DbBase. When the column order changes, the table is rebuilt under a temporary name, its data
 * is copied, the original is dropped, and the copy is renamed; otherwise, individual drop, add,
 * modify and rename clauses are emitted. Statements are joined with ";\r\n".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveZa.Database.Core.Clause;
using MiveZa.Database.Objects;
using System.Data;

namespace MiveZa.Database.Core
{
    public class TableModifier
    {
        /// <summary>
        /// Chosen once in the constructor, so DbBase must be set on the change data before
        /// construction.
        /// </summary>
        protected readonly IClauseBuilder clauseBuilder;
        protected readonly TableChangeData data;

        public TableModifier(TableChangeData data)
        {
            this.data = data;
            clauseBuilder = ClauseFactory.GetBuilder(this.data.DbBase);
        }

        public virtual string GenerateScript()
        {
            // Column order cannot be changed in place, so any reorder forces a full rebuild; an
            // empty result is returned as is, without a trailing newline.
            var script = data.IsColumnIndexChanged ? GenerateRebuildScript() : GenerateIncrementScript();
            if (string.IsNullOrEmpty(script))
                return script;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(script);
            return sb.ToString();
        }

        private IEnumerable<string> GenerateDataCopyScript()
        {
            //生成数据复制脚本
            List<string> scripts = new List<string>();
            var remainColumns = data.GetRemainColumns();
            // Identity insertion is switched on only when a copied column auto-increments, and
            // switched off again after the insert.
            var hasAutoIncr = remainColumns.Exists(c => c.AutoIncrement);
            if (hasAutoIncr)
                scripts.Add(clauseBuilder.IdentitySwitchClause(data.NewTable.Name, true));
            StringBuilder sbCopyScript = new StringBuilder();
            // Target and source lists line up by position; a new column Title with OriginalName
            // Name gives INSERT INTO T(Title) ... SELECT Name FROM the original table.
            sbCopyScript.AppendFormat("INSERT INTO {0}({1}) ", data.NewTable.Name,
                string.Join(",", remainColumns.ConvertAll(c => c.Name).ToArray()));
            sbCopyScript.AppendFormat("SELECT {0} FROM {1} {2}",
                string.Join(",", remainColumns.Select(column => column.Name != column.OriginalName ? column.OriginalName : column.Name).ToArray()), data.OrigTable.Name,clauseBuilder.TableLockXClause());
            scripts.Add(sbCopyScript.ToString());
            if (hasAutoIncr)
                scripts.Add(clauseBuilder.IdentitySwitchClause(data.NewTable.Name, false));
            return scripts;
        }

        /// <summary>
        /// 生成增量脚本
        /// </summary>
        /// <returns></returns>
        private string GenerateIncrementScript()
        {
            var scripts=new List<string>();
            //修改表描述
            if (data.OrigTable.Description != data.NewTable.Description)
            {
                scripts.Add(clauseBuilder.DescTableClause(data.NewTable));
            }
            //Drop fk
            var dropFKs=data.GetDropingFKs();
            if (dropFKs!=null)
            {
                dropFKs.ForEach(
                    k =>
                        {
                            scripts.Add(clauseBuilder.DropFKClause(data.OrigTable.Name, k.Name));
                        });
            }

            //Drop indexes
            var dropIndex = data.GetDropingIndex();
            if (dropIndex != null)
                dropIndex.ForEach(
                    c =>
                        {
                            scripts.Add(clauseBuilder.DropIndexClause(data.OrigTable.Name,c.Name));
                        });
            
            //Drop 列
            var dropCols = data.GetDropingColumns();
            // Foreign keys and indexes are dropped before the columns they may hold, and drops come
            // before adds so a new column may reuse a dropped column's name.
            if (dropCols != null)
                dropCols.ForEach(c =>
                {
                    scripts.Add(clauseBuilder.DropColumnClause(data.TableName,c));
                });

            //新增列
            var addCols = data.GetNewColumns();
            if (addCols != null)
                addCols.ForEach(c =>
                {
                    scripts.Add(clauseBuilder.AddColumnClause(data.TableName, c));
                });
            //修改列
            var modifiCols = data.GetModifyingColumns();
            if (modifiCols != null)
                scripts.AddRange(modifiCols.Select(c => clauseBuilder.ModifyColumnClause(data.TableName, c)));

            //Rename列
            var renameCols = data.GetRenameOnlyColumns();
            if (renameCols != null)
                scripts.AddRange(renameCols.Select(c => clauseBuilder.RenameColumnClause(data.TableName, c)));

            //Create fk
            var addingFks = data.GetAddingFKs();
            if (addingFks != null)
                addingFks.ForEach(
                    k =>
                    {
                        scripts.Add(clauseBuilder.CreateFKClause(k));
                    });
            
            
            //Create indexes
            var addingIndex = data.GetAddingIndex();
            if (addingIndex != null)
                addingIndex.ForEach(
                    c =>
                    {
                        scripts.Add(clauseBuilder.CreateIndexClause(data.OrigTable.Name, c));
                    });

            //Drop primary keys
            if (data.IsPrimaryKeysChanged)
            {
                var pkIndex = data.OrigTable.Indices?.FirstOrDefault(i => i.IsPrimaryKey);
                if (pkIndex != null)
                    scripts.Add(clauseBuilder.DropIndexClause(data.OrigTable.Name, pkIndex.Name));
                scripts.Add(clauseBuilder.CreatePKClause(data.NewTable));
            }

            // An empty string means no differences, which GenerateScript passes through.
            return scripts.Count == 0 ? string.Empty : string.Join(";\r\n", scripts.ToArray());
        }
        /// <summary>
        /// 生成表重建脚本
        /// </summary>
        /// <returns></returns>
        private string GenerateRebuildScript()
        {
            //构建新建表脚本
            List<string> scripts = new List<string>();
            var newName=data.NewTable.Name;
            // The temporary name adds the first 16 characters of a GUID with its hyphens removed,
            // which leaves 14 hex digits, because the standard GUID string has hyphens at
            // positions 8 and 13.
            data.NewTable.Name += Guid.NewGuid().ToString().Substring(0, 16).Replace("-", "");
            // Only the basic structure is created first; keys and indexes wait until the data is
            // copied and the table is renamed.
            scripts.Add(clauseBuilder.CreateTableClause(data.NewTable,TableParts.Basic));

            //生成数据复制脚本
            scripts.AddRange(GenerateDataCopyScript());

            //构建旧表删除脚本
            scripts.Add(clauseBuilder.DropTableClause(data.OrigTable));

            //构建重命名脚本
            scripts.Add(clauseBuilder.RenameTableClause(data.NewTable.Name, data.OrigTable.Name));
            // Restores the name changed above, because data.NewTable is shared and the extended
            // clauses must target the final name.
            data.NewTable.Name = newName;
            //构建建立外键脚本、索引脚本、主键脚本
            scripts.Add(clauseBuilder.CreateTableClause(data.NewTable,TableParts.Extend));

            return scripts.Count == 0 ? string.Empty : string.Join(";\r\n", scripts.ToArray());
        }
    }
}
