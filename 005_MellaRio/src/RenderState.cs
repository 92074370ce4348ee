/*
 * Holds a writable-or-read-only flag, a TableStyle, several hashtables and four boolean flags. The
 * constructors decide whether the main entries table exists, and each flag has a plain getter and
 * setter that do nothing else.
 */
using System.Collections;

internal partial class RenderState
{
    internal bool isReadOnly;
    /// <summary>
    /// Allocated only when the state is not read-only, so it stays null for read-only instances.
    /// </summary>
    internal Hashtable entries;
    internal TableStyle tableStyle;
    /// <summary>
    /// None of the constructors below assign this table or the other extra tables, so they start
    /// null.
    /// </summary>
    internal Hashtable namedEntries;
    internal bool isModified;

    private bool selected;

    internal Hashtable indexedEntries;
    internal Hashtable sharedEntries;

    private bool enabled;

    internal Hashtable localEntries;
    internal Hashtable pendingEntries;

    private bool focused;
    /// <summary>
    /// Starts true, unlike the other three flags, which start false.
    /// </summary>
    private bool active = true;

    /// <summary>
    /// Behaves like RenderState(false): writable, with an empty entries table and TableStyle.None.
    /// </summary>
    public RenderState()
    {
        this.isReadOnly = false;
        if (!this.isReadOnly)
        {
            this.entries = new Hashtable();
            this.tableStyle = TableStyle.None;
        }
        else
            this.tableStyle = TableStyle.None;
    }

    internal RenderState(bool readOnly)
    {
        this.isReadOnly = readOnly;
        if (!readOnly)
        {
            this.entries = new Hashtable();
            this.tableStyle = TableStyle.None;
        }
        else
            this.tableStyle = TableStyle.None;
    }

    internal RenderState(bool readOnly, TableStyle style)
    {
        this.isReadOnly = readOnly;
        this.tableStyle = style;
        if (!readOnly)
            this.entries = new Hashtable();
    }

    public bool GetEnabled()
    {
        return this.enabled;
    }

    public void SetEnabled(bool value)
    {
        this.enabled = value;
    }

    public bool GetSelected()
    {
        return this.selected;
    }

    public void SetSelected(bool value)
    {
        this.selected = value;
    }

    public bool GetFocused()
    {
        return this.focused;
    }

    public void SetFocused(bool value)
    {
        this.focused = value;
    }

    internal bool GetActive()
    {
        return this.active;
    }

    internal void SetActive(bool value)
    {
        this.active = value;
    }
}
