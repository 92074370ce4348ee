/*
 * Reads a conditional-formatting block from worksheet XML into the workbook's conditional-format
 * objects. ReadConditionalFormats takes the region list, reuses a sheet collection that already
 * covers the same rectangles, and hands each rule element to ReadConditionalFormat. That method
 * creates a condition, and ReadCondition fills it from a shared rule by index and from child
 * elements. Color-scale, data-bar and icon-set children each go through their own reader, and all
 * three parse threshold values with ReadConditionValue. Each reader ends past its own end tag, so
 * the caller's loop resumes on the next sibling.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
    /// <summary>
    /// Returns false when the regions matched an existing sheet collection and the rules were
    /// merged into it, and true when the passed collection was used as given.
    /// </summary>
    public bool ReadConditionalFormats(
        XmlReader reader,
        XlsConditionalFormats formats,
        List<ConditionalFormatRule> rules)
    {
        if (reader == null)
        {
            throw new ArgumentException(FilePassRecord.b("", 5));
        }
        if (reader.LocalName != FilePassRecord.b("", 5))
        {
            throw new ArgumentException(FilePassRecord.b("", 5));
        }
        if (formats == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 5));
        }
        bool isNew = true;
        if (reader.MoveToAttribute(FilePassRecord.b("", 5)))
        {
            // The address list is parsed from the attribute before it is resolved as a range, and
            // reader.Value still holds that attribute's text for the range lookup below.
            TAddr[] addresses = ParseAddressList(reader.Value);
            WorksheetConditionalFormats sheetFormats = formats.Parent as WorksheetConditionalFormats;
            if (sheetFormats != null)
            {
                XlsWorksheet worksheet = sheetFormats.Parent as XlsWorksheet;
                if (worksheet != null)
                {
                    XlsRange range = worksheet.GetRangeByString(reader.Value) as XlsRange;
                    if (range != null)
                    {
                        // A collection is reused only when one with the same rectangles is found,
                        // so identical region lists share one set of conditions.
                        XlsConditionalFormats existing = sheetFormats.Find(range.GetRectangles());
                        if (existing != null)
                        {
                            formats = existing;
                            isNew = false;
                        }
                    }
                }
            }
            // Regions are added to whichever collection was chosen, including one found above.
            for (int i = 0; i < addresses.Length; i++)
            {
                TAddr address = addresses[i];
                Rectangle rectangle = address.GetRectangle();
                formats.AddRegion(rectangle);
            }
        }
        // Read from an attribute moves past the element's start, so the loop begins on its first
        // child.
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
            }
            else if (reader.LocalName == FilePassRecord.b("", 5))
            {
                ReadConditionalFormat(reader, formats, rules);
            }
            else
            {
                // Unrecognised elements are entered rather than skipped, so their child elements
                // are still examined by this loop.
                reader.Read();
            }
        }
        // Consumes the end tag of the block.
        reader.Read();
        return isNew;
    }

    /// <summary>
    /// Both attributes are optional, but without a recognised type no condition is created; the
    /// operator is set only when it parsed, leaving the condition's own default otherwise.
    /// </summary>
    public void ReadConditionalFormat(
        XmlReader reader,
        XlsConditionalFormats formats,
        List<ConditionalFormatRule> rules)
    {
        bool hasType = false;
        bool hasOperator = false;
        ConditionalFormatType conditionalType = ConditionalFormatType.CellValue;
        ComparisonOperatorType comparisonOperatorType = ComparisonOperatorType.Between;
        if (reader.MoveToAttribute(FilePassRecord.b("", 4)))
        {
            conditionalType = ParseConditionalFormatType(reader.Value, out hasType);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 4)))
        {
            comparisonOperatorType = ParseComparisonOperator(reader.Value, out hasOperator);
        }
        if (!hasType)
        {
            return;
        }
        ConditionalFormatCondition condition = formats.AddCondition() as ConditionalFormatCondition;
        condition.FormatType = conditionalType;
        if (hasOperator)
        {
            condition.Operator = comparisonOperatorType;
        }
        ReadCondition(reader, condition, rules);
    }

    private void ReadCondition(XmlReader reader, ConditionalFormatCondition condition, List<ConditionalFormatRule> rules)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 1));
        }
        if (condition == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 1));
        }
        // The attribute is a zero-based index into the shared rules list; an index outside the
        // list makes the List indexer throw ArgumentOutOfRangeException.
        if (reader.MoveToAttribute(FilePassRecord.b("", 1)))
        {
            int index = XmlConvert.ToInt32(reader.Value);
            ConditionalFormatRule item = rules[index];
            // The rule is applied before any child elements are read.
            item.Apply(condition);
        }
        // IsEmptyElement is only reliable on the element node, so the reader is moved back from
        // the attribute it may be on.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            // The condition is reinterpreted through object so its data-bar, icon-set and
            // color-scale parts can be reached.
            XlsConditionalFormat xlsConditionalFormat = (XlsConditionalFormat)(object)condition;
            string text = reader.LocalName;
            if (text == FilePassRecord.b("", 1))
            {
                ReadConditionalFormat(reader, xlsConditionalFormat);
            }
            else if (text == FilePassRecord.b("", 1))
            {
                ReadDataBar(reader, xlsConditionalFormat.InnerDataBar, xlsConditionalFormat.Workbook);
            }
            else if (text == FilePassRecord.b("", 1))
            {
                ReadIconSet(reader, xlsConditionalFormat.IconSet.Wrapped, xlsConditionalFormat.Workbook);
            }
            else if (text == FilePassRecord.b("", 1))
            {
                // Each branch hands the child element to a reader that consumes it through its end
                // tag.
                ReadColorScale(reader, (IColorScale)xlsConditionalFormat.ColorScale.Wrapped, xlsConditionalFormat.Workbook);
            }
            else
            {
                reader.Read();
            }
        }
        reader.Read();
    }

    private void ReadColorScale(
        XmlReader reader,
        IColorScale colorScale,
        XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 3));
        }
        if (colorScale == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 3));
        }
        if (reader.LocalName != FilePassRecord.b("", 3))
        {
            throw new XmlException();
        }
        // Existing criteria are cleared so the parsed values replace any defaults rather than
        // adding to them.
        IList<IColorConditionValue> criteria = colorScale.Criteria;
        criteria.Clear();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        int colorIndex = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string text = reader.LocalName;
            // Value elements append a new criterion, while color elements fill criteria by
            // position.
            if (text == FilePassRecord.b("", 3))
            {
                ColorScaleValue item = new ColorScaleValue();
                ReadConditionValue(reader, workbook, item);
                criteria.Add(item);
            }
            else if (text == FilePassRecord.b("", 3))
            {
                // Colors pair with criteria in order: after two value elements, the first color
                // goes to criteria[0] and the second to criteria[1]. A color with no matching
                // value before it indexes past the list.
                criteria[colorIndex].FormatColor = ReadColor(reader).ToColor(workbook);
                colorIndex++;
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    private void ReadDataBar(
        XmlReader reader,
        DataBarSettings dataBar,
        IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (dataBar == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (reader.LocalName != FilePassRecord.b("", 2))
        {
            throw new XmlException();
        }
        // These three attributes are optional, and a missing one leaves the current setting
        // unchanged.
        if (reader.MoveToAttribute(FilePassRecord.b("", 2)))
        {
            dataBar.SetMinLength(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 2)))
        {
            dataBar.SetMaxLength(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 2)))
        {
            dataBar.SetShowValue(XmlConvert.ToBoolean(reader.Value));
        }
        // Returns to the element node after the attribute reads so IsEmptyElement reflects the
        // element itself.
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        // Counts value elements so the first sets the minimum point and the second the maximum; a
        // third throws XmlException.
        int valueIndex = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string text = reader.LocalName;
            if (text == FilePassRecord.b("", 2))
            {
                ConditionValue item = new ConditionValue();
                ReadConditionValue(reader, workbook, item);
                if (valueIndex == 0)
                {
                    dataBar.SetMinPoint(item);
                }
                else if (valueIndex == 1)
                {
                    dataBar.SetMaxPoint(item);
                }
                else
                {
                    throw new XmlException();
                }
                valueIndex++;
            }
            else if (text == FilePassRecord.b("", 2))
            {
                // The bar color may appear anywhere among the children; a later one replaces an
                // earlier one.
                dataBar.SetBarColor(ReadColor(reader).ToColor(workbook));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    private void ReadIconSet(
        XmlReader reader,
        IIconSet iconSet,
        IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        }
        if (iconSet == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 19));
        }
        if (reader.LocalName != FilePassRecord.b("", 19))
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            // The name's position in XmlEnumNames.IconSetTypes becomes the enum value, so a name
            // not in that array yields -1 cast to IconSetType.
            iconSet.IconSet = (IconSetType)Array.IndexOf(XmlEnumNames.IconSetTypes, reader.Value);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            // The stored flag is the inverse of the attribute, so a value of "true" sets
            // IsReverseOrder to false.
            iconSet.IsReverseOrder = !XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 19)))
        {
            // Also stored inverted, as with the order flag above.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();
        IList<IConditionValue> iconCriteria = iconSet.IconCriteria;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        int num = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string text = reader.LocalName;
            if (text == FilePassRecord.b("", 19))
            {
                ConditionValue item = new ConditionValue();
                ReadConditionValue(reader, workbook, item);
                // Entries are overwritten by position rather than added, so the list must already
                // hold a slot for each value element read.
                iconCriteria[num] = item;
                num++;
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    /// <summary>
    /// Reads only attributes and does not advance the reader; the calling loop moves past the
    /// element.
    /// </summary>
    private void ReadConditionValue(XmlReader reader, IWorkbook workbook, ConditionValue value)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (workbook == null)
        {
            throw new ArgumentNullException(FilePassRecord.b("", 2));
        }
        if (reader.LocalName != FilePassRecord.b("", 2))
        {
            throw new XmlException();
        }
        string text = null;
        string text2 = null;
        if (reader.MoveToAttribute(FilePassRecord.b("", 2)))
        {
            text = reader.Value;
        }
        if (reader.MoveToAttribute(FilePassRecord.b("", 2)))
        {
            text2 = reader.Value;
        }
        // A missing type attribute leaves text null, which ParseConditionValueType maps to -1
        // unless the name array contains null.
        ConditionValueType conditionValueType = ParseConditionValueType(text);
        value.SetType(conditionValueType);
        // The value text is stored as read, and may be null when its attribute is absent.
        value.SetValue(text2);
    }

    private ConditionValueType ParseConditionValueType(string value)
    {
        // Maps a name to its position in XmlEnumNames.ConditionValueTypes; a name found at index 2
        // becomes (ConditionValueType)2, and an unknown name becomes -1.
        return (ConditionValueType)Array.IndexOf(XmlEnumNames.ConditionValueTypes, value);
    }
}
