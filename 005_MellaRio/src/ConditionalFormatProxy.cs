/*
 * Exposes one conditional-format entry through the IConditionalFormat interface as a thin view
 * over a format table. Each property getter calls formatTable.amvi(0), indexes the result with
 * formatIndex and returns the matching member of that entry, so nothing is cached and every read
 * reflects what the table holds at that moment. The two R1C1 formula setters write to the same
 * entry in the same way, while Priority is kept in a field of the proxy itself. The constructor
 * lets the base class take the parent and application objects, then records which entry this proxy
 * stands for.
 */
using System.Drawing;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Implements IConditionalFormat explicitly, so callers reach these properties only through an
/// interface reference; the class adds two public methods for the background-colour flag that are
/// callable on the concrete type.
/// </summary>
class ConditionalFormatProxy : XlsObject, IConditionalFormat
{
    /// <summary>
    /// Position of this proxy's entry in the collection returned by amvi(0); assigned once in the
    /// constructor and used unchanged by every lookup. No range check is made in this class.
    /// </summary>
    int formatIndex;
    /// <summary>
    /// Source of every entry read or written below; each access goes through amvi(0) again instead
    /// of holding on to an entry reference.
    /// </summary>
    FormatTable formatTable;
    /// <summary>
    /// Held only in this proxy, never in the format table; -1 is what Priority returns until a
    /// value is assigned.
    /// </summary>
    int priority = -1;
    /// <summary>
    /// The index picks which entry of amvi(0) this object represents; the base constructor runs
    /// first with parent and application.
    /// </summary>
    internal ConditionalFormatProxy(ParentContainer parent, object application, int index)
        : base(parent, application)
    {
        // Initialize runs before formatIndex is assigned, so any code added to it would see
        // formatIndex as 0, the default for an int field.
        this.Initialize();
        this.formatIndex = index;
    }
    /// <summary>
    /// Returns at once and touches no fields.
    /// </summary>
    void Initialize()
    {
        return;
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.BackColor
    {
        get
        {
            // Lookup shared by every getter: with formatIndex 2, this returns
            // amvi(0)[2].BackColor, fetching the collection anew on each call.
            return this.formatTable.amvi(0)[this.formatIndex].BackColor;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BackKnownColor
    {
        get
        {
            // Read from the same entry as BackColor, so the two background properties always come
            // from one entry.
            return this.formatTable.amvi(0)[this.formatIndex].BackKnownColor;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BottomBorderKnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].BottomBorderKnownColor;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.BottomBorderColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].BottomBorderColor;
        }
        set
        {
        }
    }
    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.BottomBorderStyle
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].BottomBorderStyle;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.Color
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].Color;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.KnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].KnownColor;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.FontKnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].FontKnownColor;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.FontColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].FontColor;
        }
        set
        {
        }
    }
    MellaRio.ExcelPatternType MellaRio.Core.IConditionalFormat.FillPattern
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].FillPattern;
        }
        set
        {
        }
    }
    string MellaRio.Core.IConditionalFormat.FirstFormula
    {
        get
        {
            // Read from the entry on every access; the proxy keeps no copy of the formula text.
            return this.formatTable.amvi(0)[this.formatIndex].FirstFormula;
        }
        set
        {
        }
    }
    string MellaRio.Core.IConditionalFormat.FirstFormulaR1C1
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].FirstFormulaR1C1;
        }
        set
        {
            // Writes into the table entry itself rather than into the proxy, so the new text lives
            // in amvi(0)[formatIndex] and a later read of this property returns whatever that
            // entry then holds.
            this.formatTable.amvi(0)[this.formatIndex].FirstFormulaR1C1 = value;
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsBold
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsBold;
        }
        set
        {
        }
    }
    /// <summary>
    /// Overall border flag taken from the entry; the per-side state is read separately through the
    /// Is...BorderModified properties.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsBorderFormatPresent
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsBorderFormatPresent;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsPatternFormatPresent
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsPatternFormatPresent;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsStrikeThrough
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsStrikeThrough;
        }
        set
        {
        }
    }
    MellaRio.ComparisonOperatorType MellaRio.Core.IConditionalFormat.Operator
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].Operator;
        }
        set
        {
        }
    }
    int MellaRio.Core.IConditionalFormat.Priority
    {
        get
        {
            // Unlike every other property here, Priority never touches formatTable, so it works
            // without the table and its value is lost along with this proxy object.
            return this.priority;
        }
        set
        {
            // Any int is accepted, including negatives; nothing checks it against other formats.
            this.priority = value;
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsSubScript
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsSubScript;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsSuperScript
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsSuperScript;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsFontFormatPresent
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsFontFormatPresent;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsFontColorPresent
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsFontColorPresent;
        }
        set
        {
        }
    }
    /// <summary>
    /// Public way to read the same flag the explicit IsBackgroundColorPresent property returns;
    /// both read IsBackgroundColorPresent of the entry at formatIndex.
    /// </summary>
    public bool ReadBackgroundColorPresent()
    {
        return this.formatTable.amvi(0)[this.formatIndex].IsBackgroundColorPresent;
    }
    public void WriteBackgroundColorPresent(bool value)
    {
        return;
    }
    bool MellaRio.Core.IConditionalFormat.IsBackgroundColorPresent
    {
        get
        {
            // Same value as ReadBackgroundColorPresent, reached through the interface instead.
            return this.formatTable.amvi(0)[this.formatIndex].IsBackgroundColorPresent;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsItalic
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsItalic;
        }
        set
        {
        }
    }
    /// <summary>
    /// One of four per-side flags (left, right, top, bottom) read from the entry; each side also
    /// has its own colour, known colour and style properties.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsLeftBorderModified
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsLeftBorderModified;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.LeftBorderKnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].LeftBorderKnownColor;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.LeftBorderColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].LeftBorderColor;
        }
        set
        {
        }
    }
    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.LeftBorderStyle
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].LeftBorderStyle;
        }
        set
        {
        }
    }
    MellaRio.FontUnderlineType MellaRio.Core.IConditionalFormat.Underline
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].Underline;
        }
        set
        {
        }
    }
    MellaRio.ConditionalFormatType MellaRio.Core.IConditionalFormat.FormatType
    {
        get
        {
            // The format's type comes from the entry, like the rest of its rule data; only
            // Priority is stored apart from the table.
            return this.formatTable.amvi(0)[this.formatIndex].FormatType;
        }
        set
        {
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.RightBorderKnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].RightBorderKnownColor;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.RightBorderColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].RightBorderColor;
        }
        set
        {
        }
    }
    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.RightBorderStyle
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].RightBorderStyle;
        }
        set
        {
        }
    }
    string MellaRio.Core.IConditionalFormat.SecondFormula
    {
        get
        {
            // Formula text from the entry, paired with SecondFormulaR1C1 just as FirstFormula
            // pairs with FirstFormulaR1C1.
            return this.formatTable.amvi(0)[this.formatIndex].SecondFormula;
        }
        set
        {
        }
    }
    string MellaRio.Core.IConditionalFormat.SecondFormulaR1C1
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].SecondFormulaR1C1;
        }
        set
        {
            // Mirrors the FirstFormulaR1C1 setter: the value goes straight into the table entry at
            // formatIndex.
            this.formatTable.amvi(0)[this.formatIndex].SecondFormulaR1C1 = value;
        }
    }
    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.TopBorderKnownColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].TopBorderKnownColor;
        }
        set
        {
        }
    }
    System.Drawing.Color MellaRio.Core.IConditionalFormat.TopBorderColor
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].TopBorderColor;
        }
        set
        {
        }
    }
    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.TopBorderStyle
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].TopBorderStyle;
        }
        set
        {
        }
    }
    /// <summary>
    /// Right-side counterpart of IsLeftBorderModified, read from the same entry.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsRightBorderModified
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsRightBorderModified;
        }
        set
        {
        }
    }
    bool MellaRio.Core.IConditionalFormat.IsTopBorderModified
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsTopBorderModified;
        }
        set
        {
        }
    }
    /// <summary>
    /// Last of the four per-side flags; all four are looked up the same way and reflect the entry
    /// at the time of the read.
    /// </summary>
    bool MellaRio.Core.IConditionalFormat.IsBottomBorderModified
    {
        get
        {
            return this.formatTable.amvi(0)[this.formatIndex].IsBottomBorderModified;
        }
        set
        {
        }
    }
}
