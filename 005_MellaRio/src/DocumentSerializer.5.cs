/*
 * Helpers of DocumentSerializer that copy workbook data onto chart, legend, validation and
 * shape-editor objects: cell values read as numbers, palette colors, text-run fonts and sizes,
 * validation value lists, and shape text, geometry, names and margins. WriteNode is the widest
 * path. It sets the text, calls ProcessTextRanges to either keep per-range child runs or collapse
 * them into one style, and calls MapCategory when the shape has no explicit category. WriteRecord
 * gets its value lists from CollectValues. The methods here only read the instance fields
 * hasPalette, hasHeader, chartWriter and context.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class DocumentSerializer : IDisposable
{
    /// <summary>
    /// Returns true for numbers, blank and other default kinds, and for non-empty text; it returns
    /// false only for empty text and error cells. A number that fails conversion becomes 0 but
    /// still reports true. Non-empty text is converted without a catch, so text that is not numeric
    /// throws to the caller.
    /// </summary>
    private bool TryReadDouble(CellValue5 cell, out double result)
    {
        switch (cell.Kind)
        {
            case CellKind6.Number:
                try
                {
                    result = Convert.ToDouble(cell.Value);
                }
                catch
                {
                    result = 0d;
                }
                return true;
            case CellKind6.Text2:
            case CellKind6.SharedText:
                if (cell.GetText() != "")
                {
                    result = Convert.ToDouble(cell.Value);
                    return true;
                }
                result = 0d;
                return false;
            case CellKind6.Error:
                result = 0d;
                return false;
            default:
                result = 0d;
                return true;
        }
    }

    /// <summary>
    /// Reverse lookup by linear scan using Equals on each value; returns null when nothing matches.
    /// With duplicate values, the key returned depends on Hashtable enumeration order, which is
    /// unspecified.
    /// </summary>
    private object FindKeyByValue(Hashtable table, object value)
    {
        foreach (DictionaryEntry entry in table)
        {
            if (entry.Value.Equals(value))
            {
                return entry.Key;
            }
        }
        return null;
    }

    private void LoadPalette(Workbook2 workbook)
    {
        if (hasPalette)
        {
            // With a theme palette, up to 12 theme colors are taken; slots past the theme array's
            // length stay as default Color.
            CellFormat[] themeColors = workbook.ThemeSettings.ThemeColors;
            Color[] colors = new Color[12];
            for (int index = 0; index < colors.Length && index < themeColors.Length; index++)
            {
                colors[index] = themeColors[index].GetColor();
            }
            chartWriter.SetPalette(colors);
            return;
        }
        // SortedList's indexer looks up by key, so the loops below read the values stored under
        // integer keys 24 up to Count-1 and then keys 8 to 23. Keys below 8 are skipped, which is
        // why the array holds Count-8 entries.
        SortedList palette = workbook.GetSettings().GetPalette().GetEntries();
        Color[] result = new Color[palette.Count - 8];
        int position = 0;
        for (int index = 24; index < palette.Count; index++)
        {
            int value = (int)palette[index];
            // Each value packs red in the low byte, green in the next and blue in the third, e.g.
            // 0x00FF8040 gives R=64, G=128, B=255; the top byte is ignored and alpha is always
            // 255.
            result[position++] = Color.FromArgb(value & 255, (value & 65280) >> 8, (value & 16711680) >> 16);
        }
        // Entries 8 to 23 are appended after the higher keys, so the chart palette starts with key
        // 24.
        for (int index = 8; index < 24; index++)
        {
            int value = (int)palette[index];
            result[position++] = Color.FromArgb(value & 255, (value & 65280) >> 8, (value & 16711680) >> 16);
        }
        chartWriter.SetPalette(result);
    }

    private void WriteTextRun(TextRunInfo run, ILegend legend)
    {
        if (!run.UsesDefaultSize)
        {
            // Converts points to pixels at the context DPI and rounds half up, e.g. 11pt at 96 DPI
            // is 14.67+0.5, which truncates to 15. When the run uses the default size, the legend
            // keeps its own size.
            legend.SetFontSize((int)(run.GetSize() * context.GetSettings().GetDpi() / 72f + 0.5f));
        }
        legend.SetAlignment(Converter2.ToAlignment(run.GetAlignment()));
        CellFormat6 format = run.GetFormat();
        if (format != null)
        {
            WriteCellProperties(format, legend.GetProperties());
        }
        BaseSettings settings = run.GetSettings();
        if (settings != null)
        {
            WriteCellStyle(settings, legend.GetStyle());
        }
    }

    private void WriteCellFormat(CellFormat2 format, TextStyle style)
    {
        // Style and properties are copied independently, each only when its source is present.
        if (format.GetStyleSource() != null)
        {
            WriteCellStyle(format.GetStyle(), style.GetStyle());
        }
        if (format.GetFormatSource() != null)
        {
            WriteCellProperties(format.GetProperties(), style.GetProperties());
        }
    }

    private ArrayList CollectValues(CellRecord4 record, IRecordList list)
    {
        bool found = false;
        // The found flag is filled in but not used here.
        ArrayList values = list.GetValues(true, hasHeader, ref found);
        ArrayList result = new ArrayList();
        // A single value is repeated once per cell in the record's range, so a constant applies to
        // the whole range; e.g. one value over a 3-cell range gives three copies. An empty value
        // list yields an empty result.
        if (values.Count == 1)
        {
            int count = record.GetRange().GetCount();
            object value = ((CellValue5)values[0]).Value;
            for (int index = 0; index < count; index++)
            {
                result.Add(value);
            }
        }
        else
        {
            for (int index = 0; index < values.Count; index++)
            {
                result.Add(((CellValue5)values[index]).Value);
            }
        }
        return result;
    }

    private void WriteRecord(DataValidationRule rule, IChartSettings settings)
    {
        settings.SetSourceKind(Converter2.Convert(rule.GetSourceKind()));
        settings.SetIgnoreBlank(rule.GetIgnoreBlank());
        settings.SetPosition(Converter2.Convert(rule.GetPosition()));
        // Value lists are read only for source kind 0 when the position is 0 or Outside; other
        // rules get only the kinds, prompt and properties.
        if (rule.GetSourceKind() == 0 && (rule.GetPosition() == 0 || rule.GetPosition() == PositionKind.Outside))
        {
            IRecordList first = rule.GetFirstFormula();
            // Each formula is checked on its own, so an error in the first still lets the second
            // be read, and an error in either sets the Error state.
            if (first.IsErrorValue())
            {
                settings.SetValueState(ValueState.Error);
            }
            else
            {
                ArrayList firstValues = CollectValues(rule.GetCell(), first);
                if (firstValues != null)
                {
                    settings.SetFirstValues(firstValues.ToArray());
                }
            }
            IRecordList second = rule.GetSecondFormula();
            if (second.IsErrorValue())
            {
                settings.SetValueState(ValueState.Error);
            }
            else
            {
                ArrayList secondValues = CollectValues(rule.GetCell(), second);
                if (secondValues != null)
                {
                    settings.SetSecondValues(secondValues.ToArray());
                }
            }
        }
        settings.SetPrompt(rule.GetPrompt());
        WriteCellProperties(rule, settings.GetFormat());
    }

    private void WriteNode(BrushStyle node, IShapeEditor editor, TokenKind3 kind)
    {
        // A hidden node gets empty text and returns early, so its geometry, category, name and
        // margins are not written.
        if (node.IsHidden())
        {
            editor.SetText("");
            return;
        }
        // When the node reports no text, the editor's existing text is left as it is.
        if (!node.HasNoText())
        {
            if (node.GetText() != null)
            {
                editor.SetText(node.GetText());
                if (node.GetTextRanges() != null)
                {
                    bool uniform = false;
                    if (node.GetTextRanges().Count > 1)
                    {
                        // With several ranges, ProcessTextRanges adds one child per range and
                        // reports whether all ranges share font and RGB color. In that case the
                        // children are cleared and the first range's style is used for the whole
                        // text.
                        uniform = ProcessTextRanges(node.GetTextRanges(), node.GetText(), editor.GetChildren());
                    }
                    if (uniform || node.GetTextRanges().Count == 1)
                    {
                        CellRange2 range = (CellRange2)node.GetTextRanges()[0];
                        editor.GetTextStyle().SetFont(CreateFont(range.GetFont()));
                        Color rangeColor = range.GetFont().GetColor();
                        if (!rangeColor.IsEmpty)
                        {
                            // A color with zero alpha is made opaque by OR-ing in 0xFF000000
                            // (-16777216), e.g. 0x00336699 becomes 0xFF336699; empty colors are
                            // not applied.
                            if (range.GetFont().GetColor().A != 0)
                            {
                                editor.GetTextStyle().SetColor(range.GetFont().GetColor());
                            }
                            else
                            {
                                editor.GetTextStyle().SetColor(Color.FromArgb(range.GetFont().GetColor().ToArgb() | -16777216));
                            }
                        }
                    }
                }
            }
            else
            {
                editor.SetText("");
            }
        }
        editor.SetLeft(node.GetLeft());
        editor.SetTop(node.GetTop());
        editor.SetWidth(node.GetWidth());
        editor.SetHeight(node.GetHeight());
        editor.SetRotation(node.GetRotation());
        editor.SetZOrder(node.GetZOrder());
        editor.SetPlacement(Converter2.Convert(node.GetPlacement()));
        // Shapes without an explicit category get one derived from the token kind passed in.
        if (node.UsesDefaultCategory)
        {
            editor.SetCategory(MapCategory(kind));
        }
        else
        {
            editor.SetCategory(Converter2.Convert(node.GetCategory()));
        }
        WriteStyleColors(node, editor.GetTextStyle());
        // When the node has neither a linked format nor a font index, the font comes from the
        // owning shape's model style, if that style has one. This runs after the range font above,
        // so it replaces that font.
        if (node.GetLinkedFormat() == null && node.GetFontIndex() == -1 && node.GetOwner() is ShapeElement)
        {
            CellRecord4 model = ((ShapeElement)node.GetOwner()).Model();
            if (model.GetStyle().GetLinkedFormat() != null || model.GetStyle().GetFontIndex() != -1)
            {
                editor.GetTextStyle().SetFont(CreateFont(model.GetStyle().GetFont()));
                Color fontColor = model.GetStyle().GetFont().GetColor();
                if (!fontColor.IsEmpty)
                {
                    if (model.GetStyle().GetFont().GetColor().A != 0)
                    {
                        editor.GetTextStyle().SetColor(model.GetStyle().GetFont().GetColor());
                    }
                    else
                    {
                        editor.GetTextStyle().SetColor(Color.FromArgb(model.GetStyle().GetFont().GetColor().ToArgb() | -16777216));
                    }
                }
            }
        }
        editor.SetAnonymous(node.IsAnonymous());
        if (!node.IsAnonymous())
        {
            // A non-zero name index takes precedence and is resolved through the global name
            // table; otherwise a non-empty literal name is used. Anonymous nodes get no name.
            if (node.GetNameIndex() != 0)
            {
                editor.SetName(context.GetGlobals().GetNames().GetName(node.GetNameIndex()));
            }
            else if (node.GetName() != null && node.GetName() != "")
            {
                editor.SetName(node.GetName());
            }
        }
        editor.SetPrintable(node.IsPrintable());
        editor.SetHorizontalAnchor(Converter2.Convert(node.GetHorizontalAnchor()));
        editor.SetVerticalAnchor(Converter2.Convert(node.GetVerticalAnchor()));
        // Custom margins take priority over defaults. If neither kind of margin is present, the
        // editor's margins are left unchanged.
        if (node.HasCustomMargins())
        {
            editor.GetTextStyle().SetCustomMargins(true);
            editor.GetTextStyle().SetLeftMargin(node.GetLeftMargin());
            editor.GetTextStyle().SetTopMargin(node.GetTopMargin());
            editor.GetTextStyle().SetRightMargin(node.GetRightMargin());
            editor.GetTextStyle().SetBottomMargin(node.GetBottomMargin());
            return;
        }
        if (node.HasDefaultMargins())
        {
            editor.GetTextStyle().SetCustomMargins(false);
            editor.GetTextStyle().SetLeftMargin(node.GetDefaultLeftMargin());
            editor.GetTextStyle().SetTopMargin(node.GetDefaultTopMargin());
            editor.GetTextStyle().SetRightMargin(node.GetDefaultRightMargin());
            editor.GetTextStyle().SetBottomMargin(node.GetDefaultBottomMargin());
        }
    }

    private bool ProcessTextRanges(ArrayList ranges, string text, ChildList children)
    {
        bool uniform = true;
        Color firstColor = Color.Empty;
        Font firstFont = null;
        for (int index = 0; index < ranges.Count; index++)
        {
            CellRange2 range = (CellRange2)ranges[index];
            // Start and length must lie within the text, or Substring throws.
            string part = text.Substring(range.GetStart(), range.GetLength());
            Font font = CreateFont(range.GetFont());
            if (index == 0)
            {
                firstFont = font;
                firstColor = range.GetFont().GetColor();
            }
            else if (uniform)
            {
                // Ranges are compared only with the first one, using font equality and the R, G
                // and B channels. Alpha is ignored, so 0x00FF0000 and 0xFFFF0000 count as the same
                // color.
                if (!AreFontsEqual(firstFont, font)
                    || firstColor.R != range.GetFont().GetColor().R
                    || firstColor.G != range.GetFont().GetColor().G
                    || firstColor.B != range.GetFont().GetColor().B)
                {
                    uniform = false;
                }
            }
            // Every range is added as a child with alpha forced to 255, even when it later proves
            // uniform.
            children.Add(part, font, Color.FromArgb(255, range.GetFont().GetColor()), RangeKind2.Auto);
        }
        if (uniform)
        {
            // Uniform ranges are removed again so the caller can apply one style to the whole text
            // instead.
            children.Clear();
        }
        return uniform;
    }

    private ShapeCategory MapCategory(TokenKind3 kind)
    {
        // The token kinds map to 14 Stacked, 14 Layered and 6 Primary entries, and any other kind
        // maps to Standard.
        switch (kind)
        {
            case TokenKind3.Kind6:
            case TokenKind3.Kind9:
            case TokenKind3.Kind14:
            case TokenKind3.Kind17:
            case TokenKind3.Kind18:
            case TokenKind3.Kind21:
            case TokenKind3.Kind24:
            case TokenKind3.Kind27:
            case TokenKind3.Kind28:
            case TokenKind3.Kind31:
            case TokenKind3.Kind34:
            case TokenKind3.Kind50:
            case TokenKind3.Kind53:
            case TokenKind3.Kind56:
                return ShapeCategory.Stacked;
            case TokenKind3.Kind12:
            case TokenKind3.Kind13:
            case TokenKind3.Kind37:
            case TokenKind3.Kind38:
            case TokenKind3.Kind39:
            case TokenKind3.Kind40:
            case TokenKind3.Kind41:
            case TokenKind3.Kind42:
            case TokenKind3.Kind43:
            case TokenKind3.Kind60:
            case TokenKind3.Kind61:
            case TokenKind3.Kind62:
            case TokenKind3.Kind63:
            case TokenKind3.Kind64:
                return ShapeCategory.Layered;
            case TokenKind3.Kind44:
            case TokenKind3.Kind45:
            case TokenKind3.Kind46:
            case TokenKind3.Kind47:
            case TokenKind3.Kind48:
            case TokenKind3.Kind49:
                return ShapeCategory.Primary;
            default:
                return ShapeCategory.Standard;
        }
    }

    private bool IsSupportedKind(WorkbookContext2 workbookContext)
    {
        // Six kinds qualify. Kinds 17, 27, 34 and 56 are also Stacked in MapCategory, kind 43 is
        // Layered, and kind 3 falls to Standard.
        TokenKind3 kind = workbookContext.GetKind();
        return kind == TokenKind3.Kind3
            || kind == TokenKind3.Kind17
            || kind == TokenKind3.Kind27
            || kind == TokenKind3.Kind34
            || kind == TokenKind3.Kind43
            || kind == TokenKind3.Kind56;
    }
}
