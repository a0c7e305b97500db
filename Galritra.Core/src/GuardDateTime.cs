/*
 * Extension checks that compare a Guard<DateTime> value with another DateTime, returning the guard
 * on success and throwing ArgumentException through Guard<T>'s helpers otherwise. The DateTime
 * operators compare ticks only and ignore Kind, so a UTC value and a Local value with equal ticks
 * count as equal.
 */
using System;

namespace Galritra.Core
{
    public static class GuardDateTime
    {
        /// <summary>
        /// guard.Equals(x) binds to the instance Guard&lt;T&gt;.Equals, so this overload runs only
        /// when called as GuardDateTime.Equals(guard, x).
        /// </summary>
        public static Guard<DateTime> Equals(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value != otherValue)
            {
                return guard.ThrowIsNotEqualToException(otherValue);
            }

            return guard;
        }

        /// <summary>
        /// Strict bound: a Value equal to otherValue fails IsLargerThan but passes
        /// IsLargerThanOrEqualTo; the smaller-than pair follows the same rule.
        /// </summary>
        public static Guard<DateTime> IsLargerThan(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value <= otherValue)
            {
                return guard.ThrowIsNotLargerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<DateTime> IsLargerThanOrEqualTo(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value < otherValue)
            {
                return guard.ThrowIsNotLargerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<DateTime> IsSmallerThan(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value >= otherValue)
            {
                return guard.ThrowIsNotSmallerThanException(otherValue);
            }

            return guard;
        }

        public static Guard<DateTime> IsSmallerThanOrEqualTo(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value > otherValue)
            {
                return guard.ThrowIsNotSmallerThanOrEqualToException(otherValue);
            }

            return guard;
        }

        public static Guard<DateTime> NotEquals(this Guard<DateTime> guard, DateTime otherValue)
        {
            if (guard.Value != otherValue)
            {
                return guard;
            }

            return guard.ThrowIsEqualToException(otherValue);
        }
    }
}
