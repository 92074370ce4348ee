/*
 * Gathers the distinct colors used in a workbook into an array, in the order they are first met.
 * CollectColors walks the fonts, then the cell formats, then the conditional formats, and then
 * every chart on every sheet. Each Collect method reads the colors of one kind of object and
 * passes nested parts to the others, so a chart descends through its borders, series, points,
 * labels, fills and outlines. Every method appends to one shared ArrayList only through
 * AddUniqueColor. That method drops any color whose RGB is already present, so the walk order
 * decides which alpha variant is kept.
 */
using System;
using System.Drawing;
using System.Collections;

internal partial class ColorCollector
{
    internal static Color[] CollectColors(WorkbookContext context)
    {
        // This list is shared by every Collect call below and is the only place where duplicates
        // are filtered out.
        ArrayList arrayList = new ArrayList();
        for (int j = 0; j < context.GetWorkbook().GetFonts().Count; j++)
        {
            CollectLeaf((FontInfo2)context.GetWorkbook().GetFonts()[j], arrayList);
        }
        for (int i = 0; i < context.GetWorkbook().GetExtendedFormats().Count; i++)
        {
            CollectSection(context.GetWorkbook().GetExtendedFormats().GetFormat(i), arrayList);
        }
        for (int k = 0; k < context.GetWorkbook().GetConditionalFormats().Count; k++)
        {
            CollectContainer(context.GetWorkbook().GetConditionalFormats().GetItem(k), arrayList);
        }
        // GetWorkbook().Count bounds the GetSheet index, and each sheet's charts are walked in
        // index order.
        for (int l = 0; l < context.GetWorkbook().Count; l++)
        {
            ColorGroup charts = context.GetWorkbook().GetSheet(l).GetCharts();
            for (int m = 0; m < charts.Count; m++)
            {
                CollectTable(charts.GetChart(m), arrayList);
            }
        }
        Color[] result;
        // Copies the boxed entries into a typed array of the same length, so an empty workbook
        // yields an empty array rather than null.
        Color[] array = result = new Color[arrayList.Count];
        int colorCount;
        colorCount = 0;
        while (colorCount < arrayList.Count)
        {
            array[colorCount] = (Color)arrayList[colorCount];
            colorCount++;
        }
        return result;
    }

    /// <summary>
    /// The font color is gathered first in every case. A gradient format then adds both fill colors
    /// and returns before the fill pattern is read. Otherwise pattern 0 adds nothing, pattern 1
    /// adds only the fore color, and any other value adds both colors, so pattern 5, for example,
    /// adds both.
    /// </summary>
    internal static void CollectSection(CellFormat7 format, ArrayList colors)
    {
        CollectLeaf(format.GetFont(), colors);
        if (format.HasGradient())
        {
            AddUniqueColor(colors, format.GetForeColor());
            AddUniqueColor(colors, format.GetBackColor());
            return;
        }
        int num = (int)format.GetFillPattern();
        switch (num)
        {
            case 1:
                AddUniqueColor(colors, format.GetForeColor());
                break;
            case 0:
                break;
            default:
                AddUniqueColor(colors, format.GetForeColor());
                AddUniqueColor(colors, format.GetBackColor());
                break;
        }
    }

    /// <summary>
    /// Each part is gathered only when its flag is set on the format. The gradient check adds both
    /// fill colors whatever the flags are, and AddUniqueColor drops a color that has already been
    /// added this way.
    /// </summary>
    internal static void CollectContainer(CellFormat7 format, ArrayList colors)
    {
        if (format.IsFlagSet((ColorFlag)16))
        {
            CollectLeaf(format.GetFont(), colors);
        }
        if (format.IsFlagSet((ColorFlag)34))
        {
            AddUniqueColor(colors, format.GetForeColor());
        }
        if (format.IsFlagSet((ColorFlag)35))
        {
            AddUniqueColor(colors, format.GetBackColor());
        }
        if (format.HasGradient())
        {
            AddUniqueColor(colors, format.GetForeColor());
            AddUniqueColor(colors, format.GetBackColor());
        }
    }

    /// <summary>
    /// A font whose color is empty adds nothing.
    /// </summary>
    internal static void CollectLeaf(FontInfo2 font, ArrayList colors)
    {
        if (!font.GetColor().IsEmpty)
        {
            AddUniqueColor(colors, font.GetColor());
        }
    }

    /// <summary>
    /// The three elements cast at the start are read unconditionally, while the header element is
    /// optional. Borders count only when IsAltered is true. The diagonal border is also gated on
    /// DiagonalBorderField being non-null before DiagonalBorder() is read.
    /// </summary>
    internal static void CollectTable(SheetRenderer2 chart, ArrayList colors)
    {
        CollectItem((ElementState)chart.RowCursorValue(), colors);
        CollectItem((ElementState)chart.Layout(), colors);
        CollectItem((ElementState)chart.Tags(), colors);
        chart.ShapesField();
        if (chart.HeaderField() != null)
        {
            CollectItem((ElementState)chart.HeaderField(), colors);
        }
        if (chart.LeftBorder().IsAltered)
        {
            CollectWrapper(chart.LeftBorder(), colors);
        }
        if (chart.RightBorder().IsAltered)
        {
            CollectWrapper(chart.RightBorder(), colors);
        }
        if (chart.DiagonalBorderField() != null)
        {
            if (chart.DiagonalBorder().IsAltered)
            {
                CollectWrapper(chart.DiagonalBorder(), colors);
            }
        }
        if (chart.BottomBorder().IsAltered)
        {
            CollectWrapper(chart.BottomBorder(), colors);
        }
        if (chart.TopBorder().IsAltered)
        {
            CollectWrapper(chart.TopBorder(), colors);
        }
        // Each series goes through CollectRange, which descends into its labels, border, format
        // and per-point entries.
        for (int i = 0; i < chart.Cells().Count; i++)
        {
            CellValue2 series;
            series = chart.Cells().GetItem(i);
            CollectRange(series, colors);
        }
        // Frame and background colors are read only when the chart's color mode passes
        // ColorGroup.IsSupported.
        if (ColorGroup.IsSupported(chart.ColorModeValue()))
        {
            if (chart.GetFrameFormat() != null)
            {
                CollectReferences(chart.GetFrameFormat(), colors);
            }
            if (chart.GetBackground() != null)
            {
                CollectSwatch((ColorSwatch)chart.GetBackground(), colors);
            }
        }
    }

    /// <summary>
    /// The swatch is read first as an area fill, then its outline, if present, is read as a border.
    /// </summary>
    internal static void CollectSwatch(ColorSwatch swatch, ArrayList colors)
    {
        CollectEntry((AreaFill)swatch, colors);
        if (swatch.Outline != null)
        {
            CollectBlock(swatch.Outline, colors);
        }
    }

    /// <summary>
    /// Fill and border are both optional, and a null one is skipped.
    /// </summary>
    internal static void CollectReferences(ColorReference reference, ArrayList colors)
    {
        if (reference.GetFill() != null)
        {
            CollectEntry(reference.GetFill(), colors);
        }
        if (reference.GetBorder() != null)
        {
            CollectBlock(reference.GetBorder(), colors);
        }
    }

    internal static void CollectRange(CellValue2 series, ArrayList colors)
    {
        if (series.GetDataLabels() != null)
        {
            CollectItem((ElementState)series.GetDataLabels(), colors);
        }
        if (series.GetBorder() != null)
        {
            CollectBlock(series.GetBorder(), colors);
        }
        if (series.GetFormat() != null)
        {
            CollectReferences(series.GetFormat(), colors);
        }
        if (series.GetPoints() != null)
        {
            // Every entry in the points list is cast to CellRecord3, so the list must hold only
            // such records.
            ArrayList points = series.GetPoints().Items;
            for (int i = 0; i < points.Count; i++)
            {
                CollectStops((CellRecord3)points[i], colors);
            }
        }
    }

    internal static void CollectStops(CellRecord3 point, ArrayList colors)
    {
        if (point.GetDataLabels() != null)
        {
            CollectItem((ElementState)point.GetDataLabels(), colors);
        }
        if (point.GetBorder() != null)
        {
            CollectBlock(point.GetBorder(), colors);
        }
        if (point.GetFormat() != null)
        {
            CollectReferences(point.GetFormat(), colors);
        }
    }

    internal static void CollectWrapper(ShapeProperties properties, ArrayList colors)
    {
        CollectItem((ElementState)properties.PeekDrawing(), colors);
    }

    /// <summary>
    /// ResolveSurface serves only as the null test, and the colors are read from the object that
    /// BuildSurface returns.
    /// </summary>
    internal static void CollectItem(ElementState element, ArrayList colors)
    {
        if (element.ResolveSurface() != null)
        {
            CollectReferences(element.BuildSurface(), colors);
        }
        if (element.GetLink() != null)
        {
            CollectLeaf(element.GetLink(), colors);
        }
        if (element.GetBinding() != null)
        {
            CollectBlock(element.GetBinding(), colors);
        }
    }

    /// <summary>
    /// Hidden or automatic borders contribute nothing, so only visible lines with an explicit color
    /// are counted.
    /// </summary>
    internal static void CollectBlock(BorderInfo border, ArrayList colors)
    {
        if (border.IsVisible() && !border.IsAuto())
        {
            AddUniqueColor(colors, border.GetColor());
        }
    }

    /// <summary>
    /// Only fill type 2 contributes its color, and every other fill type is ignored.
    /// </summary>
    internal static void CollectEntry(AreaFill fill, ArrayList colors)
    {
        if (fill.GetFillType() == (AlignmentKind2)2)
        {
            AddUniqueColor(colors, fill.GetColor());
        }
    }

    // add unique colors
    internal static void AddUniqueColor(ArrayList colors, Color color)
    {
        // A linear scan compares only the low 24 bits of ToArgb, so alpha is ignored. For example,
        // an existing 0xFFFF0000 blocks a later 0x80FF0000, and the first one seen stays.
        // Insertion order is preserved, and the total cost grows quadratically with the number of
        // distinct colors.
        for (int i = 0; i < colors.Count; i++)
        {
            Color existing;
            existing = (Color)colors[i];
            if ((existing.ToArgb() & 0xFFFFFF) != (color.ToArgb() & 0xFFFFFF))
            {
                continue;
            }

            return;
        }
        colors.Add((object)color);
    }
}
