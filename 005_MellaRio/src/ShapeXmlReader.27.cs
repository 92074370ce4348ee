/*
 * Parses one conditional-format rule element from spreadsheet XML into the in-memory format model
 * and hands each recognised child element to a dedicated reader for color scales, data bars, icon
 * sets, icon criteria or nested formats. Each reader is called with the XmlReader on its start
 * element. It reads attributes, returns to the element with MoveToElement, walks the children
 * until an end tag, and then reads once more to step past it. This positioning contract lets the
 * dispatch loop continue after every call. Differential formats are shared with the caller through
 * the groups list and the workbook's DxfCollection.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class ShapeXmlReader
{
    /// <summary>
    /// Fills conditionalFormat from the current element; isExtended turns off data bar parsing, and
    /// groups holds differential formats that were read earlier, looked up by the index given in an
    /// attribute.
    /// </summary>
    private void ReadConditionalFormat(XmlReader reader, ConditionalFormatBase conditionalFormat, List<ConditionalFormatGroup> groups, bool isExtended)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (conditionalFormat == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 10)))
        {
            // The attribute value is both the index into groups and the stored DxfId, so a value
            // of 2 selects groups[2] and sets DxfId to 2; an index outside the list throws from
            // the list indexer.
            int location = XmlConvert.ToInt32(reader.Value);
            ConditionalFormatGroup group = groups[location];
            group.apyy(conditionalFormat);
            conditionalFormat.DxfId = location;
        }
        // Moves back from the attribute to the element so that IsEmptyElement and Read act on the
        // element itself.
        reader.MoveToElement();
        if (!reader.IsEmptyElement)
        {
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Text, whitespace and comment nodes between children are stepped over one
                    // node at a time.
                    reader.Read();
                    continue;
                }
                // The cast expects an XlsConditionalFormat; any other ConditionalFormatBase
                // subtype throws InvalidCastException once a child element is reached.
                XlsConditionalFormat format = (XlsConditionalFormat) conditionalFormat;
                // The name-to-case table is built on first use and kept in a static field that
                // later calls reuse; its seven names map to cases 0 through 6 of the switch below.
                if (LookupTables.bcxf == null)
                {
                    Dictionary<string, int> names = new Dictionary<string, int>(7);
                    names.Add(RecordTableEnumerator.b("", 10), 0);
                    names.Add(RecordTableEnumerator.b("", 10), 1);
                    names.Add(RecordTableEnumerator.b("", 10), 2);
                    names.Add(RecordTableEnumerator.b("", 10), 3);
                    names.Add(RecordTableEnumerator.b("", 10), 4);
                    names.Add(RecordTableEnumerator.b("", 10), 5);
                    names.Add(RecordTableEnumerator.b("", 10), 6);
                    LookupTables.bcxf = names;
                }
                int kind;
                if (!LookupTables.bcxf.TryGetValue(reader.LocalName, out kind))
                {
                    // An unrecognised element name advances by a single Read, which moves into
                    // that element rather than skipping its subtree, so this same loop examines
                    // its children.
                    reader.Read();
                    continue;
                }
                switch (kind)
                {
                    case 0:
                    case 1:
                        // Cases 0 and 1 share the two-argument overload for nested rule content.
                        this.ReadConditionalFormat(reader, format);
                        break;

                    case 2:
                        if (isExtended)
                        {
                            // In extended mode the whole data bar subtree is skipped, and
                            // InnerDataBar is left untouched.
                            reader.Skip();
                        }
                        else
                        {
                            this.ReadDataBarRule(reader, format.InnerDataBar, format.Workbook);
                        }
                        break;

                    case 3:
                        this.ReadIconSet(reader, format.IconSet.Wrapped, format.Workbook);
                        break;

                    case 4:
                        this.ReadColorScale(reader, (IColorScale) format.ColorScale.Wrapped, format.Workbook);
                        break;

                    case 5:
                        this.ReadFormatElements(reader, format);
                        break;

                    case 6:
                    {
                        // A differential format read inline is appended to the workbook
                        // collection, and DxfId points at the new last slot; if three entries were
                        // already there, DxfId becomes 3. This replaces any DxfId taken from the
                        // attribute earlier.
                        ConditionalFormatGroup dxf = this.ReadFormatGroup(reader);
                        format.DxfImpl = dxf;
                        format.Workbook.DxfCollection.Add(dxf);
                        format.DxfId = format.Workbook.DxfCollection.Count - 1;
                        break;
                    }
                    default:
                        reader.Read();
                        break;
                }
            }
        }
        // After the child loop the reader sits on an end tag; it reads once more unless the
        // current local name matches the looked-up name, which leaves that node for the caller.
        if (reader.LocalName != RecordTableEnumerator.b("", 10))
        {
            reader.Read();
        }
    }

    private void ReadColorScale(XmlReader reader, IColorScale colorScale, XlsWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (colorScale == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 13))
        {
            throw new XmlException();
        }
        IList<IColorConditionValue> colorCriteria = colorScale.Criteria;
        // Criteria are cleared first, so the element's contents replace an existing color scale
        // instead of adding to it.
        colorCriteria.Clear();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        int row = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string str = reader.LocalName;
            // Value elements append new criteria, while color elements are applied to criteria
            // already present, in order; row counts the colors, so the second color goes to
            // colorCriteria[1], and values must come before the colors they pair with.
            if (str == RecordTableEnumerator.b("", 13))
            {
                ColorScaleValue item = new ColorScaleValue();
                this.ReadCfvo(reader, workbook, item);
                colorCriteria.Add(item);
            }
            else if (str == RecordTableEnumerator.b("", 13))
            {
                colorCriteria[row].FormatColor = this.ReadColor(reader).ake(workbook);
                row++;
            }
            else
            {
                // Any other child is skipped together with its whole subtree.
                reader.Skip();
            }
        }
        // Steps past the closing tag so the caller's loop resumes at the next sibling.
        reader.Read();
    }

    private void ReadDataBarRule(XmlReader reader, DataBarSettings dataBar, IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        // The null check goes through DataBarSettings.zcz instead of a direct comparison.
        if (DataBarSettings.zcz(dataBar, null))
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 6));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 6))
        {
            throw new XmlException();
        }
        // Two integer attributes and one boolean attribute are read, and each is applied through
        // the zda or zcz overload that fits its type; an absent attribute leaves its setting
        // unchanged.
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
        {
            dataBar.zda(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
        {
            dataBar.zcz(XmlConvert.ToInt32(reader.Value));
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 6)))
        {
            dataBar.zda(XmlConvert.ToBoolean(reader.Value));
        }
        reader.MoveToElement();
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        // num counts value elements: the first is passed to zcz, the second to zda, and a third
        // raises XmlException, so a data bar takes at most two.
        int num = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string str = reader.LocalName;
            if (str == RecordTableEnumerator.b("", 6))
            {
                ConditionValue value = new ConditionValue();
                this.ReadCfvo(reader, workbook, value);
                if (num == 0)
                {
                    dataBar.zcz(value);
                }
                else if (num == 1)
                {
                    dataBar.zda(value);
                }
                else
                {
                    throw new XmlException();
                }
                num++;
            }
            else if (str == RecordTableEnumerator.b("", 6))
            {
                // A color element may appear at any position among the children and is resolved
                // against the workbook through ake before being stored with zda.
                dataBar.zda(this.ReadColor(reader).ake(workbook));
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    private void ReadIconSet(XmlReader reader, IIconSet iconSet, IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (iconSet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
        }
        if (reader.LocalName != RecordTableEnumerator.b("", 3))
        {
            throw new XmlException();
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            // The position of the attribute text in ConditionTypeNames.askx becomes the enum
            // value; text not found in the array gives Array.IndexOf's -1, and a missing attribute
            // gives None.
            iconSet.IconSet = (MellaRio.IconSetType) Array.IndexOf<string>(ConditionTypeNames.askx, reader.Value);
        }
        else
        {
            iconSet.IconSet = MellaRio.IconSetType.None;
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            iconSet.IsReverseOrder = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute(RecordTableEnumerator.b("", 3)))
        {
            // The value is stored inverted: an attribute of true sets ShowIconOnly to false, and
            // false sets it to true.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }
        reader.MoveToElement();
        IList<MellaRio.IConditionValue> iconCriteria = iconSet.IconCriteria;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return;
        }
        reader.Read();
        // index counts value elements and iconIndex counts icon elements, so the two kinds may be
        // interleaved and each keeps its own order.
        int index = 0;
        int iconIndex = 0;
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string str = reader.LocalName;
            if (str == RecordTableEnumerator.b("", 3))
            {
                ConditionValue element = new ConditionValue();
                this.ReadCfvo(reader, workbook, element);
                // Values overwrite existing slots rather than appending, so IconCriteria must
                // already hold at least as many entries as there are value elements.
                iconCriteria[index] = element;
                index++;
            }
            else if (str == RecordTableEnumerator.b("", 3))
            {
                // Icon elements are applied only when iconSet is an IconSetModel, with the nth
                // icon element updating Icons()[n].
                IconSetModel model = iconSet as IconSetModel;
                if (model != null)
                {
                    MellaRio.IConditionalFormatIcon icon = model.Icons()[iconIndex];
                    this.ReadIconCriterion(reader, icon);
                    iconIndex++;
                }
            }
            else
            {
                reader.Skip();
            }
        }
        reader.Read();
    }

    private void ReadIconCriterion(XmlReader reader, MellaRio.IConditionalFormatIcon icon)
    {
        // Reads two attributes of an icon element: the type is parsed by
        // ConditionalFormatTypeParser.aczi, and Convert.ToInt32 turns a missing index attribute
        // into 0. Skip then moves past the element and any children so the caller's loop resumes
        // at the next sibling.
        string attribute = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        string indexText = reader.GetAttribute(RecordTableEnumerator.b("", 6));
        icon.Type = ConditionalFormatTypeParser.aczi(attribute);
        icon.Index = Convert.ToInt32(indexText);
        reader.Skip();
    }
}
