/*
 * Holds an integer pixel rectangle together with its horizontal and vertical DPI, built only
 * through the static Create overloads since both constructors are private. Position and size are
 * stored, while Right and Bottom are recomputed on each call. Size-in-other-units values pair
 * width or height with the matching DPI through MathUtil helpers.
 */
using Spire.License.Exceptions;
using Spire.License;
internal class DpiRectangle
{
    private int x;
    private int y;
    private int width;
    private int height;
    private double horizontalDpi;
    private double verticalDpi;
    public static DpiRectangle Create()
    {
        // Defaults to an empty rectangle at the origin with 96 DPI on both axes.
        return Create(0, 0, 96d, 96d);
    }
    public static DpiRectangle Create(int width, int height, double horizontalDpi, double verticalDpi)
    {
        return new DpiRectangle(0, 0, width, height, horizontalDpi, verticalDpi);
    }
    /// <summary>
    /// Edges are turned into a size, e.g. left 10 and right 110 give width 100; nothing checks the
    /// order, so right below left yields a negative width.
    /// </summary>
    public static DpiRectangle Create(int left, int top, int right, int bottom, double horizontalDpi, double verticalDpi)
    {
        int width = right - left;
        int height = bottom - top;
        return new DpiRectangle(left, top, width, height, horizontalDpi, verticalDpi);
    }
    /// <summary>
    /// Passing integers as the last two arguments selects this overload over the double-DPI one, so
    /// DPI is derived here by dividing the pixel width or height by a MathUtil result for the given
    /// size.
    /// </summary>
    public static DpiRectangle Create(int left, int top, int right, int bottom, int horizontalSize, int verticalSize)
    {
        int width = right - left;
        int height = bottom - top;
        double horizontalDpi = width / MathUtil.axsl(horizontalSize);
        double verticalDpi = height / MathUtil.axsl(verticalSize);
        return new DpiRectangle(left, top, width, height, horizontalDpi, verticalDpi);
    }
    private DpiRectangle()
    {
    }
    private DpiRectangle(int x, int y, int width, int height, double horizontalDpi, double verticalDpi)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
        this.horizontalDpi = horizontalDpi;
        this.verticalDpi = verticalDpi;
    }
    public int X2()
    {
        return x;
    }
    public void X2(int value)
    {
        x = value;
    }
    public int Y2()
    {
        return y;
    }
    public void Y2(int value)
    {
        y = value;
    }
    /// <summary>
    /// Computed rather than stored, so it follows later calls to X2 or Width2: x 10 with width 100
    /// gives 110.
    /// </summary>
    public int Right()
    {
        return X2() + Width2();
    }
    public int Bottom()
    {
        return Y2() + Height2();
    }
    public int Width2()
    {
        return width;
    }
    public void Width2(int value)
    {
        width = value;
    }
    public int Height2()
    {
        return height;
    }
    public void Height2(int value)
    {
        height = value;
    }
    public double HorizontalDpi2()
    {
        return horizontalDpi;
    }
    public void HorizontalDpi2(double value)
    {
        horizontalDpi = value;
    }
    public double VerticalDpi2()
    {
        return verticalDpi;
    }
    public void VerticalDpi2(double value)
    {
        verticalDpi = value;
    }
    public double WidthInches()
    {
        return MathUtil.axsc((double)width, horizontalDpi);
    }
    public double HeightInches()
    {
        return MathUtil.axsc((double)height, verticalDpi);
    }
    /// <summary>
    /// Feeds the same two-argument MathUtil result as WidthInches into a one-argument overload to
    /// get an int.
    /// </summary>
    public int RoundedWidth()
    {
        double inches = MathUtil.axsc((double)Width2(), HorizontalDpi2());
        return MathUtil.axsc(inches);
    }
    public int RoundedHeight()
    {
        double inches = MathUtil.axsc((double)Height2(), VerticalDpi2());
        return MathUtil.axsc(inches);
    }
    /// <summary>
    /// Applies a different MathUtil helper than RoundedWidth to the same pixel width and DPI.
    /// </summary>
    public int CeilingWidth()
    {
        return MathUtil.axsd((double)Width2(), HorizontalDpi2());
    }
    public int CeilingHeight()
    {
        return MathUtil.axsd((double)Height2(), VerticalDpi2());
    }
}
