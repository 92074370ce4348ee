/*
 * Pairs a LineStyle2 with an ArrayList of items behind plain get/set properties; both fields start
 * null until assigned.
 */
using System.Collections;

internal class ShapeData2
{
    private LineStyle2 shape;
    private ArrayList items;

    internal LineStyle2 Shape
    {
        get
        {
            return this.shape;
        }
        set
        {
            this.shape = value;
        }
    }

    internal ArrayList Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
