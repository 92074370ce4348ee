/// <summary>
/// Wraps the base item's position and size accessors and builds a cached Canvas surface from the
/// session's formula context. Each setter ignores values outside 0 to 4000. With index -1 the
/// surface gets only a fresh Node, when active; otherwise it gets the indexed content plus the
/// session's pending entry or, lacking one, a fresh Node when active.
/// </summary>
internal class ReportNode : ViewItem {
    /// <summary>
    /// Starts at -1 and changes only through Offset.
    /// </summary>
    private int offset = -1;
    internal ReportNode(SheetRenderer renderer) : base(renderer) {
        SetBinding(Binding.None);
    }
    public override int GetPosX() {
        return ReadPosX();
    }
    public override void SetPosX(int value) {
        // The bounds are inclusive, so 0 and 4000 are stored, while 4001 is dropped and the old X
        // stays.
        if (value < 0 || value > 4000) {
            return;
        }
        AssignPosX(value);
    }
    public override int GetPosY() {
        return ReadPosY();
    }
    public override void SetBufferSize(int value) {
        if (value < 0 || value > 4000) {
            return;
        }
        // The value is stored as the Y position that GetPosY reads.
        AssignPosY(value);
    }
    public override int GetTimeout() {
        return ReadSizeX();
    }
    public override void SetSizeX(int value) {
        if (value < 0 || value > 4000) {
            return;
        }
        AssignSizeX(value);
    }
    public override int GetHeight() {
        return ReadSizeY();
    }
    public override void SetHeight(int value) {
        if (value < 0 || value > 4000) {
            return;
        }
        AssignSizeY(value);
    }
    public override Canvas CreateSurface() {
        // Built once; later calls return this same canvas even if index, active or the pending
        // entry have changed.
        if (surface != null) {
            return surface;
        }
        surface = new Canvas(GetSession().FormulaContext, (object)null, true);
        surface.wub(10d);
        if (index == -1) {
            if (active) {
                surface.wud((object)new Node(GetSession(), 10, true));
            }
            return surface;
        }
        Canvas content = GetSession().FormulaContext.squ(index);
        surface.wud(content);
        surface.wto.gxr(true);
        Node pending = GetSession().GetPendingEntry(index);
        if (pending == null) {
            if (active) {
                surface.wud((object)new Node(GetSession(), 10, true));
            }
            return surface;
        }
        // A new Node built from the pending entry is added, not the pending entry itself.
        Node copy = new Node(pending.adcr, 0, false);
        copy.adcs(pending);
        surface.wud((object)copy);
        return surface;
    }
    internal int Offset {
        get {
            return offset;
        }
        set {
            offset = value;
        }
    }
    internal void AttachTo(ReportNode other) {
        CopyFrom(other);
    }
}
