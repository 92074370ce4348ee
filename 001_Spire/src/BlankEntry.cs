/// <summary>
/// Override returns a new BlankEntry, not this instance.
/// </summary>
internal sealed class BlankEntry : spr11844
{
    public override spr11844 __n5feceb66ffc86f38d952786c() =>
        new BlankEntry();
}
