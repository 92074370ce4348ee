/*
 * Holds sprỖ items for an ArrayCursor; AddItem appends a fresh one and returns its zero-based
 * index.
 */
using System.Collections;

internal class CursorItemCollection : CollectionBase
{
  internal CursorItemCollection(ArrayCursor owner)
  {
    this.Owner = owner;
  }

  public sprỖ this[int index]
    => (sprỖ)InnerList[index];

  public int AddItem()
  {
    InnerList.Add(new sprỖ());
    return InnerList.Count-1;
  }

  internal ArrayCursor Owner;
}
