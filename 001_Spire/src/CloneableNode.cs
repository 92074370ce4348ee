/// <summary>
/// Chart node whose Clone returns a shallow memberwise copy, so reference fields stay shared with
/// the original.
/// </summary>
internal sealed class CloneableNode : ChartObjectBase
{
    public CloneableNode()
    {
    }

    internal CloneableNode Clone()
    {
        return (CloneableNode)MemberwiseClone();
    }
}
