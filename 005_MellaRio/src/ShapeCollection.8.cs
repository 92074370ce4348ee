/// <summary>
/// Holds ShapeItem entries, each made by Add from the collection's owner and the given value. The
/// indexer returns them as CellValue8, and ShapeAt returns them as ShapeItem.
/// </summary>
internal class ShapeCollection : System.Collections.CollectionBase, IShapeCollection
{
    private ShapeItem owner;

    internal ShapeCollection(ShapeItem owner)
    {
        this.owner = owner;
    }

    public CellValue8 this[int index]
    {
        get
        {
            return (CellValue8)InnerList[index];
        }
    }

    internal ShapeItem ShapeAt(int index)
    {
        return (ShapeItem)InnerList[index];
    }

    public CellValue8 Add(object value)
    {
        ShapeItem item = new ShapeItem(owner, value);
        InnerList.Add(item);
        return item;
    }

    /// <summary>
    /// Adds each value in order through Add, so duplicate values become separate items.
    /// </summary>
    public void AddRange(params object[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Add(values[i]);
        }
    }
}
