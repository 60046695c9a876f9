using System;
using System.Collections.Generic;

namespace Lordevan.Common
{
    /// <summary>
    /// Equality given by a lambda, e.g. for Distinct or Union. GetHashCode is the same for every
    /// item, so hash-based callers always ask the lambda.
    /// </summary>
    public class LambdaComparer<T> : IEqualityComparer<T>
    {
        private readonly Func<T, T, bool> comparer;

        public LambdaComparer(Func<T, T, bool> comparer)
        {
            this.comparer = comparer;
        }

        public bool Equals(T x, T y)
        {
            // Two nulls are equal, one null never; the lambda only sees items.
            if (x == null || y == null) return x == null && y == null;
            return comparer(x, y);
        }

        public int GetHashCode(T obj)
        {
            return 0;
        }
    }
}
