/*
 * Filter that accepts a record only when its runtime type equals the given type exactly.
 */
using System;

internal class TypeMatchFilter : IItemFilter
{
    private Type type;

    internal TypeMatchFilter(Type type)
    {
        this.type = type;
    }

    public bool __n5feceb66ffc86f38d952786c(BinaryRecord record)
    {
        return record.GetType() == type;
    }
}
