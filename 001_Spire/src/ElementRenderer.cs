/// <summary>
/// Base for renderers bound to a ParentContainer fixed at construction; subclasses implement Render
/// and can lift a Point2D into a Point2D2 whose third coordinate is zero.
/// </summary>
internal abstract class ElementRenderer
{
    public ParentContainer Container
    {
        get
        {
            return container;
        }
    }

    protected ElementRenderer(ParentContainer parent)
    {
        container = parent;
    }

    protected Point2D2 CreatePoint(Point2D point)
    {
        return new Point2D2(point.X, point.Y, 0.0);
    }

    public abstract void Render(RenderContext2 context);

    private readonly ParentContainer container;
}
