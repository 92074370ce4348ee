/*
 * Holds a source PropertyBag2, a target PropertyBag2 and a Hashtable of mappings, stored as the
 * constructor receives them.
 */
using System.Collections;

internal class Link
{
    internal PropertyBag2 Source;
    internal PropertyBag2 Target;
    internal Hashtable Mappings;
    internal Link(PropertyBag2 source, Hashtable mappings, PropertyBag2 target)
    {
        Source = source;
        Mappings = mappings;
        Target = target;
    }
}
