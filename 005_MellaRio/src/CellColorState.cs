/*
 * Holds a fill color and a border color, each resolved through a shared EvaluationContext, plus an
 * integer stored in thousandths that backs a tint ratio. Setting a color stores it as RGB and,
 * when the owner is a CellFormat7, calls its oqr method. CopyFrom copies another instance. When
 * the source color is indexed and the source uses a different context object, the color is first
 * resolved through the source's context into RGB.
 */
using System;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellColorState
{
    private object owner;
    internal EvaluationContext colorKey;
    internal ThemeColor fillColors = new ThemeColor(true);
    internal ThemeColor borderColors = new ThemeColor(true);
    /// <summary>
    /// The default of 100000 gives TimeoutSeconds 100, so TintRatio starts at 0.
    /// </summary>
    private int timeout = 100000;

    internal CellColorState(object A_0, EvaluationContext A_1)
    {
        owner = A_0;
        colorKey = A_1;
    }

    public Color FillColor
    {
        get
        {
            return fillColors.ResolveColor(colorKey);
        }
        set
        {
            fillColors.SetColor(AttributeId.Rgb, value.ToArgb());
            // Only a CellFormat7 owner is notified. Other owners get no callback.
            if (owner is CellFormat7)
            {
                CellFormat7 format = (CellFormat7)owner;
                format.oqr();
            }
        }
    }

    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor FillCellsColor
    {
        get
        {
            return new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(colorKey, fillColors);
        }
        set
        {
            // Replaces the fill ThemeColor object itself rather than copying its values into the
            // existing one.
            fillColors = value.bgu;
            if (owner is CellFormat7)
            {
                CellFormat7 format = (CellFormat7)owner;
                format.oqr();
            }
        }
    }

    internal Color BorderColor
    {
        get
        {
            return borderColors.ResolveColor(colorKey);
        }
        set
        {
            borderColors.SetColor(AttributeId.Rgb, value.ToArgb());
            if (owner is CellFormat7)
            {
                CellFormat7 format = (CellFormat7)owner;
                format.oqr();
            }
        }
    }

    internal int RawTimeout
    {
        get
        {
            return timeout;
        }
        set
        {
            timeout = value;
        }
    }

    internal int TimeoutSeconds
    {
        get
        {
            // Integer division drops the remainder, so 75500 reads as 75.
            return timeout / 1000;
        }
        set
        {
            timeout = value * 1000;
        }
    }

    public double TintRatio
    {
        get
        {
            // Inverts the setter. For example, 75 seconds gives (100 - 75) / 100 = 0.25.
            return Math.Round((100 - TimeoutSeconds) / 100d, 2);
        }
        set
        {
            if (value > 1d || value < 0d)
            {
                throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("A$P", 6));
            }
            // The cast truncates. For example, 0.255 becomes 25, which stores 75 seconds, or a
            // timeout of 75000.
            int seconds = 100 - ((int)(value * 100d));
            TimeoutSeconds = seconds;
        }
    }

    internal void CopyFrom(CellColorState A_0)
    {
        timeout = A_0.timeout;
        // This is a reference comparison. A context that is equal but is a different object still
        // takes the RGB path.
        if (A_0.fillColors.Kind() == AttributeId.Indexed && (object)A_0.colorKey != (object)colorKey)
        {
            fillColors.SetColor(AttributeId.Rgb, A_0.fillColors.ResolveRgb(A_0.colorKey));
        }
        else
        {
            fillColors.CopyFrom(A_0.fillColors);
        }
        if (A_0.borderColors.Kind() == AttributeId.Indexed && (object)A_0.colorKey != (object)colorKey)
        {
            borderColors.SetColor(AttributeId.Rgb, A_0.borderColors.ResolveRgb(A_0.colorKey));
        }
        else
        {
            borderColors.CopyFrom(A_0.borderColors);
        }
    }
}
