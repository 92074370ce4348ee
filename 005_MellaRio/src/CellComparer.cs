/*
 * Orders drawing shapes by the value GetZOrder returns, ascending, for IComparer-based sorts. A
 * null sorts before any shape, and two nulls compare equal.
 */
using System;
using System.Collections;
using System.Runtime;

internal partial class CellComparer : System.Collections.IComparer
{
    #region IComparer Members
    int System.Collections.IComparer.Compare(object x, object y)
    {
        if ((x == null))
        {
            if ((y == null))
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        if ((y == null))
        {
            return 1;
        }

        // Any non-null argument that is not a DrawingShape throws InvalidCastException here.
        DrawingShape shape1 = ((DrawingShape)(x));
        DrawingShape shape2 = ((DrawingShape)(y));
        int zOrder1 = shape1.GetZOrder();
        return zOrder1.CompareTo(shape2.GetZOrder());
    }

    #endregion
}
