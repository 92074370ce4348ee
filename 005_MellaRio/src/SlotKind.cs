/// <summary>
/// Six int values, Slot0 through Slot5, numbered 0 to 5.
/// </summary>
internal enum SlotKind : int
{
    Slot0 = 0,
    Slot1 = 1,
    Slot2 = 2,
    Slot3 = 3,
    Slot4 = 4,
    Slot5 = 5,
}
