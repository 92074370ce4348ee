/// <summary>
/// Holds a PaletteIndex and an integer position, starting at -1, for the CellEntry4 given at
/// construction; CopyFrom takes both values from another instance but keeps this instance's own
/// CellEntry4.
/// </summary>
internal class NodeState2
{
    private CellEntry4 _book;
    private PaletteIndex _style;
    private int _dxfID = -1;

    internal NodeState2(CellEntry4 workbook)
    {
        this._book = workbook;
    }

    internal void CopyFrom(NodeState2 obj)
    {
        this._style = obj._style;
        this._dxfID = obj._dxfID;
    }

    #region Property

    public PaletteIndex Binding
    {
        get
        {
            return _style;
        }
        set
        {
            _style = value;
        }
    }

    public int Position
    {
        get
        {
            return _dxfID;
        }
        set
        {
            _dxfID = value;
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// The argument is not examined, so this returns true for any Cell4, null included.
    /// </summary>
    internal bool Accepts(Cell4 srcTableCol)
    {
        return true;
    }

    #endregion
}
