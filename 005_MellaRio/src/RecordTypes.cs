/// <summary>
/// Abstract holder of short constants named slot offsets, with a protected constructor so only
/// subclasses can create it; SlotOffset5 and SlotOffset6 share 1130, and the values do not ascend
/// in declared order.
/// </summary>
internal abstract class RecordTypes
{
    public const short SlotOffset0 = 0;
    public const short SlotOffset1 = 534;
    public const short SlotOffset2 = 980;
    public const short SlotOffset3 = 1346;
    public const short SlotOffset4 = 1760;
    public const short SlotOffset5 = 1130;
    public const short SlotOffset6 = 1130;
    public const short SlotOffset7 = 1960;
    public const short SlotOffset8 = 2048;

    protected RecordTypes()
    {
    }
}
