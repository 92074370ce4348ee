// The vector's x, y and length under the names the SmartArt layout algorithms (LayoutPass, FlexLayoutRule,
// TreeLayoutPass) read them by; they name the type Vector2 (a global alias of DoubleVector).
using System;

internal partial struct DoubleVector
{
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
