/*
 * Holds an owned CellLayout plus per-cell settings: source value, label, position, two alignments,
 * a ready flag and an enabled flag. Most members are plain getters and setters, but SetPosition
 * also turns the enabled flag off. Dispose releases the layout once and suppresses finalization,
 * while the finalizer only marks the object disposed.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class LayoutState : BaseCommand
{
    private CellLayout layout;
    private CellValue6 source;
    private int position;
    private TextAlignment layoutAlignment;
    private TextAlignment alignment;
    private bool isReady;
    private bool enabled;
    private bool disposed;
    private string label = "";

    internal bool IsEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }

    internal LayoutState(ChartModel4 model, object owner, CellKind2 kind)
    {
        // The layout is created from the constructor arguments and owned by this object; its sizer
        // starts in General kind.
        layout = new CellLayout(model, owner, kind);
        position = 0;
        layout.GetSizer().SetKind(AlignmentKind2.General);
        layoutAlignment = TextAlignment.Left;
        alignment = TextAlignment.Left;
        enabled = true;
    }

    ~LayoutState()
    {
        Dispose3(false);
    }

    internal CellLayout GetSession()
    {
        return layout;
    }

    public IGridCell AsSessionView()
    {
        return layout;
    }

    public CellValue6 GetSource()
    {
        return source;
    }

    public void SetSource(CellValue6 value)
    {
        source = value;
    }

    public string GetLabel()
    {
        // An empty label counts as unset, so the getter then returns the result of
        // RecordTableEnumerator.b instead.
        if (label != "")
            return label;
        return RecordTableEnumerator.b("", 5);
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public int GetPosition()
    {
        return position;
    }

    public void SetPosition(int value)
    {
        position = value;
        // Setting a position always clears IsEnabled, so re-enable afterwards if needed.
        IsEnabled = false;
    }

    public TextAlignment GetLayout()
    {
        return layoutAlignment;
    }

    public void SetLayout(TextAlignment value)
    {
        layoutAlignment = value;
    }

    public TextAlignment GetAlignment()
    {
        return alignment;
    }

    public void SetAlignment(TextAlignment value)
    {
        alignment = value;
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public void SetIsReady(bool value)
    {
        isReady = value;
    }

    public void Dispose()
    {
        Dispose3(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose3(bool disposing)
    {
        // This flag makes repeated Dispose or finalizer calls no-ops.
        if (disposed)
            return;
        // Only an explicit Dispose disposes the layout; the finalizer path skips it because the
        // layout may already be finalized.
        if (disposing && layout != null)
            layout.Dispose();
        disposed = true;
    }
}
