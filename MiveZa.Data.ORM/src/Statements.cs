/*
 * Holds a type's generated insert, update, delete and select text for one provider, along with a
 * parameter list.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace MiveZa.Data.ORM
{
    public class Statements
    {


        public string InsertSQL { get; set; }

        public string UpdateSQL { get; set; }

        public string DeleteSQL { get; set; }

        public string SelectSQL { get; set; }

        public List<DbParameter> Parametes { get; set; }
    }
}
