using System;

// Vector2: written from its callers (the SmartArt layout algorithms: LayoutPass, FlexLayoutRule, TreeLayoutPass):
// an x/y pair of a layout, used for a node's position, its gaps and the offset of a branch. aqnb is x, aqnc is y and
// aqnf the length.
internal struct Vector2
{
    private readonly double x;

    private readonly double y;

    public Vector2(double x, double y)
    {
        this.x = x;
        this.y = y;
    }

    public double aqnb()
    {
        return x;
    }

    public double aqnc()
    {
        return y;
    }

    public double aqnf()
    {
        return Math.Sqrt(x * x + y * y);
    }
}
