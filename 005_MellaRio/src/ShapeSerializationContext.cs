/// <summary>
/// Takes a storage argument in its constructor but keeps no state of its own.
/// </summary>
internal class ShapeSerializationContext
{
    public ShapeSerializationContext(CfbStorage storage)
    {
    }
}
