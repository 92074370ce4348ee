using System.Drawing;

internal abstract partial class GraphicsCanvas
{
    // RenderContext.GetGraphics: the wrapped surface, as GetSurface hands it out.
    public Graphics GetGraphics()
    {
        return Surface;
    }
}
