/// <summary>
/// A drawing shape created with NodeKind.Record that keeps a WorkbookContext2, exposed by two
/// read-only properties; MergeFrom first copies shape state through CopyFrom, then hands the
/// source's context to this context's rpf.
/// </summary>
internal class BaseRecord : DrawingShape
{
    private WorkbookContext2 target;

    internal BaseRecord(ItemList2 owner, WorkbookContext2 context) : base(owner, NodeKind.Record, owner)
    {
        target = context;
    }

    internal WorkbookContext2 Target
    {
        get { return target; }
    }

    public WorkbookContext2 TargetAccessor
    {
        get
        {
            return target;
        }
    }

    internal void MergeFrom(BaseRecord source, RenderState state)
    {
        CopyFrom(source, state);
        target.rpf(source.target, state);
    }
}
