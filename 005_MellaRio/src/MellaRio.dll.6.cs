/// <summary>
/// Holds CollectionItem objects in CollectionBase's inner list, appended in order and read back by
/// zero-based index.
/// </summary>
internal class ItemCollection : System.Collections.CollectionBase
{
  public CollectionItem this[int index]
  {
    get
    {
      // An index outside 0 to Count minus one throws ArgumentOutOfRangeException.
      return (CollectionItem) InnerList[index];
    }
  }

  internal void Add(CollectionItem item)
  {
    InnerList.Add((object) item);
  }
}
