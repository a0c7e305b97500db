/*
 * Wraps an argument value with its name so checks can be chained: Require builds the wrapper, and
 * each check either returns the same instance or throws. The typed extension classes share the
 * internal throw helpers defined here. Those helpers always throw; their Guard<T> return type only
 * lets a check end with return guard.ThrowX(...). Value and ArgumentName are set once in the
 * private constructor and never change.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Galritra.Core
{
    public class Guard<T>
    {
        private Guard(T value, string argumentName)
        {
            Value = value;
            ArgumentName = argumentName;
        }

        public T Value { get; }
        public string ArgumentName { get; }

        /// <summary>
        /// Takes the name first and the value second, the reverse of the constructor; with T as
        /// string, swapped arguments still compile.
        /// </summary>
        public static Guard<T> Require(string argumentName, T value)
        {
            return new Guard<T>(value, argumentName);
        }

        /// <summary>
        /// guard.Equals(value) binds to an instance method before any extension method, so the
        /// typed Equals extensions alone would leave it to object.Equals(object), which returns a
        /// bool and checks nothing. NaN equals nothing, as in the double guard.
        /// </summary>
        public Guard<T> Equals(T otherValue)
        {
            // The NaN test is needed because the default comparer uses double.Equals, which treats
            // NaN as equal to NaN: with Value NaN and otherValue NaN the first test passes, and
            // only the second throws.
            if (!EqualityComparer<T>.Default.Equals(Value, otherValue) || Value is double value && double.IsNaN(value))
            {
                return ThrowIsNotEqualToException(otherValue);
            }

            return this;
        }

        public Guard<T> IsFalse(Expression<Func<T, bool>> expression)
        {
            // A null expression counts as a failure. The expression is compiled on every call, and
            // any exception it raises propagates unchanged.
            if (expression == null || expression.Compile().Invoke(Value))
            {
                return ThrowGuardException($"The provided evaluation for '{ArgumentName}' should return 'false'.", GuardArgumentExceptionType.ArgumentException);
            }

            return this;
        }

        public Guard<T> IsOfType(Type type)
        {
            // This tests the runtime type of Value against the given type; a null Value has no
            // runtime type, so it never fails here.
            if (Value != null && !type.IsInstanceOfType(Value))
            {
                // Derived types and implemented interfaces pass, since IsInstanceOfType accepts
                // any assignable type; a string Value passes IsOfType(typeof(object)).
                return ThrowGuardException(string.Format("'{0}' should be of type '{1}'.", ArgumentName, type), GuardArgumentExceptionType.ArgumentException);
            }
            return this;
        }

        public Guard<T> IsTrue(Expression<Func<T, bool>> expression)
        {
            // As in IsFalse, a null expression also fails, because success needs a non-null
            // expression that returns true.
            if (expression != null && expression.Compile().Invoke(Value))
            {
                return this;
            }

            return ThrowGuardException($"The provided evaluation for '{ArgumentName}' should return 'true'.", GuardArgumentExceptionType.ArgumentException);
        }

        /// <summary>
        /// Always throws, so nothing is ever returned. The default case sends any unlisted enum
        /// value to ArgumentException.
        /// </summary>
        internal Guard<T> ThrowGuardException(string message, GuardArgumentExceptionType exceptionType = GuardArgumentExceptionType.ArgumentException)
        {
            switch (exceptionType)
            {
                case GuardArgumentExceptionType.ArgumentNullException:
                    // ArgumentNullException and ArgumentOutOfRangeException take the parameter
                    // name first, while ArgumentException takes the message first, hence the
                    // differing argument order.
                    throw new ArgumentNullException(ArgumentName, message);
                case GuardArgumentExceptionType.ArgumentOutOfRangeException:
                    throw new ArgumentOutOfRangeException(ArgumentName, message);
                case GuardArgumentExceptionType.ArgumentException:
                default:
                    throw new ArgumentException(message, ArgumentName);
            }
        }

        internal Guard<T> ThrowIsEqualToException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' is equal to '{1}'.", ArgumentName, otherValue), GuardArgumentExceptionType.ArgumentException);
        }

        internal Guard<T> ThrowIsNotEqualToException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' does not equal '{1}'.", ArgumentName, otherValue));
        }

        internal Guard<T> ThrowIsNotLargerThanException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' is not larger than '{1}'.", ArgumentName, otherValue));
        }

        internal Guard<T> ThrowIsNotLargerThanOrEqualToException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' is not larger than or equal to '{1}'.", ArgumentName, otherValue));
        }

        internal Guard<T> ThrowIsNotSmallerThanException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' is not smaller than '{1}'.", ArgumentName, otherValue));
        }

        internal Guard<T> ThrowIsNotSmallerThanOrEqualToException(T otherValue)
        {
            return ThrowGuardException(string.Format("'{0}' is not smaller than or equal to '{1}'.", ArgumentName, otherValue));
        }

        internal Guard<T> ThrowIsNullException()
        {
            // Only this helper maps to ArgumentNullException; the not-null and comparison helpers
            // use ArgumentException.
            return ThrowGuardException($"'{ArgumentName}' is null.", GuardArgumentExceptionType.ArgumentNullException);
        }

        internal Guard<T> ThrowIsNotNullException()
        {
            return ThrowGuardException($"'{ArgumentName}' is not null.");
        }
    }
}
