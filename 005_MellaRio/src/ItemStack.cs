/*
 * Collects layout items, summing each item's pla into TotalHeight and keeping the largest pkz in
 * MaxWidth, then renders the items in insertion order.
 */
using System.Collections;
using System.Drawing;

internal class ItemStack
{
  private ArrayList items;
  public float MaxWidth;
  public float TotalHeight;

  public ItemStack() => this.items = new ArrayList();

  public void AddItem(LayoutItem2 item)
  {
    this.items.Add(item);
    this.TotalHeight += item.pla;
    if (this.MaxWidth < item.pkz)
      this.MaxWidth = item.pkz;
  }

  public void Render(ref Canvas3 canvas, PointF location)
  {
    float x = location.X;
    foreach (LayoutItem2 item in this.items)
    {
      // Every item gets the same y; only x moves, by each item's pla.
      float y = location.Y + this.MaxWidth;
      item.__nd4735e3a265e16eee03f5971(ref canvas, new PointF(x, y));
      x += item.pla;
    }
  }
}
