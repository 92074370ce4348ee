/*
 * Holds the fill, line, text and kind settings of a shape whose owner is an untyped object,
 * creating the fill, line and text parts lazily on first request. The public setters write through
 * to those parts, tell the listener via Invalidate, and then call RefreshKind. RefreshKind turns
 * an Automatic kind into a concrete style picked from the owner's index. The Apply and Write
 * methods change state without notifying the listener. CopyFrom rebuilds each part that the source
 * has already created.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeFormat
{
    #region Fields
    private CellFormat5 m_fill;
    private BaseShape m_line;
    private CellKind m_kind;
    private object m_owner;
    private ChangeListener m_listener;
    private Binder m_text;
    /// <summary>
    /// Starts at 5; the constructor may raise it to 7, and SetFontSize accepts 2 through 72.
    /// </summary>
    private int m_fontSize = 5;
    /// <summary>
    /// Starts true and is cleared only by SetFontSize.
    /// </summary>
    internal bool NeedsRefresh = true;
    #endregion

    #region Constructor
    internal ShapeFormat(object owner, ChangeListener listener)
    {
        m_owner = owner;
        m_listener = listener;

        // If the listener returns no renderer, the font size keeps its default of 5.
        SheetRenderer renderer = listener.okf();
        if (renderer != null)
        {
            if (renderer.FormulaContext.srs().aenz())
                m_fontSize = 7;
            else
                m_fontSize = 5;
        }
    }
    #endregion

    #region Methods
    internal void Invalidate()
    {
        m_listener.ojl(null);
    }

    public CellFormat5 Fill()
    {
        if (m_fill == null)
            m_fill = new CellFormat5(m_listener.okf(), this);
        return m_fill;
    }

    public BaseShape Line()
    {
        if (m_line == null)
            m_line = new BaseShape(m_listener.okf(), this);
        return m_line;
    }

    public CellKind Kind()
    {
        return m_kind;
    }

    /// <summary>
    /// Only Automatic and None are pushed down to the fill and line. Any other kind is stored as
    /// is, and unlike the other setters this one never calls RefreshKind.
    /// </summary>
    public void SetKind(CellKind value)
    {
        m_kind = value;
        Invalidate();

        if (value == CellKind.Automatic)
        {
            Fill().Direction(ColorMode2.Automatic);
            Line().ohp(FillMode2.Automatic);
        }
        else if (value == CellKind.None)
        {
            Fill().Direction(ColorMode2.None);
            Line().ohp(FillMode2.None);
        }
    }

    /// <summary>
    /// Stores the kind without touching the fill or line and without notifying the listener.
    /// </summary>
    internal void ApplyKind(CellKind value)
    {
        m_kind = value;
    }

    public int FontSize()
    {
        return m_fontSize;
    }

    /// <summary>
    /// The bounds are inclusive, so 2 and 72 are accepted while 1 or 73 throw before any state
    /// changes.
    /// </summary>
    public void SetFontSize(int value)
    {
        if (value < 2 || value > 72)
            throw new ArgumentException(RecordTableEnumerator.b("", 9));

        m_fontSize = value;
        Invalidate();
        RefreshKind();
        NeedsRefresh = false;
    }

    /// <summary>
    /// Returns the line without creating it, so it is null until Line() or CopyFrom has built one.
    /// </summary>
    internal BaseShape LineSource()
    {
        return m_line;
    }

    internal CellFormat5 FillSource()
    {
        return m_fill;
    }

    /// <summary>
    /// For the six listed codes the kind becomes None, which also sets the fill and line to None.
    /// Any other code leaves the format untouched.
    /// </summary>
    internal void ApplyCategory(FormatCode code)
    {
        switch (code)
        {
            case FormatCode.Code37:
            case FormatCode.Code38:
            case FormatCode.Code39:
            case FormatCode.Code57:
            case FormatCode.Code62:
            case FormatCode.Code64:
                SetKind(CellKind.None);
                Invalidate();
                break;
        }
    }

    internal void CopyFrom(ShapeFormat source)
    {
        // The kind is copied before SetFontSize, so that call's RefreshKind sees the source's
        // kind. An Automatic source therefore ends up as a concrete style here.
        m_kind = source.m_kind;
        SetFontSize(source.FontSize());

        if (source.m_fill != null)
        {
            m_fill = new CellFormat5(m_listener.okf(), this);
            m_fill.CopyFrom(source.m_fill);
        }

        if (source.m_line != null)
        {
            m_line = new BaseShape(m_listener.okf(), this);
            m_line.ohp(source.m_line);
        }

        if (source.m_text != null)
        {
            m_text = new Binder(m_listener.okf(), this, AnchorKind.Label);
            m_text.fjx(source.m_text);
        }
    }

    internal Color ForeColor()
    {
        return Fill().ForeColor();
    }

    internal void SetForeColor(Color value)
    {
        Fill().ForeColor(value);
        // Setting a color forces the fill direction to Custom.
        Fill().Direction(ColorMode2.Custom);
        Invalidate();
        RefreshKind();
    }

    internal FillMode2 FillMode()
    {
        // Reports Automatic for a fill that was never created, without creating one.
        if (m_fill == null)
            return FillMode2.Automatic;

        switch (m_fill.Direction())
        {
            case ColorMode2.Automatic:
                return FillMode2.Automatic;
            case ColorMode2.Custom:
                // A Custom fill still reads back as Automatic when the palette's gxs check is
                // true.
                if (m_fill.Palette.gxs())
                    return FillMode2.Automatic;
                return FillMode2.Custom;
            case ColorMode2.None:
                return FillMode2.None;
            default:
                return FillMode2.Automatic;
        }
    }

    internal void SetFillMode(FillMode2 value)
    {
        switch (value)
        {
            case FillMode2.Automatic:
                Fill().Direction(ColorMode2.Automatic);
                Fill().Palette.gxt(true);
                break;
            case FillMode2.None:
                Fill().Direction(ColorMode2.None);
                break;
            default:
                Fill().Direction(ColorMode2.Custom);
                break;
        }

        Invalidate();
        RefreshKind();
    }

    internal Color LineColor()
    {
        return Line().oho();
    }

    internal void SetLineColor(Color value)
    {
        Line().ohp(value);
        Line().ohp(FillMode2.Custom);
        Invalidate();
        RefreshKind();
    }

    internal FillMode2 LineMode()
    {
        return Line().ohq();
    }

    internal void SetLineModeAndRefresh(FillMode2 value)
    {
        Line().ohp(value);
        Invalidate();
        RefreshKind();
    }

    /// <summary>
    /// Unlike SetFillMode, Automatic here only sets the palette flag and leaves the fill direction
    /// as it was. Nothing is invalidated or refreshed.
    /// </summary>
    internal void ApplyFillMode(FillMode2 value)
    {
        switch (value)
        {
            case FillMode2.Automatic:
                Fill().Palette.gxt(true);
                return;
            case FillMode2.None:
                Fill().Direction(ColorMode2.None);
                return;
            default:
                Fill().Direction(ColorMode2.Custom);
                return;
        }
    }

    internal void WriteLineMode(FillMode2 value)
    {
        Line().ohp(value);
    }

    /// <summary>
    /// The owner's type is tested in this order, and any other or null owner yields null.
    /// </summary>
    internal SheetRenderer ResolveModel()
    {
        if (m_owner == null)
            return null;

        if (m_owner is CellElement)
            return ((CellElement)m_owner).aahc().atbi().ajpb();

        if (m_owner is RecordSource)
            return ((RecordSource)m_owner).atbi().ajpb();

        if (m_owner is CellRecord4)
            return ((CellRecord4)m_owner).ajqo().mbv();

        return null;
    }

    internal Binder Text()
    {
        if (m_text == null)
            m_text = new Binder(m_listener.okf(), this, AnchorKind.Label);
        return m_text;
    }

    internal object Owner()
    {
        return m_owner;
    }
    #endregion

    #region private methods
    /// <summary>
    /// Runs only while the kind is Automatic and replaces it with a fixed style. The index comes
    /// from a RecordSource owner and is 0 for any other owner, so the result is Style3. With ated()
    /// returning 12, the index is 12 % 9 = 3, plus 2 is 5, giving Style10.
    /// </summary>
    private void RefreshKind()
    {
        if (m_kind != CellKind.Automatic)
            return;

        int index = 0;
        if (m_owner != null && m_owner is RecordSource)
            index = ((RecordSource)m_owner).ated();

        // A non-negative index always lands in 2..10 after these two steps. A negative one can
        // fall below 2: -1 becomes -1 + 2 = 1, which hits the default branch and sets None.
        index %= 9;
        index += 2;

        switch (index)
        {
            case 2:
                m_kind = CellKind.Style3;
                break;
            case 3:
                m_kind = CellKind.Style7;
                break;
            case 4:
                m_kind = CellKind.Style9;
                break;
            case 5:
                m_kind = CellKind.Style10;
                break;
            case 6:
                m_kind = CellKind.Style8;
                break;
            case 7:
                m_kind = CellKind.Style1;
                break;
            case 8:
                m_kind = CellKind.Style6;
                break;
            case 9:
                m_kind = CellKind.Style4;
                break;
            case 10:
                m_kind = CellKind.Style2;
                break;
            default:
                m_kind = CellKind.None;
                break;
        }
    }
    #endregion
}
