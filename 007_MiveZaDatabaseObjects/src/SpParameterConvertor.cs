/*
 * Builds an SpParameter from any DbParameter subtype by copying name, size, nullability and
 * direction; data type, precision and scale keep their defaults.
 */
using System.Data.Common;

namespace MiveZa.Database.Objects
{
    public static class SpParameterConvertor<T> where T : DbParameter
    {
        public static SpParameter Convert(T parm)
        {
            return new SpParameter
            {
                Name = parm.ParameterName,
                Size = parm.Size,
                Nullable = parm.IsNullable,
                Direction = parm.Direction
            };
        }
    }
}
