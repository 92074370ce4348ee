/// <summary>
/// Range whose Combine returns a range, while Intersect returns nothing.
/// </summary>
internal interface IMergeableRange : IParentNode
{
    // Methods
    IMergeableRange Combine(IMergeableRange other);
    void Intersect(IMergeableRange other);
}
