/*
 * Implements ICloneable by forwarding Clone to each subclass's CreateClone.
 */
using System;

internal abstract class CloneableObject : ICloneable
{
    public abstract CloneableObject CreateClone();

    public object Clone()
    {
        return CreateClone();
    }
}
