/*
 * Checks whether a struct guard holds default(T), comparing through T's Equals. An int 0 or
 * Guid.Empty fails IsNotDefault, and a failing IsDefault on an int reports that it does not equal
 * '0'.
 */
namespace Galritra.Core
{
    public static class GuardStruct
    {
        public static Guard<T> IsDefault<T>(this Guard<T> guard) where T : struct
        {
            var defaultValue = default(T);
            var guardValue = guard.Value;

            if (!guardValue.Equals(defaultValue))
            {
                return guard.ThrowIsNotEqualToException(defaultValue);
            }

            return guard;
        }

        public static Guard<T> IsNotDefault<T>(this Guard<T> guard) where T : struct
        {
            var defaultValue = default(T);
            var guardValue = guard.Value;

            if (!guardValue.Equals(defaultValue))
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(defaultValue);
        }
    }
}
