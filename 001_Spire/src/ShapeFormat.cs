/*
 * Holds a width plus ten formatting settings, among them the type, width and length of the head
 * and tail arrows. Every property stores its value directly except Width, whose setter raises
 * small positive widths to 1. IsEqual compares two instances field by field, and Clone rebuilds a
 * fresh instance by copying every property through these same setters.
 */
using System;

internal class ShapeFormat : ICloneable, FormatBase
{
    private double _width;
    private AlignmentMode2 _fill;
    private ColorSlot _style;
    private ViewMode _mode;
    private FillStyle3 _endCap;
    private ArrowType _headType;
    private ArrowSize _headWidth;
    private ArrowLength _headLength;
    private ArrowType _tailType;
    private ArrowSize _tailWidth;
    private ArrowLength _tailLength;

    internal ShapeFormat()
    {
        // Mode and EndCap are not set here, so they keep their type's default value.
        this._width = 1d;
        this._fill = AlignmentMode2.None;
        this._style = ColorSlot.Default;
        this._headType = ArrowType.None;
        this._headWidth = ArrowSize.Small;
        this._headLength = ArrowLength.Short;
        this._tailType = ArrowType.None;
        this._tailWidth = ArrowSize.Small;
        this._tailLength = ArrowLength.Short;
    }

    public double Width
    {
        get
        {
            return this._width;
        }
        set
        {
            // Widths strictly between 0 and 1 are raised to 1, so 0.5 is stored as 1. Zero,
            // negative values and values of 1 or more are stored unchanged: 0 stays 0 and 2.5
            // stays 2.5.
            if (value > 0d && value < 1d)
            {
                this._width = 1d;
            }
            else
            {
                this._width = value;
            }
        }
    }

    public AlignmentMode2 Fill
    {
        get
        {
            return this._fill;
        }
        set
        {
            this._fill = value;
        }
    }

    public ColorSlot Style
    {
        get
        {
            return this._style;
        }
        set
        {
            this._style = value;
        }
    }

    public ViewMode Mode
    {
        get
        {
            return this._mode;
        }
        set
        {
            this._mode = value;
        }
    }

    public FillStyle3 EndCap
    {
        get
        {
            return this._endCap;
        }
        set
        {
            this._endCap = value;
        }
    }

    public ArrowType HeadType
    {
        get
        {
            return this._headType;
        }
        set
        {
            this._headType = value;
        }
    }

    public ArrowSize HeadWidth
    {
        get
        {
            return this._headWidth;
        }
        set
        {
            this._headWidth = value;
        }
    }

    public ArrowLength HeadLength
    {
        get
        {
            return this._headLength;
        }
        set
        {
            this._headLength = value;
        }
    }

    public ArrowType TailType
    {
        get
        {
            return this._tailType;
        }
        set
        {
            this._tailType = value;
        }
    }

    public ArrowSize TailWidth
    {
        get
        {
            return this._tailWidth;
        }
        set
        {
            this._tailWidth = value;
        }
    }

    public ArrowLength TailLength
    {
        get
        {
            return this._tailLength;
        }
        set
        {
            this._tailLength = value;
        }
    }

    /// <summary>
    /// Returns true only when all eleven properties match and this instance has neither a head nor
    /// a tail arrow, so two identical formats with arrows compare as unequal. other must not be
    /// null, because its properties are read directly.
    /// </summary>
    internal bool IsEqual(ShapeFormat other)
    {
        if (this.Width != other.Width)
        {
            return false;
        }
        if (this.Fill != other.Fill)
        {
            return false;
        }
        if (this.Style != other.Style)
        {
            return false;
        }
        if (this.Mode != other.Mode)
        {
            return false;
        }
        if (this.EndCap != other.EndCap)
        {
            return false;
        }
        if (this.HeadType != other.HeadType)
        {
            return false;
        }
        if (this.HeadWidth != other.HeadWidth)
        {
            return false;
        }
        if (this.HeadLength != other.HeadLength)
        {
            return false;
        }
        if (this.TailType != other.TailType)
        {
            return false;
        }
        if (this.TailWidth != other.TailWidth)
        {
            return false;
        }
        if (this.TailLength != other.TailLength)
        {
            return false;
        }
        // This point is reached only when every property matches, so checking this instance's
        // arrow types also covers other's.
        if (this.HeadType != ArrowType.None)
        {
            return false;
        }
        return this.TailType == ArrowType.None;
    }

    public object Clone()
    {
        ShapeFormat copy = new ShapeFormat();
        // Width goes through the clamping setter, but a stored width never lies strictly between 0
        // and 1, so the copy keeps the same value.
        copy.Width = this.Width;
        copy.Fill = this.Fill;
        copy.Style = this.Style;
        copy.Mode = this.Mode;
        copy.EndCap = this.EndCap;
        copy.HeadType = this.HeadType;
        copy.HeadWidth = this.HeadWidth;
        copy.HeadLength = this.HeadLength;
        copy.TailType = this.TailType;
        copy.TailWidth = this.TailWidth;
        copy.TailLength = this.TailLength;
        return copy;
    }
}
