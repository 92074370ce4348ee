/*
 * Abstract guide base whose Clone returns CloneGuide's result and whose subclasses evaluate
 * points.
 */
using System;

internal abstract class AutoShapeType : ICloneable
{
    public abstract AutoShapeType CloneGuide();

    internal abstract Point2D Evaluate(PathOutline p0, Point2D p1);

    public object Clone() { return CloneGuide(); }
}
