/*
 * Implements ICloneable by forwarding Clone to the CloneCore override that each subclass must
 * supply.
 */
using System;

internal abstract partial class CloneableBase : ICloneable
{
    public abstract CloneableBase CloneCore();

    public object Clone()
    {
        return CloneCore();
    }

    protected CloneableBase()
    {
    }
}
