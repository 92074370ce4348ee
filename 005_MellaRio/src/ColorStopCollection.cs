/*
 * Holds ColorStop items in insertion order: Add builds each one from a color and a position, the
 * indexer and ItemAt read items back by index, and ContentEquals compares two lists pair by pair.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ColorStopCollection : CollectionBase
{
    public ColorStop this[int index]
    {
        get
        {
            return (ColorStop)InnerList[index];
        }
    }

    public void Add(Color color, float position)
    {
        ColorStop stop = new ColorStop();
        stop.bbfl(color);
        stop.bbfl(position);
        InnerList.Add(stop);
    }

    internal ColorStop ItemAt(int index)
    {
        return (ColorStop)InnerList[index];
    }

    internal bool ContentEquals(ColorStopCollection other)
    {
        // A count mismatch returns false before any item is compared, and a null other throws at
        // this line.
        if (Count != other.Count)
        {
            return false;
        }
        for (int i = 0; i < InnerList.Count; i++)
        {
            if (!ItemAt(i).bbfl(other.ItemAt(i)))
            {
                return false;
            }
        }
        return true;
    }
}
