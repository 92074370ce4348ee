/*
 * Reads the conditional-format parts of a worksheet's XML into workbook objects, using a
 * forward-only XmlReader. Each method expects the reader on its own start element and leaves it
 * past that element. The children of a rule are dispatched to the color-scale, data-bar and
 * icon-set readers, which fill criteria lists in document order. Differential formats are looked
 * up by index in a caller-supplied block list or appended to the workbook's DxfCollection.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Reads one rule element into condition; blocks is indexed by the dxfId attribute, and
    /// isExtension chooses whether a dataBar child is parsed or skipped.
    /// </summary>
    private void ReadConditionalFormat(XmlReader reader, ConditionalFormatCondition condition, List<ConditionalFormatBlock> blocks, bool isExtension)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (condition == null)
        {
            throw new ArgumentNullException("condition");
        }
        // dxfId is a zero-based index into blocks, so a value outside the list's range throws
        // before condition is changed.
        if (reader.MoveToAttribute("dxfId"))
        {
            int num = XmlConvert.ToInt32(reader.Value);
            ConditionalFormatBlock item = blocks[num];
            item.apzo(condition);
            condition.DxfId = num;
        }
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // The loop ends at the first EndElement it meets; every branch must move the reader
            // forward, or the loop never finishes.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                // The cast runs for each child element and throws InvalidCastException if
                // condition is not an XlsConditionalFormat.
                MellaRio.Core.Spreadsheet.XlsConditionalFormat xlsFormat = (MellaRio.Core.Spreadsheet.XlsConditionalFormat)condition;
                string localName;
                if ((localName = reader.LocalName) == null)
                {
                    reader.Read();
                    continue;
                }
                // The name-to-case table is built once, on first use, and then shared through
                // LookupTables2.
                if (LookupTables2.bcxx == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                    dictionary.Add("cfRule", 0);
                    dictionary.Add("colorScale", 1);
                    dictionary.Add("dataBar", 2);
                    dictionary.Add("iconSet", 3);
                    dictionary.Add("extLst", 4);
                    dictionary.Add("dxf", 5);
                    dictionary.Add("pivot", 6);
                    LookupTables2.bcxx = dictionary;
                }
                int value;
                // An unknown name is passed with Read rather than Skip, so its child nodes are
                // then visited by this same loop.
                if (!LookupTables2.bcxx.TryGetValue(localName, out value))
                {
                    reader.Read();
                    continue;
                }
                switch (value)
                {
                    case 0:
                    case 1:
                        ReadConditionalFormat(reader, xlsFormat);
                        break;
                    case 2:
                        // In extension content the whole dataBar subtree is skipped, so none of
                        // its attributes or children are read.
                        if (!isExtension)
                        {
                            ReadConditionValues(reader, xlsFormat.InnerDataBar, xlsFormat.Workbook);
                        }
                        else
                        {
                            reader.Skip();
                        }
                        break;
                    case 3:
                        ReadIconSet(reader, xlsFormat.IconSet.Wrapped, xlsFormat.Workbook);
                        break;
                    case 4:
                        ReadColorScale(reader, (MellaRio.Core.IColorScale)xlsFormat.ColorScale.Wrapped, xlsFormat.Workbook);
                        break;
                    case 5:
                        ReadFormatId(reader, xlsFormat);
                        break;
                    case 6:
                        {
                            // The block is appended to the workbook collection and DxfId is set to
                            // its position; for example, with 3 existing entries the new one gets
                            // DxfId 3.
                            ConditionalFormatBlock dxf = ReadConditionalFormatBlock(reader);
                            xlsFormat.DxfImpl = dxf;
                            xlsFormat.Workbook.DxfCollection.Add(dxf);
                            xlsFormat.DxfId = xlsFormat.Workbook.DxfCollection.Count - 1;
                            break;
                        }
                    default:
                        reader.Read();
                        break;
                }
            }
        }
        // The closing Read consumes the end tag of any element but cfRule; a cfRule end tag is
        // left for the caller.
        if (reader.LocalName != "cfRule")
        {
            reader.Read();
        }
    }

    /// <summary>
    /// Replaces the scale's criteria with the cfvo children, then pairs each color child with a
    /// criterion by position.
    /// </summary>
    private void ReadColorScale(XmlReader reader, MellaRio.Core.IColorScale scale, MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (scale == null)
        {
            throw new ArgumentNullException("scale");
        }
        if (reader.LocalName != "colorScale")
        {
            throw new XmlException();
        }
        IList<MellaRio.Core.IColorConditionValue> criteria = scale.Criteria;
        // Clearing first means a scale read twice ends up with only the values of the last read.
        criteria.Clear();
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
            string localName;
            if ((localName = reader.LocalName) != null)
            {
                if (localName == "cfvo")
                {
                    ColorConditionValue colorValue = new ColorConditionValue();
                    ReadConditionValue(reader, workbook, colorValue);
                    criteria.Add(colorValue);
                }
                else if (localName == "color")
                {
                    // Colors are matched to criteria in order: for cfvo, cfvo, color, color the
                    // colors go to criteria[0] and criteria[1]; a color with no earlier cfvo at
                    // that index throws ArgumentOutOfRangeException.
                    criteria[num].FormatColor = ReadColor(reader).ajq(workbook);
                    num++;
                }
                else
                {
                    reader.Skip();
                }
                continue;
            }
            reader.Skip();
        }
        // Consumes the colorScale end tag so the caller resumes on the next sibling.
        reader.Read();
    }

    /// <summary>
    /// Fills a data bar from the max, min and showValue attributes, up to two cfvo children and a
    /// color child.
    /// </summary>
    private void ReadConditionValues(XmlReader reader, ConditionCriteria dataBar, MellaRio.Core.IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (ConditionCriteria.zdo(dataBar, (ConditionCriteria)null))
        {
            throw new ArgumentNullException("dataBar");
        }
        string localName = reader.LocalName;
        if (localName != "dataBar")
        {
            throw new XmlException();
        }
        // zdp and zdo are overloads picked by argument type, so the same names store an int, a
        // bool, a condition value or a color.
        if (reader.MoveToAttribute("max"))
        {
            dataBar.zdp(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute("min"))
        {
            dataBar.zdo(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute("showValue"))
        {
            dataBar.zdp(XmlConvert.ToBoolean(reader.Value));
        }
        // MoveToElement is needed before IsEmptyElement, which otherwise reflects the last
        // attribute node.
        reader.MoveToElement();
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
            string localName2;
            if ((localName2 = reader.LocalName) != null)
            {
                switch (localName2)
                {
                    case "cfvo":
                        {
                            ConditionValue conditionValue = new ConditionValue();
                            ReadConditionValue(reader, workbook, conditionValue);
                            // The first cfvo goes to zdo and the second to zdp; a third cfvo
                            // throws XmlException, so at most two are accepted.
                            if (num == 0)
                            {
                                dataBar.zdo((MellaRio.IConditionValue)conditionValue);
                            }
                            else if (num == 1)
                            {
                                dataBar.zdp((MellaRio.IConditionValue)conditionValue);
                            }
                            else
                            {
                                throw new XmlException();
                            }
                            num++;
                            continue;
                        }
                    case "color":
                        dataBar.zdp(ReadColor(reader).ajq(workbook));
                        continue;
                }
            }
            // Elements other than cfvo and color are skipped as whole subtrees.
            reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Reads an icon set's type, flags, cfvo thresholds and optional cfIcon overrides.
    /// </summary>
    private void ReadIconSet(XmlReader reader, MellaRio.Core.IIconSet iconSet, MellaRio.Core.IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("reader");
        }
        if (iconSet == null)
        {
            throw new ArgumentNullException("iconSet");
        }
        if (reader.LocalName != "iconSet")
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute("iconSet"))
        {
            // The type is the position of the name in ConditionValueNames.asln; a name not in that
            // array gives -1 cast to IconSetType.
            iconSet.IconSet = (MellaRio.IconSetType)Array.IndexOf(ConditionValueNames.asln, reader.Value);
        }
        else
        {
            iconSet.IconSet = MellaRio.IconSetType.None;
        }
        if (reader.MoveToAttribute("percent"))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("reverse"))
        {
            iconSet.IsReverseOrder = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("showValue"))
        {
            // showValue is inverted: showValue="0" sets ShowIconOnly to true.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();
        // Criteria are assigned by index, not added, so the list must already hold a slot for
        // every cfvo child or the assignment throws.
        IList<MellaRio.IConditionValue> iconCriteria = iconSet.IconCriteria;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        // num counts cfvo children and num2 counts cfIcon children; the two indexes advance
        // separately.
        int num = 0;
        int num2 = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string localName;
            if ((localName = reader.LocalName) != null)
            {
                if (localName == "cfvo")
                {
                    ConditionValue conditionValue = new ConditionValue();
                    ReadConditionValue(reader, workbook, conditionValue);
                    iconCriteria[num] = conditionValue;
                    num++;
                }
                else if (localName == "cfIcon")
                {
                    // cfIcon overrides are applied only when iconSet is an IconSetWrapper;
                    // otherwise they are skipped.
                    IconSetWrapper wrapper = iconSet as IconSetWrapper;
                    if (wrapper != null)
                    {
                        MellaRio.IConditionalFormatIcon icon = wrapper.slq()[num2];
                        ReadIconFormat(reader, icon);
                        num2++;
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Skip();
                }
                continue;
            }
            reader.Skip();
        }
        reader.Read();
    }

    /// <summary>
    /// Sets an icon's type and index from the iconSet and iconId attributes, then skips the
    /// element.
    /// </summary>
    private void ReadIconFormat(System.Xml.XmlReader reader, MellaRio.IConditionalFormatIcon icon)
    {
        string attribute = reader.GetAttribute("iconSet");
        string attribute2 = reader.GetAttribute("iconId");
        icon.Type = IconTypeParser.aczy(attribute);
        // A missing iconId yields null here, and Convert.ToInt32 turns null into 0.
        icon.Index = Convert.ToInt32(attribute2);
        // Skip moves past the element and any children it has, as the loop in ReadIconSet
        // requires.
        reader.Skip();
    }
}
