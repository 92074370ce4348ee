/*
 * Holds ChildNode2 items for one CellRecord11 owner. It can copy items from another collection
 * with row and column offsets and offers two ways to append, one of which rejects reference and
 * area items while the collection is locked.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordCollection3 : System.Collections.CollectionBase
{
    internal CellRecord11 owner;
    /// <summary>
    /// When set, AddChecked refuses Reference and Area items; CopyItemsFrom takes this flag from
    /// the source.
    /// </summary>
    internal bool isLocked;

    internal RecordCollection3(CellRecord11 owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Appends a copy of each source item, owned by this collection's owner and carried over from
    /// the source to the target workbook. Existing items are kept, and the lock check in AddChecked
    /// is not applied.
    /// </summary>
    internal void CopyItemsFrom(RecordCollection3 source, RenderState state, int rowOffset, int columnOffset)
    {
        Workbook2 sourceBook = source.owner.xty.bbdz.apho.loe();
        Workbook2 targetBook = owner.xty.bbdz.apho.loe();
        isLocked = source.isLocked;
        for (int i = 0; i < source.Count; i++)
        {
            ChildNode2 sourceItem = source.GetItem(i);
            ChildNode2 copy = new ChildNode2(owner);
            copy.CopyState(sourceItem, sourceBook, targetBook, state, rowOffset, columnOffset);
            InnerList.Add(copy);
        }
    }

    public ChildNode2 GetItem(int index)
    {
        return (ChildNode2)InnerList[index];
    }

    internal void AddChecked(ChildNode2 item)
    {
        int key = 19;
        if (isLocked)
        {
            if (item.Kind() == ShapeKind.Reference || item.Kind() == ShapeKind.Area)
            {
                throw new FormulaException(ErrorCode3.InvalidOperation, RecordTableEnumerator.b("", key));
            }
        }
        InnerList.Add(item);
    }

    /// <summary>
    /// Does not consult isLocked; returns the index of the new item.
    /// </summary>
    public int AddWithName(ShapeKind kind, string text)
    {
        InnerList.Add(new ChildNode2(owner, kind, text));
        return Count - 1;
    }
}
