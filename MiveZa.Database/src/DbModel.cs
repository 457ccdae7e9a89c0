/*
 * Plain data holders: DbDataType describes one database column type, DbVersion pairs a provider's
 * runtime type with its version text, as DbBase.GetDbVersion builds it, and PagedList carries one
 * page of records with paging counts.
 */
using System;
using System.Collections.Generic;
using MiveZa.Database.Meta;

namespace MiveZa.Database
{
    public class DbDataType
    {
        public int DefaultLength { get; set; }

        public string DefaultValue { get; set; }

        public bool FixedLength { get; set; }

        public int MaxLength { get; set; }

        public string Name { get; set; }

        public string ValueQuotMark { get; set; }

        public int Since { get; set; }
    }

    public struct DbVersion
    {
        public Type DbType { get; set; }

        public string Version { get; set; }
    }

    public class PagedList<T>
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public int TotalRecords { get; set; }

        public List<T> Records { get; set; }

        public int TotalPages
        {
            // Ceiling division: 45 records at PageSize 20 gives 2 + 1 = 3 pages, 40 gives exactly
            // 2; PageSize 0 throws DivideByZeroException.
            get => TotalRecords / PageSize + ((TotalRecords % PageSize) > 0 ? 1 : 0);
        }
    }
}
