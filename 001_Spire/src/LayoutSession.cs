/// <summary>
/// Wraps one render context and fills its state in Initialize. Initialize loads the layout source,
/// then builds a ShapeLayout from the context's points, metrics and defaults, and a ShapeDocument
/// renderer that is prepared at once. Layout and Renderer return null until Initialize has run, and
/// a second call replaces both.
/// </summary>
sealed class LayoutSession
{
    ShapeLayout layout;
    ShapeDocument renderer;
    readonly RenderContext context;

    public ShapeLayout Layout()
    {
        return layout;
    }

    internal ShapeDocument Renderer()
    {
        return renderer;
    }

    public LayoutSession(RenderContext context)
    {
        this.context = context;
    }

    public void Initialize(LayoutSource source)
    {
        PointList2 points;
        ShapeDefaults defaults;
        LayoutLoader loader;
        points = context.Points();
        defaults = context.Defaults();
        loader = new LayoutLoader(context);
        loader.Load(source);
        layout = new ShapeLayout(points, context.Metrics(), defaults);
        renderer = new ShapeDocument(context);
        Renderer().Prepare();
    }
}
