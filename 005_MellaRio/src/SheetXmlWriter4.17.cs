/*
 * Writes a sheet's cell content as XML from BIFF records: array formulas, ordinary formulas, plain
 * cell values, cached formula results and the shared-string table. GetCellValueKind sorts a record
 * into a CellValueKind and a type string, and WriteCellValue and WriteFormulaValue take that kind
 * to pick the element they write. WriteFormula reads the row table of the record collection it is
 * given and skips cells that belong to an array formula, because WriteArrayFormula writes that
 * formula once for its whole range. Formula text comes from the shared formulaUtil field, and
 * shared strings come from the workbook field's SST dictionary. In both formula writers, formula
 * text longer than 0x2000 (8192) characters raises ApplicationException.
 */
using System;
using System.Xml;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records.Formula.Operand;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Collections;
using MellaRio;

using RecordType = MellaRio.Core.Parser.Biff_Records.TBIFFRecord;

internal partial class SheetXmlWriter4
{
    /// <summary>
    /// Opens the element, writes the formula-type attribute from FormulaType.array and one fixed
    /// attribute, and turns the record's tokens into text. It then adds the range attribute and the
    /// text and closes the element.
    /// </summary>
    private void WriteArrayFormula (System.Xml.XmlWriter writer, ArrayFormulaRecord record)
    {
        string text;
        string sqref;
        if (writer == null)
        {
            throw (new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 6)));
        }
        if (record == null)
        {
            throw (new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 6)));
        }
        writer.WriteStartElement(RecordTableEnumerator.b("蛛蝚蛩蝩蝼蝻蝷蛩蛜蛛蝘蛩蛜虸蛟", 6));
        writer.WriteAttributeString(RecordTableEnumerator.b("虪蚤蚥蚫蚾蚷蚳蛀蚷蚧蚦蛀蚢虸蚧蚦蚾", 6), FormulaType.array.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b("蛌蛜蛌蛪蛡蝚蛷蛛", 6), RecordTableEnumerator.b("蚚蛜蛎蚫蚺蚣蚚蚋蚠蚺蚷", 6));

        text = formulaUtil.GetFormulaString(record.GetFormulaTokens());
        // The length check comes after the start element and two attributes are already written,
        // so an over-long formula throws with that element still open in the writer.
        if (text.Length <= 0x2000)
        {
            // BIFF rows and columns count from zero, so each bound is passed plus one. For
            // example, rows 0 to 2 and column 1 are passed as 1, 3, 2, 2.
            sqref = CellReference.GetRangeAddress(record.GetFirstRow() + 1, record.GetLastRow() + 1, record.GetFirstColumn() + 1, record.GetLastColumn() + 1);
            writer.WriteAttributeString(RecordTableEnumerator.b("蚧蛀蚷蛌蛜蛩蛪", 6), sqref);
            writer.WriteString(text);
            writer.WriteEndElement();
        }
        else
            throw new ApplicationException(RecordTableEnumerator.b("虎蛜蝤蛡蝑蝤蝝蝚蚋蛫蝘蚢蛞蝦蚞蚠蝗蝷蝗蛱蝺蝷蛌蛜蝞蛛蚤蝝蝞蛛蛜蛌蛪蛡蝚蛷蛛蛌蛜蝞蛛蝚蛌蛜蝤蛡椚", 6) + (0x2000) + RecordTableEnumerator.b("蝚蝢蝺蝷蛽蛜蛷蛩蛪椚蛌蛜蝞蛛蝚蛌蛜蝞蛽蚤蛍蛜", 6));
    }

    /// <summary>
    /// Writes one formula cell unless an array formula covers it. Tokens are prepared and rendered
    /// to text, a leading '=' is stripped, and the shared-formula attributes are added when the
    /// record belongs to a shared group.
    /// </summary>
    private void WriteFormula (System.Xml.XmlWriter writer, FormulaRecord3 record, XlsCellRecordCollection records)
    {
        BiffRecordTable cf;
        ReferencePtg ft;
        string value;

        if (writer == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 6)));
        }
        if (record == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 6)));
        }
        if (records == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 6)));
        }
        // Only the first token is examined, and it is read at index 0, so the token list must not
        // be empty.
        Ptg ptg = record.GetTokens()[0];

        if (ptg.TokenCode == FormulaToken.tExp)
        {
            // The cast uses 'as', so a tExp token that is not a ReferencePtg gives null here
            // before its row is read.
            ft = ptg as ReferencePtg;
            cf = records.Table.GetRows().GetRow(ft.GetRow());
            // If the row marks this column as part of an array formula, nothing is written here,
            // because WriteArrayFormula writes that formula for its whole range.
            if (cf.IsArrayFormula(ft.GetColumn()))
            {
                return;
            }
        }

        // PrepareTokens runs on the same token list before GetFormulaString reads it.
        formulaUtil.PrepareTokens(record.GetTokens());
        value = formulaUtil.GetFormulaString(record.GetTokens(), 0, 0, false, null, false, true, records.sheet);
        // value[0] needs the rendered text to have at least one character.
        if (value[0] == '=')
        {
            value = UtilityMethods.RemoveEqualsSign(value);
        }
        // This check runs before WriteStartElement, so a failure leaves nothing partly written for
        // this cell.
        if (value.Length > 0x2000)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 6) + (0x2000) + RecordTableEnumerator.b("", 6));
        }

        writer.WriteStartElement(RecordTableEnumerator.b("蛛蝚蛩蝩蝼蝻蝷蛩蛜蛛蝘蛩", 6));
        this.WriteBoolAttribute(writer, RecordTableEnumerator.b("虪蚤蚥蚫蚾蚷蚳椢蚳蛀蚛黨貨", 6), record.IsCalculateOnLoad(), false);
        // A SharedIndex of zero or more marks a cell in a shared-formula group, and a negative
        // value marks a standalone formula. The -1 passed below is the default given to
        // WriteIntAttribute.
        if (record.SharedIndex >= 0)
        {
            this.WriteStringAttribute(writer, RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6), "");
            this.WriteIntAttribute(writer, RecordTableEnumerator.b("", 6), record.SharedIndex, -1);
            // The range attribute is written only when SharedType is 1 and the table has a block
            // under this index. The block's row and column span supply the range.
            if (record.SharedType == 1 && records.Table.GetSharedFormulaBlocks().ContainsKey(record.SharedIndex))
            {
                CellBlock2 arrayRange = records.Table.GetSharedFormulaBlocks()[record.SharedIndex];
                string arrayRangeString = CellReference.GetRangeAddress(arrayRange.GetRow(), arrayRange.GetRow(), arrayRange.GetFirstColumn(), arrayRange.GetLastColumn());
                this.WriteStringAttribute(writer, RecordTableEnumerator.b("虪蚤蚥蚫蚾蚷蚳", 6), arrayRangeString, "");
            }
        }

        writer.WriteString(value);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the value element for a plain cell, chosen by record.TypeCode. Type codes not listed
    /// write nothing. The kind argument matters only for LabelSST, where InlineString writes the
    /// given text inline instead of an index.
    /// </summary>
    private void WriteCellValue (System.Xml.XmlWriter writer, BiffRecordRaw record, SheetXmlWriter4.CellValueKind kind, string text)
    {
        string v;

        if (writer == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 2)));
        }
        if (record == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 2)));
        }

        RecordType typ = record.TypeCode;
        switch (typ)
        {
            case RecordType.RK:
            case RecordType.Number:
                // XmlConvert.ToString gives a form that does not depend on culture, so 1.5 is
                // written as "1.5" under any locale.
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷椢蚷蚥蚦蚹蛌", 2), XmlConvert.ToString(((IValueRecord)record).GetValue()));
                break;

            case RecordType.BoolErr:
                BoolErrCell bl = (BoolErrCell)record;
                // An error cell's code is turned into a name through ErrorCodeToName. A boolean
                // cell writes GetValue().ToString() instead.
                if (bl.IsError())
                {
                    v = FormulaUtil.ErrorCodeToName[bl.GetValue()];
                }
                else
                {
                    v = bl.GetValue().ToString();
                }
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷椢蛡蚧蚫蛍", 2), v);
                break;
            case RecordType.Label:
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷椢虱貯黱", 2), ((LabelRecord)record).GetText());
                break;

            case RecordType.LabelSST:
                LabelSstRecord labelSst = record as LabelSstRecord;
                if (kind == SheetXmlWriter4.CellValueKind.InlineString)
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("虭蚳蛀蚷黼蛛黡蚳蛀蚷贈", 2));
                    writer.WriteStartElement(RecordTableEnumerator.b("虭蚳蛀蚷椢蚳蛀蚷椡蛀蚛", 2));
                    writer.WriteAttributeString(RecordTableEnumerator.b("虪蝷蝷", 2), null, RecordTableEnumerator.b("蛦蛜椢蚳蛀椢虱貯黱椢蚷蚥蚦蚹蛌", 2));
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                    if (workbook.InnerSST.IndexMap.ContainsKey(labelSst.GetSstIndex()) && labelSst.GetSstIndex() > workbook.InnerSST.Count)
                    {
                        int index = workbook.InnerSST.IndexMap[labelSst.GetSstIndex()];
                        writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷椢虱貯黱", 2), index.ToString());
                    }
                    else
                    {
                        writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷椢虱貯黱", 2), labelSst.GetSstIndex().ToString());
                    }
                break;
        }

    }       
     

    /// <summary>
    /// Writes a formula's cached result according to kind. Boolean, Error and Number results come
    /// from the record, and String results come from storage. Any other kind writes nothing.
    /// </summary>
    private void WriteFormulaValue (System.Xml.XmlWriter writer, FormulaRecord3 record, SheetXmlWriter4.CellValueKind kind, RowStorageEnumerator storage)
    {
        string value;

        if (writer == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 1)));
        }
        if (record == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("攜挾挹挷捊捋捙捔挿挵挳挲捗捋捎挷捃捋捊捂捒捎", 1)));
        }
        if (storage == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 1)));
        }
        switch (kind)
        {
            case SheetXmlWriter4.CellValueKind.Boolean:
                string innerValue2 = (record.GetBooleanResult() ? RecordTableEnumerator.b("", 1) : RecordTableEnumerator.b("", 1));
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷", 1), innerValue2);
                break;

            case SheetXmlWriter4.CellValueKind.Error:
                value = FormulaUtil.ErrorCodeToName[(int)record.GetErrorResult()];
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷", 1), value);
                break;

            case SheetXmlWriter4.CellValueKind.Number:
                double v = record.GetNumberResult();
                // An infinite result writes a fixed replacement string and returns. A NaN result
                // returns without writing any value element.
                if (double.IsInfinity(v))
                {
                    writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷", 1), RecordTableEnumerator.b("", 1));
                    return;
                }
                if (double.IsNaN(v))
                {
                    return;
                }
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷", 1), XmlConvert.ToString(v));
                break;

            case SheetXmlWriter4.CellValueKind.String:
                writer.WriteElementString(RecordTableEnumerator.b("虭蚳蛀蚷", 1), storage.GetFormulaStringValue());
                break;
        }
    }

    /// <summary>
    /// Maps a record's type code to a CellValueKind and sets valueType to match. Label maps to
    /// String, while LabelSST and RString both map to SharedString. Any type code not listed throws
    /// NotImplementedException, so callers must pass only cell-value records.
    /// </summary>
    private CellValueKind GetCellValueKind (BiffRecordRaw record, out string valueType)
    {
        CellValueKind type;

        BoolErrCell bl;
        FormulaRecord3 formulRd;
        if (record == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 7)));
        }

        RecordType tType = record.TypeCode;
        switch (tType)
        {
            case RecordType.Number:
            case RecordType.RK:
            case RecordType.MulRK:
                type = CellValueKind.Number;
                valueType = RecordTableEnumerator.b("", 7);
                break;

            case RecordType.BoolErr:
                bl = (BoolErrCell)record;
                if (bl.IsError())
                {
                    type = CellValueKind.Error;
                    valueType = RecordTableEnumerator.b("", 7);
                    break;
                }
                type = CellValueKind.Boolean;
                valueType = RecordTableEnumerator.b("", 7);
                break;
            case RecordType.Label:
                type = CellValueKind.String;
                valueType = RecordTableEnumerator.b("", 7);
                break;

            case RecordType.LabelSST:
            case RecordType.RString:
                type = CellValueKind.SharedString;
                valueType = RecordTableEnumerator.b("", 7);
                break;

            case RecordType.Formula:
                formulRd = (FormulaRecord3)record;
                // The checks run in a fixed order: boolean, then error, then string, with number
                // as the fallback. The first check that matches decides the kind.
                if (formulRd.IsBooleanResult())
                {
                    type = CellValueKind.Boolean;
                    valueType = RecordTableEnumerator.b("", 7);
                }
                else if (formulRd.IsErrorResult())
                {
                    type = CellValueKind.Error;
                    valueType = RecordTableEnumerator.b("", 7);
                }
                else if (formulRd.IsStringResult())
                {
                    type = CellValueKind.String;
                    valueType = RecordTableEnumerator.b("", 7);
                }
                else
                {
                    type = CellValueKind.Number;
                    valueType = RecordTableEnumerator.b("", 7);
                }
                break;
            default:
                throw (new NotImplementedException(RecordTableEnumerator.b("儧偤偝偲偧倱倮偤儾儱倀倝倅偤偱偬", 7)));
        }

        return type;
    }

    /// <summary>
    /// Writes the SST as a standalone XML document. For a workbook whose IsCreated is false,
    /// RemoveUnnecessaryStrings runs first, so the count attribute and the loop both see the pruned
    /// dictionary.
    /// </summary>
    public void WriteSharedStrings (XmlWriter writer)
    {
        int num;
        string text;

        if (writer == null)
        {
            throw (new ArgumentNullException(RecordTableEnumerator.b("", 16)));
        }

        SSTDictionary sstdictionary = workbook.InnerSST;
        if (!workbook.IsCreated)
        {
            sstdictionary.RemoveUnnecessaryStrings();
        }

        writer.WriteStartDocument();
        writer.WriteStartElement(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        // Count is read once after pruning and used both for the attribute and as the loop bound,
        // so entries 0 to Count-1 are written.
        int count = sstdictionary.Count;
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), count.ToString());
        for (num = 0; num < count; num = checked(num + 1))
        {
            object value = sstdictionary.GetSSTContentByIndex(num);
            string str = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            string str2 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            string str3 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            string str4 = XmlConvert.DecodeName(RecordTableEnumerator.b("", 16));
            // A null entry is still written, as an empty string item, so item positions stay in
            // line with the indexes cells refer to.
            if (value == null)
            {
                value = "";
                this.WriteSharedStringItem(writer, value);
            }
            else if (Convert.ToString(value).Contains(str) || Convert.ToString(value).Contains(str2) || Convert.ToString(value).Contains(str3) || Convert.ToString(value).Contains(str4))
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                text = this.GetSharedStringText(value);
                writer.WriteString(text);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            else
            {
                this.WriteSharedStringItem(writer, value);
            }
        }
        // Closes the root element that was opened before the loop.
        writer.WriteEndElement();
    }
}
