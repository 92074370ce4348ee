// ShapeContext: written from its callers (this fragment holds no definition of it). The context a shape is drawn in:
// its frame, the canvas, its slide and the slide's render state. The preset shapes build their outline in the frame's
// own box (0..width, 0..height), which they read as ᜂ(), Bounds(), Frame(), Size(), GetBounds(), GetViewport() or adwd(). sprᵪ is this class
// under the name the ShapeBase3 presets use (src/GlobalUsings.cs).
using Spire.Presentation.Drawing;

internal class ShapeContext
{
    private readonly GraphicFrame frame;
    private readonly object canvas;
    private readonly Spire.Presentation.ActiveSlide slide;
    private readonly object state;

    internal ShapeContext(GraphicFrame frame, object canvas, object owner, Spire.Presentation.ActiveSlide slide, object state)
    {
        this.frame = frame;
        this.canvas = canvas;
        this.slide = slide;
        this.state = state;
    }

    // The frame itself, which some presets read as Geom (its Width and Height).
    internal GraphicFrame Geom
    {
        get { return frame; }
    }

    internal ShapeExtent ᜂ()
    {
        return new ShapeExtent(frame.Width, frame.Height);
    }

    internal ShapeExtent Bounds()
    {
        return ᜂ();
    }

    internal ShapeExtent Frame()
    {
        return ᜂ();
    }

    internal ShapeExtent Size()
    {
        return ᜂ();
    }

    internal ShapeExtent GetBounds()
    {
        return ᜂ();
    }

    internal ShapeExtent GetViewport()
    {
        return ᜂ();
    }

    internal ShapeExtent adwd()
    {
        return ᜂ();
    }
}

// The width and height of a shape's box, under the names the preset shapes read them by.
internal sealed class ShapeExtent
{
    private readonly double width;
    private readonly double height;

    internal ShapeExtent(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    internal double ᜃ() { return width; }
    internal double ᜀ() { return height; }
    internal double Width() { return width; }
    internal double Height() { return height; }
    internal double GetWidth() { return width; }
    internal double GetHeight() { return height; }
    internal double ene() { return width; }
    internal double enf() { return height; }
}
