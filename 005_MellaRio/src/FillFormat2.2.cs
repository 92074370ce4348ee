/*
 * Holds a cell's fill as a kind plus one handler object whose type matches that kind, and loads
 * that state from a record. SetKind is where the handler is swapped: it drops the handler for
 * Automatic and Unsupported and keeps it when it already has the right type. Otherwise it builds a
 * new handler from the shared source and context, then resets a CellFormat7 source through
 * ClearSource. The typed accessors return null, a default value, or throw unless the current kind
 * matches, so callers must set the kind first. LoadFromRecord maps a record's gradient type,
 * angle, focus and colour properties onto these setters. BuildRecord, ParseRecords and CopyChunk
 * turn a list of byte chunks into the property bag of a new RecordBuilder.
 */
using System;
using System.Security;
using System.Collections;
using System.Drawing;

internal partial class FillFormat2
{
    /// <summary>
    /// Per-kind handler: CellColorState for Solid, ColorScaleModel for Gradient, FormulaInfo for
    /// Texture, CellContent for Pattern, and null for Automatic, Unsupported or before any kind is
    /// set.
    /// </summary>
    private object handler;
    internal EvaluationContext Context;
    private object source;
    /// <summary>
    /// Set through SetKind, which keeps handler in step with it; CopyFrom reads another instance's
    /// value directly.
    /// </summary>
    private CellTypeKind kind;
    /// <summary>
    /// Set to true only by LoadFromRecord, for an Unspecified record whose check jeb fails; nothing
    /// in this class sets it back to false.
    /// </summary>
    internal bool IsUnsupported;

    /// <summary>
    /// Leaves kind and handler unset; a later SetKind, setter or LoadFromRecord establishes the
    /// fill.
    /// </summary>
    internal FillFormat2(object source, EvaluationContext context)
    {
        this.source = source;
        Context = context;
    }

    /// <summary>
    /// force makes LoadFromRecord read the record even while the record's batch is active.
    /// </summary>
    internal FillFormat2(RecordBuilder record, object source, EvaluationContext context, bool force)
    {
        this.source = source;
        Context = context;
        LoadFromRecord(record, force);
    }

    /// <summary>
    /// Automatic and Solid both report Solid, and any kind without a case, such as Unsupported,
    /// also falls through to Solid.
    /// </summary>
    public FillMode GetState()
    {
        switch (this.GetKind())
        {
            case CellTypeKind.Automatic:
            case CellTypeKind.Solid:
            {
                return FillMode.Solid;
            }

            case CellTypeKind.Gradient:
            {
                return FillMode.Gradient;
            }

            case CellTypeKind.Texture:
            {
                return FillMode.Texture;
            }

            case CellTypeKind.Pattern:
            {
                return FillMode.Pattern;
            }
        }

        return FillMode.Solid;
    }

    public CellTypeKind GetKind()
    {
        {
            return kind;
        }
    }

    /// <summary>
    /// FillMode.Solid maps to Automatic rather than Solid, so no CellColorState is created and
    /// GetStyleHandler then returns null, although GetState still reports Solid. A value outside
    /// the four cases leaves the kind unchanged.
    /// </summary>
    public void SetState(FillMode value)
    {
        switch (value)
        {
            case FillMode.Solid:
            {
                this.SetKind(CellTypeKind.Automatic);
                break;
            }

            case FillMode.Gradient:
            {
                this.SetKind(CellTypeKind.Gradient);
                break;
            }

            case FillMode.Texture:
            {
                this.SetKind(CellTypeKind.Texture);
                break;
            }

            case FillMode.Pattern:
            {
                this.SetKind(CellTypeKind.Pattern);
                break;
            }
        }
    }

    internal CellFormat7 GetSource()
    {
        if (source is CellFormat7)
            return (CellFormat7)source;
        return null;
    }

    /// <summary>
    /// The kind is stored before the switch, so the Get*Handler methods called afterwards pass
    /// their kind check.
    /// </summary>
    public void SetKind(CellTypeKind value)
    {
        kind = value;
        switch (value)
        {
            case CellTypeKind.Unsupported:
            case CellTypeKind.Automatic:
            {
                handler = null;
                break;
            }

            case CellTypeKind.Solid:
            {
                // An existing handler of the right type is reused, so setting the current kind
                // again keeps the fill's settings instead of rebuilding them.
                if (!(handler is CellColorState))
                {
                    handler = new CellColorState(source, Context);
                }

                this.ClearSource();
                break;
            }

            case CellTypeKind.Gradient:
            {
                if (!(handler is ColorScaleModel))
                {
                    handler = new ColorScaleModel(source, Context);
                }

                this.ClearSource();
                break;
            }

            case CellTypeKind.Texture:
            {
                if (!(handler is FormulaInfo))
                {
                    handler = new FormulaInfo(source, Context);
                }

                this.ClearSource();
                break;
            }

            case CellTypeKind.Pattern:
            {
                if (!(handler is CellContent))
                {
                    handler = new CellContent(source, Context);
                }

                this.ClearSource();
                break;
            }
        }
    }

    internal object GetSourceObject()
    {
        return source;
    }

    internal object GetActiveHandler()
    {
        return handler;
    }

    /// <summary>
    /// Returns null when the kind is not Gradient, otherwise creates the ColorScaleModel on first
    /// use; the other three handler getters follow the same pattern for their own kinds.
    /// </summary>
    public ColorScaleModel GetFillHandler()
    {
        if (GetKind() != CellTypeKind.Gradient)
            return null;
        if (!(handler is ColorScaleModel))
            handler = new ColorScaleModel(source, Context);
        return (ColorScaleModel)handler;
    }

    public FormulaInfo GetRichTextHandler()
    {
        if (GetKind() != CellTypeKind.Texture)
            return null;
        if (!(handler is FormulaInfo))
            handler = new FormulaInfo(source, Context);
        return (FormulaInfo)handler;
    }

    public CellColorState GetStyleHandler()
    {
        if (GetKind() != CellTypeKind.Solid)
            return null;
        if (!(handler is CellColorState))
            handler = new CellColorState(source, Context);
        return (CellColorState)handler;
    }

    public CellContent GetBorderHandler()
    {
        if (GetKind() != CellTypeKind.Pattern)
            return null;
        if (!(handler is CellContent))
            handler = new CellContent(source, Context);
        return (CellContent)handler;
    }

    /// <summary>
    /// Only a CellFormat7 source is reset; any other source, including null, is left alone.
    /// </summary>
    internal void ClearSource()
    {
        if (source is CellFormat7)
        {
            ((CellFormat7)source).oqs();
        }
    }

    /// <summary>
    /// Each gradient getter throws RecordException with InvalidOperation when the kind is not
    /// Gradient, instead of returning a default like the texture and pattern getters.
    /// </summary>
    public FrameKind GetFillMode()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        return GetFillHandler().tvb();
    }

    public FillStyle GetFillStyle()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        return GetFillHandler().tve();
    }

    public System.Drawing.Color GetForeColor()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        FrameKind frame = GetFillHandler().tvb();
        // A Preset gradient has no single fore colour, so that frame throws as well.
        if (frame != FrameKind.Preset)
            return GetFillHandler().tuy();
        throw new RecordException(ErrorCode.InvalidOperation, "");
    }

    public System.Drawing.Color GetBackColor()
    {
        if (GetKind() != CellTypeKind.Gradient)
        {
            throw new RecordException(ErrorCode.InvalidOperation, "");
        }

        FrameKind frame = GetFillHandler().tvb();
        // The back colour exists only for gradients with two colours; Preset and OneColor throw.
        switch (frame)
        {
            case FrameKind.Preset:
            case FrameKind.OneColor:
            {
                throw new RecordException(ErrorCode.InvalidOperation, "");
            }
        }

        return GetFillHandler().tuz();
    }

    public double GetFillOpacity()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        FrameKind frame = GetFillHandler().tvb();
        // Any frame other than OneColor reports opacity 0.0 instead of asking the handler.
        if (frame != FrameKind.OneColor)
            return 0.0;
        return GetFillHandler().tva();
    }

    public int GetFillAngle()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        return GetFillHandler().tvd();
    }

    public ColorKind GetFillExtent()
    {
        if (GetKind() != CellTypeKind.Gradient)
            throw new RecordException(ErrorCode.InvalidOperation, "");
        return GetFillHandler().tvc();
    }

    public void SetFill(System.Drawing.Color color, double degree, FillStyle style, int variant)
    {
        this.ClearSource();
        // SetKind(Gradient) ensures GetFillHandler returns a ColorScaleModel, so the tup call on
        // the next line never receives null.
        this.SetKind(CellTypeKind.Gradient);
        GetFillHandler().tup(color, degree, style, variant);
    }

    public void SetGradient(System.Drawing.Color foreColor, System.Drawing.Color backColor, FillStyle style, int variant)
    {
        this.ClearSource();
        this.SetKind(CellTypeKind.Gradient);
        GetFillHandler().tup(foreColor, backColor, style, variant);
    }

    public void SetFillRange(ColorKind preset, FillStyle style, int variant)
    {
        // ColorKind.None is ignored and the current fill stays as it was.
        if (preset == ColorKind.None)
            return;
        this.ClearSource();
        this.SetKind(CellTypeKind.Gradient);
        GetFillHandler().tup(preset, style, variant);
    }

    public ElementStyle GetRichText()
    {
        if (GetKind() != CellTypeKind.Texture)
            return ElementStyle.None;
        return GetRichTextHandler().aghl();
    }

    public void SetRichText(ElementStyle value)
    {
        // None is ignored; ClearSource runs only after the new style has been written.
        if (value == ElementStyle.None)
            return;
        this.SetKind(CellTypeKind.Texture);
        GetRichTextHandler().aghj(value);
        this.ClearSource();
    }

    public PatternKind2 GetBorderInfo()
    {
        if (GetKind() != CellTypeKind.Pattern)
            return PatternKind2.None;
        return GetBorderHandler().abbd();
    }

    public void SetBorderInfo(PatternKind2 value)
    {
        if (value == PatternKind2.None)
            return;
        this.SetKind(CellTypeKind.Pattern);
        GetBorderHandler().abbe(value);
        this.ClearSource();
    }

    /// <summary>
    /// Copies the kind first so that this instance has a handler of the matching type, then copies
    /// the handler contents across. Calling the other instance's getter creates its handler if it
    /// had none. IsUnsupported is not copied.
    /// </summary>
    internal void CopyFrom(FillFormat2 other)
    {
        this.SetKind(other.kind);
        switch (kind)
        {
            case CellTypeKind.Solid:
            {
                GetStyleHandler().CopyFrom(other.GetStyleHandler());
                break;
            }

            case CellTypeKind.Gradient:
            {
                GetFillHandler().tup(other.GetFillHandler());
                break;
            }

            case CellTypeKind.Texture:
            {
                GetRichTextHandler().aghj(other.GetRichTextHandler());
                break;
            }

            case CellTypeKind.Pattern:
            {
                GetBorderHandler().abbe(other.GetBorderHandler());
                break;
            }

            default:
            {
                handler = null;
                break;
            }
        }
    }

    public FillType3 GetHyperlink()
    {
        // Without a Texture kind or without the record returned by agho, the result is None rather
        // than an exception.
        if (GetKind() != CellTypeKind.Texture || GetRichTextHandler().agho() == null)
            return FillType3.None;
        return GetRichTextHandler().agho().hcm();
    }

    public void SetHyperlink(FillType3 value)
    {
        if (GetKind() != CellTypeKind.Texture)
            return;
        // The record is created on first write, so SetHyperlink and SetTextScale work on a texture
        // that had none; on other kinds both setters do nothing.
        if (GetRichTextHandler().agho() == null)
            GetRichTextHandler().aghj(new FlagsRecord3());
        GetRichTextHandler().agho().hcl(value);
    }

    public double GetTextScale()
    {
        // 100 is returned when there is no texture or no record, matching an unscaled default.
        if (GetKind() != CellTypeKind.Texture || GetRichTextHandler().agho() == null)
            return 100;
        return GetRichTextHandler().agho().hcn();
    }

    public void SetTextScale(double value)
    {
        if (GetKind() != CellTypeKind.Texture)
            return;
        if (GetRichTextHandler().agho() == null)
            GetRichTextHandler().aghj(new FlagsRecord3());
        GetRichTextHandler().agho().hcl(value);
    }

    public byte[] GetData()
    {
        if (GetKind() == CellTypeKind.Texture)
            return GetRichTextHandler().aghm();
        return null;
    }

    public void SetData(byte[] value)
    {
        this.SetKind(CellTypeKind.Texture);
        GetRichTextHandler().aghj(value);
        this.ClearSource();
    }

    /// <summary>
    /// Reads a RecordBuilder into this fill. Most branches set a fixed kind and return. The Shade,
    /// ShadeScale, ShadeCenter and ShadeShape types only pick a FillStyle in the switch, then fall
    /// through to the gradient code below. Unknown types and unmatched angles return without
    /// changing the fill.
    /// </summary>
    internal void LoadFromRecord(RecordBuilder record, bool force)
    {
        if (record.jdn.IsBatchActive() && !force)
            return;
        if (record == null)
            return;

        FillStyle style = FillStyle.Unknown;
        // The angle is truncated to an int before matching, so only whole-degree values hit the
        // cases below.
        int angle = (int)record.jea();
        GradientType type = record.jdp();

        switch (type)
        {
            case GradientType.Solid:
            {
                if (record.jha())
                {
                    this.SetKind(CellTypeKind.Solid);
                    GetStyleHandler().FillColor = record.jdr();
                    GetStyleHandler().BorderColor = record.jdw();
                    GetStyleHandler().TintRatio = record.jds();
                    return;
                }

                this.SetKind(CellTypeKind.Automatic);
                return;
            }

            // The kind comes from SetBorderInfo, which ignores a None value; the two colours are
            // then written to the pattern handler.
            case GradientType.Pattern:
            {
                this.SetBorderInfo(record.jeq());
                GetBorderHandler().abbh(record.jdr());
                GetBorderHandler().abbe(record.jdw());
                return;
            }

            // Texture and Picture load the same two values; Texture also calls jgn first and adds
            // a new DimensionEntry afterwards.
            case GradientType.Texture:
            {
                record.jgn();
                this.SetKind(CellTypeKind.Texture);
                GetRichTextHandler().aghi(record.jem());
                GetRichTextHandler().aghj(record.jds());
                GetRichTextHandler().aghj(new DimensionEntry());
                return;
            }

            case GradientType.Picture:
            {
                this.SetKind(CellTypeKind.Texture);
                GetRichTextHandler().aghi(record.jem());
                GetRichTextHandler().aghj(record.jds());
                return;
            }

            case GradientType.Shade:
            case GradientType.ShadeScale:
            {
                // Opposite angles share a style, for example 135 and -45 both give DiagonalDown.
                // An angle not listed, such as 30, returns with the fill unchanged.
                switch (angle)
                {
                    case 135:
                    case -45:
                        style = FillStyle.DiagonalDown;
                        break;

                    case 45:
                    case -135:
                        style = FillStyle.DiagonalUp;
                        break;

                    case 0:
                    case 180:
                        style = FillStyle.Vertical;
                        break;

                    case 90:
                    case 270:
                    case -90:
                        style = FillStyle.Horizontal;
                        break;

                    default:
                        return;
                }

                break;
            }

            case GradientType.ShadeCenter:
            {
                style = FillStyle.FromCorner;
                break;
            }

            case GradientType.ShadeShape:
            {
                style = FillStyle.FromCenter;
                break;
            }

            // No jha means Automatic; jha without jeb marks the fill Unsupported; otherwise it
            // loads as Solid the same way the Solid case does.
            case GradientType.Unspecified:
            {
                if (!record.jha())
                {
                    this.SetKind(CellTypeKind.Automatic);
                    return;
                }

                if (!record.jeb())
                {
                    this.SetKind(CellTypeKind.Unsupported);
                    IsUnsupported = true;
                    return;
                }

                this.SetKind(CellTypeKind.Solid);
                GetStyleHandler().FillColor = record.jdr();
                GetStyleHandler().BorderColor = record.jdw();
                GetStyleHandler().TintRatio = record.jds();
                return;
            }

            default:
                return;
        }

        // The kind is set here so that the handler calls below have a ColorScaleModel to work on.
        this.SetKind(CellTypeKind.Gradient);
        float focus = record.jed();
        int variant = 0;
        // Vertical, FromCorner and FromCenter are not linear, so a negative angle only swaps
        // variants for Horizontal and the diagonals.
        bool isLinear = style == FillStyle.Horizontal || style == FillStyle.DiagonalDown || style == FillStyle.DiagonalUp;

        // Focus values are compared exactly; any focus other than 1, 0, 0.5 or -0.5 leaves variant
        // at 0.
        if (focus == 1f)
        {
            variant = 1;
            if (style == FillStyle.FromCorner)
            {
                // When all four values are exactly 0.5, the corner style becomes FromCenter.
                // Otherwise jee and jeg choose the corner: for example jee 0 and jeg 1 give
                // variant 3, and jee 1 and jeg 0 give variant 2.
                if (record.jee() == 0.5 && record.jeg() == 0.5 && record.jeh() == 0.5 && record.jei() == 0.5)
                {
                    style = FillStyle.FromCenter;
                    if (record.jgu() && record.jgq() == ColorKind.None)
                        variant = 2;
                }
                else if (record.jee() == 0d)
                {
                    variant = record.jeg() != 0d ? 3 : 1;
                }
                else
                {
                    variant = record.jeg() != 0d ? 4 : 2;
                }
            }
        }
        else if (focus == 0f)
        {
            variant = 2;
        }
        else if (focus == 0.5f)
        {
            // Example: Horizontal at -90 with focus 0.5 gives variant 4, or 3 when jgu is set and
            // jgq is None; the -0.5 branch below mirrors this.
            if (isLinear && angle < 0)
            {
                variant = 4;
                if (record.jgu() && record.jgq() == ColorKind.None)
                    variant = 3;
            }
            else
            {
                variant = 3;
            }
        }
        else if (focus == -0.5f)
        {
            if (isLinear && angle < 0)
            {
                variant = 3;
                if (record.jgu() && record.jgq() == ColorKind.None)
                    variant = 4;
            }
            else
            {
                variant = 4;
            }
        }

        System.Drawing.Color foreColor = record.jdr();
        // A shade colour uses one colour and a degree taken from bits 16 to 23 of jdx, divided by
        // 512. Example: a byte of 128 gives 0.25, and with bit 256 clear the degree is 1 - 0.25 =
        // 0.75.
        if (record.jgw() == PropertyId.ShadeColor
            || (record.jgw() == PropertyId.ShadeExtended && (record.jdx() & 268435696) == 268435696))
        {
            int shade = record.jdx();
            double degree;
            if ((shade & 256) == 0)
                degree = 1d - ((shade & 16711680) >> 16) / 512d;
            else
                degree = ((shade & 16711680) >> 16) / 512d;
            this.SetFill(foreColor, degree, style, variant);
            return;
        }

        // Without a shade colour, jgu selects a colour range: with no preset, the handler receives
        // jgt's values directly; with a preset, SetFillRange applies it.
        if (record.jgu())
        {
            ColorKind preset = record.jgq();
            if (preset == ColorKind.None)
            {
                GetFillHandler().tup(record.jgt(), style, variant);
                return;
            }

            this.SetFillRange(preset, style, variant);
            return;
        }

        // The remaining case is a two-colour gradient from jdr and jdw.
        System.Drawing.Color backColor = record.jdw();
        this.SetGradient(foreColor, backColor, style, variant);
    }

    /// <summary>
    /// Returns null for a null or empty chunk list. The builder is created around the bag before
    /// ParseRecords fills that bag.
    /// </summary>
    internal RecordBuilder BuildRecord(System.Collections.ArrayList chunks)
    {
        PropertyBag2 bag;
        RecordBuilder builder;
        if (chunks == null || chunks.Count == 0)
        {
            return null;
        }

        bag = new PropertyBag2(this);
        builder = new RecordBuilder(null, bag, Context);
        ParseRecords(chunks, bag);
        return builder;
    }

    /// <summary>
    /// Reads a property table from the first chunk: an 8-byte header, then count entries of 6 bytes
    /// each (a 2-byte id and a 4-byte value). Complex data follows the table and may run across
    /// later chunks.
    /// </summary>
    internal static void ParseRecords(System.Collections.ArrayList chunks, PropertyBag2 bag)
    {
        byte[] data = (byte[])chunks[0];
        int offset = 0;
        // The first 16-bit header value shifted right by 4 gives the entry count.
        int count = System.BitConverter.ToInt16(data, offset) >> 4;
        offset += 8;
        // Complex data starts right after the table; for example, 3 entries put it at 8 + 18 = 26.
        int complexOffset = offset + count * 6;
        int chunkIndex = 0;

        for (int index = 0; index < count; index++)
        {
            ushort id = System.BitConverter.ToUInt16(data, offset);
            int value = System.BitConverter.ToInt32(data, offset + 2);
            // With bit 15 of the id clear, value is the property itself. With it set, value is the
            // byte length of complex data, and a length of 0 stores nothing.
            if ((id & 32768) == 0)
            {
                bag.SetValue(id, AccessFlags2.Simple, value);
            }
            else if (value != 0)
            {
                // A negative length or one longer than the bytes left stops parsing; properties
                // read before that point stay in the bag.
                if (value < 0 || value > GetRemainingLength(chunks, chunkIndex, complexOffset))
                    break;
                byte[] complexData = new byte[value];
                int[] position = CopyChunk(complexData, complexOffset, chunks, chunkIndex);
                complexOffset = position[0];
                chunkIndex = position[1];
                bag.SetValue(id, AccessFlags2.Complex, complexData);
            }

            offset += 6;
        }
    }

    /// <summary>
    /// Counts the bytes from offset in chunks[chunkIndex] to the end of the list, for example
    /// chunks of 40 and 100 bytes from offset 26 give 114; long keeps the sum from overflowing int.
    /// </summary>
    private static long GetRemainingLength(System.Collections.ArrayList chunks, int chunkIndex, int offset)
    {
        long remaining = -offset;
        for (int i = chunkIndex; i < chunks.Count; i++)
            remaining += ((byte[])chunks[i]).Length;
        return remaining;
    }

    /// <summary>
    /// Fills target from chunks starting at offset in chunks[chunkIndex], moving to the next chunk
    /// at offset 0 whenever one runs out. Returns the position just after the copied bytes as
    /// {offset, chunkIndex}. Example: 30 bytes from offset 26 of a 40-byte chunk take 14 bytes
    /// there and 16 from the next chunk, returning {16, index + 1}.
    /// </summary>
    internal static int[] CopyChunk(byte[] target, int offset, System.Collections.ArrayList chunks, int chunkIndex)
    {
        int written = 0;

        while (chunkIndex < chunks.Count)
        {
            byte[] chunk = (byte[])chunks[chunkIndex];
            int length = chunk.Length - offset;
            // When the current chunk holds enough bytes, the copy ends inside it, and the index
            // stays on that chunk even if it is used up exactly.
            if (target.Length - written <= length)
            {
                length = target.Length - written;
                System.Array.Copy(chunk, offset, target, written, length);
                offset += length;
                break;
            }

            System.Array.Copy(chunk, offset, target, written, length);
            offset = 0;
            written += length;
            chunkIndex++;
        }

        int[] position = new int[2];
        position[0] = offset;
        position[1] = chunkIndex;
        return position;
    }
}
