/*
 * Exposes one conditional format entry through the IConditionalFormat interface. Each getter calls
 * m_formats.anzp(0), indexes the result with m_index and returns the matching property of that
 * entry. Most setters have empty bodies, so assignments through the interface are dropped without
 * an error. Only FirstFormulaR1C1 and SecondFormulaR1C1 write through to the entry, and Priority
 * is kept in this object alone. The data bar, icon set and color scale properties, along with
 * BeginUpdate and EndUpdate, throw NotSupportedException.
 */
using System;
using System.Collections.Generic;

internal partial class ConditionalFormatView : MellaRio.Core.Spreadsheet.XlsObject, MellaRio.Core.IConditionalFormat
{
    /// <summary>
    /// Position of this format inside the collection returned by anzp(0). It is never range-checked
    /// here, so an index outside that collection fails on the first property read, in whatever way
    /// that collection's indexer fails.
    /// </summary>
    private int m_index;
    /// <summary>
    /// Every getter dereferences this field, so it must refer to a collection before any property
    /// is read.
    /// </summary>
    private FormatCollection2 m_formats;
    /// <summary>
    /// Holds the priority for this object only. It starts at -1 and stays -1 until a caller sets
    /// it, and it is neither read from nor copied to the underlying entry.
    /// </summary>
    private int m_priority = -1;

    /// <summary>
    /// A_0 and A_1 go straight to the XlsObject base. A_2 becomes the index used by every property
    /// lookup below.
    /// </summary>
    internal ConditionalFormatView(IWorkbookApplication A_0, object A_1, int A_2) : base(A_0, A_1)
    {
        m_index = A_2;
    }

    MellaRio.ConditionalFormatType MellaRio.Core.IConditionalFormat.FormatType
    {
        // anzp(0) is called again on each read instead of being cached, so the value comes from
        // whatever that call returns at the time of the read. All the getters below follow this
        // same pattern.
        get { return m_formats.anzp(0)[m_index].FormatType; }
        // The empty setter satisfies the interface, but an assignment such as FormatType = x
        // returns without changing anything. The same holds for every other empty setter in this
        // class.
        set { }
    }

    int MellaRio.Core.IConditionalFormat.Priority
    {
        // Returns -1 if nothing has been assigned yet. For example, reading Priority right after
        // construction gives -1, and after Priority = 3 it gives 3.
        get { return m_priority; }
        set { m_priority = value; }
    }

    MellaRio.ComparisonOperatorType MellaRio.Core.IConditionalFormat.Operator
    {
        get { return m_formats.anzp(0)[m_index].Operator; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsBold
    {
        get { return m_formats.anzp(0)[m_index].IsBold; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsItalic
    {
        get { return m_formats.anzp(0)[m_index].IsItalic; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.FontKnownColor
    {
        get { return m_formats.anzp(0)[m_index].FontKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.FontColor
    {
        get { return m_formats.anzp(0)[m_index].FontColor; }
        set { }
    }

    MellaRio.FontUnderlineType MellaRio.Core.IConditionalFormat.Underline
    {
        get { return m_formats.anzp(0)[m_index].Underline; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsStrikeThrough
    {
        get { return m_formats.anzp(0)[m_index].IsStrikeThrough; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.LeftBorderKnownColor
    {
        get { return m_formats.anzp(0)[m_index].LeftBorderKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.LeftBorderColor
    {
        get { return m_formats.anzp(0)[m_index].LeftBorderColor; }
        set { }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.LeftBorderStyle
    {
        get { return m_formats.anzp(0)[m_index].LeftBorderStyle; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.RightBorderKnownColor
    {
        get { return m_formats.anzp(0)[m_index].RightBorderKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.RightBorderColor
    {
        get { return m_formats.anzp(0)[m_index].RightBorderColor; }
        set { }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.RightBorderStyle
    {
        get { return m_formats.anzp(0)[m_index].RightBorderStyle; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.TopBorderKnownColor
    {
        get { return m_formats.anzp(0)[m_index].TopBorderKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.TopBorderColor
    {
        get { return m_formats.anzp(0)[m_index].TopBorderColor; }
        set { }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.TopBorderStyle
    {
        get { return m_formats.anzp(0)[m_index].TopBorderStyle; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BottomBorderKnownColor
    {
        get { return m_formats.anzp(0)[m_index].BottomBorderKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.BottomBorderColor
    {
        get { return m_formats.anzp(0)[m_index].BottomBorderColor; }
        set { }
    }

    MellaRio.LineStyleType MellaRio.Core.IConditionalFormat.BottomBorderStyle
    {
        get { return m_formats.anzp(0)[m_index].BottomBorderStyle; }
        set { }
    }

    string MellaRio.Core.IConditionalFormat.FirstFormula
    {
        get { return m_formats.anzp(0)[m_index].FirstFormula; }
        set { }
    }

    string MellaRio.Core.IConditionalFormat.FirstFormulaR1C1
    {
        get { return m_formats.anzp(0)[m_index].FirstFormulaR1C1; }
        // Unlike the neighbouring setters, this one forwards the value to the entry at m_index.
        // Writing a formula in R1C1 form is therefore one of the few changes that reaches the
        // stored format.
        set { m_formats.anzp(0)[m_index].FirstFormulaR1C1 = value; }
    }

    string MellaRio.Core.IConditionalFormat.SecondFormula
    {
        get { return m_formats.anzp(0)[m_index].SecondFormula; }
        set { }
    }

    string MellaRio.Core.IConditionalFormat.SecondFormulaR1C1
    {
        get { return m_formats.anzp(0)[m_index].SecondFormulaR1C1; }
        // Forwards the value to the entry at m_index in the same way as FirstFormulaR1C1. A change
        // to the second formula is possible only through this R1C1 form, because the SecondFormula
        // setter is empty.
        set { m_formats.anzp(0)[m_index].SecondFormulaR1C1 = value; }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.KnownColor
    {
        get { return m_formats.anzp(0)[m_index].KnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.Color
    {
        get { return m_formats.anzp(0)[m_index].Color; }
        set { }
    }

    MellaRio.ExcelColors MellaRio.Core.IConditionalFormat.BackKnownColor
    {
        get { return m_formats.anzp(0)[m_index].BackKnownColor; }
        set { }
    }

    System.Drawing.Color MellaRio.Core.IConditionalFormat.BackColor
    {
        get { return m_formats.anzp(0)[m_index].BackColor; }
        set { }
    }

    MellaRio.ExcelPatternType MellaRio.Core.IConditionalFormat.FillPattern
    {
        get { return m_formats.anzp(0)[m_index].FillPattern; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsSuperScript
    {
        get { return m_formats.anzp(0)[m_index].IsSuperScript; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsSubScript
    {
        get { return m_formats.anzp(0)[m_index].IsSubScript; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsFontFormatPresent
    {
        get { return m_formats.anzp(0)[m_index].IsFontFormatPresent; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsBorderFormatPresent
    {
        get { return m_formats.anzp(0)[m_index].IsBorderFormatPresent; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsPatternFormatPresent
    {
        get { return m_formats.anzp(0)[m_index].IsPatternFormatPresent; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsFontColorPresent
    {
        get { return m_formats.anzp(0)[m_index].IsFontColorPresent; }
        set { }
    }

    /// <summary>
    /// Method form of IsBackgroundColorPresent, and it reads the same entry property as that
    /// getter.
    /// </summary>
    public bool GetBackgroundColorPresent()
    {
        return m_formats.anzp(0)[m_index].IsBackgroundColorPresent;
    }

    /// <summary>
    /// Ignores A_0, so calling this leaves the presence flag unchanged, just like the property
    /// setter.
    /// </summary>
    public void SetBackgroundColorPresent(bool A_0)
    {
    }

    bool MellaRio.Core.IConditionalFormat.IsBackgroundColorPresent
    {
        get { return m_formats.anzp(0)[m_index].IsBackgroundColorPresent; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsLeftBorderModified
    {
        get { return m_formats.anzp(0)[m_index].IsLeftBorderModified; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsRightBorderModified
    {
        get { return m_formats.anzp(0)[m_index].IsRightBorderModified; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsTopBorderModified
    {
        get { return m_formats.anzp(0)[m_index].IsTopBorderModified; }
        set { }
    }

    bool MellaRio.Core.IConditionalFormat.IsBottomBorderModified
    {
        get { return m_formats.anzp(0)[m_index].IsBottomBorderModified; }
        set { }
    }

    MellaRio.DataBar MellaRio.Core.IConditionalFormat.DataBar
    {
        // Throws on every read, so callers must not access DataBar through this type. IconSet and
        // ColorScale below behave the same way.
        get { throw new NotSupportedException(); }
    }

    MellaRio.IconSet MellaRio.Core.IConditionalFormat.IconSet
    {
        get { throw new NotSupportedException(); }
    }

    MellaRio.ColorScale MellaRio.Core.IConditionalFormat.ColorScale
    {
        get { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Throws instead of starting a batch, so code that wraps edits in BeginUpdate and EndUpdate
    /// cannot be used with this type.
    /// </summary>
    public void BeginUpdate()
    {
        throw new NotSupportedException();
    }

    public void EndUpdate()
    {
        // Throws unconditionally. A caller that reaches EndUpdate after a BeginUpdate has already
        // received an exception from the first call.
        throw new NotSupportedException();
    }
}
