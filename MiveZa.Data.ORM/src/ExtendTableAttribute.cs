/*
 * Marks a property whose type OrmMetaCache records as an extend table.
 */
using System;

namespace MiveZa.Data.ORM
{
    public class ExtendTableAttribute:Attribute
    {
        public ExtendTableAttribute()
        { }
    }
}
