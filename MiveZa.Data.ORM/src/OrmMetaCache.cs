/*
 * Builds mapping metadata for a type by reflection and keeps it in a shared synchronized
 * dictionary, so later calls for the same type return the same OrmMeta. The table name comes from
 * TableAtrribute, or else from the type's own name. Each public instance property is checked for a
 * column attribute, then an extend-table attribute, then a detail-table attribute, and goes to the
 * list of the first one it has. A property with none of these attributes is skipped.
 */
using System;
using System.Reflection;
using MiveZa.Extensions.Collections;

namespace MiveZa.Data.ORM
{
    public class OrmMetaCache
    {
        private static readonly SynchronizedDictionary<string, OrmMeta> cache = new SynchronizedDictionary<string, OrmMeta>();

        public static OrmMeta Get(Type type)
        {
            var key = type.FullName;

            if (cache.ContainsKey(key))
                return cache[key];

            var meta = new OrmMeta();

            var tableAttributes = type.GetCustomAttributes(typeof(TableAtrribute), false);
            meta.Table = tableAttributes != null && tableAttributes.Length > 0 ? ((TableAtrribute)tableAttributes[0]).Table : type.Name;

            var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty | BindingFlags.GetProperty);

            foreach (var prop in props)
            {
                var attributes = prop.GetCustomAttributes(typeof(ColumnAttribute), false);

                if (attributes != null && attributes.Length > 0)
                {
                    // Only the first ColumnAttribute is used, and continue keeps a column property
                    // from also being listed as an extend or detail table.
                    meta.Columns.Add(new OrmProperty
                    {
                        Name = prop.Name,
                        ColumnInfo = (ColumnAttribute)attributes[0],
                    });
                    continue;
                }

                var extTableAttributes = prop.GetCustomAttributes(typeof(ExtendTableAttribute), false);
                if (extTableAttributes != null && extTableAttributes.Length > 0)
                {
                    meta.ExtendTables.Add(prop.PropertyType);
                    continue;
                }

                var detailTableAttributes = prop.GetCustomAttributes(typeof(DetailTableAttribute), false);
                if (detailTableAttributes != null && detailTableAttributes.Length > 0)
                {
                    meta.DetailTables.Add(prop.PropertyType);
                    continue;
                }

            }

            // Keyed by full type name, so types that share a short name in different namespaces
            // get separate entries.
            cache.Add(key, meta);

            return meta;
        }
    }
}
