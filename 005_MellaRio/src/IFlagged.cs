/// <summary>
/// Object that reports a single enabled flag through GetIsEnabledFlag.
/// </summary>
internal interface IFlagged
{
    // Methods
    bool GetIsEnabledFlag();
}
