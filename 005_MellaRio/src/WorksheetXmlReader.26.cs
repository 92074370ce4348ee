/*
 * Reads two conditional-formatting parts of a worksheet XML stream: a dxfs list of differential
 * formats, turned into ConditionalFormatBlock objects, and conditionalFormatting elements, turned
 * into XlsConditionalFormats groups with their cell ranges and rules. ReadConditionalFormats walks
 * the sibling elements and hands each conditionalFormatting element to
 * ReadConditionalFormatContainer. That method reads the sqref ranges through ReadSqrefRanges and
 * each cfRule through ReadConditionalFormatRule, which in turn calls ReadConditionalFormat. The
 * extension block list and the isImage flag are passed down this chain unchanged. Each reader
 * method expects the XmlReader to be on its own element when called, and the formats it creates
 * all take their owner from asmd.AppImplementation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;

internal partial class WorksheetXmlReader
{
    #region Class Methods

    #region ReadConditionalFormatBlocks
    /// <summary>
    /// The reader must be on the dxfs element, or an XmlException is thrown. Only dxf children with
    /// content become blocks, in document order; empty dxf elements and any other nodes are
    /// skipped, so the list index need not match a dxf's position in the file.
    /// </summary>
    public List<ConditionalFormatBlock> ReadConditionalFormatBlocks(XmlReader reader)
    {
        if (reader == null)
            throw new ArgumentNullException(TAG_Conditional);

        if (reader.LocalName != TAG_Dxfs)
            throw new XmlException(TAG_Dxfs);

        List<ConditionalFormatBlock> blocks = new List<ConditionalFormatBlock>();

        // Get into the first format block element
        reader.Read();

        // A None node type means the stream ended right after the dxfs start tag, so an empty list
        // is returned instead of looping.
        if (reader.NodeType == XmlNodeType.None)
            return blocks;

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.LocalName == TAG_Dxf && !reader.IsEmptyElement)
                blocks.Add(ReadConditionalFormatBlock(reader));
            else
                reader.Skip();
        }
        return blocks;
    }
    #endregion

    #region ReadConditionalFormatBlock
    /// <summary>
    /// Steps into one dxf element and gathers its fill, font, border and number-format children
    /// into a single block, then steps past the dxf end tag.
    /// </summary>
    private ConditionalFormatBlock ReadConditionalFormatBlock(XmlReader reader)
    {
        String localName;

        if (reader == null)
            throw new ArgumentNullException(TAG_Conditional);

        ConditionalFormatBlock block = new ConditionalFormatBlock();

        // Get into the format block internal element
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if ((localName = reader.LocalName) != null)
            {
                if (localName == TAG_Fill)
                {
                    // ReadFill is called with false and leaves the reader inside the fill, so Skip
                    // is needed to move past the rest of that element.
                    block.Add(ReadFill(reader, false));
                    reader.Skip();
                }
                else if (localName == TAG_Font)
                {
                    // An empty font element adds nothing, but Skip still runs so the loop moves
                    // on.
                    if (!reader.IsEmptyElement)
                        block.Add(ReadFont(reader));

                    reader.Skip();
                }
                else if (localName == TAG_Border)
                    block.Add(ReadBorders(reader));

                else if (localName == TAG_NumFmt)
                {
                    int formatIndex = -1;
                    string formatString = null;
                    // formatIndex starts at -1 and formatString at null; these are the values
                    // passed on if ReadNumberFormatEntry does not assign other ones.
                    ReadNumberFormatEntry(reader, out formatIndex, out formatString);

                    // The value is built against asmd.InnerFormats, so the index and the string
                    // are read in the context of the workbook's number-format table.
                    ConditionalFormatValue value = new ConditionalFormatValue((CollectionOwner)asmd.AppImplementation, asmd.InnerFormats, formatIndex, formatString);
                    block.Add(value);
                }
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }

        // Get out of the format block element
        reader.Read();
        return block;
    }
    #endregion

    #region ReadConditionalFormats
    /// <summary>
    /// Returns without doing anything if the stream has already ended, and checks the collection
    /// for null only after that test. A group is added to the collection only when its container
    /// reports ranges and it holds at least one condition, so a conditionalFormatting element whose
    /// rules all have unknown types leaves no trace.
    /// </summary>
    public void ReadConditionalFormats(XmlReader reader, XlsWorksheetConditionalFormats collection, List<ConditionalFormatBlock> extension, bool isImage)
    {
        if (reader == null)
            throw new ArgumentNullException(TAG_Conditional);

        if (reader.NodeType == XmlNodeType.None)
            return;

        if (collection == null)
            throw new ArgumentNullException(TAG_Conditional);

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // The same end-of-stream test runs on each pass, so a truncated document ends the loop
            // instead of looping forever on a None node.
            if (reader.NodeType == XmlNodeType.None)
                return;

            if (reader.LocalName == TAG_ConditionalFormatting)
            {
                XlsConditionalFormats formats = new XlsConditionalFormats((CollectionOwner)asmd.AppImplementation, collection);
                bool hasRanges = ReadConditionalFormatContainer(reader, formats, extension, isImage);

                if (hasRanges && formats.Count != 0)
                    collection.Add(formats);
            }
            else
                reader.Skip();
        }
    }
    #endregion

    #region ReadFormatId
    /// <summary>
    /// Walks the children of the current element and, inside an extLst child, takes the text of an
    /// ID element as the format's ID. The two ReadEndElement calls consume the extLst and outer end
    /// tags, which keeps the reader balanced for the caller.
    /// </summary>
    private void ReadFormatId(XmlReader reader, XlsConditionalFormat format)
    {
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName == TAG_ExtLst)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement)
                    {
                        reader.MoveToContent();
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.LocalName == TAG_ID)
                                format.ID = reader.ReadElementContentAsString();
                            else
                                reader.Skip();
                        }
                        else
                            reader.Skip();
                    }
                    reader.ReadEndElement();
                }
                else
                    reader.Skip();
            }
            else
                reader.Skip();
        }
        reader.ReadEndElement();
    }
    #endregion

    #region ReadSqrefRanges
    /// <summary>
    /// hasRanges is set to true on every path. In image mode the range list is read as the text of
    /// the current element; otherwise it is read from the sqref attribute.
    /// </summary>
    private void ReadSqrefRanges(XmlReader reader, XlsConditionalFormats formats, bool isImage, out bool hasRanges)
    {
        string sqRefValue;

        hasRanges = true;

        if (isImage)
            sqRefValue = reader.ReadString();
        else
        {
            reader.MoveToAttribute(ATTR_SqRef);
            sqRefValue = reader.Value;
        }

        // Parse the sqRef to range values
        TAddr[] ranges = ParseAddressList(sqRefValue);

        // Each address becomes one rectangle on the group. An address list with several entries,
        // such as two separate blocks of cells, gives one rectangle per block.
        foreach (TAddr range in ranges)
        {
            Rectangle rectangle = range.GetRectangle();
            formats.AddRectangle(rectangle);
        }
    }
    #endregion

    #region ReadConditionalFormatContainer
    /// <summary>
    /// The pivot flag is set whenever the attribute is present, whatever its value. Ranges can come
    /// from the sqref attribute or from an sqref child element, and both are added to the same
    /// group.
    /// </summary>
    public bool ReadConditionalFormatContainer(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatBlock> extension, bool isImage)
    {
        String localName;
        bool hasRanges;

        if (reader == null)
            throw new ArgumentException(TAG_Conditional);

        if (reader.LocalName != TAG_ConditionalFormatting)
            throw new ArgumentException(TAG_Conditional);

        if (formats == null)
            throw new ArgumentNullException(TAG_Conditional);

        hasRanges = true;

        if (reader.MoveToAttribute(ATTR_Pivot))
            formats.IsPivot = true;

        if (reader.MoveToAttribute(ATTR_SqRef))
            ReadSqrefRanges(reader, formats, isImage, out hasRanges);

        // Read moves from the attribute the reader was left on to the element's first child.
        reader.Read();

        while (reader.NodeType != XmlNodeType.EndElement)
        {
            // Non-element nodes are skipped. Unknown elements are stepped into with Read rather
            // than skipped, so their children are visited by the same loop.
            if (reader.NodeType != XmlNodeType.Element)
                reader.Skip();
            else if ((localName = reader.LocalName) == null)
                reader.Read();
            else if (localName == TAG_cfRule)
                ReadConditionalFormatRule(reader, formats, extension, hasRanges, isImage);
            else if (localName == TAG_SqRef)
            {
                ReadSqrefRanges(reader, formats, isImage, out hasRanges);
                reader.Skip();
            }
            else
                reader.Read();
        }

        // Consumes the conditionalFormatting end tag so the caller's loop sees the next sibling.
        reader.Read();
        return hasRanges;
    }
    #endregion

    #region ReadConditionalFormatRule
    /// <summary>
    /// Reads the cfRule
    /// </summary>
    public void ReadConditionalFormatRule(XmlReader reader, XlsConditionalFormats formats, List<ConditionalFormatBlock> extension, bool hasRanges, bool isImage)
    {
        // The type and operator start with defaults, and each parse reports through an out flag
        // whether the attribute value was recognised.
        bool isKnownType = false;
        bool hasOperator = false;
        ConditionalFormatType type = ConditionalFormatType.CellValue;
        ComparisonOperatorType op = ComparisonOperatorType.Between;

        if (reader.MoveToAttribute(TAG_Type))
        {
            type = ParseConditionalFormatType(reader.Value, out isKnownType);
        }

        if (reader.MoveToAttribute(TAG_Operator))
        {
            op = ParseComparisonOperator(reader.Value, out hasOperator);
        }

        // A missing or unrecognised type adds no condition, and the rule's attributes and children
        // are not read here.
        if (!isKnownType)
            return;

        ConditionalFormatCondition condition = formats.AddCondition() as ConditionalFormatCondition;
        condition.FormatType = type;

        //Set operator
        if (hasOperator)
            condition.Operator = op;

        //then read member properties
        if (reader.MoveToAttribute(TAG_Priority))
            condition.Priority = int.Parse(reader.Value);

        if (reader.MoveToAttribute(TAG_formula))
            (condition as XlsConditionalFormat).Text = reader.Value;

        if (reader.MoveToAttribute(TAG_dxfId))
            (condition as XlsConditionalFormat).DxfId = int.Parse(reader.Value);

        if (reader.MoveToAttribute(TAG_StopIfTrue) && reader.Value == VALUE_True)
            (condition as XlsConditionalFormat).StopIfTrue = true;

        if (type == ConditionalFormatType.Average)
        {
            // Above-average is changed only by an explicit false value and equal-average only by
            // an explicit true, so absent attributes leave the Average defaults unchanged.
            if (reader.MoveToAttribute(TAG_AboveAverage) && reader.Value == VALUE_False)
                (condition as XlsConditionalFormat).Average.IsAboveAverage = false;

            if (reader.MoveToAttribute(TAG_EqualAverage) && reader.Value == VALUE_True)
                (condition as XlsConditionalFormat).Average.IsEqualAverage = true;

            if (reader.MoveToAttribute(TAG_StdDev))
                (condition as XlsConditionalFormat).Average.StdDev = int.Parse(reader.Value);
        }
        else if (type == ConditionalFormatType.TopBottom)
        {
            if (reader.MoveToAttribute(TAG_Rank))
                (condition as XlsConditionalFormat).TopBottom.Rank = int.Parse(reader.Value);

            if (reader.MoveToAttribute(TAG_Percent) && reader.Value == VALUE_True)
                (condition as XlsConditionalFormat).TopBottom.IsPercent = true;

            if (reader.MoveToAttribute(TAG_Bottom) && reader.Value == VALUE_True)
                (condition as XlsConditionalFormat).TopBottom.IsBottom = true;
        }

        // The reader is passed on while still positioned on one of the cfRule attributes, together
        // with the extension blocks and the isImage flag.
        ReadConditionalFormat(reader, condition, extension, isImage);
    }
    #endregion

    #endregion
}
