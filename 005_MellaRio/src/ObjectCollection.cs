/*
 * Pairs a drawing owner with a list of drawing items. CopyFrom appends the source's items to this
 * list and takes over the source's owner.
 */
using System.Collections;

internal class ObjectCollection
{
    // Fields
    private DrawingOwner owner;
    private ArrayList items;

    // Methods
    internal ObjectCollection()
    {
        this.items = new ArrayList();
    }

    /// <summary>
    /// The items are appended to any already present rather than replacing them. Each element is
    /// cast to DrawingItem, so an element of another type throws InvalidCastException.
    /// </summary>
    internal void CopyFrom(ObjectCollection source)
    {
        if (source.items != null && source.items.Count > 0)
        {
            for (int i = 0; i < source.items.Count; i++)
            {
                DrawingItem item = (DrawingItem)source.items[i];
                this.items.Add(item);
            }
        }
        this.owner = source.owner;
    }

    // Properties
    internal DrawingOwner Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    internal ArrayList Items
    {
        get
        {
            return this.items;
        }
    }
}
