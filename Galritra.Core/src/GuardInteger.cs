/*
 * Extension checks comparing a Guard<int> with another int using the plain integer operators,
 * returning the guard or throwing ArgumentException through Guard<T>'s helpers.
 */
namespace Galritra.Core
{
    public static class GuardInteger
    {
        /// <summary>
        /// guard.Equals(x) binds to the instance Guard&lt;T&gt;.Equals, which gives the same result
        /// for ints, so this overload runs only as GuardInteger.Equals(guard, x).
        /// </summary>
        public static Guard<int> Equals(this Guard<int> guard, int otherValue)
        {
            if (guard.Value != otherValue)
            {
                return guard.ThrowIsNotEqualToException(otherValue);
            }

            return guard;
        }

        /// <summary>
        /// Strict bound: Value 5 fails IsLargerThan(5) but passes IsLargerThanOrEqualTo(5);
        /// IsSmallerThan mirrors this in the other direction.
        /// </summary>
        public static Guard<int> IsLargerThan(this Guard<int> guard, int otherValue)
        {
            if (guard.Value <= otherValue)
            {
                return guard.ThrowIsNotLargerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<int> IsLargerThanOrEqualTo(this Guard<int> guard, int otherValue)
        {
            if (guard.Value < otherValue)
            {
                return guard.ThrowIsNotLargerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<int> IsSmallerThan(this Guard<int> guard, int otherValue)
        {
            if (guard.Value >= otherValue)
            {
                return guard.ThrowIsNotSmallerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<int> IsSmallerThanOrEqualTo(this Guard<int> guard, int otherValue)
        {
            if (guard.Value > otherValue)
            {
                return guard.ThrowIsNotSmallerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<int> NotEquals(this Guard<int> guard, int otherValue)
        {
            if (guard.Value != otherValue)
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(otherValue);
        }
    }
}
