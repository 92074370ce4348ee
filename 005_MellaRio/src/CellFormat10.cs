/*
 * Holds an optional color, an integer ratio and an optional ParseOptions bag in which width is
 * stored under PropertyId.Width. Color and FormatData create their backing objects on first read,
 * while GetColor and GetFormatData return whatever is stored, possibly null. Width, RawWidth and
 * Proportion are three views of the same stored width value. Rotation reads and writes an alpha
 * item on the color, and CopyFrom rebuilds this instance's state from another one.
 */
using System;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellFormat10
{
    private SheetContext context;

    internal CellsColor ColorValue;

    private ParseOptions formatData;

    internal int RatioRaw;

    internal CellFormat10(SheetContext context)
    {
        this.context = context;
    }

    /// <summary>
    /// Only the color and a nonzero ratio count; a populated format bag alone does not make this
    /// return true.
    /// </summary>
    internal bool HasStyle()
    {
        if (ColorValue != null)
        {
            return true;
        }

        if (RatioRaw != 0)
        {
            return true;
        }

        return false;
    }

    public CellsColor Color
    {
        get
        {
            if (ColorValue == null)
            {
                ColorValue = new CellsColor(context.angw());
            }

            return ColorValue;
        }
        set
        {
            // A null assignment is ignored, so use SetColor to clear the color.
            if (value != null)
            {
                ColorValue = value;
            }
        }
    }

    internal CellsColor GetColor()
    {
        return ColorValue;
    }

    internal void SetColor(CellsColor color)
    {
        ColorValue = color;
    }

    internal ParseOptions GetFormatData()
    {
        return formatData;
    }

    internal ParseOptions FormatData
    {
        get
        {
            if (formatData == null)
            {
                formatData = new ParseOptions();
            }

            return formatData;
        }
    }

    internal int Width
    {
        get
        {
            object raw = FormatData.qxx(PropertyId.Width);
            if (raw != null)
            {
                // The stored value is scaled by 1000, so a stored 50000 reads as 50 and setting 50
                // stores 50000.
                return (int)raw / 1000;
            }

            return 100;
        }
        set
        {
            FormatData.qxw(PropertyId.Width, value * 1000);
        }
    }

    internal int RawWidth
    {
        get
        {
            object raw = FormatData.qxx(PropertyId.Width);
            if (raw != null)
            {
                return (int)raw;
            }

            // With nothing stored this gives 100, not the 100000 full scale that Proportion
            // assumes.
            return 100;
        }
        set
        {
            PropertyValue existing = FormatData.qxw(PropertyId.Width);
            if (existing == null)
            {
                FormatData.qxw(PropertyId.Width, value);
            }
            else
            {
                existing.awrd = value;
            }
        }
    }

    public double Proportion
    {
        get
        {
            // A RawWidth of 25000 gives 1 - 0.25 = 0.75; the default 100 gives 0.999, which rounds
            // to 1.0.
            return Math.Round(1.0 - (double)RawWidth / 100000.0, 2);
        }
        set
        {
            if (value > 1.0)
            {
                throw new FormulaException(ErrorCode3.ArgumentOutOfRange, "");
            }

            if (value < 0.0)
            {
                throw new FormulaException(ErrorCode3.ArgumentOutOfRange, "");
            }

            // Setting 0.75 stores (1 - 0.75) * 100000 = 25000, which reads back as 0.75.
            RawWidth = (int)((1.0 - value) * 100000.0);
        }
    }

    internal int Rotation
    {
        get
        {
            ItemIndex item = null;
            if (ColorValue != null && ColorValue.bbut.gxu() != null)
            {
                item = ColorValue.bbut.gxu().actl(ColorKind.Alpha);
            }

            if (item != null)
            {
                return item.index;
            }

            // Without a color or an alpha item, the getter reports 100000.
            return 100000;
        }
        set
        {
            // Going through Color rather than ColorValue creates the color first if it is absent.
            Color.bbut.gxv().actl(ColorKind.Alpha, value);
        }
    }

    public double Ratio
    {
        get
        {
            return RatioRaw / BlankValue.map;
        }
        set
        {
            RatioRaw = (int)(value * BlankValue.map);
        }
    }

    internal void CopyFrom(CellFormat10 other)
    {
        // If the source has no color, this instance keeps its current color instead of clearing
        // it.
        if (other.ColorValue != null)
        {
            ColorValue = new CellsColor(context.angw());
            ColorValue.bbut = other.ColorValue.bbut;
        }

        RatioRaw = other.RatioRaw;
        if (other.formatData != null)
        {
            // The format bag is rebuilt from the source's entries, or set to null when the source
            // has none.
            formatData = new ParseOptions();
            formatData.qxw(other.formatData);
        }
        else
        {
            formatData = null;
        }
    }
}
