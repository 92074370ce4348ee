/// <summary>
/// Holds an AdjustmentKind with an int value; the parameterless constructor leaves both at their
/// defaults.
/// </summary>
internal class SessionSlot
{
internal SessionSlot(AdjustmentKind kind, int value)
{
this.kind = kind;
this.value = value;
}
internal SessionSlot()
{
}
internal AdjustmentKind kind;
internal int value;
}
