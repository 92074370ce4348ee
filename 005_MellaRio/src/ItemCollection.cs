/*
 * Holds ArrowShape8 items for an ItemList2 owner: public add and delete calls go through the
 * owner, while internal calls edit the list directly.
 */
using MellaRio;
using System.Collections;

internal class ItemCollection : CollectionBase
{
  private ItemList2 owner;

  internal ItemCollection(ItemList2 owner) => this.owner = owner;

  public ArrowShape8 this[int index] => (ArrowShape8) this.InnerList[index];

  public int AddSegment(int row, int column, int height, int width)
  {
    this.owner.AddShape(row, 0, column, 0, height, width);
    // Index of the last item, which is the new one only if AddShape added it here.
    return this.Count - 1;
  }

  public void DeleteAt(int index) => this.owner.RemoveShape((DrawingShape) this[index]);

  internal int AddItem(ArrowShape8 item)
  {
    this.InnerList.Add(item);
    return this.Count - 1;
  }

  internal void RemoveItem(ArrowShape8 item) => this.InnerList.Remove(item);
}
