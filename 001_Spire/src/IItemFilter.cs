// IItemFilter: a test on a binary record, by which ItemContainer2 picks the records of its entries that match
// (TypeMatchFilter matches one record type). Written from its implementer and caller.
internal interface IItemFilter
{
    bool __n5feceb66ffc86f38d952786c(BinaryRecord record);
}
