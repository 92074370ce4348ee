/*
 * Holds a PathCommand and an ArrayList behind plain getters and setters, with no checks, so either
 * one stays null until it is set.
 */
using System.Collections;

internal class ShapeState
{
    private PathCommand style;

    private ArrayList items;

    internal PathCommand Style()
    {
        return style;
    }

    internal void Style(PathCommand value)
    {
        style = value;
    }

    internal ArrayList Items()
    {
        return items;
    }

    internal void SetItems(ArrayList value)
    {
        items = value;
    }
}
