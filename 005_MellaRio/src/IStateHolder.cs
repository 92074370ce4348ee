/// <summary>
/// Object that returns its state as an AttributeKey.
/// </summary>
internal interface IStateHolder
{
    // Methods
    AttributeKey GetState();
}
