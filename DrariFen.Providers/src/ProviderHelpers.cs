using System;
using System.Collections;
using System.Globalization;

namespace DrariFen.Providers
{
    /// <summary>
    /// Compares the keys of a Hashtable of file paths as the file system does: without regard to
    /// case, by the rules of the invariant culture.
    /// </summary>
    public class CultureComparer : IEqualityComparer
    {
        public new bool Equals(object x, object y)
        {
            return string.Compare(Convert.ToString(x), Convert.ToString(y), true, CultureInfo.InvariantCulture) == 0;
        }

        public int GetHashCode(object obj)
        {
            return Convert.ToString(obj).ToUpperInvariant().GetHashCode();
        }
    }

    /// <summary>
    /// One item could not be sent this time; the provider reports it as a timeout, to be retried.
    /// </summary>
    [Serializable]
    public class ItemException : Exception
    {
        public ItemException(string message) : base(message)
        {
        }
    }
}
