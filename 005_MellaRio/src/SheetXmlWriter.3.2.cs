/*
 * Serialises one chart series record into XML through an XmlTextWriter. The owner's format code is
 * turned into chart-kind flags, and those flags decide which child elements are written and in
 * what order. Per-point overrides, labels, trend and error rules, category and value data, sizes
 * and smoothing follow the series-level elements. WriteItems writes the category data shared
 * across series. FormatReference prepares reference text, adding a prefix for references without a
 * sheet part and wrapping comma lists in formulas.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Children are written straight to the writer in sequence, so moving a block changes their
    /// order in the output. The element is opened with the record's own index, followed by the
    /// caller's position index.
    /// </summary>
    private void WriteRecord(XmlTextWriter writer, RecordSource record, int index)
    {
        FormatCode code = record.GetOwner().GetFormatCode();
        // Each flag comes from one FlagChecker test on the owner's format code; the flags only
        // decide which optional child elements appear below.
        bool writesMarkers = FlagChecker.IsLineKind(code) || FlagChecker.IsRadarKind(code);
        bool writesExplosion = FlagChecker.IsPieKind(code) || FlagChecker.IsDoughnutKind(code);
        bool writesInvert = FlagChecker.IsBarKind(code) || FlagChecker.IsColumnKind(code);
        bool writesMarkerAlt = FlagChecker.IsScatterKind(code);
        bool usesPairs = FlagChecker.IsAreaKind(code);
        bool isThreeD = NumberFormatter3.IsThreeD(code);
        bool usesSizes = FlagChecker.IsBubbleKind(code);
        bool writesSmoothing = FlagChecker.IsSmoothKind(code);
        FlagChecker.IsStockKind(code);

        writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        WriteNamedElement(writer, RecordTableEnumerator.b("", 10), NumberFormatter3.ToText(record.GetIndex()));
        WriteNamedElement(writer, RecordTableEnumerator.b("", 10), NumberFormatter3.ToText(index));
        WriteCellValue(writer, record);

        // Custom and CustomStacked formats are normalized in place so that WriteChartSettings
        // reads the adjusted format.
        if (code == FormatCode.Custom || code == FormatCode.CustomStacked)
        {
            record.GetFormat().Normalize();
        }
        WriteChartSettings(writer, record.GetFormat());

        // Only bar and column kinds get an invert element at series level; points compare against
        // this value later.
        if (writesInvert)
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 10), NumberFormatter3.ToText(record.GetInvert()));
        }

        if (writesMarkers || usesSizes)
        {
            WriteNamedElement(writer, RecordTableEnumerator.b("", 10),
                record.GetFill().IsEnabled() ? RecordTableEnumerator.b("", 10) : RecordTableEnumerator.b("", 10));
            // The raw XML string is passed through WriteRaw, so it goes out unescaped and
            // unchecked, exactly as stored.
            if (record.GetFill().IsEnabled() && record.Settings.RawXml != null)
            {
                writer.WriteRaw(record.Settings.RawXml);
            }
        }

        if (writesMarkers || writesMarkerAlt)
        {
            WriteDataElement(writer, record);
        }

        // This requires both a pie, doughnut, area or 3D kind and a non-null explosion; otherwise
        // no cell is written here.
        if ((writesExplosion || usesPairs || isThreeD) && record.GetExplosion() != null)
        {
            WriteCell(writer, record.GetCellValue(), record.GetCellFlag(), record);
        }

        // Points that report IsEmpty are skipped, so only points carrying overrides produce an
        // element, each keyed by its own Index.
        if (record.GetPoints() != null)
        {
            ElementList points = record.GetPointList();
            for (int pointIndex = 0; pointIndex < points.Count(); pointIndex++)
            {
                CellElement point = points.Get(pointIndex);
                if (point.IsEmpty())
                {
                    continue;
                }

                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                WriteNamedElement(writer, RecordTableEnumerator.b("", 10), NumberFormatter3.ToText(point.Index));
                // A point writes invert only when it differs from the series value. For example, a
                // series with invert false writes nothing extra for points that are also false.
                if (writesInvert && point.GetInvert() != record.GetInvert())
                {
                    WriteNamedElement(writer, RecordTableEnumerator.b("", 10), NumberFormatter3.ToText(point.GetInvert()));
                }
                if (writesMarkers)
                {
                    WriteNamedElement(writer, RecordTableEnumerator.b("", 10),
                        point.GetFill().IsEnabled() ? RecordTableEnumerator.b("", 10) : RecordTableEnumerator.b("", 10));
                }
                WriteChartSettings(writer, point.GetFormat());
                if ((writesExplosion || usesPairs || isThreeD) && point.GetValueSource() != null)
                {
                    WriteCell(writer, point.GetCellValue(), point.GetCellFlag(), point);
                }
                writer.WriteEndElement();
            }
        }

        WriteSheetData(writer, record);

        // Labels are left out for bar, column and 3D kinds, and for a null or empty label
        // collection.
        if (!writesInvert && !isThreeD && record.GetLabels() != null && record.GetLabelCollection().Count > 0)
        {
            WriteCells(writer, record.GetLabelCollection());
        }

        // The trend rule is written only when the trend exists and its format's value kind is not
        // None; bar, column and 3D kinds are excluded.
        if (!writesInvert && !isThreeD && record.GetTrend() != null
            && record.GetTrendFormat().GetValueKind() != ValueKind4.None)
        {
            WriteFormatRule(writer, record.GetTrendFormat());
        }

        // Error formats are written only for area kinds.
        if (usesPairs && record.GetErrors() != null
            && record.GetErrorFormat().GetValueKind() != ValueKind4.None)
        {
            WriteFormatRule(writer, record.GetErrorFormat());
        }

        // Area and bubble kinds write categories and values as two separately wrapped blocks,
        // while every other kind goes through WriteItem and WriteFormula.
        if (!usesPairs && !usesSizes)
        {
            WriteItem(writer, record);
            WriteFormula(writer, record);
        }
        else
        {
            if (record.GetCategories() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                WriteRecord(writer, record.GetCategories(), true, false);
                writer.WriteEndElement();
            }
            if (record.GetValues() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                WriteRecord(writer, record.GetValues(), false, false);
                writer.WriteEndElement();
            }
        }

        if (usesSizes)
        {
            if (record.GetSizes() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
                WriteRecord(writer, record.GetSizes(), false, false);
                writer.WriteEndElement();
            }
            if (record.HasDepth())
            {
                WriteNamedElement(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
        }

        // Pie, doughnut and area kinds always get exactly one of these two elements, chosen by
        // IsDepthEnabled.
        if (writesExplosion || usesPairs)
        {
            if (record.IsDepthEnabled())
            {
                WriteNamedElement(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
            else
            {
                WriteNamedElement(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
            }
        }

        // Smoothing needs both a marker kind and a smooth kind, and it is skipped when ToName
        // yields null.
        if (writesMarkers && writesSmoothing)
        {
            string smoothing = NumberFormatter3.ToName(record.GetSmoothing());
            if (smoothing != null)
            {
                WriteNamedElement(writer, RecordTableEnumerator.b("", 10), smoothing);
            }
        }

        // Closes the element opened at the start of WriteRecord.
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing unless the record has a marker, a Custom fill mode, a Solid pattern and a
    /// non-empty brush. Each check returns before any element is opened.
    /// </summary>
    private void WriteDataElement(XmlTextWriter writer, RecordSource record)
    {
        if (record.GetMarker() == null)
        {
            return;
        }
        if (record.GetFill().GetMode() != FillMode2.Custom)
        {
            return;
        }
        if (record.GetFill().GetPattern().GetFillKind() != FillKind.Solid)
        {
            return;
        }

        Brush2 brush = record.GetFill().GetPattern().GetBrush();
        if (brush.IsEmpty())
        {
            return;
        }

        LineFormat line = brush.GetLine();
        writer.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        // Width, colour and style children appear only when the line differs from its defaults.
        // The style name and, for Custom styles, the size are written after them.
        if (!line.IsDefaultWidth())
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!line.IsDefaultColor())
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        if (!line.IsDefaultStyle())
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        string style = NumberFormatter3.ToName(line.GetStyle());
        WriteElementWithValue(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), style);
        if (line.GetStyle() == LineStyleKind.Custom)
        {
            WriteElementWithValue(writer, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), NumberFormatter3.ToName(line.GetSize()));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Categories are taken from the first record that is not hidden, and the loop stops there. If
    /// that record's categories are null, nothing is written, even when a later record has some.
    /// </summary>
    private void WriteItems(XmlTextWriter writer)
    {
        Archive categories = null;
        foreach (RecordSource record in Records.CellCollection)
        {
            if (record.IsHidden())
            {
                continue;
            }
            categories = record.GetCategories();
            break;
        }

        if (categories != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17), null);
            WriteRecord(writer, categories, true, false);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// The text-only flag comes from FormulaChecker, which tests the categories against the shared
    /// formula context, and is passed on to WriteRecord.
    /// </summary>
    private void WriteItem(XmlTextWriter writer, RecordSource record)
    {
        Archive categories = record.GetCategories();
        if (categories == null)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        bool textOnly = FormulaChecker.IsTextOnly(categories, Records.FormulaContext);
        WriteRecord(writer, categories, true, textOnly);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null text yields null. A Reference-kind text without '!' gets a prefix, with any leading '='
    /// dropped first: "=A1:A5" becomes prefix plus "A1:A5".
    /// </summary>
    private string FormatReference(Archive archive)
    {
        string text = archive.GetText();
        if (text == null)
        {
            return null;
        }

        if (archive.GetKind() == RecordKind2.Reference && text.IndexOf('!') == -1)
        {
            if (text.Length > 0 && text[0] == '=')
            {
                text = RecordTableEnumerator.b("", 10) + text.Substring(1);
            }
            else
            {
                text = RecordTableEnumerator.b("", 10) + text;
            }
        }

        text = NumberFormatter3.NormalizeReference(text);

        // Only Formula and Array kinds can be wrapped below; every other kind returns after
        // normalization.
        if (archive.GetKind() != RecordKind2.Formula && archive.GetKind() != RecordKind2.Array)
        {
            return text;
        }
        // Empty text and text that already starts with '(' or '{' are returned unchanged, as is
        // text with no comma. For example, "A1,B1" gets wrapped, but "(A1,B1)" does not.
        if (text.Length == 0 || text[0] == '(')
        {
            return text;
        }
        if (text.IndexOf(',') == -1)
        {
            return text;
        }
        if (text[0] == '{')
        {
            return text;
        }

        text = RecordTableEnumerator.b("", 10) + text + RecordTableEnumerator.b("", 10);
        return text;
    }
}
