/*
 * Reads parts of a spreadsheet's conditional formatting and print setup from XML into workbook
 * model objects. Each reader first checks its arguments and that the current element has the
 * expected local name. It then copies attributes found with MoveToAttribute onto the target
 * object. For elements with child content, it loops until the matching end element and then calls
 * Read to step past the element. ReadConditionRule and ReadIconSet rely on ReadConditionValue for
 * their threshold children, and XmlConvert keeps number and boolean parsing culture-invariant.
 */
using System;

using MellaRio;

using MellaRio.Core;

using System.Collections.Generic;

using System.Xml;

using MellaRio.Core.Interfaces;

using MellaRio.Core.Spreadsheet.Collections;

using MellaRio.Core.Spreadsheet;



internal partial class ShapeXmlReader
{
    /// <summary>
    /// Fills a rule with a min and max length, a show-value flag, up to two points and a bar color,
    /// read from the current element and its children. Attributes that are absent leave the rule's
    /// existing values unchanged.
    /// </summary>
    private void ReadConditionRule(XmlReader reader, ConditionalRuleModel rule, IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));
        }

        if (rule == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));
        }

        if (reader.LocalName != RecordTableEnumerator.GetString("", 14))
        {
            throw new XmlException();
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            rule.SetMinLength(XmlConvert.ToInt32(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            rule.SetMaxLength(XmlConvert.ToInt32(reader.Value));
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            rule.SetShowValue(XmlConvert.ToBoolean(reader.Value));
        }

        // Returns from the last attribute visited to the element, so that IsEmptyElement and the
        // following Read apply to the element itself.
        reader.MoveToElement();

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            // Counts the point children seen so far: the first becomes the min point, the second
            // the max point, and a third raises XmlException.
            int index = 0;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                // Whitespace, comments and similar nodes are stepped over one Read at a time.
                // ReadConditionValue does not advance the reader, so when it leaves the reader on
                // an attribute, the next pass lands here and this Read moves past that child
                // element.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                string name = reader.LocalName;

                if (name == RecordTableEnumerator.GetString("", 14))
                {
                    ColorConditionBase value = new ColorConditionBase();
                    this.ReadConditionValue(reader, workbook, value);

                    if (index == 0)
                    {
                        rule.SetMinPoint(value);
                    }
                    else if (index == 1)
                    {
                        rule.SetMaxPoint(value);
                    }
                    else
                    {
                        throw new XmlException();
                    }

                    index++;
                }
                else if (name == RecordTableEnumerator.GetString("", 14))
                {
                    rule.SetBarColor(ReadColor(reader).GetColor(workbook));
                }
                else
                {
                    // Unknown children are skipped whole, including their subtrees, so the loop
                    // only ever sees siblings at this depth.
                    reader.Skip();
                }
            }
        }

        // Steps past the end tag, or past the element itself when it was empty, so the caller
        // resumes at the next sibling.
        reader.Read();
    }

    private void ReadIconSet(XmlReader reader, IIconSet iconSet, IWorkbook workbook)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));
        }

        if (iconSet == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14));
        }

        if (reader.LocalName != RecordTableEnumerator.GetString("", 14))
        {
            throw new XmlException();
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            // Maps the attribute text to its position in IconSetNames, and that position is the
            // enum value. Text that is not in the table gives IndexOf's -1 cast to IconSetType.
            iconSet.IconSet = (IconSetType)Array.IndexOf(EnumNameTables.IconSetNames, reader.Value);
        }
        else
        {
            iconSet.IconSet = IconSetType.None;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            iconSet.PercentileValues = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            iconSet.IsReverseOrder = XmlConvert.ToBoolean(reader.Value);
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 14)))
        {
            // The stored flag is the inverse of the attribute: an attribute of true sets
            // ShowIconOnly to false.
            iconSet.ShowIconOnly = !XmlConvert.ToBoolean(reader.Value);
        }

        reader.MoveToElement();
        // Criteria are written into this existing list by position, so the list must already hold
        // a slot for each threshold child in the XML.
        IList<IConditionValue> criteria = iconSet.IconCriteria;

        if (!reader.IsEmptyElement)
        {
            reader.Read();
            int index = 0;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                string name = reader.LocalName;

                if (name == RecordTableEnumerator.GetString("", 14))
                {
                    ColorConditionBase value = new ColorConditionBase();
                    this.ReadConditionValue(reader, workbook, value);
                    criteria[index] = value;
                    index++;
                }
                else
                {
                    reader.Skip();
                }
            }
        }

        reader.Read();
    }

    /// <summary>
    /// Reads a threshold's type, value and comparison attributes. It leaves the reader on the
    /// element or on the last attribute it found, without advancing past the element.
    /// </summary>
    private void ReadConditionValue(XmlReader reader, IWorkbook workbook, ColorConditionBase conditionValue)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
        }

        if (workbook == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 0));
        }

        if (reader.LocalName != RecordTableEnumerator.GetString("", 0))
        {
            throw new XmlException();
        }

        string type = null;
        string value = null;
        string greaterOrEqual = null;

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 0)))
        {
            type = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 0)))
        {
            value = reader.Value;
        }

        if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", 0)))
        {
            greaterOrEqual = reader.Value;
        }

        // A missing type attribute passes null, which is not found in the name table and so maps
        // to -1.
        ConditionValueType valueType = ParseConditionValueType(type);

        conditionValue.SetType(valueType);

        conditionValue.SetValue(value);

        // Only this exact attribute text turns the greater-or-equal flag off. Any other value, or
        // none, leaves the flag as it was.
        if (greaterOrEqual == RecordTableEnumerator.GetString("", 0))
        {
            conditionValue.SetGreaterOrEqual(false);
        }
    }

    /// <summary>
    /// The enum value is the name's index in ConditionValueTypeNames, so the table order must match
    /// the enum's numeric order.
    /// </summary>
    private ConditionValueType ParseConditionValueType(string value)
    {
        return (ConditionValueType)Array.IndexOf(EnumNameTables.ConditionValueTypeNames, value);
    }

    private void ReadConditionalFormat(XmlReader reader, XlsConditionalFormat format)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 11));
        }

        if (format == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 11));
        }

        // The first recognised element supplies the formula set with true, and the second supplies
        // the one set with false. Either may be absent.
        if (reader.LocalName == RecordTableEnumerator.GetString("", 11))
        {
            // Moves into the element's content, so reader.Value is the formula text. The two Skip
            // calls then move past that text node and the closing tag.
            reader.Read();
            format.SetFormula(formulaUtil, reader.Value, true);

            reader.Skip();
            reader.Skip();
        }

        if (reader.LocalName == RecordTableEnumerator.GetString("", 11))
        {
            reader.Read();

            format.SetFormula(formulaUtil, reader.Value, false);
            reader.Skip();

            reader.Skip();
        }
    }

    internal static void ReadPageSetup(XmlReader reader, IPageSetupBase pageSetup)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));
        }

        if (pageSetup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 9));
        }

        if (reader.LocalName != RecordTableEnumerator.GetString("", 9))
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 9));
        }

        // The gridline and heading flags are set only when the setup is an XlsPageSetup. Other
        // implementations receive only the centering flags.
        XlsPageSetup setup = pageSetup as XlsPageSetup;

        if (setup != null)
        {
            setup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 9)) ? XmlConvert.ToBoolean(reader.Value) : false;
            setup.IsPrintGridlines = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 9)) ? XmlConvert.ToBoolean(reader.Value) : false;
            setup.IsPrintHeadings = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 9)) ? XmlConvert.ToBoolean(reader.Value) : false;
        }

        // Unlike ReadPageMargins, a missing attribute here resets the property to false instead of
        // leaving it unchanged.
        pageSetup.CenterHorizontally = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 9)) ? XmlConvert.ToBoolean(reader.Value) : false;
        pageSetup.CenterVertically = reader.MoveToAttribute(RecordTableEnumerator.GetString("", 9)) ? XmlConvert.ToBoolean(reader.Value) : false;
        // Read from an attribute moves to the node after the element's start tag, not past any
        // children.
        reader.Read();
    }

    /// <summary>
    /// Tag and attribute names come from the names sink, so one routine serves any naming scheme
    /// that sink supplies. Margins whose attributes are absent keep their current values.
    /// </summary>
    internal static void ReadPageMargins(XmlReader reader, IPageSetupBase pageSetup, IRelationsSink names)
    {
        IPageSetupBase setup = pageSetup;

        if (reader == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 6));
        }

        if (setup == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.GetString("", 6));
        }

        if (reader.LocalName != names.GetPageMarginsTag())
        {
            throw new XmlException(RecordTableEnumerator.GetString("", 6));
        }

        if (reader.MoveToAttribute(names.GetLeftAttribute()))
        {
            setup.LeftMargin = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(names.GetRightAttribute()))
        {
            setup.RightMargin = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(names.GetTopAttribute()))
        {
            setup.TopMargin = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(names.GetBottomAttribute()))
        {
            setup.BottomMargin = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(names.GetHeaderAttribute()))
        {
            setup.HeaderMarginInch = XmlConvert.ToDouble(reader.Value);
        }

        if (reader.MoveToAttribute(names.GetFooterAttribute()))
        {
            setup.FooterMarginInch = XmlConvert.ToDouble(reader.Value);
        }

        reader.MoveToElement();
        // Skip from the element moves past it along with any children, leaving the reader on the
        // next sibling.
        reader.Skip();
    }
}
