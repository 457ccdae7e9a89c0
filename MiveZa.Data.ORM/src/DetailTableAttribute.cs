/*
 * Marks a property whose type OrmMetaCache records as a detail table.
 */
using System;

namespace MiveZa.Data.ORM
{
    public class DetailTableAttribute:Attribute
    {
        public DetailTableAttribute()
        {}
    }
}
