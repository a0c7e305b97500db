/*
 * Null checks limited to reference-type guards by the class constraint. IsNotNull fails with
 * ArgumentNullException, and IsNull fails with a plain ArgumentException.
 */
namespace Galritra.Core
{
    public static class GuardObject
    {
        public static Guard<T> IsNotNull<T>(this Guard<T> guard) where T : class
        {
            if (guard.Value != null)
            {
                return guard;
            }

            return guard.ThrowIsNullException();
        }

        public static Guard<T> IsNull<T>(this Guard<T> guard) where T : class
        {
            if (guard.Value == null)
            {
                return guard;
            }

            return guard.ThrowIsNotNullException();
        }
    }
}
