/*
 * Turns workbook data into calls on output objects: cell values become display text or numbers,
 * the workbook palette becomes a color array, and format, font, line, fill and cell-style records
 * are written onto sinks. Text formatting goes through the number format table reached by
 * this.book.aems().yvm(), looked up either by a format string or by an index. The write methods
 * copy record properties one by one, often onto nested sinks that a sink accessor returns. They
 * share the fields book, context, factory, hasCustomPalette and includeHidden, so those must be
 * set before any of these methods run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Resources;
using System.Drawing.Drawing2D;

internal partial class SheetExporter : IDisposable
{
    /// <summary>
    /// Gets display text by passing the raw value hbi and a format to the format table; an empty or
    /// missing value falls back to hbp() unchanged.
    /// </summary>
    private string ReadCellText(CellValue2 value)
    {
        if (value.hbo == ValueKind6.DateTime)
        {
            // A null value or empty hbp() skips formatting, so no serial number is read.
            if (value.hbi == null || value.hbp() == "")
            {
                return value.hbp();
            }
            double serial = 0.0;
            try
            {
                // An explicit unboxing cast only accepts a boxed double, so a value stored as
                // another numeric type throws here and is returned as plain text.
                serial = (double) value.hbi;
            }
            catch
            {
                return value.hbp();
            }
            string dateFormat = value.hbk;
            // An explicit format string wins; the indexed format is used only when the string is
            // null or empty and the index is nonzero.
            if (string.IsNullOrEmpty(dateFormat) && value.hbj != 0)
            {
                dateFormat = this.book.aems().yvm().nyj(value.hbj);
            }
            // The serial number becomes a DateTime using a setting read from the context's
            // workbook, so the same serial can give a different date if that setting changes.
            DateTime date = DateConverter.atxy(serial, this.context.GetWorkbook().lfm().aems().yuf());
            // Both an empty format string and an empty lookup result are passed on as null.
            if (dateFormat == "")
            {
                dateFormat = null;
            }
            return this.book.aems().yvm().nyj(dateFormat, (object) date, false).aevf();
        }
        // Non-date values follow the same steps, but the raw value is passed on as it is, with no
        // date conversion.
        if (value.hbi == null || value.hbp() == "")
        {
            return value.hbp();
        }
        string format = value.hbk;
        if (string.IsNullOrEmpty(format) && value.hbj != 0)
        {
            format = this.book.aems().yvm().nyj(value.hbj);
        }
        if (format == "")
        {
            format = null;
        }
        return this.book.aems().yvm().nyj(format, value.hbi, false).aevf();
    }

    /// <summary>
    /// Returns false only for error values and for date or formula values whose hbp() is empty; on
    /// false, result is 0.
    /// </summary>
    private bool TryReadNumber(CellValue2 value, out double result)
    {
        switch (value.hbo)
        {
            case ValueKind6.Number:
                // A Number value that cannot be converted still returns true, with result 0.
                try
                {
                    result = Convert.ToDouble(value.hbi);
                }
                catch
                {
                    result = 0.0;
                }
                return true;

            case ValueKind6.DateTime:
            case ValueKind6.Formula:
                if (value.hbp() == "")
                {
                    result = 0.0;
                    return false;
                }
                // Unlike the Number case, a failed conversion here is not caught, so the exception
                // reaches the caller.
                result = Convert.ToDouble(value.hbi);
                return true;

            case ValueKind6.Error:
                result = 0.0;
                return false;

            default:
                // Any other kind counts as numeric and reads as 0.
                result = 0.0;
                return true;
        }
    }

    /// <summary>
    /// Scans linearly and returns the key of the first entry whose value equals target, in the
    /// Hashtable's unspecified order, or null when none match.
    /// </summary>
    private object FindKeyByValue(Hashtable table, object target)
    {
        foreach (DictionaryEntry entry in table)
        {
            if (entry.Value.Equals(target))
            {
                return entry.Key;
            }
        }
        return null;
    }

    /// <summary>
    /// Sends the factory a color array, built either from the workbook's indexed color list or from
    /// its custom color entries.
    /// </summary>
    private void WritePalette(Workbook3 workbook)
    {
        int num;
        if (!this.hasCustomPalette)
        {
            SortedList list = workbook.aenb().srr().qrw();
            // Keys 24 and up come first, then keys 8 to 23, and keys 0 to 7 are skipped, so the
            // array holds Count - 8 colors.
            Color[] colorArray = new Color[list.Count - 8];
            int index = 0;
            for (num = 0x18; num < list.Count; num++)
            {
                // SortedList's indexer looks up by key, so this reads the entry whose key equals
                // num, not the one at that position.
                int num2 = (int) list[num];
                // The low byte is red, the next is green and the third is blue. For example,
                // 0x00FF8040 gives red 64, green 128 and blue 255.
                int num4 = num2 & 0xff;
                int num5 = (num2 & 0xff00) >> 8;
                int num6 = (num2 & 0xff0000) >> 0x10;
                colorArray[index++] = Color.FromArgb(num4, num5, num6);
            }
            for (num = 8; num < 0x18; num++)
            {
                int num7 = (int) list[num];
                int num8 = num7 & 0xff;
                int num9 = (num7 & 0xff00) >> 8;
                int num10 = (num7 & 0xff0000) >> 0x10;
                colorArray[index++] = Color.FromArgb(num8, num9, num10);
            }
            this.factory.__n5feceb66ffc86f38d952786c(colorArray);
        }
        else
        {
            ColorEntry[] entries = workbook.aemh.bacn;
            // The custom palette always has 12 slots. If there are fewer entries, the remaining
            // slots stay Color.Empty.
            Color[] colorArray2 = new Color[12];
            for (int i = 0; i < colorArray2.Length && i < entries.Length; i++)
            {
                colorArray2[i] = entries[i].xxj();
            }
            this.factory.__n5feceb66ffc86f38d952786c(colorArray2);
        }
    }

    private void WriteFontRun(ShapeFormat format, OutputSink sink)
    {
        // The size is written only when NeedsRefresh is false. It is FontSize * stu() / 72, and
        // adding 0.5 before the int cast rounds it. For example, 10 * 96 / 72 = 13.33, plus 0.5
        // gives 13.83, which truncates to 13.
        if (!format.NeedsRefresh)
        {
            sink.__n5feceb66ffc86f38d952786c((int) ((format.FontSize() * this.book.aenb().stu()) / 72f + 0.5f));
        }
        sink.__n5feceb66ffc86f38d952786c(ValueConverter2.kcf(format.Kind()));
        CellFormat5 fill = format.FillSource();
        // Character properties and line format are written only when their source objects exist,
        // each to its own nested sink.
        if (fill != null)
        {
            this.WriteCharacterProperties(fill, sink.__n6b86b273ff34fce19d6b804e());
        }
        BaseShape line = format.LineSource();
        if (line != null)
        {
            this.WriteLineFormat(line, sink.__n5feceb66ffc86f38d952786c());
        }
    }

    private void WriteElementGroup(ElementGroup group, ColorSink sink)
    {
        // Each part is written only when its matching check returns non-null.
        if (group.aagk() != null)
        {
            this.WriteLineFormat(group.aagl(), sink.__n5feceb66ffc86f38d952786c());
        }
        if (group.aagj() != null)
        {
            this.WriteFillFormat(group.aagi(), sink.__n6b86b273ff34fce19d6b804e());
        }
    }

    /// <summary>
    /// Returns a new list and never null. A single value is repeated source.atav().jyh() times;
    /// otherwise every value is copied in order. For example, one value 5 with a count of 3 gives
    /// [5, 5, 5].
    /// </summary>
    private ArrayList CollectValues(RecordSource source, Archive archive)
    {
        bool flag = false;
        // The ref flag is filled by the call but not read afterwards. includeHidden controls
        // whether the archive returns hidden entries.
        ArrayList list = archive.__n5feceb66ffc86f38d952786c(true, this.includeHidden, ref flag);
        ArrayList list2 = new ArrayList();
        if (list.Count == 1)
        {
            int num = source.atav().jyh();
            object obj2 = ((CellValue2) list[0]).hbi;
            for (int j = 0; j < num; j++)
            {
                list2.Add(obj2);
            }
        }
        else
        {
            for (int i = 0; i < list.Count; i++)
            {
                object obj3 = ((CellValue2) list[i]).hbi;
                list2.Add(obj3);
            }
        }
        return list2;
    }

    private void WriteToken(FormulaRecord4 record, IEmitter emitter)
    {
        emitter.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(record.apzq()));
        emitter.__n5feceb66ffc86f38d952786c(record.apzt());
        emitter.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(record.apzr()));
        // Labels and values are written only when apzq() is 0 and apzr() is Number or Text; any
        // other combination skips to the trailing properties.
        if (((int) record.apzq() == 0) && ((record.apzr() == ValueKind4.Number) || (record.apzr() == ValueKind4.Text)))
        {
            Archive labels = record.apzz();
            // When this check holds, Auto is written in place of the label list. The value list
            // below follows the same rule.
            if (labels.__nef2d127de37b942baad06145())
            {
                emitter.__n5feceb66ffc86f38d952786c(LabelAlignment.Auto);
            }
            else
            {
                ArrayList labelValues = this.CollectValues(record.apzy(), labels);
                if (labelValues != null)
                {
                    emitter.__n5feceb66ffc86f38d952786c(labelValues.ToArray());
                }
            }
            Archive values = record.apzx();
            if (values.__nef2d127de37b942baad06145())
            {
                emitter.__n5feceb66ffc86f38d952786c(LabelAlignment.Auto);
            }
            else
            {
                ArrayList list = this.CollectValues(record.apzy(), values);
                if (list != null)
                {
                    emitter.__n6b86b273ff34fce19d6b804e(list.ToArray());
                }
            }
        }
        emitter.__n5feceb66ffc86f38d952786c(record.apzu());
        // The record itself is written as character properties, so it must also be a CellFormat5.
        this.WriteCharacterProperties((CellFormat5) record, emitter.__n5feceb66ffc86f38d952786c());
    }

    private void WriteCellStyle(CellRecord2 record, StyleSink sink, FormatCode code)
    {
        // When aczu() is true, only an empty string is written and every later property is
        // skipped.
        if (record.aczu())
        {
            sink.__n6b86b273ff34fce19d6b804e("");
            return;
        }
        if (!record.aczs())
        {
            if (record.adaf() != null)
            {
                sink.__n6b86b273ff34fce19d6b804e(record.adaf());
                if (record.adad() != null)
                {
                    bool flag = false;
                    // WriteRuns runs only when there is more than one run. Its result, or a single
                    // run, decides whether the first run's font and color are applied to the whole
                    // cell.
                    if (record.adad().Count > 1)
                    {
                        flag = this.WriteRuns(record.adad(), record.adaf(), sink.__nb17ef6d19c7a5b1ee83b907c());
                    }
                    if (flag || record.adad().Count == 1)
                    {
                        HyperlinkRecord run = (HyperlinkRecord) record.adad()[0];
                        sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.BuildFont(run.alhk()));
                        Color runColor = run.alhk().wva();
                        // An empty color is not written. A color with alpha 0 is made opaque by
                        // OR-ing with 0xFF000000, which keeps its RGB. For example, 0x00336699
                        // becomes 0xFF336699.
                        if (!runColor.IsEmpty)
                        {
                            if (run.alhk().wva().A != 0)
                            {
                                sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(run.alhk().wva());
                            }
                            else
                            {
                                ColorSink colorSink = sink.__n5feceb66ffc86f38d952786c();
                                Color transparent = run.alhk().wva();
                                colorSink.__n5feceb66ffc86f38d952786c(Color.FromArgb(transparent.ToArgb() | -16777216));
                            }
                        }
                    }
                }
            }
            else
            {
                sink.__n6b86b273ff34fce19d6b804e("");
            }
        }
        sink.__n5feceb66ffc86f38d952786c(record.aczx());
        sink.__n6b86b273ff34fce19d6b804e(record.adbc());
        sink.__nd4735e3a265e16eee03f5971(record.adat());
        sink.__n4b227777d4dd1fc61c6f884f(record.adao());
        sink.__n4e07408562bedb8b60ce05c1(record.adap());
        sink.__nef2d127de37b942baad06145(record.adaw());
        sink.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(record.adbl()));
        // When aczr is set, the value comes from ClassifyToken(code) instead of the converted
        // adbd().
        if (record.aczr)
        {
            sink.__n5feceb66ffc86f38d952786c(this.ClassifyToken(code));
        }
        else
        {
            sink.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(record.adbd()));
        }
        this.WriteFontProperties((ViewItem) record, sink.__n5feceb66ffc86f38d952786c());
        // When the record has no surface of its own and its index is -1, the font and color come
        // from the owning element's source, if that source has a surface or an index.
        // CreateSurface is called again for each read.
        if ((record.PeekSurface() == null) && (record.GetIndex() == -1) && (record.adbb() is CellElement))
        {
            CellElement element = (CellElement) record.adbb();
            RecordSource source = element.aahc();
            if ((source.atch().PeekSurface() != null) || (source.atch().GetIndex() != -1))
            {
                sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(this.BuildFont(source.atch().CreateSurface()));
                Color surfaceColor = source.atch().CreateSurface().wva();
                if (!surfaceColor.IsEmpty)
                {
                    if (source.atch().CreateSurface().wva().A != 0)
                    {
                        sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(source.atch().CreateSurface().wva());
                    }
                    else
                    {
                        ColorSink colorSink = sink.__n5feceb66ffc86f38d952786c();
                        Color transparent = source.atch().CreateSurface().wva();
                        colorSink.__n5feceb66ffc86f38d952786c(Color.FromArgb(transparent.ToArgb() | -16777216));
                    }
                }
            }
        }
        sink.__ne7f6c011776e8db7cd330b54(record.adbg());
        // The number format is written only when adbg() is false, taken by index when adas() is
        // nonzero, else from a non-empty adbe().
        if (!record.adbg())
        {
            if (record.adas() != 0)
            {
                sink.__n5feceb66ffc86f38d952786c(this.book.aems().yvm().nyj(record.adas()));
            }
            else if (record.adbe() != null && record.adbe() != "")
            {
                sink.__n5feceb66ffc86f38d952786c(record.adbe());
            }
        }
        sink.__n5feceb66ffc86f38d952786c(record.adac());
        sink.__n5feceb66ffc86f38d952786c(ValueConverter2.kce(record.aczw()));
        sink.__n6b86b273ff34fce19d6b804e(ValueConverter2.kce(record.aczy()));
        // Both branches use the same four slots of the nested sink. The boolean marks absolute
        // position and size (true) or edge offsets (false). A dirty record returns early so the
        // offsets are never written.
        if (record.IsDirty())
        {
            sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(true);
            sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(record.GetPosX());
            sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(record.GetPosY());
            sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(record.GetSizeY());
            sink.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(record.GetSizeX());
            return;
        }
        if (record.HasOffsets())
        {
            sink.__n5feceb66ffc86f38d952786c().__n4b227777d4dd1fc61c6f884f(false);
            sink.__n5feceb66ffc86f38d952786c().__nd4735e3a265e16eee03f5971(record.GetOffsetLeft());
            sink.__n5feceb66ffc86f38d952786c().__n4e07408562bedb8b60ce05c1(record.GetOffsetTop());
            sink.__n5feceb66ffc86f38d952786c().__n5feceb66ffc86f38d952786c(record.GetOffsetRight());
            sink.__n5feceb66ffc86f38d952786c().__n6b86b273ff34fce19d6b804e(record.GetOffsetBottom());
        }
    }
}
