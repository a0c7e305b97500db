/*
 * Rejects only Guid.Empty, since a Guid cannot be null, and reports that failure as
 * ArgumentNullException.
 */
using System;

namespace Galritra.Core
{
    public static class GuardGuid
    {
        public static Guard<Guid> IsNotNullOrEmpty(this Guard<Guid> guard)
        {
            if (guard.Value != Guid.Empty)
            {
                return guard;
            }

            return guard.ThrowGuardException($"'{guard.ArgumentName}' should not be null or empty.", GuardArgumentExceptionType.ArgumentNullException);
        }
    }
}
