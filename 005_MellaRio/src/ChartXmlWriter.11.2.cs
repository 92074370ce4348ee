/*
 * Serializes a chart series' data source into XML. WriteSeriesElement opens the element named by
 * tagName, then picks a writer from the owning workbook's state and the range's reference flags:
 * one of two address writers, or the plain value writer. The string branch runs through
 * WriteCombinedAddress and WriteFormulaElement, where the series' StrRefFormula overrides the
 * range address. The other branch runs through WriteRangeFormula, where NumRefFormula and its axis
 * variants override it. Both branches wrap the formula, followed by either the cached values or an
 * empty element, in one child element.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ChartXmlWriter {
    private void WriteSeriesElement(XmlWriter writer, IXLSRange range, object[] values, string tagName, XlsChartSerie serie) {
        // With neither a range nor values nothing is written, not even the element. This check
        // runs before writer and tagName are validated.
        if (range == null && values == null) return;
        if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
        if (tagName == null || tagName.Length == 0) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8));

        // The workbook stays null when the range is null, has no worksheet, or belongs to a
        // workbook that is not an XlsWorkbook; all of these take the first branch below.
        XlsWorkbook workbook = null;
        if (range != null && range.Worksheet != null) {
            workbook = range.Worksheet.Workbook as XlsWorkbook;
        }
        writer.WriteStartElement(tagName, RecordTableEnumerator.b("", 8));
        if (workbook == null) {
            if (range != null) {
                if (tagName != RecordTableEnumerator.b("", 8)) WriteSeriesRange(writer, range, values, serie); else WriteRangeAddress(writer, range, values);
            } else if (values != null) {
                WriteValues(writer, values, false);
            }
        } else if (workbook.IsCreated || workbook.IsConverted) {
            WriteSeriesNode(writer, range, values, tagName, serie);
        } else if (workbook.IsLoaded || workbook.Loading) {
            // For a loaded or loading workbook the range's own flags decide. A reference wins over
            // a multi-reference, and a range that is neither falls back to WriteSeriesNode.
            bool isReference = false;
            bool isMultiReference = false;
            ChartRangeReference reference = range as ChartRangeReference;
            if (reference != null) {
                isReference = reference.__n4fc82b26aecb47d2868c4efb() || reference.adbe();
                isMultiReference = reference.adbf();
            } else if (range is XlsRange) {
                XlsRange xlsRange = (XlsRange)range;
                isReference = xlsRange.IsNumReference || xlsRange.IsStringReference;
                isMultiReference = xlsRange.IsMultiReference;
            }
            if (isReference) WriteSeriesRange(writer, range, values, serie);
            else if (isMultiReference) WriteRangeAddress(writer, range, values);
            else WriteSeriesNode(writer, range, values, tagName, serie);
        }
        // Closes the element even when no branch wrote content. For example, a workbook that is
        // neither created, converted, loaded nor loading yields an empty element.
        writer.WriteEndElement();
    }

    private void WriteSeriesNode(XmlWriter writer, IXLSRange range, object[] values, string tagName, XlsChartSerie serie) {
        if (range != null) {
            // The tag test uses a different key than the one in WriteSeriesElement, and its
            // address goes through WriteCombinedAddress instead of WriteRangeAddress.
            if (tagName != RecordTableEnumerator.b("", 11)) WriteSeriesRange(writer, range, values, serie); else WriteCombinedAddress(writer, range, serie, values);
        } else if (values != null) {
            WriteValues(writer, values, false);
        }
    }

    private void WriteSeriesRange(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie) {
        if (range == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 11));

        bool hasString = range.HasString;
        // A range bound to a worksheet replaces its HasString flag with HasStringValue, which
        // reads the reference flags when the workbook was loaded rather than created or converted.
        if (range.Worksheet != null) hasString = HasStringValue(range);
        if (hasString) WriteCombinedAddress(writer, range, serie, values); else WriteRangeFormula(writer, range, values, serie);
    }

    private bool HasStringValue(IXLSRange range) {
        XlsWorkbook workbook = range.Worksheet.Workbook as XlsWorkbook;
        if (workbook.IsCreated || workbook.IsConverted) return range.HasString;
        if (range is ChartRangeReference) return ((ChartRangeReference)range).adbe();
        if (range is XlsRange) return ((XlsRange)range).IsStringReference;
        return false;
    }

    private void WriteRangeFormula(XmlWriter writer, IXLSRange range, object[] values, XlsChartSerie serie) {
        if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (range == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        ICombinedRange combinedRange = range as ICombinedRange;
        // Starts from the 2007-style global address for combined ranges, otherwise the local
        // address. Each extra combined range is then appended after a separator.
        string formula = combinedRange != null ? combinedRange.RangeGlobalAddress2007 : range.RangeAddressLocal;
        CellRange cellRange = range as CellRange;
        if (cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0) {
            foreach (CellRange part in cellRange.CombinedRanges) {
                formula = formula + RecordTableEnumerator.b("", 0) + part.RangeGlobalAddress2007;
            }
        }
        // A stored NumRefFormula replaces the computed address. Example: with CategoryLabels null
        // and Values at the same address as range, YNumRefFormula is used, or NumRefFormula if
        // that is null. When CategoryLabels is set but its address differs, Values is never
        // checked and NumRefFormula is used.
        if (serie.NumRefFormula != null) {
            string axisFormula = null;
            if (serie.CategoryLabels != null) {
                if (serie.CategoryLabels.RangeAddress == range.RangeAddress) axisFormula = serie.XNumRefFormula;
            } else if (serie.Values != null && serie.Values.RangeAddress == range.RangeAddress) {
                axisFormula = serie.YNumRefFormula;
            }
            formula = axisFormula ?? serie.NumRefFormula;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        writer.WriteElementString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), formula);
        // Without cached values an empty child element is written in their place;
        // WriteFormulaElement follows the same rule.
        if (values != null) WriteValues(writer, values, true); else writer.WriteElementString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Empty);
        writer.WriteEndElement();
    }

    private void WriteCombinedAddress(XmlWriter writer, IXLSRange range, XlsChartSerie serie, object[] values) {
        // The first part uses RangeGlobalAddress, while the appended parts use
        // RangeGlobalAddress2007.
        string address = range.RangeGlobalAddress;
        CellRange cellRange = range as CellRange;
        if (cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0) {
            foreach (CellRange part in cellRange.CombinedRanges) {
                address = address + RecordTableEnumerator.b("", 4) + part.RangeGlobalAddress2007;
            }
        }
        WriteFormulaElement(writer, address, serie, values);
    }

    private void WriteFormulaElement(XmlWriter writer, string formula, XlsChartSerie serie, object[] values) {
        if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
        if (formula == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

        // A leading '=' sends the formula through UtilityMethods.buc. A non-null StrRefFormula
        // then replaces that result entirely.
        if (formula[0] == '=') formula = UtilityMethods.buc(formula);
        if (serie.StrRefFormula != null) formula = serie.StrRefFormula;
        writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        writer.WriteElementString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), formula);
        if (values != null) WriteValues(writer, values, true); else writer.WriteElementString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0), string.Empty);
        writer.WriteEndElement();
    }
}
