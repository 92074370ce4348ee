/// <summary>
/// A RecordBase record of kind const_5 that carries a SheetRenderer2, returned by both InnerOwner
/// and Owner.
/// </summary>
internal class OwnerNode : RecordBase
{
    private SheetRenderer2 renderer;

    internal SheetRenderer2 InnerOwner
    {
        get
        {
            return this.renderer;
        }
    }

    public SheetRenderer2 Owner
    {
        get
        {
            return this.renderer;
        }
    }

    internal OwnerNode(CellList A_0, SheetRenderer2 A_1)
        : base(A_0, RecordKind3.const_5, A_0)
    {
        this.renderer = A_1;
    }

    /// <summary>
    /// The base fql step runs first, and then the other node's renderer is copied into this one.
    /// </summary>
    internal void Merge(OwnerNode A_0, CopyContext A_1)
    {
        base.fql(A_0, A_1);
        this.renderer.CopyFrom(A_0.renderer, A_1);
    }
}
