/*
 * Record with type 1040 that lets callers read or replace its type-1041 children as a group.
 * Children of every other type are left in place. The default constructor also sets IsContinued,
 * and the data constructor relies entirely on the base class.
 */
using System.Collections;

internal class ItemContainer : RecordBase
{
    internal const int TypeId = 1040;
    internal ItemContainer()
    {
        this.RecordType = 1040;
        this.IsContinued = true;
    }

    internal ItemContainer(object owner, int version, int instance, int length, byte[] data) : base(owner, version, instance, length, data)
    {
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return 1040;
    }

    /// <summary>
    /// The getter builds a new list on each call, in child order, so editing that list changes
    /// nothing in the record. The setter first removes every 1041 child and then appends the given
    /// items at the end. For example, children [A(1041), B, C(1041)] set to [D] become [B, D]. A
    /// null value makes AddRange throw.
    /// </summary>
    internal ArrayList Children
    {
        get
        {
            ArrayList arrayList = new ArrayList();
            foreach (BinaryRecord current in this.bfk)
            {
                if (current.__n5feceb66ffc86f38d952786c() == 1041)
                {
                    arrayList.Add(current);
                }
            }
            return arrayList;
        }
        set
        {
            for (int i = 0; i < this.bfk.Count; i++)
            {
                if (((BinaryRecord)this.bfk[i]).__n5feceb66ffc86f38d952786c() == 1041)
                {
                    this.bfk.RemoveAt(i);
                    // Steps back because RemoveAt shifts the next child into slot i. Without this,
                    // two adjacent 1041 children would leave the second one in place.
                    i--;
                }
            }
            this.bfk.AddRange(value);
        }
    }
}
