/*
 * Maps a set of named presets onto parameter sets stored in two holders reached through a
 * DataLabelCollection, and exposes scalar properties that read or adjust those parameters. The
 * outer holder (CellFormat12) takes the values passed as blurRadius, distance, direction, two
 * scales, two skews, an alignment, a color and an alpha. The fill holder (BorderFormat2) takes
 * only blurRadius, distance, direction, a color and an alpha. DetectPreset recognises a preset by
 * comparing stored values with fixed tables, and ApplyPreset writes the same tables through
 * SetOuterShadow or SetInnerShadow. Several members call EnsureShadow or create a default outer
 * holder first, so even the BackgroundColor and Transparency getters can change the owner's state.
 */
using System;
using Unit;
using Unit.Collections;
using Unit.Utilities;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using Spire.License;

/// <summary>
/// Holds no state besides the owner; every member fetches the holders from the owner again on each
/// call rather than caching them.
/// </summary>
internal class PageSetupEditor
{
    /// <summary>
    /// Set once by the constructor and never reassigned; nothing checks it for null, so a null
    /// labels argument only fails at the first member access.
    /// </summary>
    private DataLabelCollection owner;

    internal PageSetupEditor(DataLabelCollection labels)
    {
        this.owner = labels;
    }

    /// <summary>
    /// Reading runs the comparisons in DetectPreset on every access; writing applies the preset and
    /// then calls owner.fms(), the same call EnsureShadow ends with.
    /// </summary>
    public PaperSizeKind2 PaperSize
    {
        get
        {
            return this.DetectPreset();
        }
        set
        {
            this.ApplyPreset(value);
            // Runs after ApplyPreset so it sees the values just written; it also runs for Custom,
            // where nothing was written.
            this.owner.fms();
        }
    }

    #region Method
    /// <summary>
    /// Returns None when fmp() gives null or when neither holder exists. Outer presets are tried
    /// first, in the listed order, and the first full match wins. An outer holder that matches none
    /// of them does not end the search. If a fill holder also exists, the inner tests run;
    /// otherwise the result is Custom.
    /// </summary>
    private PaperSizeKind2 DetectPreset()
    {
        // Unlike every other member, which uses fmq(), this one uses fmp() and guards against a
        // null result.
        StyleSource ExcelStyles = this.owner.fmp();
        if (ExcelStyles == null)
        {
            return PaperSizeKind2.None;
        }
        CellFormat12 outer = ExcelStyles.aoob();
        BorderFormat2 fill = ExcelStyles.aonz();
        if ((outer == null) && (fill == null))
        {
            return PaperSizeKind2.None;
        }
        // The offset presets share blur 50800, distance 38100, scales 100000, no skew and alpha
        // 40000, and differ only in direction and alignment; the center one uses blur 63500,
        // distance 0 and scales 102000 instead. Because no two tables are equal, the order of
        // these tests does not change the result.
        if (outer != null)
        {
            if (this.MatchesOuterShadow(outer, 50800, 38100, 2700000, 100000, 100000, 0, 0, RecordKind2.TopLeft, 40000))
            {
                return PaperSizeKind2.OuterOffsetDiagonalBottomRight;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 5400000, 100000, 100000, 0, 0, RecordKind2.Top, 40000))
            {
                return PaperSizeKind2.OuterOffsetBottom;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 8100000, 100000, 100000, 0, 0, RecordKind2.TopRight, 40000))
            {
                return PaperSizeKind2.OuterOffsetDiagonalBottomLeft;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 0, 100000, 100000, 0, 0, RecordKind2.Left, 40000))
            {
                return PaperSizeKind2.OuterOffsetRight;
            }
            if (this.MatchesOuterShadow(outer, 63500, 0, 0, 102000, 102000, 0, 0, RecordKind2.Center, 40000))
            {
                return PaperSizeKind2.OuterOffsetCenter;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 10800000, 100000, 100000, 0, 0, RecordKind2.Right, 40000))
            {
                return PaperSizeKind2.OuterOffsetLeft;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 18900000, 100000, 100000, 0, 0, RecordKind2.BottomLeft, 40000))
            {
                return PaperSizeKind2.OuterOffsetDiagonalTopRight;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 16200000, 100000, 100000, 0, 0, RecordKind2.Bottom, 40000))
            {
                return PaperSizeKind2.OuterOffsetTop;
            }
            if (this.MatchesOuterShadow(outer, 50800, 38100, 13500000, 100000, 100000, 0, 0, RecordKind2.BottomRight, 40000))
            {
                return PaperSizeKind2.OuterOffsetDiagonalTopLeft;
            }
            // The perspective presets use unequal scales (100000 against 23000 or -23000, 90000
            // against -19000) and alpha 20000 or 15000. All but PerspectiveBelow also have a
            // nonzero skewX, which keeps them apart from the offset presets.
            if (this.MatchesOuterShadow(outer, 76200, 0, 13500000, 100000, 23000, 1200000, 0, RecordKind2.BottomRight, 20000))
            {
                return PaperSizeKind2.PerspectiveDiagonalUpperLeft;
            }
            if (this.MatchesOuterShadow(outer, 76200, 0, 18900000, 100000, 23000, -1200000, 0, RecordKind2.BottomLeft, 20000))
            {
                return PaperSizeKind2.PerspectiveDiagonalUpperRight;
            }
            if (this.MatchesOuterShadow(outer, 152400, 317500, 5400000, 90000, -19000, 0, 0, RecordKind2.Bottom, 15000))
            {
                return PaperSizeKind2.PerspectiveBelow;
            }
            if (this.MatchesOuterShadow(outer, 76200, 12700, 8100000, 100000, -23000, 800400, 0, RecordKind2.BottomRight, 20000))
            {
                return PaperSizeKind2.PerspectiveDiagonalLowerLeft;
            }
            if (this.MatchesOuterShadow(outer, 76200, 12700, 2700000, 100000, -23000, -800400, 0, RecordKind2.BottomLeft, 20000))
            {
                return PaperSizeKind2.PerspectiveDiagonalLowerRight;
            }
        }
        // Reached either with no outer holder or with one that matched no outer preset.
        if (fill == null)
        {
            return PaperSizeKind2.Custom;
        }
        // Inner presets need only blur, distance and direction to agree here, plus the alpha and
        // color conditions inside MatchesInnerShadow.
        if (this.MatchesInnerShadow(fill, 63500, 50800, 13500000))
        {
            return PaperSizeKind2.InnerOffsetDiagonalTopLeft;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 16200000))
        {
            return PaperSizeKind2.InnerOffsetTop;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 18900000))
        {
            return PaperSizeKind2.InnerOffsetDiagonalTopRight;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 10800000))
        {
            return PaperSizeKind2.InnerOffsetLeft;
        }
        if (this.MatchesInnerShadow(fill, 114300, 0, 0))
        {
            return PaperSizeKind2.InnerOffsetCenter;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 0))
        {
            return PaperSizeKind2.InnerOffsetRight;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 8100000))
        {
            return PaperSizeKind2.InnerOffsetDiagonalBottomLeft;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 5400000))
        {
            return PaperSizeKind2.InnerOffsetBottom;
        }
        if (this.MatchesInnerShadow(fill, 63500, 50800, 2700000))
        {
            return PaperSizeKind2.InnerOffsetDiagonalBottomRight;
        }
        // A fill holder whose values match none of the nine inner tables is reported as Custom,
        // never as None.
        return PaperSizeKind2.Custom;
    }

    /// <summary>
    /// Each case passes the same blur, distance and direction that DetectPreset compares for that
    /// preset. Outer presets also pass the same scale, skew, alignment and alpha. Custom writes
    /// nothing, so current values stay, and any value without a case is ignored the same way.
    /// </summary>
    private void ApplyPreset(PaperSizeKind2 preset)
    {
        switch (preset)
        {
            case PaperSizeKind2.None:
                // None writes no values and only calls owner.fmr().
                this.owner.fmr();
                break;

            case PaperSizeKind2.Custom:
                break;

            case PaperSizeKind2.OuterOffsetDiagonalBottomRight:
                this.SetOuterShadow(50800, 38100, 2700000, 100000, 100000, 0, 0, RecordKind2.TopLeft, 40000);
                break;

            case PaperSizeKind2.OuterOffsetBottom:
                this.SetOuterShadow(50800, 38100, 5400000, 100000, 100000, 0, 0, RecordKind2.Top, 40000);
                break;

            case PaperSizeKind2.OuterOffsetDiagonalBottomLeft:
                this.SetOuterShadow(50800, 38100, 8100000, 100000, 100000, 0, 0, RecordKind2.TopRight, 40000);
                break;

            case PaperSizeKind2.OuterOffsetRight:
                this.SetOuterShadow(50800, 38100, 0, 100000, 100000, 0, 0, RecordKind2.Left, 40000);
                break;

            case PaperSizeKind2.OuterOffsetCenter:
                this.SetOuterShadow(63500, 0, 0, 102000, 102000, 0, 0, RecordKind2.Center, 40000);
                break;

            case PaperSizeKind2.OuterOffsetLeft:
                this.SetOuterShadow(50800, 38100, 10800000, 100000, 100000, 0, 0, RecordKind2.Right, 40000);
                break;

            case PaperSizeKind2.OuterOffsetDiagonalTopRight:
                this.SetOuterShadow(50800, 38100, 18900000, 100000, 100000, 0, 0, RecordKind2.BottomLeft, 40000);
                break;

            case PaperSizeKind2.OuterOffsetTop:
                this.SetOuterShadow(50800, 38100, 16200000, 100000, 100000, 0, 0, RecordKind2.Bottom, 40000);
                break;

            case PaperSizeKind2.OuterOffsetDiagonalTopLeft:
                this.SetOuterShadow(50800, 38100, 13500000, 100000, 100000, 0, 0, RecordKind2.BottomRight, 40000);
                break;

            case PaperSizeKind2.InnerOffsetDiagonalTopLeft:
                this.SetInnerShadow(63500, 50800, 13500000);
                break;

            case PaperSizeKind2.InnerOffsetTop:
                this.SetInnerShadow(63500, 50800, 16200000);
                break;

            case PaperSizeKind2.InnerOffsetDiagonalTopRight:
                this.SetInnerShadow(63500, 50800, 18900000);
                break;

            case PaperSizeKind2.InnerOffsetLeft:
                this.SetInnerShadow(63500, 50800, 10800000);
                break;

            case PaperSizeKind2.InnerOffsetCenter:
                // Passing -1 makes SetInnerShadow skip the alpha write, so this preset keeps
                // whatever alpha the holder returned by aony() already carries.
                this.SetInnerShadow(114300, 0, 0, -1);
                break;

            case PaperSizeKind2.InnerOffsetRight:
                this.SetInnerShadow(63500, 50800, 0);
                break;

            case PaperSizeKind2.InnerOffsetDiagonalBottomLeft:
                this.SetInnerShadow(63500, 50800, 8100000);
                break;

            case PaperSizeKind2.InnerOffsetBottom:
                this.SetInnerShadow(63500, 50800, 5400000);
                break;

            case PaperSizeKind2.InnerOffsetDiagonalBottomRight:
                this.SetInnerShadow(63500, 50800, 2700000);
                break;

            case PaperSizeKind2.PerspectiveDiagonalUpperLeft:
                this.SetOuterShadow(76200, 0, 13500000, 100000, 23000, 1200000, 0, RecordKind2.BottomRight, 20000);
                break;

            case PaperSizeKind2.PerspectiveDiagonalUpperRight:
                this.SetOuterShadow(76200, 0, 18900000, 100000, 23000, -1200000, 0, RecordKind2.BottomLeft, 20000);
                break;

            case PaperSizeKind2.PerspectiveBelow:
                this.SetOuterShadow(152400, 317500, 5400000, 90000, -19000, 0, 0, RecordKind2.Bottom, 15000);
                break;

            case PaperSizeKind2.PerspectiveDiagonalLowerLeft:
                this.SetOuterShadow(76200, 12700, 8100000, 100000, -23000, 800400, 0, RecordKind2.BottomRight, 20000);
                break;

            case PaperSizeKind2.PerspectiveDiagonalLowerRight:
                this.SetOuterShadow(76200, 12700, 2700000, 100000, -23000, -800400, 0, RecordKind2.BottomLeft, 20000);
                break;
        }
    }

    /// <summary>
    /// Supplies alpha 50000 for every inner preset except InnerOffsetCenter, which calls the
    /// four-argument overload directly.
    /// </summary>
    private void SetInnerShadow(int blurRadius, int distance, int direction)
    {
        this.SetInnerShadow(blurRadius, distance, direction, 50000);
    }

    /// <summary>
    /// Calls aonx() on the style source before fetching the fill holder with aony(). It then writes
    /// blur, distance and direction, a new CellsColor built from owner.fmi() and set to black, and
    /// last the alpha. An alpha of -1 is a sentinel: the jle call is skipped and no alpha is
    /// written.
    /// </summary>
    private void SetInnerShadow(int blurRadius, int distance, int direction, int alpha)
    {
        StyleSource ExcelStyles = this.owner.fmq();
        ExcelStyles.aonx();
        BorderFormat2 fill = ExcelStyles.aony();
        fill.jkv = blurRadius;
        fill.jkx = distance;
        fill.jkw = direction;
        CellsColor color = new CellsColor(this.owner.fmi());
        color.Color = System.Drawing.Color.Black;
        fill.jkz(color);
        if (alpha != -1)
        {
            fill.jle(alpha);
        }
    }

    /// <summary>
    /// Follows the same order as SetInnerShadow: aonx() first, then aooa() for the outer holder. It
    /// then writes each value the outer matcher later compares and always sets atas to false. An
    /// alpha of -1 again skips the alpha write, which BackgroundColor relies on when it creates its
    /// default holder.
    /// </summary>
    private void SetOuterShadow(int blurRadius, int distance, int direction, int scaleX, int scaleY, int skewX, int skewY, RecordKind2 alignment, int alpha)
    {
        StyleSource ExcelStyles = this.owner.fmq();
        ExcelStyles.aonx();
        CellFormat12 outer = ExcelStyles.aooa();
        outer.atam = blurRadius;
        outer.atap = distance;
        outer.atao = direction;
        outer.atbg(scaleX);
        outer.ataz(scaleY);
        outer.atav(skewX);
        outer.atbe(skewY);
        outer.atav(alignment);
        outer.atas = false;
        CellsColor color = new CellsColor(this.owner.fmi());
        color.Color = System.Drawing.Color.Black;
        outer.atav(color);
        if (alpha != -1)
        {
            outer.atbb(alpha);
        }
    }

    /// <summary>
    /// Compares each stored value with the expected one and returns false at the first difference.
    /// A holder for which atbg() returns true never matches, whatever its other values. The color
    /// must be non-null, of type Rgb, and have bhk.hak() equal to 0.
    /// </summary>
    private bool MatchesOuterShadow(CellFormat12 outer, int blurRadius, int distance, int direction, int scaleX, int scaleY, int skewX, int skewY, RecordKind2 alignment, int alpha)
    {
        if (outer.atam != blurRadius)
        {
            return false;
        }
        if (outer.atao != direction)
        {
            return false;
        }
        if (outer.atap != distance)
        {
            return false;
        }
        if (outer.atbg())
        {
            return false;
        }
        if (outer.atbh() != scaleX)
        {
            return false;
        }
        if (outer.atbi() != scaleY)
        {
            return false;
        }
        if (outer.atbf() != skewX)
        {
            return false;
        }
        if (outer.atbc() != alignment)
        {
            return false;
        }
        if (outer.atba() != alpha)
        {
            return false;
        }
        if (outer.atbb() != skewY)
        {
            return false;
        }
        CellsColor colors = outer.ataw();
        if (((colors == null) || (colors.Type != BorderLineStyle.Rgb))
            || (colors.bhk.hak() != 0))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Checks fewer values than the outer matcher: blur, direction and distance, then jlc() must
    /// equal 0x32. The color condition is the same as in the outer matcher, with the test written
    /// the other way round.
    /// </summary>
    private bool MatchesInnerShadow(BorderFormat2 fill, int blurRadius, int distance, int direction)
    {
        if (fill.jkv != blurRadius)
        {
            return false;
        }
        if (fill.jkw != direction)
        {
            return false;
        }
        if (fill.jkx != distance)
        {
            return false;
        }
        if (fill.jlc() != 0x32)
        {
            return false;
        }
        CellsColor colors = fill.jky();
        if (((colors != null) && (colors.Type == BorderLineStyle.Rgb))
            && (colors.bhk.hak() == 0))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Prefers the outer holder's color over the fill holder's. When neither exists, the getter
    /// creates a default outer holder and returns its color: blur and distance 50800, direction
    /// 5400000, alignment Center, alpha left unset. Reading this property can therefore change the
    /// owner, and unlike EnsureShadow this path does not call owner.fms().
    /// </summary>
    public CellsColor BackgroundColor
    {
        get
        {
            StyleSource ExcelStyles = this.owner.fmq();
            CellFormat12 outer = ExcelStyles.aoob();
            BorderFormat2 fill = ExcelStyles.aonz();
            if (outer != null)
            {
                return outer.ataw();
            }
            if (fill != null)
            {
                return fill.jky();
            }
            this.SetOuterShadow(50800, 50800, 5400000, 100000, 100000, 0, 0, RecordKind2.Center, -1);
            outer = ExcelStyles.aoob();
            return outer.ataw();
        }
        set
        {
            // A null value is ignored rather than clearing the color, and it returns before any
            // default holder can be created.
            if (value == null)
            {
                return;
            }
            StyleSource ExcelStyles = this.owner.fmq();
            CellFormat12 outer = ExcelStyles.aoob();
            BorderFormat2 fill = ExcelStyles.aonz();
            if (outer != null)
            {
                outer.atav(value);
            }
            else if (fill != null)
            {
                fill.jkz(value);
            }
            else
            {
                // Uses the same default holder as the getter, so assigning a color to an owner
                // with no shadow first creates one and then colors it.
                this.SetOuterShadow(50800, 50800, 5400000, 100000, 100000, 0, 0, RecordKind2.Center, -1);
                outer = ExcelStyles.aoob();
                outer.atav(value);
            }
        }
    }

    /// <summary>
    /// Creates a default outer holder only when neither holder exists. It uses alpha 43, unlike the
    /// -1 used by BackgroundColor, so Transparency read right after creation gives Math.Round(1 -
    /// 43/100000, 2) = 1. owner.fms() runs on every call, whether or not a holder was created.
    /// </summary>
    private void EnsureShadow()
    {
        StyleSource ExcelStyles = this.owner.fmq();
        CellFormat12 outer = ExcelStyles.aoob();
        BorderFormat2 fill = ExcelStyles.aonz();
        if (((outer == null) && (fill == null)))
        {
            this.SetOuterShadow(50800, 50800, 5400000, 100000, 100000, 0, 0, RecordKind2.Center, 43);
        }
        this.owner.fms();
    }

    /// <summary>
    /// Stored alpha and transparency are complements on a 100000 scale: alpha 40000 reads as 1 -
    /// 0.4 = 0.6, rounded to two decimals.
    /// </summary>
    public double Transparency
    {
        get
        {
            this.EnsureShadow();
            int num2 = 0;
            // This property checks the fill holder first, while the others check the outer holder
            // first, so with both present the fill alpha is the one read and written here.
            if (this.owner.fmq().aonz() != null)
            {
                num2 = this.owner.fmq().aonz().jld();
            }
            else
            {
                num2 = this.owner.fmq().aoob().atba();
            }
            return Math.Round(1d - (num2 / 100000d), 2);
        }
        set
        {
            // Values outside 0 to 1 throw FormulaException before EnsureShadow runs, so a rejected
            // value creates nothing.
            if (value < 0)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotLess0);
            }
            if (value > 1)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotGreater1);
            }
            this.EnsureShadow();
            if (this.owner.fmq().aonz() != null)
            {
                // The int cast truncates toward zero; for example 0.25 is stored as (1 - 0.25) *
                // 100000 = 75000.
                this.owner.fmq().aonz().jle((int)((1 - value) * 100000));
            }
            else
            {
                this.owner.fmq().aoob().atbb((int)((1 - value) * 100000));
            }
        }
    }

    /// <summary>
    /// Returns 0 without an outer holder and 1 when atbh() and atbi() differ; these are the values
    /// the matcher compares with scaleX and scaleY. Otherwise it returns their shared value over
    /// 100000, so 102000 gives 1.02. The getter ignores the fill holder and creates nothing.
    /// </summary>
    public double Tint
    {
        get
        {
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer == null)
            {
                return 0;
            }
            if (outer.atbh() != outer.atbi())
            {
                return 1;
            }
            return (((double)outer.atbh()) / 100000);
        }
        set
        {
            // Accepts 0 to 200, and both bounds are checked before EnsureShadow runs.
            if (value < 0)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotLess0);
            }
            if (value > 200)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotGreater1);
            }
            this.EnsureShadow();
            CellFormat12 outer = this.owner.fmq().aoob();
            // When both holders exist, each receives the value; EnsureShadow only adds an outer
            // holder when neither exists.
            if (outer != null)
            {
                outer.atav(value);
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                fill.jkz(value);
            }
        }
    }

    /// <summary>
    /// Reads from the outer holder first, then the fill holder, and returns 0 when neither exists,
    /// without creating one.
    /// </summary>
    public double Luminance
    {
        get
        {
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                return outer.atbd();
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                return fill.jkz();
            }
            return 0;
        }
        set
        {
            if (value < 0)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotLess0);
            }
            if (value > 2)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotGreater1);
            }
            // Only the outer holder is written, so a shadow with just a fill holder is left
            // unchanged by this setter.
            this.EnsureShadow();
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                // Writes value * 100000 through atbg and ataz, the calls SetOuterShadow uses for
                // scaleX and scaleY. For example, 1.5 sets both to 150000, and the cast drops any
                // fraction beyond five decimals.
                outer.atbg((int)(value * 100000));
                outer.ataz((int)(value * 100000));
            }
        }
    }

    /// <summary>
    /// Reads in the same order as Luminance. The setter accepts 0 to 100 and passes the value to
    /// every holder present after EnsureShadow.
    /// </summary>
    public double Zoom
    {
        get
        {
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                return outer.atav();
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                return fill.jlf();
            }
            return 0;
        }
        set
        {
            if (value < 0)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotLess0);
            }
            if (value > 100)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotGreater1);
            }
            this.EnsureShadow();
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                outer.ataw(value);
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                fill.jle(value);
            }
        }
    }

    /// <summary>
    /// Reads the outer holder, then the fill holder, else returns 0. The setter rejects values
    /// below 0 or above 359.9 before EnsureShadow runs, using the ValueOutofArray360 message for
    /// the upper bound, and then writes to each holder present.
    /// </summary>
    public double Rotation
    {
        get
        {
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                return outer.atbe();
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                return fill.jle();
            }
            return 0;
        }
        set
        {
            if (value < 0)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueNotLess0);
            }
            if (value > 359.9)
            {
                throw new FormulaException(ErrorCode3.ValueOutOfRange, ExcelErrorString.ValueOutofArray360);
            }
            this.EnsureShadow();
            CellFormat12 outer = this.owner.fmq().aoob();
            if (outer != null)
            {
                outer.atbb(value);
            }
            BorderFormat2 fill = this.owner.fmq().aonz();
            if (fill != null)
            {
                fill.jky(value);
            }
        }
    }
    #endregion
}
