/*
 * Raised when mapping metadata has no primary-key column; Table names it.
 */
using System;

namespace MiveZa.Data.ORM
{
    public class LackOfPrimaryKeyException:Exception
    {
        public string Table { get; set; }
    }
}
