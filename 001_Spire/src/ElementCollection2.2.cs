/*
 * Keeps elements in the list inherited from CollectionBase; Add appends, the indexer casts entries
 * back to ElementItem2, and GetListItem casts them to PrintLayout.
 */
using System.Collections;

internal class ElementCollection2 : CollectionBase, IElementList
{
    public ElementItem2 this[int index]
    {
        get
        {
            return (ElementItem2)base.InnerList[index];
        }
    }

    internal PrintLayout GetListItem(int index)
    {
        return (PrintLayout)base.InnerList[index];
    }

    public void Add(ElementItem2 item)
    {
        base.InnerList.Add(item);
    }
}
