/*
 * Base for geometry that exposes an outline through GetOutline and carries an anchor point.
 */
using System;

internal abstract partial class ShapeGeometry2
{
    private Vector2D anchor;

    public abstract FormulaResult GetOutline();

    public Vector2D Anchor
    {
        get { return anchor; }
        set
        {
            // Null is rejected here and the constructor sets the origin, so Anchor is never null.
            if (value == null)
                throw new ArgumentNullException();
            anchor = value;
        }
    }

    protected ShapeGeometry2()
    {
        anchor = new Vector2D(0d, 0d);
    }

    protected static double DefaultSize()
    {
        return 127d;
    }
}
