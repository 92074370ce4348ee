// Viewport: an extent (width and height) in drawing units: a slide group's viewport, a render context's view
// extent. Its callers name the width ene/GetWidth and the height enf/GetHeight.
internal class Viewport
{
    private readonly double width;
    private readonly double height;

    internal Viewport(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    internal double GetWidth() => width;
    internal double GetHeight() => height;
    internal double ene() => width;
    internal double enf() => height;
    internal Viewport Clone() => new Viewport(width, height);
}
