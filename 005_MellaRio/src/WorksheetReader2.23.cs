/*
 * Reads data-validation and sort-state XML into worksheet objects through a forward-only
 * XmlReader. ReadDataValidations builds a DVal record from its attributes and gets a validation
 * collection from worksheet.DVTable.erm. It then passes each matching child to ReadValidation,
 * which fills an XlsValidation from attributes, reads formula children through
 * ReadValidationFormula, runs NormalizeStringFormula, and adds the result to the collection.
 * ReadSortState applies the element's attributes to a DataSorter through ReadSortAttributes, then
 * hands matching children to ReadSortCondition, which registers one SortCondition per row or
 * column of the referenced range.
 */
using System;

internal partial class WorksheetReader2
{
    public void ReadDataValidations(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (worksheet == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        // The reader must already be on the expected start element; any other position throws
        // XmlException before anything is built.
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));

        ValidationRecord record = (ValidationRecord)BiffRecordFactory.CreateRecord(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.DVal);
        // Each attribute is optional and is applied only when present; XmlConvert.ToBoolean and
        // ToInt32 throw FormatException on malformed text, which aborts the whole read.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            record.qdc(System.Xml.XmlConvert.ToBoolean(reader.Value));
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            record.qdc(System.Xml.XmlConvert.ToInt32(reader.Value));
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
            record.qdd(System.Xml.XmlConvert.ToInt32(reader.Value));

        // The record is handed to erm, and every validation read below is added to the collection
        // it returns.
        MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations = worksheet.DVTable.erm(record);
        // Read steps from the start tag into its children, the loop runs until the closing tag,
        // and the final Skip moves past that tag.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Matching elements are consumed whole by ReadValidation; every other node, including
            // whitespace and comments, is skipped so the loop always advances.
            if (reader.NodeType == System.Xml.XmlNodeType.Element
                && reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
                ReadValidation(reader, validations);
            else
                reader.Skip();
        }
        reader.Skip();
    }

    private void ReadValidation(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        if (validations == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
        if (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
            throw new System.Xml.XmlException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));

        // The validation is created against the collection but added to it only at the very end,
        // after all attributes and formulas are applied.
        MellaRio.Core.Spreadsheet.XlsValidation validation = new MellaRio.Core.Spreadsheet.XlsValidation(validations);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
        {
            // Each parsed address is passed to btf in order; an empty array adds none.
            MellaRio.Core.Parser.Biff_Records.TAddr[] addresses = ParseAddresses(reader.Value);
            for (int index = 0; index < addresses.Length; index++)
                validation.btf(addresses[index]);
        }
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.AllowType = ParseCellDataType(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.IgnoreBlank = System.Xml.XmlConvert.ToBoolean(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.ErrorMessage = NormalizeText(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.AlertStyle = ParseAlertStyle(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.ErrorTitle = reader.Value;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.CompareOperator = ParseComparisonOperator(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.InputMessage = NormalizeText(reader.Value);
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.InputTitle = reader.Value;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.IsSuppressDropDownArrow = System.Xml.XmlConvert.ToBoolean(reader.Value);
        // ShowError is set to false when the attribute is absent, while the other properties keep
        // whatever the XlsValidation constructor gave them.
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.ShowError = System.Xml.XmlConvert.ToBoolean(reader.Value);
        else
            validation.ShowError = false;
        if (reader.MoveToAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)))
            validation.ShowInput = System.Xml.XmlConvert.ToBoolean(reader.Value);

        // MoveToElement returns from the last attribute visited, because IsEmptyElement reports
        // false on an attribute node and Read must start from the element.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
            {
                // Two element names are routed to ReadValidationFormula, and other children are
                // only skipped.
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)
                    || reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
                    ReadValidationFormula(reader, validation);
                // After ReadValidationFormula this Skip consumes the formula element's closing
                // tag, which that method leaves current; for any other node it skips the whole
                // node.
                reader.Skip();
            }
        }
        // This has to run after the formulas are read, because it inspects the parsed formula
        // tokens.
        NormalizeStringFormula(validation);
        // Read moves past an empty element or past the closing tag where the loop stopped.
        reader.Read();
        validations.Add(validation);
    }

    private void NormalizeStringFormula(MellaRio.Core.Spreadsheet.XlsValidation validation)
    {
        FormulaSizeCalculator record = validation.DVRecord;
        MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] firstFormula = record.babq();
        // babe receives true only when all four tests hold: babk() is CellDataType.User, babq()
        // holds exactly one token, that token is tStringConstant, and babr() is null. For example,
        // one string-constant token with babr() null gives true, but the same token with a
        // non-null babr() gives false.
        record.babe(record.babk() == MellaRio.CellDataType.User
            && firstFormula != null
            && record.babr() == null
            && firstFormula.Length == 1
            && firstFormula[0].TokenCode == MellaRio.Core.Parser.Biff_Records.Formula.FormulaToken.tStringConstant);
    }

    private void ReadValidationFormula(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XlsValidation validation)
    {
        if (reader == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        if (validation == null)
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));

        // The element name is captured first because, after Read, the reader sits on the text
        // content and LocalName no longer names the element.
        string localName = reader.LocalName;
        reader.Read();
        // The same text goes to btf either way; only the boolean shows which of the two element
        // names was seen.
        if (localName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7))
            validation.btf(reader.Value, formulaUtil, true);
        else
            validation.btf(reader.Value, formulaUtil, false);
        // Skip on the text node lands on the element's closing tag, which the caller's loop then
        // consumes.
        reader.Skip();
    }

    internal void ReadSortState(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        ReadSortAttributes(reader, sorter, worksheet);
        // ReadSortAttributes moves back to the element first, so IsEmptyElement here describes the
        // sort element itself; an empty element yields no conditions.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // MoveToContent passes over whitespace, comments and processing instructions before
            // each node is tested.
            reader.MoveToContent();
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
                    ReadSortCondition(reader, sorter, worksheet);
                else
                    reader.Skip();
            }
            else
            {
                reader.Skip();
            }
        }
        // ReadEndElement consumes the closing tag and throws XmlException if the current node is
        // not an end tag.
        reader.ReadEndElement();
    }

    private void ReadSortCondition(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        SortCondition condition = new SortCondition(sorter);
        // A condition is registered only if this reference attribute is present; without it the
        // parsed values are discarded.
        string reference = null;
        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                condition.eyi(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                condition.eyi(SpreadsheetEnumConverter.IsBlankOrAllValue(reader.Value) ? SortDirection.Descending : SortDirection.Ascending);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                int value = SpreadsheetEnumConverter.ParseInt(reader.Value);
                condition.eyh(value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                // This attribute and the one below each combine their new value with the other's
                // current value (eyo, eyp), so the result does not depend on attribute order.
                condition.eyi(condition.eyo(), SpreadsheetEnumConverter.ParseInt(reader.Value));
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                condition.eyi(SpreadsheetEnumConverter.ParseIconSetType(reader.Value), condition.eyp());
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                reference = reader.Value;
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
            {
                // Unrecognised values leave the condition unchanged.
                string sortBy = reader.Value;
                if (sortBy == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                    condition.eyi(ChartLayer.Values);
                else if (sortBy == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                    condition.eyi(ChartLayer.CellColor);
                else if (sortBy == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                    condition.eyi(ChartLayer.FontColor);
                else if (sortBy == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
                    condition.eyi(ChartLayer.Icon);
            }
        }

        if (reference == null)
            return;

        // The first condition is registered before expansion and takes the range's first index.
        sorter.bgv(condition);
        MellaRio.Core.Parser.Biff_Records.TAddr address = ParseAddress(reference);
        MellaRio.CellRange range = SpreadsheetEnumConverter.adaq(address, worksheet);
        int index;
        int last;
        // The sorter's SortLeftToRight flag decides whether the conditions step over rows or over
        // columns. For example, columns 2 to 4 give the first condition index 2, and then new
        // conditions for 3 and 4, so three in total; a single column gives only the first.
        if (condition.eyj().SortLeftToRight)
        {
            index = range.FirstRow;
            last = range.LastRow;
        }
        else
        {
            index = range.FirstColumn;
            last = range.LastColumn;
        }
        condition.eyi(index);
        while (index < last)
        {
            index++;
            SortCondition next = new SortCondition(sorter);
            // Each extra condition is derived from the first through eyh and then given its own
            // index.
            next.eyh(condition);
            next.eyi(index);
            sorter.bgv(next);
        }
        // The reader returns from the attributes to the element so that Skip consumes the entire
        // element.
        reader.MoveToElement();
        reader.Skip();
    }

    private void ReadSortAttributes(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Sorting.DataSorter sorter, MellaRio.Core.Spreadsheet.XlsWorksheet worksheet)
    {
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }

        while (reader.MoveToNextAttribute())
        {
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                // Both flags are true exactly when IsBlankOrAllValue accepts the attribute text.
                sorter.CaseSensitive = SpreadsheetEnumConverter.IsBlankOrAllValue(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                sorter.SortLeftToRight = SpreadsheetEnumConverter.IsBlankOrAllValue(reader.Value);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                MellaRio.Core.Parser.Biff_Records.TAddr address = ParseAddress(reader.Value);
                // The parsed address is resolved against the worksheet by adaq to give the sort
                // range.
                sorter.SortRange = SpreadsheetEnumConverter.adaq(address, worksheet);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
            {
                sorter.bgs = reader.Value;
            }
        }
        // The reader is left on the element so the caller can test IsEmptyElement and read its
        // children.
        reader.MoveToElement();
    }
}
