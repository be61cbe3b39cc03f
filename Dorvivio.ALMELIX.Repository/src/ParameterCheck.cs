namespace Dorvivio.ALMELIX.Repository
{
    using System;

    /// <summary>
    /// Argument checks shared by the repository classes.
    /// </summary>
    internal static class ParameterCheck
    {
        internal static void NonNull(object value, String name)
        {
            if (value == null)
            {
                throw new ArgumentNullException(name);
            }
        }
    }
}
