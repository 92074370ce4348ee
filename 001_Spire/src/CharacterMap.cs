// CharacterMap: the character-code to glyph-index table of a font being subset (and the old-to-new glyph table),
// kept in key order as the cmap, loca and glyf writers need it. Written from its callers; the short names are the
// names other callers give Count, the key and value at a position, Add, ContainsKey and Get.
using System.Collections;

internal class CharacterMap
{
    private readonly SortedList items = new SortedList();

    internal int Count
    {
        get { return items.Count; }
    }

    internal int GetCount()
    {
        return items.Count;
    }

    internal int ioq()
    {
        return items.Count;
    }

    internal object ioq(int index)
    {
        return items.GetKey(index);
    }

    internal int GetCharCode(int index)
    {
        return (int)items.GetKey(index);
    }

    internal int iot(int index)
    {
        return (int)items.GetByIndex(index);
    }

    internal int GetGlyphId(int index)
    {
        return (int)items.GetByIndex(index);
    }

    internal void Add(int key, object value)
    {
        items[key] = value;
    }

    internal void ion(int key, object value)
    {
        items[key] = value;
    }

    internal bool ios(int key)
    {
        return items.ContainsKey(key);
    }

    internal object Get(int key)
    {
        return items[key];
    }

    internal object iou(int key)
    {
        return items[key];
    }
}
