/*
 * Builds XML for spreadsheet records by appending child elements in the extension namespace to a
 * caller-supplied parent element. Each writer casts the incoming RecordBase to one concrete record
 * type and emits that record's values in a fixed order, so the order of AddElement calls sets the
 * order of children in the output. Numbers go through CodeMapper.ToInvariantString, and optional
 * elements are left out when their source value is null, empty or set to a default.
 * GetRecordElementName maps a record kind to a lowercase element name, or to null for kinds it
 * does not list.
 */
using System;
using System.Text;
using System.Xml;
internal partial class SheetXmlWriter
{
    /// <summary>
    /// The cast throws InvalidCastException unless the record is a CellFormula, so callers must
    /// pick this writer by record type. Each value is appended in sequence, and conditional
    /// elements fall between fixed ones, so their position stays stable.
    /// </summary>
    private void WriteFormulaRecord(XmlElement parent, RecordBase record)
    {
        CellFormula formula = (CellFormula)record;
        XmlElement xmlElement = null;
        xmlElement = AddElement(parent, "CellStyleFormatXF", "CellStyleFormatXF", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.RowIndex()));
        xmlElement = AddElement(parent, "PreferredStyle", "PreferredStyle", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.ColumnIndex()));
        xmlElement = AddElement(parent, "PreferredStyleDxfId", "PreferredStyleDxfId", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.SheetIndex()));
        xmlElement = AddElement(parent, "SeqCreateNextStyle", "SeqCreateNextStyle", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.FormatVersion()));
        xmlElement = AddElement(parent, "SeqCreateNextStyleDxfId", "SeqCreateNextStyleDxfId", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.TokenLimit()));
        xmlElement = AddElement(parent, "builtinId", "builtinId", this.extensionNamespace);
        // builtinId is always written as 15, whatever the record holds.
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(15));
        // The name element is skipped only for a null FormulaText, so an empty string still
        // produces an empty name element.
        string text = formula.FormulaText();
        if (text != null)
        {
            xmlElement = AddElement(parent, "name", "name", this.extensionNamespace);
            XmlHelper.SetInnerText(xmlElement, text);
        }
        xmlElement = AddElement(parent, "xfId", "xfId", this.extensionNamespace);
        // xfId is one more than FirstTokenIndex, for example 0 becomes "1".
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(formula.FirstTokenIndex() + 1));
        // For a record that is not shared, xml_comment1 is added as an empty element with no text.
        if (!formula.IsShared())
        {
            AddElement(parent, "xml_comment1", "xml_comment1", this.extensionNamespace);
        }
        xmlElement = AddElement(parent, "hidden", "hidden", this.extensionNamespace);
        // The text of hidden comes from CodeMapper.amch applied to FormulaType.
        XmlHelper.SetInnerText(xmlElement, CodeMapper.amch(formula.FormulaType()));
        // The sequence is written only when FormulaType is nonzero and Indexes is a non-empty
        // list, so a null or empty list leaves the element out entirely.
        if (formula.FormulaType() != 0 && formula.Indexes() != null && formula.Indexes().Count > 0)
        {
            // Each index is cast to ushort, then raised by one and joined with single spaces, for
            // example indexes [0, 4] give "1 5", with no trailing space.
            int value = (ushort)formula.Indexes()[0] + 1;
            StringBuilder builtinCellStyleSequence = new StringBuilder(value.ToString());
            for (int i = 1; i < formula.Indexes().Count; i++)
            {
                builtinCellStyleSequence.Append(" ");
                value = (ushort)formula.Indexes()[i] + 1;
                builtinCellStyleSequence.Append(value.ToString());
            }
            xmlElement = AddElement(parent, "BuiltinCellStyleSequence", "BuiltinCellStyleSequence", this.extensionNamespace);
            XmlHelper.SetInnerText(xmlElement, builtinCellStyleSequence.ToString());
        }
        // The record always ends with an xml_comment2 element whose text is empty.
        xmlElement = AddElement(parent, "xml_comment2", "xml_comment2", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, "");
    }
    /// <summary>
    /// Adds one empty marker element named after the record kind, unless that record's own check
    /// returns true. Each case casts to a different record type, so a kind paired with the wrong
    /// type throws InvalidCastException. Kinds not listed add nothing.
    /// </summary>
    private void WriteRecordKindElement(XmlElement parent, RecordBase record)
    {
        switch (record.fsn())
        {
        case RecordKind3.FormatCell:
        {
            FlagRecord2 flagRecord = (FlagRecord2)record;
            if (flagRecord.pyr())
            {
                break;
            }
            AddElement(parent, "Format", "Format", this.extensionNamespace);
            break;
        }
        case RecordKind3.Style:
        {
            ExtensionListRecord extensionList = (ExtensionListRecord)record;
            if (extensionList.acio())
            {
                break;
            }
            AddElement(parent, "Style", "Style", this.extensionNamespace);
            break;
        }
        case RecordKind3.Font:
        {
            CommentSource commentSource = (CommentSource)record;
            if (commentSource.__n6b86b273ff34fce19d6b804e())
            {
                break;
            }
            AddElement(parent, "Font", "Font", this.extensionNamespace);
            break;
        }
        case RecordKind3.DataFormat:
        {
            ArrayRecord arrayRecord = (ArrayRecord)record;
            if (arrayRecord.yze())
            {
                break;
            }
            AddElement(parent, "DataFormat", "DataFormat", this.extensionNamespace);
            break;
        }
        }
    }
    /// <summary>
    /// Five ArrayRecord values are written in fixed order, followed by xml_comment1 with the
    /// constant 15.
    /// </summary>
    private void WriteArrayRecord(XmlElement parent, RecordBase record)
    {
        ArrayRecord arrayRecord = (ArrayRecord)record;
        XmlElement xmlElement = null;
        xmlElement = AddElement(parent, "blank", "blank", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(arrayRecord.yyz()));
        xmlElement = AddElement(parent, "formatCode", "formatCode", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(arrayRecord.yza()));
        xmlElement = AddElement(parent, "multipleSections", "multipleSections", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(arrayRecord.yzd()));
        xmlElement = AddElement(parent, "negativeRed", "negativeRed", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(arrayRecord.yzc()));
        xmlElement = AddElement(parent, "scaled", "scaled", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(arrayRecord.yzf()));
        xmlElement = AddElement(parent, "xml_comment1", "xml_comment1", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(15));
    }
    /// <summary>
    /// The cast requires a ColumnRecord. tableType is always 1 and xml_comment1 always 15, and they
    /// come before any record-dependent values.
    /// </summary>
    private void WriteColumnRecord(XmlElement parent, RecordBase record)
    {
        ColumnRecord columnRecord = (ColumnRecord)record;
        XmlElement xmlElement = null;
        xmlElement = AddElement(parent, "tableType", "tableType", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(1));
        xmlElement = AddElement(parent, "xml_comment1", "xml_comment1", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(15));
        // tableStyle is left out only when aciy returns null.
        string text = columnRecord.aciy();
        if (text != null)
        {
            xmlElement = AddElement(parent, "tableStyle", "tableStyle", this.extensionNamespace);
            XmlHelper.SetInnerText(xmlElement, text);
        }
        // The value is raised by one and then clamped at zero, so acjd returning 3 gives 4, while
        // -1 or -5 both give 0.
        int num = Math.Max(0, columnRecord.acjd() + 1);
        xmlElement = AddElement(parent, "xfId", "xfId", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(num));
        // builtIn is added as an empty element when aciz returns false.
        if (!columnRecord.aciz())
        {
            AddElement(parent, "builtIn", "builtIn", this.extensionNamespace);
        }
        // The first styleName holds Environment.NewLine, which depends on the platform. One more
        // styleName per entry of acis follows it, in array order, and a null array leaves only the
        // first.
        xmlElement = AddElement(parent, "styleName", "styleName", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, Environment.NewLine);
        if (columnRecord.acis != null)
        {
            int num2 = columnRecord.acis.Length;
            for (int i = 0; i < num2; i++)
            {
                string text2 = columnRecord.acis[i];
                xmlElement = AddElement(parent, "styleName", "styleName", this.extensionNamespace);
                XmlHelper.SetInnerText(xmlElement, text2);
            }
        }
        // xml_comment2 is written with empty text before outlineLevel, which is always the last
        // child.
        xmlElement = AddElement(parent, "xml_comment2", "xml_comment2", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, "");
        xmlElement = AddElement(parent, "outlineLevel", "outlineLevel", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, CodeMapper.ToInvariantString(columnRecord.acjg()));
    }
    /// <summary>
    /// Writes nothing when pys returns None. Double is written as "2", and every other state as
    /// "1", all in a single styleName element.
    /// </summary>
    private void WriteFlagStateElement(XmlElement parent, RecordBase record)
    {
        FlagRecord2 flagRecord = (FlagRecord2)record;
        if (flagRecord.pys() == FlagState.None)
        {
            return;
        }
        string value = "";
        switch (flagRecord.pys())
        {
        case FlagState.Double:
            value = "2";
            break;
        default:
            value = "1";
            break;
        }
        XmlElement xmlElement = AddElement(parent, "styleName", "styleName", this.extensionNamespace);
        XmlHelper.SetInnerText(xmlElement, value);
    }
    /// <summary>
    /// A null handler writes nothing. Each of the two values is skipped when it is UseDefault or
    /// when FormatErrorType gives null for it, so either, both or neither element may appear.
    /// patternId comes from vbs and patternColorId from vbr.
    /// </summary>
    private void WriteBindingElements(XmlElement parent, BindingHandler handler)
    {
        if (handler != null)
        {
            if (handler.vbs() != ValueKind3.UseDefault)
            {
                string text = CodeMapper.FormatErrorType(handler.vbs());
                if (text != null)
                {
                    XmlElement xmlElement = AddElement(parent, "patternId", "patternId", this.extensionNamespace);
                    XmlHelper.SetInnerText(xmlElement, text);
                }
            }
            if (handler.vbr() != ValueKind3.UseDefault)
            {
                string text2 = CodeMapper.FormatErrorType(handler.vbr());
                if (text2 != null)
                {
                    XmlElement xmlElement2 = AddElement(parent, "patternColorId", "patternColorId", this.extensionNamespace);
                    XmlHelper.SetInnerText(xmlElement2, text2);
                }
            }
        }
    }
    /// <summary>
    /// Returns a lowercase name for the nine listed kinds and null for any other kind, so callers
    /// must check for null before using the result as an element name.
    /// </summary>
    private string GetRecordElementName(RecordBase record)
    {
        switch (record.fsn())
        {
        case RecordKind3.XFExtFormat:
            return "xfExtFormat";
        case RecordKind3.FormatCell:
            return "formatCell";
        case RecordKind3.Font:
            return "font";
        case RecordKind3.PivotView:
            return "pivotView";
        case RecordKind3.DataFormat:
            return "dataFormat";
        case RecordKind3.AxisParent:
            return "axisParent";
        case RecordKind3.Analysis:
            return "analysis";
        case RecordKind3.Style:
            return "style";
        case RecordKind3.Series:
            return "series";
        default:
            return null;
        }
    }
}
