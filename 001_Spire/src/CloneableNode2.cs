/*
 * Implements ICloneable by returning the subclass's typed CreateCopy result from Clone.
 */
using System;

internal abstract class CloneableNode2 : ICloneable
{
    public abstract CloneableNode2 CreateCopy();

    public object Clone()
    {
        return this.CreateCopy();
    }
}
