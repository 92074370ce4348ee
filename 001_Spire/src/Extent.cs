// Extent: written from its callers (the SmartArt layout algorithms): a width and a height that a layout measures,
// fits or offers. asty is the width, astw the height; asty(value) and astx(value) set them.
internal class Extent
{
    private double width;

    private double height;

    public Extent(double width, double height)
    {
        this.width = width;
        this.height = height;
    }

    public double asty()
    {
        return width;
    }

    public void asty(double value)
    {
        width = value;
    }

    public double astw()
    {
        return height;
    }

    public void astx(double value)
    {
        height = value;
    }
}
