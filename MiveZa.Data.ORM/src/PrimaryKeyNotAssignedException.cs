using System;

namespace MiveZa.Data.ORM
{
    /// <summary>
    /// Thrown when a key property is null. It carries the instance and the property name.
    /// </summary>
    public class PrimaryKeyNotAssignedException:Exception
    {
        public object Instance { get; set; }

        public string PropertyName { get; set; }
    }
}
