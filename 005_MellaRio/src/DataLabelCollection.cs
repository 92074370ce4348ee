/*
 * Keeps the formatting state (border, glow, style source, text format and page setup) of one owner
 * object and forwards line and fill lookups to that owner. The owner is stored untyped, and each
 * lookup casts it according to the FormatGroup tag. Sub-objects are built lazily by their
 * properties, while the Get methods return the raw field, which may be null. Shadow state lives in
 * the style source and is synced with Block, Shape and Record owners through ApplyShadow and
 * LoadShadow. CopyFrom and MergeFrom build new sub-objects with this instance as parent and fill
 * them from another collection.
 */
using System.Drawing;

using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class DataLabelCollection
{
    /// <summary>
    /// Passed to CellsColor when the default shadow colour is built in the HasShadow setter.
    /// </summary>
    private WorkbookContext3 workbook;
    /// <summary>
    /// Untyped owner whose real type must match ownerKind; every dispatch below casts it, so a
    /// mismatched pair throws InvalidCastException.
    /// </summary>
    internal object owner;
    /// <summary>
    /// Selects the cast and accessor used for owner in the shadow, line and fill methods; unknown
    /// kinds fall through to null or no-op.
    /// </summary>
    internal FormatGroup ownerKind;
    /// <summary>
    /// Each of these stays null until first read through its property or assigned; null means the
    /// component is unset.
    /// </summary>
    private BorderFormat border;
    private GlowFormat glow;
    private StyleSource source;
    private TextFormat2 textFormat;
    private PageSetupEditor pageSetup;

    internal DataLabelCollection(WorkbookContext3 workbook, object owner, FormatGroup ownerKind)
    {
        this.workbook = workbook;
        this.owner = owner;
        this.ownerKind = ownerKind;
    }

    /// <summary>
    /// Resolves the workbook through the context's parent instead of taking it directly.
    /// </summary>
    internal DataLabelCollection(WorkbookContext2 context, object owner, FormatGroup ownerKind)
    {
        this.workbook = context.GetParent().GetWorkbook();
        this.owner = owner;
        this.ownerKind = ownerKind;
    }

    internal WorkbookContext3 Workbook
    {
        get { return workbook; }
    }

    /// <summary>
    /// Returns the field without creating it, so callers can test whether a border exists.
    /// </summary>
    internal BorderFormat GetBorder()
    {
        return border;
    }

    /// <summary>
    /// Reading creates a border on demand; assigning null returns it to the unset state.
    /// </summary>
    internal BorderFormat Border
    {
        get
        {
            if (border == null)
            {
                border = new BorderFormat(this);
            }
            return border;
        }
        set { border = value; }
    }

    internal void ClearBorder()
    {
        border = null;
    }

    internal GlowFormat GetGlow()
    {
        return glow;
    }

    internal GlowFormat Glow
    {
        get
        {
            if (glow == null)
            {
                glow = new GlowFormat(this);
            }
            return glow;
        }
        set { glow = value; }
    }

    internal StyleSource GetSource()
    {
        return source;
    }

    /// <summary>
    /// No setter; the first read creates an empty source, so use GetSource to inspect without side
    /// effects.
    /// </summary>
    internal StyleSource Source
    {
        get
        {
            if (source == null)
            {
                source = new StyleSource(this);
            }
            return source;
        }
    }

    /// <summary>
    /// Only components present on other are copied; a component this already has that is null on
    /// other is kept, not cleared.
    /// </summary>
    internal void CopyFrom(DataLabelCollection other)
    {
        if (other.source != null)
        {
            this.source = new StyleSource(this);
            this.source.CopyFrom(other.source);
        }
        if (other.border != null)
        {
            this.border = new BorderFormat(this);
            this.border.CopyFrom(other.border);
        }
        if (other.glow != null)
        {
            this.glow = new GlowFormat(this);
            this.glow.CopyFrom(other.glow);
        }
    }

    /// <summary>
    /// Does what CopyFrom does and also copies the owner's line and fill. The source is other's
    /// current line or fill and the target is this owner's Line or Fill. A null target, such as a
    /// Shape owner whose kind skips lines, is passed over.
    /// </summary>
    internal void MergeFrom(DataLabelCollection other)
    {
        if (other.source != null)
        {
            this.source = new StyleSource(this);
            this.source.CopyFrom(other.source);
        }
        if (other.border != null)
        {
            this.border = new BorderFormat(this);
            this.border.CopyFrom(other.border);
        }
        if (other.glow != null)
        {
            this.glow = new GlowFormat(this);
            this.glow.CopyFrom(other.glow);
        }
        if (other.GetCurrentLine() != null)
        {
            AttrList line = Line;
            if (line != null)
            {
                line.CopyFrom(other.GetCurrentLine());
            }
        }
        if (other.GetCurrentFill() != null)
        {
            AttributeRecord fill = Fill;
            if (fill != null)
            {
                fill.CopyFrom(other.GetCurrentFill());
            }
        }
    }

    /// <summary>
    /// Pushes the source's shadow state to the owner; owner kinds other than Block, Shape and
    /// Record are left untouched.
    /// </summary>
    internal void ApplyShadow()
    {
        if (ownerKind == FormatGroup.Block)
        {
            ((BlockContext)owner).SetHasShadow(HasShadow);
            return;
        }
        if (ownerKind == FormatGroup.Shape)
        {
            ((CellRecord3)owner).SetHasShadow(HasShadow);
            return;
        }
        if (ownerKind == FormatGroup.Record)
        {
            ((CellRecord7)owner).SetHasShadow(HasShadow);
        }
    }

    /// <summary>
    /// Pulls the shadow flag from the owner into the source. The flag is written only when it
    /// differs, because the HasShadow setter clears all effects first and would otherwise wipe
    /// existing effects. Example: owner reports true while no shadow exists, so a default shadow is
    /// created; owner reports true and one exists, so nothing changes.
    /// </summary>
    internal void LoadShadow()
    {
        bool known = false;
        bool hasShadow = false;
        if (ownerKind == FormatGroup.Block)
        {
            known = true;
            hasShadow = ((BlockContext)owner).GetHasShadow();
        }
        else if (ownerKind == FormatGroup.Shape)
        {
            known = true;
            hasShadow = ((CellRecord3)owner).GetHasShadow();
        }
        else if (ownerKind == FormatGroup.Record)
        {
            known = true;
            hasShadow = ((CellRecord7)owner).GetHasShadow();
        }
        // known stays false for other owner kinds, so their default false never removes an
        // existing shadow.
        if (known && HasShadow != hasShadow)
        {
            HasShadow = hasShadow;
        }
    }

    internal bool HasShadow
    {
        // Does not create a source; a missing source or shadow both read as false.
        get
        {
            if (source == null)
            {
                return false;
            }
            if (source.GetShadow() == null)
            {
                return false;
            }
            return true;
        }
        set
        {
            // Runs before the value check, so setting false and setting true both start from
            // cleared effects. Source is created here if needed.
            Source.ClearEffects();
            if (!value)
            {
                return;
            }
            // A new shadow always gets the same fixed values: solid black colour, direction,
            // distance and bottom alignment.
            CellFormat12 shadow = Source.CreateShadow();
            CellsColor color = new CellsColor(workbook);
            color.ColorValue.SetColor(BorderLineStyle.Solid, Color.Black.ToArgb());
            shadow.SetColor(color);
            shadow.Direction = 2700000;
            shadow.Distance = 35921;
            shadow.Alignment = RecordKind2.Bottom;
        }
    }

    /// <summary>
    /// Creates the border first if it does not exist, then sets its type to None.
    /// </summary>
    internal void RemoveBorderLine()
    {
        Border.SetType(CategoryType2.None);
    }

    /// <summary>
    /// Returns the owner's current line. Layer owners are themselves the line, Style maps to
    /// CurrentFormat, and kinds with no line case, such as SeriesFormat or Attribute, return null.
    /// </summary>
    internal AttrList GetCurrentLine()
    {
        switch (ownerKind)
        {
            case FormatGroup.CellFormat:
                return ((CellFormatSource)owner).GetCurrentLine();
            case FormatGroup.Builder:
                return ((AttributeBuilder)owner).CurrentLine();
            case FormatGroup.Record:
                return ((CellRecord7)owner).GetCurrentLine();
            case FormatGroup.Shape:
                // Shape owners whose shape kind has no outline line report no line at all.
                if (SkipsLine((CellRecord3)owner))
                {
                    return null;
                }
                return ((CellRecord3)owner).GetCurrentLine();
            case FormatGroup.Style:
                return ((StyleBundle)owner).CurrentFormat();
            case FormatGroup.Layer:
                return (AttrList)owner;
            case FormatGroup.Block:
                return ((BlockContext)owner).GetCurrentLine();
            default:
                return null;
        }
    }

    /// <summary>
    /// True for label or locked kinds other than Arc, for table kinds, and for Line and
    /// LineInverse. Example: an Arc of label kind passes the first test and is skipped only if it
    /// is also a table kind.
    /// </summary>
    private bool SkipsLine(CellRecord3 shape)
    {
        TokenKind5 kind = shape.GetShape().GetKind();
        bool labelOrLocked = ShapeCollection2.IsLabelKind(kind) || ShapeCollection2.IsLockedKind(kind);
        bool isTable = ShapeCollection2.IsTableKind(kind);
        if (labelOrLocked && kind != TokenKind5.Arc)
        {
            return true;
        }
        if (isTable)
        {
            return true;
        }
        if (kind == TokenKind5.Line)
        {
            return true;
        }
        return kind == TokenKind5.LineInverse;
    }

    /// <summary>
    /// Same dispatch as GetCurrentLine, but it calls each owner's plain line accessor instead of
    /// the current one; MergeFrom writes through this.
    /// </summary>
    internal AttrList Line
    {
        get
        {
            switch (ownerKind)
            {
                case FormatGroup.CellFormat:
                    return ((CellFormatSource)owner).GetLine();
                case FormatGroup.Builder:
                    return ((AttributeBuilder)owner).Line();
                case FormatGroup.Record:
                    return ((CellRecord7)owner).GetLine();
                case FormatGroup.Shape:
                    if (SkipsLine((CellRecord3)owner))
                    {
                        return null;
                    }
                    return ((CellRecord3)owner).GetLine();
                case FormatGroup.Style:
                    return ((StyleBundle)owner).Format();
                case FormatGroup.Layer:
                    return (AttrList)owner;
                case FormatGroup.Block:
                    return ((BlockContext)owner).GetLine();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Returns the owner's current fill. Attribute and AttributeCopy owners are returned as the
    /// fill itself, Style maps to CurrentBorders, and Layer uses GetFill here as well.
    /// </summary>
    internal AttributeRecord GetCurrentFill()
    {
        switch (ownerKind)
        {
            case FormatGroup.CellFormat:
                return ((CellFormatSource)owner).GetCurrentFill();
            case FormatGroup.SeriesFormat:
                return ((CellFormatSource)owner).GetCurrentSeriesFill();
            case FormatGroup.PointFormat:
                return ((CellFormatSource)owner).GetCurrentPointFill();
            case FormatGroup.BorderStyle:
                return ((BorderStyle4)owner).GetCurrentFill();
            case FormatGroup.Builder:
                return ((AttributeBuilder)owner).CurrentFill();
            case FormatGroup.Record:
                return ((CellRecord7)owner).GetCurrentFill();
            case FormatGroup.Attribute:
                return (AttributeRecord)owner;
            case FormatGroup.AttributeCopy:
                return (AttributeRecord)owner;
            case FormatGroup.Shape:
                return ((CellRecord3)owner).GetCurrentFill();
            case FormatGroup.Style:
                return ((StyleBundle)owner).CurrentBorders();
            case FormatGroup.Layer:
                return ((ColorLayer)owner).GetFill();
            case FormatGroup.Block:
                return ((BlockContext)owner).GetCurrentFill();
            case FormatGroup.SeriesLine:
                return ((CellData)owner).GetCurrentSeriesLineFill();
            case FormatGroup.DropLine:
                return ((CellData)owner).GetCurrentDropLineFill();
            case FormatGroup.HighLowLine:
                return ((CellData)owner).GetCurrentHighLowFill();
            case FormatGroup.Bar:
                return ((CellData)owner).GetCurrentBarFill();
            case FormatGroup.ShapeOutline:
                return ((CellRecord3)owner).GetCurrentOutlineFill();
            default:
                return null;
        }
    }

    /// <summary>
    /// Same dispatch as GetCurrentFill, with the plain accessors; MergeFrom copies into the result.
    /// </summary>
    internal AttributeRecord Fill
    {
        get
        {
            switch (ownerKind)
            {
                case FormatGroup.CellFormat:
                    return ((CellFormatSource)owner).GetFill();
                case FormatGroup.SeriesFormat:
                    return ((CellFormatSource)owner).GetSeriesFill();
                case FormatGroup.PointFormat:
                    return ((CellFormatSource)owner).GetPointFill();
                case FormatGroup.BorderStyle:
                    return ((BorderStyle4)owner).GetFill();
                case FormatGroup.Builder:
                    return ((AttributeBuilder)owner).Fill();
                case FormatGroup.Record:
                    return ((CellRecord7)owner).GetFill();
                case FormatGroup.Attribute:
                    return (AttributeRecord)owner;
                case FormatGroup.AttributeCopy:
                    return (AttributeRecord)owner;
                case FormatGroup.Shape:
                    return ((CellRecord3)owner).GetFill();
                case FormatGroup.Style:
                    return ((StyleBundle)owner).Borders();
                case FormatGroup.Layer:
                    return ((ColorLayer)owner).GetFill();
                case FormatGroup.Block:
                    return ((BlockContext)owner).GetFill();
                case FormatGroup.SeriesLine:
                    return ((CellData)owner).GetSeriesLineFill();
                case FormatGroup.DropLine:
                    return ((CellData)owner).GetDropLineFill();
                case FormatGroup.HighLowLine:
                    return ((CellData)owner).GetHighLowFill();
                case FormatGroup.Bar:
                    return ((CellData)owner).GetBarFill();
                case FormatGroup.ShapeOutline:
                    return ((CellRecord3)owner).GetOutlineFill();
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Reading creates both the source and its properties if either is missing.
    /// </summary>
    public CellStyleProperties Properties
    {
        get { return Source.GetOrCreateProperties(); }
    }

    /// <summary>
    /// Leaves a missing source missing instead of creating one just to clear it.
    /// </summary>
    public void ClearProperties()
    {
        if (source != null)
        {
            source.SetProperties((CellStyleProperties)null);
        }
    }

    /// <summary>
    /// False whenever the source or its properties are missing, without creating them.
    /// </summary>
    public bool HasColor()
    {
        if (source == null)
        {
            return false;
        }
        if (source.GetProperties() == null)
        {
            return false;
        }
        if (!source.GetProperties().HasColor())
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Created on first read with this collection as its parent.
    /// </summary>
    public TextFormat2 TextFormat
    {
        get
        {
            if (textFormat == null)
            {
                textFormat = new TextFormat2(this);
            }
            return textFormat;
        }
    }

    /// <summary>
    /// True only when both glow and border exist; either one alone gives false.
    /// </summary>
    public bool HasGlowAndBorder()
    {
        if (glow == null)
        {
            return false;
        }
        if (border == null)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Drops both components so later property reads build fresh defaults.
    /// </summary>
    public void ClearGlowAndBorder()
    {
        glow = null;
        border = null;
    }

    /// <summary>
    /// Reading returns 0 without creating a source when none exists; writing always creates one.
    /// </summary>
    public double Value
    {
        get
        {
            if (source == null)
            {
                return 0d;
            }
            return Source.GetValue();
        }
        set { Source.SetValue(value); }
    }

    /// <summary>
    /// Created on first read with this collection as its parent.
    /// </summary>
    public PageSetupEditor PageSetup
    {
        get
        {
            if (pageSetup == null)
            {
                pageSetup = new PageSetupEditor(this);
            }
            return pageSetup;
        }
    }

    /// <summary>
    /// No-op when no source exists, unlike the HasShadow setter, which creates one.
    /// </summary>
    public void ClearEffects()
    {
        if (source != null)
        {
            source.ClearEffects();
        }
    }

    /// <summary>
    /// True if the source holds a shadow or an edge; no source means false.
    /// </summary>
    public bool HasEffects()
    {
        if (source == null)
        {
            return false;
        }
        CellFormat12 shadow = source.GetShadow();
        BorderFormat2 edge = source.GetEdge();
        if (shadow != null)
        {
            return true;
        }
        if (edge != null)
        {
            return true;
        }
        return false;
    }
}
