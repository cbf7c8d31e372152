// Stand-in for the natural string order that NumericComparer calls; the NaturalSort.Extension
// package does the work.
using System;
using NaturalSort.Extension;

public static class StringLogicalComparer
{
    private static readonly NaturalSortComparer comparer = StringComparison.OrdinalIgnoreCase.WithNaturalSort();

    public static int Compare(string x, string y)
    {
        return comparer.Compare(x, y);
    }
}
