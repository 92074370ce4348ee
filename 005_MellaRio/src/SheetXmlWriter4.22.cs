/*
 * Writes a sheet's conditional formatting as SpreadsheetML. WriteConditionalFormats opens one or
 * more conditionalFormatting elements, whose sqref is the collection's cell ranges joined by
 * spaces, and passes each rule to WriteConditionalFormat. That method writes a cfRule with its
 * type, dxfId, type-specific attributes, priority and formulas, and then a dataBar, iconSet or
 * colorScale child where one applies. The two ref counters carry across every rule written with
 * the same variables: ndxF is the next index for a newly written differential format, and
 * ndxCfRule is the next priority for rules that have none.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

internal partial class SheetXmlWriter4
{
    private void WriteConditionalFormats(XmlWriter xmlWriter, XmlWriter vml, XlsConditionalFormats cfs, ref int ndxF, ref int ndxCfRule)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (vml == null)
            throw new ArgumentNullException("vml");
        if (cfs == null)
            throw new ArgumentNullException("cfs");

        var count = cfs.Count;
        if (count == 0)
            return;
        // A pivot collection writes one conditionalFormatting element per rule, each marked
        // pivot="1" and repeating the full sqref, instead of grouping all rules under one element.
        if (cfs.IsPivot)
        {
            for (int i = 0; i < count; i++)
            {
                xmlWriter.WriteStartElement("conditionalFormatting");
                xmlWriter.WriteAttributeString("pivot", "1");
                var pivotSqref = string.Join(" ", cfs.CellsList);
                this.WriteStringAttribute(xmlWriter, "sqref", pivotSqref, null);
                var pivotCf = cfs[i] as CellStyle;
                this.WriteConditionalFormat(xmlWriter, vml, pivotCf, ref ndxF, ref ndxCfRule);
                xmlWriter.WriteEndElement();
            }
            return;
        }
        // A collection whose only rule is a CellValue rule with no operator writes nothing, not
        // even an empty conditionalFormatting element.
        if (count == 1)
        {
            var first = cfs[0] as CellStyle;
            if (first.Operator == ComparisonOperatorType.None && first.FormatType == ConditionalFormatType.CellValue)
                return;
        }
        xmlWriter.WriteStartElement("conditionalFormatting");
        var sqref = string.Join(" ", cfs.CellsList);
        this.WriteStringAttribute(xmlWriter, "sqref", sqref, null);
        for (int i = 0; i < count; i++)
        {
            var cf = cfs[i] as CellStyle;
            // Rules of this kind carry no condition, so they are skipped while the other rules in
            // the same range are still written.
            if (cf.Operator == ComparisonOperatorType.None && cf.FormatType == ConditionalFormatType.CellValue)
                continue;
            this.WriteConditionalFormat(xmlWriter, vml, cf, ref ndxF, ref ndxCfRule);
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteConditionalFormat(XmlWriter xmlWriter, XmlWriter vml, CellStyle cf, ref int ndxF, ref int ndxCfRule)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (vml == null)
            throw new ArgumentNullException("vml");
        if (cf == null)
            throw new ArgumentNullException("cf");
        ConditionalFormatType name = cf.FormatType;
        xmlWriter.WriteStartElement("cfRule");
        xmlWriter.WriteAttributeString("type", this.GetFormatTypeName(cf.FormatType));
        // A dxfId is written only when the rule has font, border or pattern formatting, or when it
        // already refers to an existing format.
        if (cf.IsFontFormatPresent || cf.IsBorderFormatPresent || cf.IsPatternFormatPresent)
        {
            // With no format index assigned, the rule's formatting is written through the second
            // writer at position ndxF, so that index is the one the rule refers to.
            if (cf.DxfId == -1)
            {
                this.WriteDxf(vml, cf, null, ndxF);
            }
            if (cf.DxfId > -1)
            {
                this.WriteIntAttribute(xmlWriter, "dxfId", cf.DxfId, int.MinValue);
            }
            else
            {
                // ndxF is advanced after use so the next rule that needs a new format gets the
                // next slot. For example, if ndxF is 3 and two such rules are written in a row,
                // they get dxfId 3 and 4, and ndxF ends at 5.
                this.WriteIntAttribute(xmlWriter, "dxfId", ndxF, int.MinValue);
                ndxF++;
            }
        }
        else if (cf.DxfId > -1)
        {
            this.WriteIntAttribute(xmlWriter, "dxfId", cf.DxfId, int.MinValue);
        }
        switch (name)
        {
            case ConditionalFormatType.CellValue:
                this.WriteStringAttribute(xmlWriter, "operator", this.GetOperatorName(cf.Operator), string.Empty);
                break;
            case ConditionalFormatType.Average:
                {
                    var average = (cf as XlsConditionalFormat).Average;
                    // Only false is written, because true is the schema default for aboveAverage.
                    if (!average.IsAboveAverage)
                    {
                        xmlWriter.WriteAttributeString("aboveAverage", "false");
                    }
                    if (average.IsEqualAverage)
                    {
                        xmlWriter.WriteAttributeString("equalAverage", "true");
                    }
                    if (average.StdDev != 0)
                    {
                        xmlWriter.WriteAttributeString("stdDev", average.StdDev.ToString());
                    }
                    break;
                }
            case ConditionalFormatType.TopBottom:
                {
                    var topBottom = (cf as XlsConditionalFormat).TopBottom;
                    // A rank of 0 writes no attribute. The bottom and percent flags are written
                    // only when set.
                    if (topBottom.Rank != 0)
                    {
                        xmlWriter.WriteAttributeString("rank", topBottom.Rank.ToString());
                    }
                    if (topBottom.IsBottom)
                    {
                        xmlWriter.WriteAttributeString("bottom", "1");
                    }
                    if (topBottom.IsPercent)
                    {
                        xmlWriter.WriteAttributeString("percent", "1");
                    }
                    break;
                }
            case ConditionalFormatType.BeginsWith:
            case ConditionalFormatType.EndsWith:
            case ConditionalFormatType.ContainsText:
            case ConditionalFormatType.NotContainsText:
                {
                    var text = (cf as XlsConditionalFormat).Text;
                    // The text attribute is left out when the text is a formula reference, that
                    // is, longer than one character and starting with '='. For example, "abc" is
                    // written but "=A1" is not.
                    if (text == null || text.Length <= 1 || text[0] != '=')
                    {
                        xmlWriter.WriteAttributeString("text", text);
                    }
                    // The operator value is the enum member's name as returned by ToString.
                    xmlWriter.WriteAttributeString("operator", name.ToString());
                    break;
                }
        }
        if ((cf as XlsConditionalFormat).StopIfTrue)
            xmlWriter.WriteAttributeString("stopIfTrue", "1");
        // An explicit priority of 0 or more is used as it is. Otherwise the running ndxCfRule
        // counter supplies it. For example, two such rules with ndxCfRule at 1 get priorities 1
        // and 2, and the counter ends at 3.
        if (cf.Priority > -1)
        {
            this.WriteIntAttribute(xmlWriter, "priority", cf.Priority, int.MinValue);
        }
        else
        {
            this.WriteIntAttribute(xmlWriter, "priority", ndxCfRule, int.MinValue);
            ndxCfRule++;
        }
        XlsConditionalFormat format = (XlsConditionalFormat)cf;
        // Each formula is written only when it is non-empty, the first before the second. The
        // boolean argument chooses which one GetFormulaText renders.
        if (cf.FirstFormula != null && cf.FirstFormula != string.Empty)
        {
            string fValue = format.GetFormulaText(this.formulaUtil, true);
            xmlWriter.WriteElementString("formula", fValue);
        }
        if (cf.SecondFormula != null && cf.SecondFormula != string.Empty)
        {
            string str2 = format.GetFormulaText(this.formulaUtil, false);
            xmlWriter.WriteElementString("formula", str2);
        }
        switch (name)
        {
            case ConditionalFormatType.DataBar:
                this.WriteDataBar(xmlWriter, cf.DataBar.Wrapped);
                // The extension id block is added only for rules of type ConditionalFormat.
                if (cf is ConditionalFormat)
                {
                    this.WriteExtensionId(xmlWriter, (cf as ConditionalFormat).ID);
                }
                break;
            case ConditionalFormatType.IconSet:
                this.WriteIconSet(xmlWriter, cf.IconSet.Wrapped);
                break;
            case ConditionalFormatType.ColorScale:
                this.WriteColorScale(xmlWriter, cf.ColorScale.Wrapped);
                break;
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteColorScale(XmlWriter xmlWriter, IColorScale cs)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (cs != null)
        {
            xmlWriter.WriteStartElement("colorScale");

            // Every criterion's condition value is written first, and then every criterion's
            // color. The schema wants all cfvo elements before any color element, so the two loops
            // can't be merged into one.
            var criteria = cs.Criteria;
            var index = 0;
            var count = criteria.Count;
            while (index < count)
            {
                this.WriteConditionValue(xmlWriter, criteria[index]);
                index++;
            }
            var num4 = 0;
            var num5 = criteria.Count;
            while (num4 < num5)
            {
                this.WriteRgbColor(xmlWriter, "color", (OColor)criteria[num4].FormatColor);
                num4++;
            }
        }
        else
        {
            // A null color scale throws here, so the closing WriteEndElement runs only after a
            // start element has been written.
            throw new ArgumentNullException("colorScale");
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteIconSet(XmlWriter xmlWriter, IIconSet iconSet)
    {
        if (xmlWriter == null)
            throw new ArgumentNullException("xmlWriter");
        if (iconSet != null)
        {
            xmlWriter.WriteStartElement("iconSet");
            // The icon set name comes from IconSetNames.Names, indexed by the enum's integer
            // value. It is left out when the type is None.
            if (iconSet.IconSet != IconSetType.None)
                xmlWriter.WriteAttributeString("iconSet", IconSetNames.Names[(int)iconSet.IconSet]);
            this.WriteBoolAttribute(xmlWriter, "percent", iconSet.PercentileValues, false);
            this.WriteBoolAttribute(xmlWriter, "reverse", iconSet.IsReverseOrder, false);
            // showValue is the inverse of ShowIconOnly.
            this.WriteBoolAttribute(xmlWriter, "showValue", !iconSet.ShowIconOnly, true);
            var criteria = iconSet.IconCriteria;
            var index = 0;
            var count = criteria.Count;
            while (index < count)
            {
                this.WriteConditionValue(xmlWriter, criteria[index]);
                index++;
            }
        }
        else
        {
            throw new ArgumentNullException("iconSet");
        }
        xmlWriter.WriteEndElement();
    }

    private void WriteExtensionId(XmlWriter xmlWriter, string text)
    {
        // Writes an extLst/ext block declaring the x14 namespace, with the rule's id as the text
        // of x14:id. The three end calls close x14:id, ext and extLst in that order.
        xmlWriter.WriteStartElement("extLst");
        xmlWriter.WriteStartElement("ext");
        xmlWriter.WriteAttributeString("uri", "{01234567-1234-1234-123456789012}");
        xmlWriter.WriteAttributeString("xmlns:x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        xmlWriter.WriteStartElement("x14:id");
        xmlWriter.WriteString(text);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
