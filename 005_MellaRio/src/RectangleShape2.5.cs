/// <summary>
/// Shape whose outline is one rectangle filling the given bounds. The constructor just passes its
/// arguments to ShapeBase.
/// </summary>
internal class RectangleShape2 : ShapeBase {
    internal RectangleShape2(RenderContext context, float x, float y, ShapeFormat format) : base(context, x, y, format) {
    }

    internal override System.Drawing.Drawing2D.GraphicsPath __n5feceb66ffc86f38d952786c(System.Drawing.RectangleF bounds) {
        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
        path.AddRectangle(bounds);
        return path;
    }
}
