/*
 * Declares building insert, update and delete statement text from mapping metadata.
 */
using System;

namespace MiveZa.Data.ORM
{
    public interface ISQLBuilder
    {

        String BuildInsertSQL(OrmMeta meta);

        String BuildUpdateSQL(OrmMeta meta);

        String BuildDeleteSQL(OrmMeta meta);
    }
}
