/*
 * Orders two strings with StringLogicalComparer; if either argument is not a string, returns -1
 * whatever the order.
 */
using System.Collections;
using UnityEngine;

public class NumericComparer : IComparer {
    #region IComparer Members

    public int Compare(object x, object y) {
        string sx = x as string;
        string sy = y as string;

        if (sx != null && sy != null) {
            return StringLogicalComparer.Compare(sx, sy);
        }
        else {
            return -1;
        }
    }

    #endregion
}
