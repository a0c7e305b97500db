/*
 * Extension checks on Guard<string> for equality, optionally under a StringComparison, and for
 * null-or-empty. The equality checks call Equals on Value, so they need a non-null Value;
 * IsNotNullOrEmpty belongs earlier in the chain.
 */
using System;

namespace Galritra.Core
{
    public static class GuardString
    {
        /// <summary>
        /// Value "abc" passes Equals("ABC", StringComparison.OrdinalIgnoreCase) but fails the
        /// overload below, which compares ordinally. A null otherValue never matches, so Equals
        /// throws and NotEquals passes.
        /// </summary>
        public static Guard<string> Equals(this Guard<string> guard, string otherValue, StringComparison stringcomparison)
        {
            if (!guard.Value.Equals(otherValue, stringcomparison))
            {
                return guard.ThrowIsNotEqualToException(otherValue);
            }

            return guard;
        }

        /// <summary>
        /// A one-argument guard.Equals(x) binds to the instance Guard&lt;T&gt;.Equals, so this
        /// overload is reached only as GuardString.Equals(guard, x).
        /// </summary>
        public static Guard<string> Equals(this Guard<string> guard, string otherValue)
        {
            if (!guard.Value.Equals(otherValue))
            {
                return guard.ThrowIsNotEqualToException(otherValue);
            }

            return guard;
        }

        /// <summary>
        /// An empty string also throws ArgumentNullException with the 'is null' message; whitespace
        /// such as "  " passes.
        /// </summary>
        public static Guard<string> IsNotNullOrEmpty(this Guard<string> guard)
        {
            if (!string.IsNullOrEmpty(guard.Value))
            {
                return guard;
            }

            return guard.ThrowIsNullException();
        }

        public static Guard<string> IsNullOrEmpty(this Guard<string> guard)
        {
            if (string.IsNullOrEmpty(guard.Value))
            {
                return guard;
            }

            return guard.ThrowIsNotNullException();
        }

        public static Guard<string> NotEquals(this Guard<string> guard, string otherValue, StringComparison stringcomparison)
        {
            if (!guard.Value.Equals(otherValue, stringcomparison))
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(otherValue);
        }

        public static Guard<string> NotEquals(this Guard<string> guard, string otherValue)
        {
            if (!guard.Value.Equals(otherValue))
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(otherValue);
        }
    }
}
