/*
 * Adapts two delegates into an IEqualityComparer; the hash delegate must give equal values for any
 * two items the comparer calls equal.
 */
using System;
using System.Collections.Generic;

public class LambdaComparer<T> : IEqualityComparer<T> {
    private readonly Func<T, T, bool> comparer;
    private readonly Func<T, int> hash;

    public LambdaComparer(Func<T, T, bool> lambdaComparer)
        : this(lambdaComparer, o => 0) {}

    public LambdaComparer(Func<T, T, bool> lambdaComparer, Func<T, int> lambdaHash) {
        if (lambdaComparer == null) {
            throw new ArgumentNullException("lambdaComparer");
        }
        if (lambdaHash == null) {
            throw new ArgumentNullException("lambdaHash");
        }
        comparer = lambdaComparer;
        hash = lambdaHash;
    }

    public bool Equals(T x, T y) {
        return comparer(x, y);
    }

    public int GetHashCode(T obj) {
        return hash(obj);
    }
}
