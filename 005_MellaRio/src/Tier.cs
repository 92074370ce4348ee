/// <summary>
/// Eight values numbered 0 to 7 in declaration order.
/// </summary>
internal enum Tier
{
	Slot0,
	Slot1,
	Slot2,
	Slot3,
	Slot4,
	Slot5,
	Slot6,
	Slot7
}
