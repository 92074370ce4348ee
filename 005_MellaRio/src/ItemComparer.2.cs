/*
 * Orders LinkEntry objects by their priority converted to int, ascending; equal priorities compare
 * as 0.
 */
using System;
using System.Collections;

internal partial class ItemComparer : IComparer
{
    #region IComparer Members
    int IComparer.Compare(Object x, Object y)
    {
        LinkEntry data1 = (LinkEntry)x;
        LinkEntry data2 = (LinkEntry)y;

        int m = ValueConverter.ToInt32(data1.priority);
        int n = ValueConverter.ToInt32(data2.priority);

        // Explicit comparisons avoid the overflow that returning m - n could cause for extreme
        // values.
        if ((m) > (n))
            return (1);
        else if ((m) < (n))
            return (-1);
        else
            return (0);
    }

    #endregion
}
