/// <summary>
/// Keeps a layout state value, a lazily created entry collection, start and end indices and ready
/// and dirty flags for a block tagged MarkerType.Layout. SetState has side effects that depend on
/// the old and new state, while SetStateUnchecked only assigns the value. CopyFrom copies the
/// state, the ready flag and a fresh copy of any non-empty entries from another instance. SetDirty
/// also raises HasPendingUpdate, which nothing here lowers.
/// </summary>
internal class ChartLayoutInfo : BlockContext
{
    #region Fields
    internal byte[] RawData;  // For internal use.
    internal byte[] ExtraData;  // For internal use.
    private CellCollection2 entries;
    private int startIndex;
    private int endIndex;
    private bool ready;
    private bool dirty;
    internal bool HasPendingUpdate;
    /// <summary>
    /// Center is one of the three states checked in SetState, so a new instance becomes ready on
    /// its first SetState(Inside_base).
    /// </summary>
    private ValueKind7 state = ValueKind7.Center;
    #endregion
    
    #region Constructor

    #region ChartLayoutInfo


    /// <summary>
    /// Constructor only for internal use.
    /// </summary>
    /// <param name="book">Book object.</param>
    internal ChartLayoutInfo(WorkbookContext2 book)
        : base(book)
    {
        // When rqd() returns null, rjz is not assigned here.
        if (book.rqd() != null)

            this.rjz = book.rqd().rkm();

        rkg(MarkerType.Layout);
    }
    #endregion
    
    #endregion

    #region Methods

    #region GetState
    public ValueKind7 GetState()
    {
        return state;
    }
    #endregion

    #region SetState
    public void SetState(ValueKind7 value)
    {
        if (value == ValueKind7.Inside_base)
        {
            // Example: from Center, SetState(Inside_base) sets ready to true; from Inside_base it
            // leaves ready unchanged. Nothing in SetState sets ready back to false.
            if (state == ValueKind7.Callout || state == ValueKind7.Center || state == ValueKind7.None)
            {
                ready = true;
            }

            this.rkv().rqc().abbn(true);
        }
        else
        {
            // Every value other than Inside_base makes these three calls, including a value equal
            // to the current state.
            this.rlj(true);
            this.rll(true);
            this.rln(true);
        }

        // The state is assigned last, so the checks above compare against the previous state.
        state = value;
    }
    #endregion
    
    #region SetStateUnchecked
    /// <summary>
    /// Skips the ready update and the rlj, rll and rln calls that SetState makes.
    /// </summary>
    internal void SetStateUnchecked(ValueKind7 value)
    {
        this.state = value;
    }
    #endregion

    #region GetEntries
    public CellCollection2 GetEntries()
    {
        // Created on first request; PeekEntries returns null until then, and after ClearEntries
        // the next call creates a new empty collection.
        if (entries == null)
        {
            entries = new CellCollection2(rkv());
        }
        
        return entries;
    }
    #endregion

    #region GetStartIndex
    internal int GetStartIndex()
    {
        return this.startIndex;
    }
    #endregion

    #region SetStartIndex
    internal void SetStartIndex(int value)
    {
        this.startIndex = value;
    }
    #endregion

    #region GetEndIndex
    internal int GetEndIndex()
    {
        return this.endIndex;
    }
    #endregion

    #region SetEndIndex
    internal void SetEndIndex(int value)
    {
        this.endIndex = value;
    }
    #endregion

    #region PeekEntries
    internal CellCollection2 PeekEntries()
    {
        return this.entries;

    }
    #endregion
        
    #region IsReady
    internal bool IsReady()
    {
        return this.ready;
    }
    #endregion
    
    #region SetReady
    internal void SetReady(bool value)
    {
        this.ready = value;
    }
    #endregion
        
    #region ClearEntries
    internal void ClearEntries()
    {
        this.entries = null;
    }
    #endregion
    
    #region CopyFrom
    internal void CopyFrom(ChartLayoutInfo source)
    {
        this.rkg(source);
        this.state = source.state;

        this.ready = source.ready;

        // If the source has null or empty entries, this instance keeps its current entries.
        if (source.entries != null && source.entries.Count != 0)
        {
            // Builds a new collection from this object's rkv() and fills it with rhp, so the two
            // objects do not share one collection.
            this.entries = new CellCollection2(rkv());
            this.entries.rhp(source.entries);
        }
    }
    #endregion
        
    #region IsDirty
    internal bool IsDirty()
    {
        return this.dirty;
    }
    #endregion
    
    #region SetDirty
    internal void SetDirty(bool value)
    {
        this.dirty = value;
        // Set to true even when value is false.
        this.HasPendingUpdate = true;
    }
    #endregion

    #endregion
}
