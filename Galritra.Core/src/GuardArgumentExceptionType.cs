namespace Galritra.Core
{
    /// <summary>
    /// A strongly typed way of specifying the type of exception that you want to throw when implementing your custom <see cref="Guard{T}"/>.
    /// </summary>
    internal enum GuardArgumentExceptionType
    {
        /// <summary>
        /// This indicates that you should throw an <see cref="System.ArgumentException"/> when using the <see cref="Guard{T}"/>.
        /// </summary>
        ArgumentException,
        /// <summary>
        /// This indicates that you should throw an <see cref="System.ArgumentNullException"/> when using the <see cref="Guard{T}"/>.
        /// </summary>
        ArgumentNullException,
        /// <summary>
        /// This indicates that you should throw an <see cref="System.ArgumentOutOfRangeException"/> when using the <see cref="Guard{T}"/>.
        /// </summary>
        ArgumentOutOfRangeException
    }
}
