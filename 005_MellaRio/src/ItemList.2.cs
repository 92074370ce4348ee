/*
 * Keeps an ordered ArrayList of CellStyle4 objects bound to one SheetContext3, and the position
 * returned on add serves as the index for later lookups. Styles are found by index or by a linear
 * scan over their apav() values. CopyFrom appends fresh copies made in this list's context.
 */
using System.Collections;

partial class ItemList
{
    private SheetContext3 context;

    private ArrayList items;

    internal ItemList(SheetContext3 context)
    {
        items = new ArrayList();
        this.context = context;
    }

    /// <summary>
    /// Builds a style configured from the context but does not add it to the list; the caller must
    /// pass it to Add or AddItem to keep it.
    /// </summary>
    public CellStyle4 CreateItem(ScaleMode2 mode, double value)
    {
        CellStyle4 style = new CellStyle4(context);
        style.apbv().xpf(context.tdt().xpt(), context.tdt().xqb());
        style.apbv().xpo(context.tdt().xpw());
        style.apbv().xon.gyx(context.tdt().xon);
        style.apat((RecordKind)16);
        style.apat((Mode)1);
        style.apat((RecordKind)34);
        style.aozz.gyx((DeviceMode)4, (int)mode);
        style.aozz.gyw(value);
        return style;
    }

    public CellStyle4 CreateFromSource(Source source)
    {
        return Factory.axuq(source, context);
    }

    /// <summary>
    /// Returns the index of the appended style, which is the count before the add; in an empty list
    /// the first style gets 0.
    /// </summary>
    public int AddNew()
    {
        int count = items.Count;
        CellStyle4 style = new CellStyle4(context);
        style.apat(context, 15);
        items.Add(style);
        count++;
        return count - 1;
    }

    internal int Add(CellStyle4 style)
    {
        items.Add(style);
        return items.Count - 1;
    }

    public CellStyle4 this[int index]
    {
        get
        {
            return (CellStyle4)items[index];
        }
    }

    /// <summary>
    /// Linear search that returns the first style whose apav() value equals the name, or null when
    /// none match.
    /// </summary>
    public CellStyle4 this[string name]
    {
        get
        {
            for (int i = 0; i < Count; i++)
            {
                CellStyle4 result = this[i];
                if (result.apav() == name)
                {
                    return result;
                }
            }
            return null;
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    internal void AddItem(CellStyle4 style)
    {
        items.Add(style);
    }

    internal void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// Appends rather than replaces, so existing items stay in front; each copy is created in this
    /// list's context.
    /// </summary>
    internal void CopyFrom(ItemList source)
    {
        for (int i = 0; i < source.items.Count; i++)
        {
            CellStyle4 style = (CellStyle4)source.items[i];
            CellStyle4 copy = new CellStyle4(context);
            copy.apaw(style);
            if (style.apav() != null)
            {
                copy.apat(style.apav());
            }
            items.Add(copy);
        }
    }
}
