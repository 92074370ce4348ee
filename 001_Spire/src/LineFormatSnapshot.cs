/*
 * Captures a line's drawing settings as plain fields, so they can be kept and compared apart from
 * the source format: width, fill, dash, cap, compound style, pen alignment, join, miter limit and
 * both line ends. CopyFrom overwrites most fields from a TextLineFormat. CopyFromChecked takes
 * only the values the source defines, so calling it on successive formats layers them, with later
 * ones winning. Equality checks the fill and the scalar settings it lists, using tolerance helpers
 * for width and miter limit. MetaRecord checks a signature, then reads a fixed sequence of numeric
 * fields and writes them back in the same order.
 */
using System;
using System.IO;
using Spire.Presentation;
using Spire.Presentation.Drawing;
using static Spire.Presentation.Drawing.ColorFormat;

/// <summary>
/// 线条格式类
/// </summary>
internal class LineFormatSnapshot : LineFormatBase
{
    /// <summary>
    /// 线条的宽度
    /// </summary>
    private double width = 0.75;

    /// <summary>
    /// CopyFromChecked replaces this with a new instance when the fill type changes, so a reference
    /// taken earlier from FillFormat will not see later updates.
    /// </summary>
    private FillFormatData fillFormat;
    private LineDashStyleType dashStyle;
    private float[] dashArray;
    /// <summary>
    /// These initial values survive whenever CopyFromChecked sees undefined source values. For
    /// example, a snapshot from the parameterless constructor keeps a 10.0 miter limit and medium
    /// end sizes until some source defines them.
    /// </summary>
    private LineCapStyle capStyle = LineCapStyle.Flat;
    private TextLineStyle compoundStyle;
    private PenAlignmentType penAlignment;
    private LineJoinType joinStyle = LineJoinType.Miter;
    private float miterLimit = 10.0f;
    private LineEndType beginType;
    private LineEndType endType;
    private LineEndWidth beginWidth = LineEndWidth.Medium;
    private LineEndWidth endWidth = LineEndWidth.Medium;
    private LineEndLength beginLength = LineEndLength.Medium;
    private LineEndLength endLength = LineEndLength.Medium;

    /// <summary>
    /// The fill must exist before CopyFrom runs, because CopyFrom merges into the existing fill
    /// instead of creating one.
    /// </summary>
    internal LineFormatSnapshot()
    {
        this.fillFormat = new FillFormatData();
    }

    /// <summary>
    /// Chaining to the parameterless constructor first guarantees fillFormat is non-null when
    /// CopyFrom merges into it.
    /// </summary>
    internal LineFormatSnapshot(TextLineFormat format, ActiveSlide slide, ColorTransform colorTransform)
        : this()
    {
        this.CopyFrom(format, slide, colorTransform);
    }

    /// <summary>
    /// 获取线条的宽度
    /// </summary>
    public double Width
    {
        get
        {
            return this.width;
        }
    }

    /// <summary>
    /// 线条的填充格式
    /// </summary>
    public FillFormatData FillFormat
    {
        get
        {
            return this.fillFormat;
        }
    }

    /// <summary>
    /// 线条的虚线样式
    /// </summary>
    public LineDashStyleType DashStyle
    {
        get
        {
            return dashStyle;
        }
    }

    public float[] DashArray
    {
        get
        {
            return dashArray;
        }
    }

    /// <summary>
    /// 线条末端的样式
    /// </summary>
    public LineCapStyle CapStyle
    {
        get
        {
            return capStyle;
        }
    }

    public TextLineStyle CompoundStyle
    {
        get
        {
            return compoundStyle;
        }
    }

    /// <summary>
    /// 笔的对齐方式
    /// </summary>
    public PenAlignmentType PenAlignment
    {
        get
        {
            return penAlignment;
        }
    }

    public LineJoinType JoinStyle
    {
        get
        {
            return joinStyle;
        }
    }

    public float MiterLimit
    {
        get
        {
            return miterLimit;
        }
    }

    public LineEndType BeginType
    {
        get
        {
            return beginType;
        }
    }

    public LineEndType EndType
    {
        get
        {
            return endType;
        }
    }

    public LineEndWidth BeginWidth
    {
        get
        {
            return beginWidth;
        }
    }

    public LineEndWidth EndWidth
    {
        get
        {
            return endWidth;
        }
    }

    public LineEndLength BeginLength
    {
        get
        {
            return beginLength;
        }
    }

    public LineEndLength EndLength
    {
        get
        {
            return endLength;
        }
    }

    internal void CopyFrom(TextLineFormat format, ActiveSlide slide, ColorTransform colorTransform)
    {
        // A null source only resets the fill; every other field keeps its current value.
        if (format == null)
        {
            this.fillFormat = new FillFormatData();
        }
        else
        {
            // Merges the source fill into the existing instance rather than replacing it, even
            // when the fill type differs, unlike CopyFromChecked.
            this.fillFormat.mmh(format.FillFormat, slide, colorTransform);
            this.dashStyle = format.DashStyle;
            this.width = format.Width;
            this.capStyle = format.CapStyle;
            this.compoundStyle = format.Style;
            this.penAlignment = format.Alignment;
            this.joinStyle = format.JoinStyle;
            this.miterLimit = format.MiterLimit;
            this.beginType = format.LineBeginType;
            this.endType = format.LineEndType;
            this.beginWidth = format.LineBeginWidth;
            this.endWidth = format.LineEndWidth;
            this.beginLength = format.LineBeginLength;
            this.endLength = format.LineEndLength;
        }
    }

    /// <summary>
    /// Overlays only the settings the source defines, skipping any field whose source value is its
    /// sentinel (None, UnDefined or NaN). For example, if the snapshot's width is 0.75, a source
    /// Width of NaN keeps 0.75, while a source Width of 2.0 overwrites it.
    /// </summary>
    internal void CopyFromChecked(TextLineFormat format, ActiveSlide slide, ColorTransform colorTransform)
    {
        if (format == null)
        {
            return;
        }
        // An undefined fill type leaves the current fill untouched. Otherwise, a changed type gets
        // a fresh FillFormatData and a matching type is merged in place.
        if (format.FillFormat.FillType != FillFormatType.UnDefined)
        {
            if (this.fillFormat.mmb != format.FillFormat.FillType)
            {
                this.fillFormat = new FillFormatData(format.FillFormat, slide, colorTransform);
            }
            else
            {
                this.fillFormat.mmh(format.FillFormat, slide, colorTransform);
            }
        }
        if (format.DashStyle != LineDashStyleType.None)
        {
            this.dashStyle = format.DashStyle;
        }
        // NaN marks the floating-point settings as undefined and never equals itself, so a
        // comparison against a sentinel value would not work here; IsNaN is required.
        if (!double.IsNaN(format.Width))
        {
            this.width = format.Width;
        }
        if (format.CapStyle != LineCapStyle.None)
        {
            this.capStyle = format.CapStyle;
        }
        if (format.Style != TextLineStyle.None)
        {
            this.compoundStyle = format.Style;
        }
        if (format.Alignment != PenAlignmentType.None)
        {
            this.penAlignment = format.Alignment;
        }
        if (format.JoinStyle != LineJoinType.None)
        {
            this.joinStyle = format.JoinStyle;
        }
        if (!float.IsNaN(format.MiterLimit))
        {
            this.miterLimit = format.MiterLimit;
        }
        if (format.LineBeginType != LineEndType.UnDefined)
        {
            this.beginType = format.LineBeginType;
        }
        if (format.LineEndType != LineEndType.UnDefined)
        {
            this.endType = format.LineEndType;
        }
        if (format.LineBeginWidth != LineEndWidth.None)
        {
            this.beginWidth = format.LineBeginWidth;
        }
        if (format.LineEndWidth != LineEndWidth.None)
        {
            this.endWidth = format.LineEndWidth;
        }
        if (format.LineBeginLength != LineEndLength.None)
        {
            this.beginLength = format.LineBeginLength;
        }
        if (format.LineEndLength != LineEndLength.None)
        {
            this.endLength = format.LineEndLength;
        }
    }

    /// <summary>
    /// Passes any LineFormatSnapshot on to the typed overload; null or any other type yields false.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is LineFormatSnapshot)
        {
            return this.Equals((LineFormatSnapshot)obj);
        }
        return false;
    }

    /// <summary>
    /// 比较两个线型
    /// </summary>
    /// <param name="other">线型A</param>
    /// <returns>两个线型是否相同</returns>
    public bool Equals(LineFormatSnapshot other)
    {
        if (other == null)
        {
            return false;
        }
        // Width and miter limit go through the GraphicsUtils tolerance helpers rather than exact
        // equality; the enum settings must match exactly.
        if (this.fillFormat.Equals(other.fillFormat) && GraphicsUtils.AreDoublesEqual(this.width, other.width)
            && this.capStyle == other.capStyle && this.compoundStyle == other.compoundStyle && this.penAlignment == other.penAlignment
            && this.joinStyle == other.joinStyle && GraphicsUtils.AreFloatsEqual(this.miterLimit, other.miterLimit) && this.beginType == other.beginType
            && this.endType == other.endType && this.beginWidth == other.beginWidth && this.endWidth == other.endWidth
            && this.beginLength == other.beginLength && this.endLength == other.endLength)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the same value for every instance, which stays consistent with Equals however the
    /// fields differ, at the cost of all snapshots sharing one hash bucket.
    /// </summary>
    public override int GetHashCode()
    {
        return typeof(LineFormatSnapshot).GetHashCode();
    }
}

/// <summary>
/// Holds a fixed-layout record: a signature followed by sixteen numeric values, of which value04
/// and value16 are unsigned and the rest signed.
/// </summary>
internal class MetaRecord
{
    internal uint signature;

    internal short value01;

    internal short value02;

    internal short value03;

    internal ushort value04;

    internal short value05;

    internal short value06;

    internal short value07;

    internal short value08;

    internal short value09;

    internal short value10;

    internal short value11;

    internal short value12;

    internal short value13;

    internal short value14;

    internal short value15;

    internal ushort value16;

    /// <summary>
    /// Reads the fields strictly in declaration order. A signature other than 65536 throws before
    /// any value is read, so no partly filled record is returned.
    /// </summary>
    internal MetaRecord(RecordReader reader)
    {
        this.signature = reader.__n7902699be42c8a8e46fbbb45();
        if (this.signature != 65536u)
        {
            throw new NotSupportedException("线型存储格式xml的版本不是2003!");
        }
        this.value01 = reader.__ne7f6c011776e8db7cd330b54();
        this.value02 = reader.__ne7f6c011776e8db7cd330b54();
        this.value03 = reader.__ne7f6c011776e8db7cd330b54();
        this.value04 = reader.__n19581e27de7ced00ff1ce50b();
        this.value05 = reader.__ne7f6c011776e8db7cd330b54();
        this.value06 = reader.__ne7f6c011776e8db7cd330b54();
        this.value07 = reader.__ne7f6c011776e8db7cd330b54();
        this.value08 = reader.__ne7f6c011776e8db7cd330b54();
        this.value09 = reader.__ne7f6c011776e8db7cd330b54();
        this.value10 = reader.__ne7f6c011776e8db7cd330b54();
        this.value11 = reader.__ne7f6c011776e8db7cd330b54();
        this.value12 = reader.__ne7f6c011776e8db7cd330b54();
        this.value13 = reader.__ne7f6c011776e8db7cd330b54();
        this.value14 = reader.__ne7f6c011776e8db7cd330b54();
        this.value15 = reader.__ne7f6c011776e8db7cd330b54();
        this.value16 = reader.__n19581e27de7ced00ff1ce50b();
    }

    /// <summary>
    /// Writes the fields in the same order, and with the same signed or unsigned calls, as the
    /// constructor reads them, so the two methods must change together.
    /// </summary>
    internal void WriteTo(RecordWriter writer)
    {
        writer.__n6b86b273ff34fce19d6b804e(this.signature);
        writer.__n4b227777d4dd1fc61c6f884f(this.value01);
        writer.__n4b227777d4dd1fc61c6f884f(this.value02);
        writer.__n4b227777d4dd1fc61c6f884f(this.value03);
        writer.__nd4735e3a265e16eee03f5971(this.value04);
        writer.__n4b227777d4dd1fc61c6f884f(this.value05);
        writer.__n4b227777d4dd1fc61c6f884f(this.value06);
        writer.__n4b227777d4dd1fc61c6f884f(this.value07);
        writer.__n4b227777d4dd1fc61c6f884f(this.value08);
        writer.__n4b227777d4dd1fc61c6f884f(this.value09);
        writer.__n4b227777d4dd1fc61c6f884f(this.value10);
        writer.__n4b227777d4dd1fc61c6f884f(this.value11);
        writer.__n4b227777d4dd1fc61c6f884f(this.value12);
        writer.__n4b227777d4dd1fc61c6f884f(this.value13);
        writer.__n4b227777d4dd1fc61c6f884f(this.value14);
        writer.__n4b227777d4dd1fc61c6f884f(this.value15);
        writer.__nd4735e3a265e16eee03f5971(this.value16);
    }

    /// <summary>
    /// Creates the stream, fills it through WriteTo and returns it; the caller owns the returned
    /// MemoryStream and is responsible for disposing it.
    /// </summary>
    internal MemoryStream ToStream()
    {
        MemoryStream result = new MemoryStream();
        RecordWriter writer = new RecordWriter(result);
        this.WriteTo(writer);
        writer.__nd4735e3a265e16eee03f5971();
        return result;
    }
}
