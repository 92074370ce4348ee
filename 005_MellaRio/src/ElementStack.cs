/*
 * Lays render operations out in a row: AddItem adds each item's plv to totalHeight and keeps the
 * largest plu in minTop, and Arrange draws the items in the order they were added.
 */
using System.Collections;
using System.Drawing;

internal class ElementStack {
    ArrayList items;
    public float minTop;
    public float totalHeight;

    public ElementStack() {
        this.items = new ArrayList();
    }
    public void AddItem(IRenderOp item) {
        this.items.Add(item);
        this.totalHeight = this.totalHeight + item.plv;
        if (this.minTop < item.plu) {
            this.minTop = item.plu;
        }
    }
    public void Arrange(ref DrawingGroup group, PointF origin) {
        float x;
        float y;
        x = origin.X;
        y = 0f;
        foreach (IRenderOp item in this.items) {
            y = origin.Y + this.minTop;
            item.__nd4735e3a265e16eee03f5971(ref group, new PointF(x, y));
            // The plv value also serves as the horizontal advance, so items with plv 10 and 5
            // start at origin.X and origin.X + 10.
            x = x + item.plv;
        }
    }
}
