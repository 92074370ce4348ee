/*
 * Turns spreadsheet cell and style records into display strings, numbers, colour palettes and
 * writer calls during export. Cell values are formatted through the workbook's format table, and a
 * record's own format string is used before its format index. Date values are first converted from
 * a serial number, using the 1904 flag of the sheet's book. Style and text records are copied
 * property by property into writer interfaces, and nested nodes are handed on to WriteElement. The
 * fields context, sheet, factory, isDirty and abna are read here as shared state.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Returns the cell's display text. A null value or empty record text returns the record text
    /// unchanged. Otherwise the value is formatted, dates after conversion to DateTime.
    /// </summary>
    private string ResolveStringValue(CellRecord2 record)
    {
        if (record.Kind == CellKind5.Date)
        {
            if (record.Value == null || record.GetText() == "")
            {
                return record.GetText();
            }

            double serial = 0.0;
            try
            {
                // This is an unboxing cast, so it succeeds only for a boxed double; a boxed int
                // such as 45000 lands in the catch and the raw text is returned.
                serial = (double)record.Value;
            }
            catch
            {
                return record.GetText();
            }

            string dateFormat = null;
            dateFormat = record.FormatString;
            // Format index 0 means no indexed format, so the table lookup only runs when there is
            // no format string and the index is non-zero.
            if ((dateFormat == null || dateFormat == "") && record.FormatIndex != 0)
            {
                dateFormat = context.GetWorkbook().GetFormats().GetFormatString(record.FormatIndex);
            }

            DateTime date = DateConverter.FromSerial(serial, sheet.GetParent().GetBook().GetWorkbook().IsDate1904());
            // An empty string and null both reach Format as null, so the two cases format the same
            // way.
            if (dateFormat == "")
            {
                dateFormat = null;
            }

            FormatResult dateResult = context.GetWorkbook().GetFormats().Format(dateFormat, date, false);
            return dateResult.GetText();
        }

        if (record.Value == null || record.GetText() == "")
        {
            return record.GetText();
        }

        string str = null;
        str = record.FormatString;
        if ((str == null || str == "") && record.FormatIndex != 0)
        {
            str = context.GetWorkbook().GetFormats().GetFormatString(record.FormatIndex);
        }

        if (str == "")
        {
            str = null;
        }

        FormatResult result = context.GetWorkbook().GetFormats().Format(str, record.Value, false);
        return result.GetText();
    }

    /// <summary>
    /// The return value says whether the cell counts as numeric, not whether conversion succeeded.
    /// A Number cell whose conversion fails still returns true with 0.0. Date or Time cells count
    /// only when they have text. Text cells give false. Every other kind gives true with 0.0.
    /// </summary>
    private bool TryConvertToDouble(CellRecord2 record, out double value)
    {
        switch (record.Kind)
        {
            case CellKind5.Number:
                try
                {
                    value = Convert.ToDouble(record.Value);
                }
                catch
                {
                    value = 0.0;
                }
                return true;
            case CellKind5.Date:
            case CellKind5.Time:
                if (record.GetText() != "")
                {
                    value = Convert.ToDouble(record.Value);
                    return true;
                }
                value = 0.0;
                return false;
            case CellKind5.Text:
                value = 0.0;
                return false;
            default:
                value = 0.0;
                return true;
        }
    }

    /// <summary>
    /// Linear reverse lookup in a Hashtable, returning the first matching key found, or null.
    /// Hashtable enumeration order is not defined, so when several keys share a value, the key
    /// returned is not predictable.
    /// </summary>
    private object FindKeyByValue(Hashtable table, object value)
    {
        foreach (DictionaryEntry item in table)
        {
            if (item.Value.Equals(value))
            {
                return item.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// When isDirty is set, the palette comes from up to 12 theme swatches; unfilled slots stay
    /// default colours. Otherwise it comes from the application's colour table. That path looks up
    /// keys 8 to Count-1, so each of those keys must be present and hold an int.
    /// </summary>
    private void LoadColorPalette(EvaluationContext evaluationContext)
    {
        if (isDirty)
        {
            ColorSwatch[] swatches = evaluationContext.Theme.Swatches;
            Color[] themeColors = new Color[12];
            for (int i = 0; i < themeColors.Length && i < swatches.Length; i++)
            {
                themeColors[i] = swatches[i].ToColor();
            }

            factory.SetPalette(themeColors);
            return;
        }

        SortedList colorTable = new SortedList();
        colorTable = evaluationContext.GetApplication().GetPalette().GetColorTable();
        // Keys 0 to 7 are skipped, so 8 fewer entries are needed. With 64 entries the array holds
        // 56 colours: keys 24 to 63 first (40 colours), then keys 8 to 23 (16 colours).
        Color[] colors = new Color[colorTable.Count - 8];
        int num = 0;
        for (int key = 24; key < colorTable.Count; key++)
        {
            int rgb = (int)colorTable[key];
            // The stored int holds red in bits 0 to 7, green in bits 8 to 15 and blue in bits 16
            // to 23. For example, 0x00FF00 gives green 255 and 0x0000FF gives red 255.
            colors[num++] = Color.FromArgb(rgb & 255, (rgb & 65280) >> 8, (rgb & 16711680) >> 16);
        }

        for (int key = 8; key < 24; key++)
        {
            int rgb = (int)colorTable[key];
            colors[num++] = Color.FromArgb(rgb & 255, (rgb & 65280) >> 8, (rgb & 16711680) >> 16);
        }

        factory.SetPalette(colors);
    }

    private void WriteGeometry(AttributeRecord record, IGraphicsWriter writer)
    {
        if (!record.IsAutoSize)
        {
            // Converts the point size to device pixels and rounds half up by adding 0.5 before
            // truncating. For example, 11 pt at 96 dpi gives 14.67 + 0.5, which is 15.
            writer.SetSize((int)(record.GetSize() * this.context.GetApplication().GetDpi() / 72.0f + 0.5f));
        }

        writer.SetName(NameResolver.ToKindName(record.GetKind()));
        AttributeNode node = record.GetNode();
        if (node != null)
        {
            this.WriteElement(node, writer.GetAttributeSink());
        }

        CellFormat7 format = record.GetFormat();
        if (format != null)
        {
            this.WriteElement(format, writer.GetFormatSink());
        }
    }

    /// <summary>
    /// Each element is written only when its getter is non-null. The secondary element goes to the
    /// fill's primary sink and the primary element to the secondary sink, so swapping these calls
    /// changes the output.
    /// </summary>
    private void WriteNodeContents(CellBorderInfo info, CellFill fill)
    {
        if (info.GetSecondary() != null)
        {
            this.WriteElement(info.GetSecondaryElement(), fill.GetPrimary());
        }

        if (info.GetPrimary() != null)
        {
            this.WriteElement(info.GetPrimaryElement(), fill.GetSecondary());
        }
    }

    /// <summary>
    /// Reads the stream's records and returns their values. When there is exactly one record, its
    /// value is repeated once per entry in the cell's Notes count. For example, a count of 5 and a
    /// value of 3 give [3,3,3,3,3], and a count of 0 gives an empty list. The found flag is not
    /// used afterwards.
    /// </summary>
    private ArrayList CollectValues(RangeCell cell, BinaryStream stream)
    {
        bool found = false;
        ArrayList records = stream.ReadRecords(true, this.abna, ref found);

        ArrayList values = new ArrayList();

        if (records.Count == 1)
        {
            int count = cell.Notes().GetCount();
            object value = ((CellRecord2)records[0]).Value;
            for (int num = 0; num < count; num++)
            {
                values.Add(value);
            }
        }
        else
        {
            for (int i = 0; i < records.Count; i++)
            {
                values.Add(((CellRecord2)records[i]).Value);
            }
        }

        return values;
    }

    private void WriteFormatting(BorderStyle7 style, IRecordWriter writer)
    {
        writer.SetPrimaryKind(NameResolver.ToName(style.GetPrimaryKind()));
        writer.SetTitle(style.GetTitle());
        writer.SetAlignment(NameResolver.ToName(style.GetAlignment()));

        // Values are collected only for primary kind 0, and only when the alignment is General or
        // Left. Otherwise only the names, title and label are written.
        if ((int)style.GetPrimaryKind() == 0)
        {
            if (style.GetAlignment() == AlignmentKind2.General || style.GetAlignment() == AlignmentKind2.Left)
            {
                BinaryStream firstSource = style.GetFirstSource();
                // An empty source writes an Empty label position instead of values. The first and
                // second sources are checked on their own, so either one can set it.
                if (firstSource.IsEmpty())
                {
                    writer.SetPosition(LabelPosition.Empty);
                }
                else
                {
                    ArrayList firstValues = this.CollectValues(style.GetCell(), firstSource);
                    if (firstValues != null)
                    {
                        writer.SetFirstValues(firstValues.ToArray());
                    }
                }
            }

            if (style.GetAlignment() == AlignmentKind2.General || style.GetAlignment() == AlignmentKind2.Left)
            {
                BinaryStream secondSource = style.GetSecondSource();
                if (secondSource.IsEmpty())
                {
                    writer.SetPosition(LabelPosition.Empty);
                }
                else
                {
                    ArrayList secondValues = this.CollectValues(style.GetCell(), secondSource);
                    if (secondValues != null)
                    {
                        writer.SetSecondValues(secondValues.ToArray());
                    }
                }
            }
        }

        writer.SetLabel(style.GetLabel());
        // The style is also passed to WriteElement as a node, after its own properties are set.
        this.WriteElement((AttributeNode)style, writer.GetNodeWriter());
    }

    private void WriteTextRun(BorderRecord2 record, IShapeWriter writer, RecordKind kind)
    {
        // Blank records write empty text and return early, so no font, fill or alignment is
        // written for them.
        if (record.IsBlank())
        {
            writer.SetText("");
            return;
        }

        if (!record.IsPlain())
        {
            if (record.GetText() != null)
            {
                writer.SetText(record.GetText());
                if (record.GetRuns() != null)
                {
                    bool flag1 = false;
                    if (record.GetRuns().Count > 1)
                    {
                        // Several runs go through WriteRuns. The first run's colour is applied
                        // when WriteRuns returns true or when there is exactly one run.
                        flag1 = this.WriteRuns(record.GetRuns(), record.GetText(), writer.GetRunWriter());
                    }

                    if (flag1 || record.GetRuns().Count == 1)
                    {
                        GridCell firstRun = (GridCell)record.GetRuns()[0];
                        // The resolved fill colour is set first. The entry's own colour replaces
                        // it when that colour is not empty.
                        writer.GetFill().SetColor(this.ResolveFillColor(firstRun.GetEntry()));
                        Color runColor = firstRun.GetEntry().GetColor();
                        if (!runColor.IsEmpty)
                        {
                            if (firstRun.GetEntry().GetColor().A != 0)
                            {
                                writer.GetFill().SetColor(firstRun.GetEntry().GetColor());
                            }
                            else
                            {
                                CellFill runFill = writer.GetFill();
                                Color transparent = firstRun.GetEntry().GetColor();
                                // OR-ing with -16777216 (0xFF000000) makes a zero-alpha colour
                                // fully opaque. For example, ARGB 0x00336699 becomes 0xFF336699.
                                runFill.SetColor(Color.FromArgb(transparent.ToArgb() | -16777216));
                            }
                        }
                    }
                }
            }
            else
            {
                writer.SetText("");
            }
        }

        writer.SetFontName(record.GetFontName());
        writer.SetFontHeight(record.GetFontHeight());
        writer.SetBold(record.IsBold());
        writer.SetItalic(record.IsItalic());
        writer.SetStrikeout(record.IsStrikeout());
        writer.SetOutline(record.HasOutline());
        writer.SetUnderline(NameResolver.ToName(record.GetUnderline()));
        // With UseTokenClass, the script is chosen from the record kind passed in, not from the
        // record's own script value.
        if (record.UseTokenClass)
        {
            writer.SetScript(this.ClassifyToken(kind));
        }
        else
        {
            writer.SetScript(NameResolver.ToName(record.GetScript()));
        }

        this.WriteStyleProperties((RecordBase5)record, writer.GetFill());

        // When the record has no colour of its own (no colour object, index -1) and its bounds
        // come from a cell, the fill colour falls back to that cell's validation-rule colour,
        // using the same opacity handling as the run colour.
        if (record.GetColorObject() == null && record.GetColorIndex() == -1 && record.GetBounds() is BoundsSource)
        {
            BoundsSource bounds = (BoundsSource)record.GetBounds();
            RangeCell cell = bounds.GetCell();
            if (cell.ValidationRule().GetColorObject() != null || cell.ValidationRule().GetColorIndex() != -1)
            {
                writer.GetFill().SetColor(this.ResolveFillColor(cell.ValidationRule().GetColorEntry()));
                Color ruleColor = cell.ValidationRule().GetColorEntry().GetColor();
                if (!ruleColor.IsEmpty)
                {
                    if (cell.ValidationRule().GetColorEntry().GetColor().A != 0)
                    {
                        writer.GetFill().SetColor(cell.ValidationRule().GetColorEntry().GetColor());
                    }
                    else
                    {
                        CellFill ruleFill = writer.GetFill();
                        Color transparent = cell.ValidationRule().GetColorEntry().GetColor();
                        ruleFill.SetColor(Color.FromArgb(transparent.ToArgb() | -16777216));
                    }
                }
            }
        }

        writer.SetQuotePrefix(record.HasQuotePrefix());
        // A quote prefix suppresses the number format. Here the format index is checked before the
        // format string, which is the reverse of the order in ResolveStringValue.
        if (!record.HasQuotePrefix())
        {
            if (record.GetFormatIndex() != 0)
            {
                writer.SetNumberFormat(context.GetWorkbook().GetFormats().GetFormatString(record.GetFormatIndex()));
            }
            else if (record.GetFormatString() != null && record.GetFormatString() != "")
            {
                writer.SetNumberFormat(record.GetFormatString());
            }
        }

        writer.SetRotation(record.GetRotation());
        writer.SetHorizontalAlignment(NameResolver.ToName(record.GetHorizontalAlignment()));
        writer.SetVerticalAlignment(NameResolver.ToName(record.GetVerticalAlignment()));

        // A gradient takes precedence over a pattern and returns early. If neither is set, the
        // fill's gradient, foreground and background are left as they were.
        if (record.HasGradient())
        {
            writer.GetFill().SetGradient(true);
            writer.GetFill().SetForeground(record.GetGradientForeground());
            writer.GetFill().SetBackground(record.GetGradientBackground());
            writer.GetFill().SetShading(record.GetGradientStyle());
            writer.GetFill().SetVariant(record.GetGradientVariant());
            return;
        }

        if (record.HasPattern())
        {
            writer.GetFill().SetGradient(false);
            writer.GetFill().SetForeground(record.GetPatternForeground());
            writer.GetFill().SetBackground(record.GetPatternBackground());
            writer.GetFill().SetShading(record.GetPatternStyle());
            writer.GetFill().SetVariant(record.GetPatternVariant());
        }
    }
}
