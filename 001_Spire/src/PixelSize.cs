// PixelSize: a size in whole pixels (a render target's viewport size). Its callers name the width awqn/GetWidth
// and the height awqm/GetHeight.
internal class PixelSize
{
    private readonly int width;
    private readonly int height;

    internal PixelSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    internal int GetWidth() => width;
    internal int GetHeight() => height;
    internal int awqn() => width;
    internal int awqm() => height;
}
