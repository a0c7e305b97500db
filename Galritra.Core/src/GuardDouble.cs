/*
 * Extension checks for Guard<double> that compare exactly, with no tolerance, so Equals(0.3) on a
 * Value of 0.1 + 0.2 throws. The range checks are written as negated comparisons so that NaN fails
 * them.
 */
namespace Galritra.Core
{
    public static class GuardDouble
    {
        public static Guard<double> Equals(this Guard<double> guard, double otherValue)
        {
            // NaN != x is true for every x, NaN included, so a NaN Value always fails Equals.
            if (guard.Value != otherValue)
            {
                return guard.ThrowIsNotEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<double> IsLargerThan(this Guard<double> guard, double otherValue)
        {
            // With Value NaN, NaN > x is false and its negation throws, whereas the plain form
            // Value <= x would also be false and let NaN through. The three checks below use the
            // same pattern.
            if (!(guard.Value > otherValue))
            {
                return guard.ThrowIsNotLargerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<double> IsLargerThanOrEqualTo(this Guard<double> guard, double otherValue)
        {
            if (!(guard.Value >= otherValue))
            {
                return guard.ThrowIsNotLargerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<double> IsSmallerThan(this Guard<double> guard, double otherValue)
        {
            if (!(guard.Value < otherValue))
            {
                return guard.ThrowIsNotSmallerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<double> IsSmallerThanOrEqualTo(this Guard<double> guard, double otherValue)
        {
            if (!(guard.Value <= otherValue))
            {
                return guard.ThrowIsNotSmallerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<double> NotEquals(this Guard<double> guard, double otherValue)
        {
            // By the same rule, a NaN Value always passes NotEquals. 0.0 and -0.0 compare equal
            // here.
            if (guard.Value != otherValue)
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(otherValue);
        }
    }
}
