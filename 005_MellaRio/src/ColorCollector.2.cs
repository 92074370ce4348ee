/*
 * Gathers the distinct colors a workbook uses, for fonts, named styles, cell styles and each
 * sheet's conditional rules, into one list kept in first-seen order. Many Collect overloads share
 * one ArrayList, and the static type of the argument picks the overload, so the casts decide which
 * parts of an object are visited. Every addition goes through AddDistinct, which compares only the
 * RGB part of a color. The result is copied into a Color array at the end.
 */
using System.Collections;
using System.Drawing;

internal partial class ColorCollector
{
    internal static Color[] Collect(EvaluationContext context)
    {
        ArrayList colors = new ArrayList();

        for (int i = 0; i < context.Workbook().Fonts().Count; i++)
        {
            CellData3 font = (CellData3)context.Workbook().Fonts()[i];
            // The cast picks the font overload, which skips fonts whose color is empty.
            Collect(font, colors);
        }

        for (int i = 0; i < context.Workbook().NamedStyles().Count; i++)
        {
            CellStyle5 style = context.Workbook().NamedStyles().GetNamedStyle(i);
            // Named styles go through CollectNode, which ignores the IsSet flags, while the cell
            // styles below add only the parts whose flags are set.
            CollectNode(style, colors);
        }

        for (int i = 0; i < context.Workbook().Styles().Count; i++)
        {
            CellStyle5 style = context.Workbook().Styles().GetStyle(i);
            Collect(style, colors);
        }

        for (int sheetIndex = 0; sheetIndex < context.Workbook().Count; sheetIndex++)
        {
            AttributeRules rules = context.Workbook().GetSheet(sheetIndex).ConditionalRules();
            for (int i = 0; i < rules.Count; i++)
                Collect(rules.GetRule(i), colors);
        }

        // The order of the array is the order in which each color was first met.
        Color[] result = new Color[colors.Count];
        for (int i = 0; i < colors.Count; i++)
            result[i] = (Color)colors[i];
        return result;
    }

    /// <summary>
    /// A gradient adds both colors and stops. Otherwise the fill pattern decides: None adds no fill
    /// color, Solid adds only the foreground, and any other pattern adds both colors. The font
    /// color is added in every case.
    /// </summary>
    internal static void CollectNode(CellStyle5 style, ArrayList colors)
    {
        Collect(style.Font(), colors);

        if (style.HasGradient())
        {
            AddDistinct(colors, style.ForegroundColor());
            AddDistinct(colors, style.BackgroundColor());
            return;
        }

        switch (style.Pattern())
        {
            case BorderStyle2.None:
                return;
            case BorderStyle2.Solid:
                AddDistinct(colors, style.ForegroundColor());
                return;
            default:
                AddDistinct(colors, style.ForegroundColor());
                AddDistinct(colors, style.BackgroundColor());
                return;
        }
    }

    internal static void Collect(CellStyle5 style, ArrayList colors)
    {
        if (style.IsSet(RecordFlag.Font))
            Collect(style.Font(), colors);

        if (style.IsSet(RecordFlag.ForegroundColor))
            AddDistinct(colors, style.ForegroundColor());

        if (style.IsSet(RecordFlag.BackgroundColor))
            AddDistinct(colors, style.BackgroundColor());

        // A gradient adds both colors even when their flags are clear. If the flags were set, the
        // duplicates are dropped by AddDistinct.
        if (style.HasGradient())
        {
            AddDistinct(colors, style.ForegroundColor());
            AddDistinct(colors, style.BackgroundColor());
        }
    }

    internal static void Collect(CellData3 font, ArrayList colors)
    {
        Color color = font.GetColor();
        // An empty Color has an ARGB of 0, which would match black once the alpha is masked off,
        // so without this check an unset font color would take the place of black.
        if (!color.IsEmpty)
            AddDistinct(colors, color);
    }

    internal static void Collect(WorkbookContext2 sheet, ArrayList colors)
    {
        // The casts send these records to the RecordBase5 overload, which visits line, fill and
        // shadow.
        Collect((RecordBase5)sheet.PageSetup(), colors);
        Collect((RecordBase5)sheet.HeaderFooter(), colors);
        Collect((RecordBase5)sheet.SheetView(), colors);
        sheet.EnsureInitialized();

        if (sheet.TabRecord() != null)
            Collect((RecordBase5)sheet.TabRecord(), colors);

        if (sheet.Pictures().HasItems())
            Collect(sheet.Pictures(), colors);

        if (sheet.Shapes().HasItems())
            Collect(sheet.Shapes(), colors);

        if (sheet.ChartHost() != null && sheet.Charts().HasItems())
            Collect(sheet.Charts(), colors);

        if (sheet.Comments().HasItems())
            Collect(sheet.Comments(), colors);

        if (sheet.TextBoxes().HasItems())
            Collect(sheet.TextBoxes(), colors);

        for (int i = 0; i < sheet.Cells().Count; i++)
        {
            RangeCell cell = sheet.Cells().GetCell(i);
            Collect(cell, colors);
        }

        // Cells are always collected, but the drawing and the extra section are only read for the
        // sheet kinds that HasExtras accepts.
        if (!AttributeRules.HasExtras(sheet.Kind()))
            return;

        if (sheet.Drawing() != null)
            Collect(sheet.Drawing(), colors);

        if (sheet.Extras() != null)
            Collect((ExtraSection)sheet.Extras(), colors);
    }

    internal static void Collect(ExtraSection section, ArrayList colors)
    {
        // The section's own solid fill is added first, then the nested section is walked
        // recursively.
        Collect((CellFormat7)section, colors);
        if (section.Nested != null)
            Collect(section.Nested, colors);
    }

    internal static void Collect(DrawingPart part, ArrayList colors)
    {
        if (part.Fill() != null)
            Collect(part.Fill(), colors);
        if (part.Line() != null)
            Collect(part.Line(), colors);
    }

    internal static void Collect(RangeCell cell, ArrayList colors)
    {
        if (cell.PeekValidationRule() != null)
            Collect((RecordBase5)cell.PeekValidationRule(), colors);

        if (cell.PeekFormattingStyle() != null)
            Collect(cell.PeekFormattingStyle(), colors);

        if (cell.PeekSecondaryStyle() != null)
            Collect(cell.PeekSecondaryStyle(), colors);

        if (cell.PeekNotes() != null)
        {
            ArrayList notes = cell.PeekNotes().Items;
            for (int i = 0; i < notes.Count; i++)
            {
                BoundsSource note = (BoundsSource)notes[i];
                Collect(note, colors);
            }
        }
    }

    internal static void Collect(BoundsSource source, ArrayList colors)
    {
        if (source.Format() != null)
            Collect((RecordBase5)source.Format(), colors);
        if (source.Fill() != null)
            Collect(source.Fill(), colors);
        if (source.Border() != null)
            Collect(source.Border(), colors);
    }

    internal static void Collect(CellData data, ArrayList colors)
    {
        Collect((RecordBase5)data.Format(), colors);
    }

    internal static void Collect(RecordBase5 record, ArrayList colors)
    {
        if (record.Line() != null)
            Collect(record.LineFormat(), colors);
        if (record.Fill() != null)
            Collect(record.Fill(), colors);
        if (record.Shadow() != null)
            Collect(record.Shadow(), colors);
    }

    internal static void Collect(AttributeNode node, ArrayList colors)
    {
        // A color that is set but marked automatic adds nothing.
        if (node.IsColorSet() && !node.IsAutomatic())
            AddDistinct(colors, node.GetColor());
    }

    internal static void Collect(CellFormat7 format, ArrayList colors)
    {
        // Only a solid fill kind adds a color.
        if (format.FillKind() == BorderStyle8.Solid)
            AddDistinct(colors, format.GetColor());
    }

    internal static void AddDistinct(ArrayList colors, Color color)
    {
        for (int i = 0; i < colors.Count; i++)
        {
            Color existing = (Color)colors[i];
            // Alpha is masked off, so Color.FromArgb(128, 255, 0, 0) matches an existing Color.Red
            // (both give 0xFF0000) and is not added. The first color seen keeps its alpha. Each
            // call scans the whole list.
            if ((existing.ToArgb() & 0xFFFFFF) == (color.ToArgb() & 0xFFFFFF))
                return;
        }
        colors.Add(color);
    }
}
