/*
 * Writes a chart series' data source as XML, either as literal values or as a range reference, and
 * picks the form from the state of the range's workbook. WriteSeriesData is the entry point: it
 * wraps the output in an element named tagName and hands off to WriteSeriesReference,
 * WriteSeriesValues or WriteRangeElements. WriteSeriesValues uses HasStringReference to choose
 * between WriteCombinedRanges, which leads to WriteFormulaElement, and WriteSeriesAddresses. Both
 * of those leaf writers emit a nested element holding the formula text, followed by values from
 * WriteValues or an empty child. Formulas stored on the XlsChartSerie replace the addresses
 * computed from the range.
 */
using System;
using MellaRio.Core.Spreadsheet.Charts;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio;
using MellaRio.Core;

internal partial class ChartSeriesWriter
{
    /// <summary>
    /// If both range and values are null, nothing is written, not even the wrapper element. A null
    /// writer or an empty tagName throws only after that check.
    /// </summary>
    private void WriteSeriesData(XmlWriter writer, IXLSRange range, object[] values, string tagName, XlsChartSerie serie)
    {
        if(range == null && values == null)
        {
            return;
        }
        if(writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",2));
        }
        if(tagName == null || tagName.Length == 0)
        {
            throw new System.ArgumentOutOfRangeException(RecordTableEnumerator.b("",2));
        }

        // Stays null when the range has no worksheet or its workbook is not an XlsWorkbook, which
        // sends control into the first branch below.
        XlsWorkbook workbook = null;
        if(range != null && range.Worksheet != null)
        {
            workbook = range.Worksheet.Workbook as XlsWorkbook;
        }

        writer.WriteStartElement(tagName, RecordTableEnumerator.b("",2));
        // With no workbook, only range and tagName decide: a null range writes the literal values,
        // a tagName equal to the fixed string compared below goes to WriteRangeElements, and
        // anything else goes to WriteSeriesValues.
        if(workbook == null)
        {
            if(range == null)
            {
                if(values != null)
                {
                    WriteValues(writer, values, false);
                }
            }
            else if(tagName != RecordTableEnumerator.b("",2))
            {
                WriteSeriesValues(writer, range, values, serie);
            }
            else
            {
                WriteRangeElements(writer, range, values);
            }
        }
        else if(workbook.IsCreated || workbook.IsConverted)
        {
            // Created or converted workbooks always go through WriteSeriesReference, which decides
            // by tagName alone.
            WriteSeriesReference(writer, range, values, tagName, serie);
        }
        else if(workbook.IsLoaded || workbook.Loading)
        {
            // For loaded or loading workbooks, the range's own flags decide. A range that is
            // neither a ChartRangeAdapter nor an XlsRange keeps both flags false and falls through
            // to WriteSeriesReference. A workbook in none of these four states gets only the empty
            // wrapper element.
            bool isReference = false;
            bool isMultiReference = false;
            if(range is ChartRangeAdapter)
            {
                ChartRangeAdapter adapter = (ChartRangeAdapter)range;
                isReference = adapter.IsNumReference() || adapter.IsStringReference();
                isMultiReference = adapter.IsMultiReference();
            }
            else if(range is XlsRange)
            {
                XlsRange xlsRange = (XlsRange)range;
                isReference = xlsRange.IsNumReference || xlsRange.IsStringReference;
                isMultiReference = xlsRange.IsMultiReference;
            }

            // When both flags are set, the single-reference flag takes precedence over the
            // multi-reference flag.
            if(isReference)
            {
                WriteSeriesValues(writer, range, values, serie);
            }
            else if(isMultiReference)
            {
                WriteRangeElements(writer, range, values);
            }
            else
            {
                WriteSeriesReference(writer, range, values, tagName, serie);
            }
        }
        // Closes the wrapper opened above on every path that reaches here, including the path that
        // writes no content.
        writer.WriteEndElement();
    }

    /// <summary>
    /// With no range, writes the literal values, or nothing if values is also null. A tagName equal
    /// to the fixed string compared below forces the combined-range form, and every other tagName
    /// goes through WriteSeriesValues.
    /// </summary>
    private void WriteSeriesReference(XmlWriter writer, IXLSRange range, object[] values, string tagName, XlsChartSerie serie)
    {
        if(range == null)
        {
            if(values != null)
            {
                WriteValues(writer, values, false);
            }
            return;
        }
        if(tagName == RecordTableEnumerator.b("",7))
        {
            WriteCombinedRanges(writer, range, serie, values);
        }
        else
        {
            WriteSeriesValues(writer, range, values, serie);
        }
    }

    /// <summary>
    /// Requires a range. range.HasString is used directly only when the range has no worksheet;
    /// otherwise HasStringReference decides, with true leading to WriteCombinedRanges and false to
    /// WriteSeriesAddresses.
    /// </summary>
    private void WriteSeriesValues(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie)
    {
        if(range == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",1));
        }
        bool hasString = range.HasString;
        if(range.Worksheet != null)
        {
            hasString = HasStringReference(range);
        }
        if(hasString)
        {
            WriteCombinedRanges(writer, range, serie, values);
        }
        else
        {
            WriteSeriesAddresses(writer, range, values, serie);
        }
    }

    /// <summary>
    /// Returns range.HasString for created or converted workbooks. Otherwise it reads the
    /// string-reference flag of a ChartRangeAdapter or XlsRange and returns false for any other
    /// range type. Expects range.Worksheet to be non-null, as WriteSeriesValues checks before
    /// calling.
    /// </summary>
    private bool HasStringReference(IXLSRange range)
    {
        XlsWorkbook workbook = range.Worksheet.Workbook as XlsWorkbook;
        if(workbook.IsCreated || workbook.IsConverted)
        {
            return range.HasString;
        }
        if(range is ChartRangeAdapter)
        {
            return ((ChartRangeAdapter)range).IsStringReference();
        }
        if(range is XlsRange)
        {
            return ((XlsRange)range).IsStringReference;
        }
        return false;
    }

    private void WriteSeriesAddresses(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie)
    {
        if(writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",2));
        }
        if(range == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",2));
        }

        // A combined range starts from its global address, a plain range from its local address.
        string address;
        ICombinedRange combinedRange = range as ICombinedRange;
        if(combinedRange != null)
        {
            address = combinedRange.RangeGlobalAddress2007;
        }
        else
        {
            address = range.RangeAddressLocal;
        }

        // Each combined part of a CellRange is appended after a fixed separator, so a range with
        // two parts yields base, separator, part1, separator, part2.
        CellRange cellRange = range as CellRange;
        if(cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
        {
            foreach(CellRange part in cellRange.CombinedRanges)
            {
                address = address + RecordTableEnumerator.b("",2) + part.RangeGlobalAddress2007;
            }
        }

        // A stored NumRefFormula replaces the whole address built above. XNumRefFormula is used
        // instead when category labels exist and share this range's address. YNumRefFormula is
        // used when there are no category labels and the values range matches.
        if(serie.NumRefFormula != null)
        {
            string formula = serie.NumRefFormula;
            if(serie.CategoryLabels != null)
            {
                if(serie.CategoryLabels.RangeAddress == range.RangeAddress && serie.XNumRefFormula != null)
                {
                    formula = serie.XNumRefFormula;
                }
            }
            else if(serie.Values != null && serie.Values.RangeAddress == range.RangeAddress && serie.YNumRefFormula != null)
            {
                formula = serie.YNumRefFormula;
            }
            address = formula;
        }

        // Writes a nested element holding the address text, then the values, or an empty child
        // element when values is null.
        writer.WriteStartElement(RecordTableEnumerator.b("",2), RecordTableEnumerator.b("",2));
        writer.WriteElementString(RecordTableEnumerator.b("",2), RecordTableEnumerator.b("",2), address);
        if(values != null)
        {
            WriteValues(writer, values, true);
        }
        else
        {
            writer.WriteElementString(RecordTableEnumerator.b("",2), RecordTableEnumerator.b("",2), string.Empty);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the address like WriteSeriesAddresses but from the global address and with a
    /// different separator, then passes the text to WriteFormulaElement.
    /// </summary>
    private void WriteCombinedRanges(XmlWriter writer, IXLSRange range, XlsChartSerie serie, object[] values)
    {
        string address = range.RangeGlobalAddress;
        CellRange cellRange = range as CellRange;
        if(cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
        {
            foreach(CellRange part in cellRange.CombinedRanges)
            {
                address = address + RecordTableEnumerator.b("",5) + part.RangeGlobalAddress2007;
            }
        }
        WriteFormulaElement(writer, address, serie, values);
    }

    private void WriteFormulaElement(XmlWriter writer, string formula, XlsChartSerie serie, object[] values)
    {
        if(writer == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",12));
        }
        if(formula == null)
        {
            throw new System.ArgumentNullException(RecordTableEnumerator.b("",12));
        }
        // A leading '=' is removed with UtilityMethods.TrimFormulaPrefix.
        if(formula[0] == '=')
        {
            formula = UtilityMethods.TrimFormulaPrefix(formula);
        }
        // A stored StrRefFormula replaces the formula after the trim, so it is written exactly as
        // stored.
        if(serie.StrRefFormula != null)
        {
            formula = serie.StrRefFormula;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("",12), RecordTableEnumerator.b("",12));
        writer.WriteElementString(RecordTableEnumerator.b("",12), RecordTableEnumerator.b("",12), formula);
        // WriteValues gets true here and in WriteSeriesAddresses, but false when literal values
        // are written from WriteSeriesData or WriteSeriesReference.
        if(values != null)
        {
            WriteValues(writer, values, true);
        }
        else
        {
            writer.WriteElementString(RecordTableEnumerator.b("",12), RecordTableEnumerator.b("",12), string.Empty);
        }
        writer.WriteEndElement();
    }

};
