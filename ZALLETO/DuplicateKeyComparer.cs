using System;
using System.Collections.Generic;

namespace ZALLETO
{
    /// <summary>
    /// Orders keys but never calls two equal, so a SortedList keeps records with the same key.
    /// </summary>
    public class DuplicateKeyComparer<T> : IComparer<T> where T : IComparable
    {
        public int Compare(T x, T y)
        {
            int result = x.CompareTo(y);
            return result == 0 ? 1 : result;
        }
    }
}
