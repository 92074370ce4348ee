/// <summary>
/// Base for positioned items that subclasses render onto a canvas.
/// </summary>
internal abstract class LayoutItem2
{
    public float PositionX;
    public float PositionY;
    public abstract void Render(ref Canvas3 canvas, System.Drawing.PointF location);
    protected LayoutItem2()
    {
    }
}
