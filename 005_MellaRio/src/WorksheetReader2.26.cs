/*
 * Reads spreadsheet XML for conditional formatting into workbook objects. ReadFormatList gathers
 * the differential formats of a dxfs element, and ReadFormat turns each non-empty dxf into a
 * ConditionalFormatEntry. ReadFormatContainer walks conditionalFormatting siblings and builds one
 * XlsConditionalFormats per element. ReadFormatRules fills that group with rectangles from sqref
 * through ReadFormatRanges and with rules through ReadRuleAttributes. The differential format list
 * is handed down unchanged to the rule reader, and each public method expects the reader to sit on
 * the element it names.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader2
{
    #region Methods

    /// <summary>
    /// After the start tag is read, the loop stops at the first end tag, which is the closing dxfs,
    /// and leaves the reader on it. An empty dxf element is skipped and adds no entry.
    /// </summary>
    public List<ConditionalFormatEntry> ReadFormatList(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        if (reader.LocalName != "dxfs")
            throw new XmlException("Unexpected xml tag.");

        List<ConditionalFormatEntry> formats = new List<ConditionalFormatEntry>();
        reader.Read();

        // If reading past the start tag reaches end of input, the empty list is returned.
        if (reader.NodeType == XmlNodeType.None)
            return formats;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == "dxf" && !reader.IsEmptyElement)
            {
                // ReadFormat consumes the whole dxf, including its end tag, so the loop goes on
                // without a Skip.
                formats.Add(ReadFormat(reader));
                continue;
            }

            reader.Skip();
        }

        return formats;
    }

    /// <summary>
    /// Steps into the children of a dxf and dispatches on each child's name. Every branch must move
    /// the reader forward, or the loop would not end.
    /// </summary>
    private ConditionalFormatEntry ReadFormat(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        ConditionalFormatEntry format = new ConditionalFormatEntry();
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            switch (reader.LocalName)
            {
                case "fill":
                    format.aqaj(this.ReadFill(reader, false));
                    // Skip follows the call so the loop moves beyond the current node.
                    reader.Skip();
                    break;
                case "font":
                    // An empty font element adds nothing but is still skipped.
                    if (!reader.IsEmptyElement)
                        format.aqaj(ReadFont(reader));
                    reader.Skip();
                    break;
                case "border":
                    // No Skip follows here, so ReadBorders itself must move the reader past the
                    // border element.
                    format.aqaj(this.ReadBorders(reader));
                    break;
                case "numFmt":
                    int index = -1;
                    string formatCode = null;
                    this.ReadIdAndNameAttributes(reader, out index, out formatCode);
                    // The id and format code are wrapped against asmy's AppImplementation and
                    // InnerFormats. As with border, no Skip follows, so the attribute reader must
                    // advance the reader.
                    NamedFormatReference numberFormat = new NamedFormatReference((IWorkbookApplication)asmy.AppImplementation, asmy.InnerFormats, index, formatCode);
                    format.aqaj(numberFormat);
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        // Consumes the closing dxf tag so that the caller sees the next sibling.
        reader.Read();
        return format;
    }

    public void ReadFormatContainer(XmlReader reader, XlsWorksheetConditionalFormats formats, List<ConditionalFormatEntry> differentFormats, bool isExtension)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");

        // This check comes before the null check on formats, so a reader already at end of input
        // returns even when formats is null.
        if (reader.NodeType == XmlNodeType.None)
            return;

        if (formats == null)
            throw new ArgumentNullException("formats");

        // Stops at the parent's end tag or at end of input. Siblings other than
        // conditionalFormatting are skipped.
        while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
        {
            if (reader.LocalName != "conditionalFormatting")
            {
                reader.Skip();
                continue;
            }

            XlsConditionalFormats conditionalFormats = new XlsConditionalFormats((IWorkbookApplication)asmy.AppImplementation, formats);
            bool hasRanges = this.ReadFormatRules(reader, conditionalFormats, differentFormats, isExtension);
            // A group is kept only when ReadFormatRules returns true and at least one condition
            // was added to it.
            if (hasRanges && conditionalFormats.Count != 0)
                formats.Add(conditionalFormats);
        }
    }

    /// <summary>
    /// Walks the children of the current element and, inside each ext child, reads every id element
    /// into format.ID, so the last id wins. Both the ext end tags and the outer end tag are
    /// consumed.
    /// </summary>
    private void ReadFormatId(XmlReader reader, XlsConditionalFormat format)
    {
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "ext")
            {
                reader.Skip();
                continue;
            }

            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "id")
                    format.ID = reader.ReadElementContentAsString();
                else
                    reader.Skip();
            }
            reader.ReadEndElement();
        }

        reader.ReadEndElement();
    }

    private void ReadFormatRanges(XmlReader reader, XlsConditionalFormats formats, bool isExtension, out bool hasRanges)
    {
        hasRanges = true;

        string sqref;
        // Extension content stores the range list as element text, while the base form stores it
        // in the sqref attribute.
        if (isExtension)
        {
            sqref = reader.ReadString();
        }
        else
        {
            reader.MoveToAttribute("sqref");
            sqref = reader.Value;
        }

        TAddr[] addrs = ParseAddresses(sqref);

        foreach (TAddr taddr in addrs)
        {
            Rectangle rect = taddr.GetRectangle();
            // Each parsed address becomes one rectangle registered with the group.
            formats.eou(rect);
        }
    }

    public bool ReadFormatRules(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatEntry> differentFormats, bool isExtension)
    {
        if (reader == null)
            throw new ArgumentException("Unexpected xml tag.");

        if (reader.LocalName != "conditionalFormatting")
            throw new ArgumentException("Unexpected xml tag.");

        if (formats == null)
            throw new ArgumentNullException("formats");

        bool hasRanges = true;

        // The pivot attribute only has to be present; its value is not read.
        if (reader.MoveToAttribute("pivot"))
            formats.IsPivot = true;

        if (reader.MoveToAttribute("sqref"))
            this.ReadFormatRanges(reader, formats, isExtension, out hasRanges);

        // Reading from an attribute position moves to the element's first child.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }

            switch (reader.LocalName)
            {
                case "cfRule":
                    // ReadRuleAttributes, through ReadConditionalFormat, has to advance past the
                    // cfRule element.
                    this.ReadRuleAttributes(reader, formats, differentFormats, hasRanges, isExtension);
                    break;
                case "sqref":
                    // The sqref child element carries the ranges as text, and Skip then leaves it.
                    this.ReadFormatRanges(reader, formats, isExtension, out hasRanges);
                    reader.Skip();
                    break;
                default:
                    // Unknown elements are entered with Read rather than skipped, so their
                    // children pass through this same loop.
                    reader.Read();
                    break;
            }
        }

        // Consumes the closing conditionalFormatting tag.
        reader.Read();
        return hasRanges;
    }

    public void ReadRuleAttributes(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatEntry> differentFormats, bool hasRanges, bool isExtension)
    {
        bool isKnownType = false;
        bool hasOperator = false;
        ConditionalFormatType type = ConditionalFormatType.CellValue;
        ComparisonOperatorType comparison = ComparisonOperatorType.Between;

        if (reader.MoveToAttribute("type"))
            type = this.ParseConditionalFormatType(reader.Value, out isKnownType);

        if (reader.MoveToAttribute("operator"))
            comparison = this.ParseComparisonOperator(reader.Value, out hasOperator);

        // A rule whose type isn't recognized adds no condition.
        if (!isKnownType)
            return;

        // The condition is created and registered in the group before its attributes are parsed.
        CellStyle format = formats.AddCondition() as CellStyle;
        format.FormatType = type;
        if (hasOperator)
            format.Operator = comparison;

        // int.Parse throws on a value that isn't numeric.
        if (reader.MoveToAttribute("priority"))
            format.Priority = int.Parse(reader.Value);
        if (reader.MoveToAttribute("text"))
            (format as XlsConditionalFormat).Text = reader.Value;
        if (reader.MoveToAttribute("dxfId"))
            (format as XlsConditionalFormat).DxfId = int.Parse(reader.Value);
        // Only the literal value 1 turns this on; any other value leaves it as it is.
        if (reader.MoveToAttribute("stopIfTrue") && reader.Value == "1")
            (format as XlsConditionalFormat).StopIfTrue = true;

        if (type == ConditionalFormatType.Average)
        {
            // Only an explicit 0 changes IsAboveAverage here.
            if (reader.MoveToAttribute("aboveAverage") && reader.Value == "0")
                (format as XlsConditionalFormat).Average.IsAboveAverage = false;
            if (reader.MoveToAttribute("equalAverage") && reader.Value == "1")
                (format as XlsConditionalFormat).Average.IsEqualAverage = true;
            if (reader.MoveToAttribute("stdDev"))
                (format as XlsConditionalFormat).Average.StdDev = int.Parse(reader.Value);
        }
        else if (type == ConditionalFormatType.TopBottom)
        {
            if (reader.MoveToAttribute("rank"))
                (format as XlsConditionalFormat).TopBottom.Rank = int.Parse(reader.Value);
            if (reader.MoveToAttribute("percent") && reader.Value == "1")
                (format as XlsConditionalFormat).TopBottom.IsPercent = true;
            if (reader.MoveToAttribute("bottom") && reader.Value == "1")
                (format as XlsConditionalFormat).TopBottom.IsBottom = true;
        }

        // Hands the reader to ReadConditionalFormat, with the differential formats, to read the
        // rule's child content.
        this.ReadConditionalFormat(reader, format, differentFormats, isExtension);
    }

    #endregion Methods
}
