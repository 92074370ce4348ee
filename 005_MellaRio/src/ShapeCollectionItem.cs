/// <summary>
/// Adds nothing to its base; the constructor forwards context, parent, owner and index.
/// </summary>
internal class ShapeCollectionItem : ShapeCollectionBase
{
    // Methods
    internal ShapeCollectionItem(ExceptionContext context, object parent, ShapeOwner owner, int index) : base(context, parent, owner, index)
    {
    }
}
