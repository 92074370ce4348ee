/*
 * Holds a PathVerb and an ArrayList of items behind plain get and set methods; the setters store
 * what they are given without checks.
 */
using System.Collections;

internal class PathCommand
{
    private PathVerb style;
    private ArrayList items;
    internal PathVerb GetStyle()
    {
        return style;
    }

    internal void SetStyle(PathVerb value)
    {
        style = value;
    }

    internal ArrayList GetItems()
    {
        return items;
    }

    internal void SetItems(ArrayList value)
    {
        items = value;
    }
}
