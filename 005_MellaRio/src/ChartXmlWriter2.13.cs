/*
 * Writes a chart series' data source as XML: a reference formula and, after it, its cached values.
 * WriteSeriesElement opens an element named by the caller. It picks a child writer from the owning
 * workbook's state and the range's reference flags, then closes the element. WriteValueReference
 * sends string ranges through WriteCombinedRanges to WriteFormulaText and all other ranges to
 * WriteRangeReference. Both write a wrapper holding a formula element, then either the cached data
 * from SerializeData or an empty element. Formulas stored on the series can replace the address
 * computed from the range.
 */
using System;
using System.Text;
using System.Xml;

using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;

internal partial class ChartXmlWriter2
{
    /// <summary>
    /// Wraps the series source in an element named stNameTag; range, multiRef or both supply the
    /// content.
    /// </summary>
    private void WriteSeriesElement(XmlWriter writer, IXLSRange range, object[] multiRef, string stNameTag, XlsChartSerie xlsSerie)
    {
        // This check runs before the writer check, so with no range and no data nothing is
        // written, not even the element, and a null writer is not reported.
        if (range == null && multiRef == null)
            return;
        if (writer == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
        if (stNameTag == null || stNameTag.Length == 0)
            throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));
        // book stays null when there is no range, no worksheet, or the workbook is not an
        // XlsWorkbook; the next branch then decides from range, multiRef and the tag alone.
        XlsWorkbook book = null;
        if (range != null && range.Worksheet != null)
            book = range.Worksheet.Workbook as XlsWorkbook;
        // The element is opened before the branch and closed at the end, so every branch writes
        // inside it.
        writer.WriteStartElement(stNameTag, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17));

        // With no workbook, a tag matching the key 17 name sends the range to SerializeMultiRef
        // and any other tag sends it to WriteValueReference; raw data is written only when there
        // is no range.
        if (book == null)
        {
            if (range != null && stNameTag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                WriteValueReference(writer, range, multiRef, xlsSerie);
            else if (range != null && stNameTag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17))
                SerializeMultiRef(writer, range, multiRef);
            else if (multiRef != null)
                SerializeData(writer, multiRef, false);
        }
        else if (book.IsCreated || book.IsConverted)
        {
            // Created or converted workbooks skip the reference flags and dispatch by tag in
            // WriteSeriesChildren.
            WriteSeriesChildren(writer, range, multiRef, stNameTag, xlsSerie);
        }
        else if (book.IsLoaded || book.Loading)
        {
            // Loaded or loading workbooks decide from the flags on the concrete range type; a
            // range of any other type gets both flags false and goes to WriteSeriesChildren.
            bool bIsString;
            bool bIsMultiRange;
            if (range is ExternSheetArea)
            {
                // bIsString is true for numeric as well as string references, so either kind goes
                // to WriteValueReference.
                bIsString = (range as ExternSheetArea).IsNumReference() || (range as ExternSheetArea).IsStringReference();
                bIsMultiRange = (range as ExternSheetArea).IsMultiReference();
            }
            else if (range is XlsRange)
            {
                bIsString = (range as XlsRange).IsNumReference || (range as XlsRange).IsStringReference;
                bIsMultiRange = (range as XlsRange).IsMultiReference;
            }
            else
            {
                bIsString = false;
                bIsMultiRange = false;
            }

            if (!bIsString && !bIsMultiRange)
            {
                WriteSeriesChildren(writer, range, multiRef, stNameTag, xlsSerie);
            }
            else if (bIsString)
            {
                WriteValueReference(writer, range, multiRef, xlsSerie);
            }
            else
            {
                // Reached only for a multi-reference that is neither numeric nor string.
                SerializeMultiRef(writer, range, multiRef);
            }
        }
        // A workbook in none of the checked states still gets the element, left empty.
        writer.WriteEndElement();
    }

    private void WriteSeriesChildren(XmlWriter writer, IXLSRange range, object[] serData, string stNameTag, XlsChartSerie xlsSerie)
    {
        // The same dispatch as the workbook-less branch above, but keyed on the key 15 name, and a
        // matching tag goes to WriteCombinedRanges.
        if (range != null && stNameTag != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15))
            WriteValueReference(writer, range, serData, xlsSerie);
        else if (range != null && stNameTag == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15))
            WriteCombinedRanges(writer, range, xlsSerie, serData);
        else if (serData != null)
            SerializeData(writer, serData, false);
    }

    private void WriteValueReference(XmlWriter writer, IXLSRange range, object[] serData, XlsChartSerie xlsSerie)
    {
        if (range == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 15));
        // HasString is the fallback only for ranges with no worksheet; IsStringRange needs one.
        bool bIsString = range.HasString;
        if (range.Worksheet != null)
            bIsString = IsStringRange(range);
        if (bIsString)
            WriteCombinedRanges(writer, range, xlsSerie, serData);
        else
            WriteRangeReference(writer, range, serData, xlsSerie);
    }

    /// <summary>
    /// Precondition: range.Worksheet is non-null, which WriteValueReference checks before calling.
    /// </summary>
    private bool IsStringRange(IXLSRange range)
    {
        XlsWorkbook book = range.Worksheet.Workbook as XlsWorkbook;
        // Ranges in created or converted workbooks report their own HasString, while loaded ones
        // use the stored reference kind.
        if (book.IsCreated || book.IsConverted)
            return range.HasString;

        if (range is ExternSheetArea)
            return (range as ExternSheetArea).IsStringReference();
        else if (range is XlsRange)
            return (range as XlsRange).IsStringReference;

        // Range types other than the two checked are never treated as string ranges here.
        return false;
    }

    private void WriteRangeReference(XmlWriter writer, IXLSRange range, object[] serData, XlsChartSerie xlsSerie)
    {
        if (writer == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        if (range == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        // Combined ranges use their global 2007 address and all other ranges their local address.
        string address;
        ICombinedRange combinedRange = range as ICombinedRange;
        if (combinedRange != null)
            address = combinedRange.RangeGlobalAddress2007;
        else
            address = range.RangeAddressLocal;
        // Each extra combined range's global 2007 address is appended after the key 5 separator,
        // so a range with two combined parts yields three addresses.
        CellRange aRange = range as CellRange;
        if (aRange != null && aRange.CombinedRanges != null)
        {
            if (aRange.CombinedRanges.Count > 0)
            {
                foreach (CellRange cRange in aRange.CombinedRanges)
                    address = address + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5) + cRange.RangeGlobalAddress2007;
            }
        }

        // A stored numeric formula on the series takes the place of the address built above.
        if (xlsSerie.NumRefFormula != null)
        {
            // With no category labels and no values, the stored formula is used as it is.
            if (xlsSerie.CategoryLabels == null && xlsSerie.Values == null)
            {
                address = xlsSerie.NumRefFormula;
            }
            else
            {
                bool useNumRef = true;
                if (xlsSerie.CategoryLabels != null)
                {
                    // When category labels exist, only the X formula is considered, and only if
                    // the labels cover this exact range; the Y formula is checked only when there
                    // are no category labels. Example: labels on this range with an X formula set
                    // give the X formula, and labels on another range fall back to NumRefFormula.
                    if (xlsSerie.CategoryLabels.RangeAddress == range.RangeAddress && xlsSerie.XNumRefFormula != null)
                    {
                        address = xlsSerie.XNumRefFormula;
                        useNumRef = false;
                    }
                }
                else if (xlsSerie.Values != null && xlsSerie.Values.RangeAddress == range.RangeAddress && xlsSerie.YNumRefFormula != null)
                {
                    address = xlsSerie.YNumRefFormula;
                    useNumRef = false;
                }
                if (useNumRef)
                    address = xlsSerie.NumRefFormula;
            }
        }

        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5));
        writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), address);
        // The empty element keeps the wrapper's layout when there is no cached data.
        if (serData != null)
            SerializeData(writer, serData, true);
        else
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 5), string.Empty);
        writer.WriteEndElement();
    }

    private void WriteCombinedRanges(XmlWriter writer, IXLSRange range, XlsChartSerie xlsSerie, object[] serData)
    {
        // The first address is the plain global one, while appended combined ranges use the 2007
        // form.
        string value = range.RangeGlobalAddress;
        CellRange cellRange = range as CellRange;
        if (cellRange != null && cellRange.CombinedRanges != null && cellRange.CombinedRanges.Count > 0)
        {
            foreach (CellRange comRange in cellRange.CombinedRanges)
                value = value + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 17) + comRange.RangeGlobalAddress2007;
        }
        WriteFormulaText(writer, value, xlsSerie, serData);
    }

    private void WriteFormulaText(XmlWriter writer, string fmlL, XlsChartSerie xlsSerie, object[] serData)
    {
        if (writer == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6));

        if (fmlL != null)
        {
            // The leading '=' is removed, but a stored string formula on the series then replaces
            // the text wholesale, so the stripped text is written only when none is stored.
            if (fmlL[0] == '=')
                fmlL = UtilityMethods.RemoveEqualSign(fmlL);
            if (xlsSerie.StrRefFormula != null)
                fmlL = xlsSerie.StrRefFormula;
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6));
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), fmlL);
            // As in WriteRangeReference, cached values follow the formula, or an empty element is
            // written when there are none.
            if (serData != null)
                SerializeData(writer, serData, true);
            else
                writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6), string.Empty);
            writer.WriteEndElement();
        }
        else
        {
            // A null formula text is rejected only after the writer check, and nothing has been
            // written at that point.
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 6));
        }
    }
}
