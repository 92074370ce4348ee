/*
 * Satisfies ICloneable by handing back whatever the abstract, typed CreateCopy produces.
 */
using System;

internal abstract class ShapeCloneBase : ICloneable
{
    public abstract ShapeCloneBase CreateCopy();

    public object Clone()
    {
        return this.CreateCopy();
    }
}
