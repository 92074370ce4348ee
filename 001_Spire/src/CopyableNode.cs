/*
 * Implements ICloneable by returning whatever the subclass's CreateCopy builds.
 */
using System;

internal abstract class CopyableNode : ICloneable
{
    public abstract CopyableNode CreateCopy();

    public object Clone()
    {
        return this.CreateCopy();
    }
}
