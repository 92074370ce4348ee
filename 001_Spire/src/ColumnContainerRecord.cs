/*
 * Wraps a container record and pulls out its ColumnRecord children, either all at once or one at a
 * time by key through FindChild with code 61762. The list of expected codes it reports is that
 * same code followed by int.MaxValue.
 */
using System.Collections.Generic;

internal class ColumnContainerRecord : ExtendedRecord2
{
    private static readonly int[] expectedCodes;

    internal ColumnContainerRecord(object parent, int version, int instance, int length, byte[] data) : base(parent, version, instance, length, data) { }
    [System.Runtime.CompilerServices.SpecialName]
    public ColumnRecord[] GetItems() {
        ColumnRecord item;
        List<ColumnRecord> items;
        int index;
		items = new List<ColumnRecord>();
        for (index = 0; index < Children().Count; index++) {
            item = Children()[index] as ColumnRecord;
            // Children of other types are skipped, so the array can be shorter than
            // Children().Count, or empty when nothing matches.
            if (item != null)
                items.Add(item);
        }
        return items.ToArray();
	}
    /// <summary>
    /// The key is cast to short before the lookup. A matching child of another type comes back as
    /// null because of the as-cast.
    /// </summary>
    public ColumnRecord FindItem(ItemKey key) { return FindChild(61762, (short)key) as ColumnRecord; }
    protected override int[] GetExpectedCodes() { return expectedCodes; }
    static ColumnContainerRecord() { expectedCodes = new int[] { 61762, int.MaxValue }; }
}
