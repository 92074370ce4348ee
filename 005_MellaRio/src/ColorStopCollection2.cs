/*
 * Keeps an ordered list of ColorStop2 entries, each built by AddStop from a color and position,
 * read back by index, and compared in order against another collection.
 */
using System;
using System.Drawing;


internal class ColorStopCollection2 : System.Collections.CollectionBase
{
    public ColorStop2 this[int index]
    {
        get
        {
            return (ColorStop2)InnerList[index];
        }
    }
    /// <summary>
    /// Appends without sorting or checking the position, so stops keep insertion order.
    /// </summary>
    public void AddStop(System.Drawing.Color color, float position)
    {
        ColorStop2 stop = new ColorStop2();
        stop.SetColor(color);
        stop.SetPosition(position);
        InnerList.Add(stop);
    }
    internal ColorStop2 GetStop(int index)
    {
        return (ColorStop2)InnerList[index];
    }
    /// <summary>
    /// Equal only when counts match and each stop equals the one at the same index, so order
    /// matters.
    /// </summary>
    internal bool IsEqualTo(ColorStopCollection2 other)
    {
        if(Count != other.Count)
        { 
            return false;
        }
        for(int i = 0; i < InnerList.Count; i++)
        {
            if(false == GetStop(i).IsEqualTo(other.GetStop(i)))
            {
                return false;
            }
        }
        return true;
    }

}
