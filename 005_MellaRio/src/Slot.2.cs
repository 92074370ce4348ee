internal partial class Slot {
    /// <summary>
    /// Owning layout; CopyFrom uses its Owner to build the copied formula.
    /// </summary>
    private CellLayout3 layout;

    /// <summary>
    /// Both indexes start at -1. IsSameAs ignores them, and CopyFrom copies only this one.
    /// </summary>
    private int primaryIndex = -1;

    private CellValue3 reference;

    private OperandKind2 kind;

    private CellStyle4 formula;

    private int secondaryIndex = -1;

    private ValueCategory range;

    private int rangeIndex;

    private string text;

    internal Slot(CellLayout3 owner) {
        layout = owner;
    }

    /// <summary>
    /// Copies every field except layout and secondaryIndex. When the source has a formula, a new
    /// CellStyle4 is made from this slot's own layout owner and given the source's formula through
    /// apaw, so the two slots never hold the same instance. When the source has none, this slot
    /// keeps its current formula.
    /// </summary>
    internal void CopyFrom(Slot other) {
        primaryIndex = other.primaryIndex;
        reference = other.reference;
        kind = other.kind;
        if (other.formula != null) {
            formula = new CellStyle4(layout.Owner.afnh());
            formula.apaw(other.formula);
        }
        range = other.range;
        rangeIndex = other.rangeIndex;
        text = other.text;
    }

    /// <summary>
    /// Compares reference, kind and whatever data that kind uses; kinds other than Text, Formula,
    /// ResetFormula and Range count as equal once reference and kind match.
    /// </summary>
    internal bool IsSameAs(Slot other) {
        if (reference != other.reference) {
            return false;
        }
        if (kind != other.kind) {
            return false;
        }
        switch (kind) {
            case OperandKind2.Text:
                if (text == other.text) {
                    return true;
                }
                // Null and empty text count as equal in either order.
                if (text == null) {
                    return other.text == "";
                }
                if (text == "") {
                    return other.text == null;
                }
                return false;

            case OperandKind2.Formula:
            case OperandKind2.ResetFormula:
                // Two missing formulas match; otherwise apbc on this slot's formula decides.
                if (formula == null) {
                    return other.formula == null;
                }
                return formula.apbc(other.formula);

            case OperandKind2.Range:
                if (range != other.range) {
                    return false;
                }
                return rangeIndex == other.rangeIndex;
        }

        return true;
    }

    internal CellLayout3 Context
    {
        get
        {
            return layout;
        }
    }

    public CellValue3 Reference
    {
        get
        {
            return reference;
        }
        set
        {
            reference = value;
        }
    }

    public int PrimaryIndex
    {
        get
        {
            return primaryIndex;
        }
        set
        {
            primaryIndex = value;
        }
    }

    public OperandKind2 Kind
    {
        get
        {
            return kind;
        }
        internal set
        {
            kind = value;
        }
    }

    /// <summary>
    /// Sets the formula without changing kind, unlike the Formula setter and ResetFormula.
    /// </summary>
    internal void AssignFormula(CellStyle4 value)
    {
        formula = value;
    }

    internal int SecondaryIndex
    {
        get
        {
            return secondaryIndex;
        }
        set
        {
            secondaryIndex = value;
        }
    }

    public string Text
    {
        get
        {
            return text;
        }
        set
        {
            // Switching kind to Text leaves the formula and range fields untouched.
            text = value;
            kind = OperandKind2.Text;
        }
    }

    /// <summary>
    /// Sets the range with no limit check, unlike AssignRange.
    /// </summary>
    internal void SetRange(ValueCategory category, int index)
    {
        kind = OperandKind2.Range;
        range = category;
        rangeIndex = index;
    }

    public void AssignRange(ValueCategory category, int index)
    {
        kind = OperandKind2.Range;
        range = category;
        // The check reads the stored rangeIndex before index replaces it. By the time the
        // exception is thrown, kind and range are already set.
        int limit = ValueFormatter.anfl(category);
        if (rangeIndex >= limit)
        {
            throw new SpreadsheetException(ErrorCode.EXCEL_INVALID_COLUMN, "" + category + "" + limit);
        }
        rangeIndex = index;
    }

    public ValueCategory Range
    {
        get
        {
            return range;
        }
    }

    public int RangeIndex
    {
        get
        {
            return rangeIndex;
        }
    }

    public CellStyle4 Formula
    {
        get
        {
            return formula;
        }
        set
        {
            formula = value;
            kind = OperandKind2.Formula;
        }
    }

    /// <summary>
    /// Returns the same object as Formula, but read-only.
    /// </summary>
    public CellStyle4 ActiveFormula
    {
        get
        {
            return formula;
        }
    }

    public void ResetFormula(CellStyle4 value)
    {
        formula = value;
        kind = OperandKind2.ResetFormula;
    }
}
