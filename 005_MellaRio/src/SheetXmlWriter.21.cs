/*
 * Serializes one conditional formatting rule as a cfRule XML element, along with the cfvo,
 * colorScale, iconSet, dataBar and extension children it may hold. WriteConditionalFormat writes
 * the rule in a fixed order: the type, dxfId, the type-specific attributes, stopIfTrue and
 * priority, then the formula elements, then one visual child. Attributes must come first because
 * an XmlWriter cannot add attributes once child content has started. The rule goes to one writer
 * while a new differential format goes to a second writer. Two ref counters carry the next free
 * dxf id and priority, so callers must pass the same variables for every rule they write.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes the conditional formatting rule.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="formulaWriter">
    /// The writer that receives the rule's differential format.
    /// </param>
    /// <param name="format">
    /// The conditional format.
    /// </param>
    /// <param name="ifId">
    /// The next free differential format id.
    /// </param>
    /// <param name="cfId">
    /// The next free priority.
    /// </param>
    private void WriteConditionalFormat(XmlWriter writer, XmlWriter formulaWriter, ConditionalFormatEntry format, ref int ifId, ref int cfId)
    {
        if (writer == null) { throw new System.ArgumentNullException("writer"); }
        if (formulaWriter == null) { throw new System.ArgumentNullException("formulaWriter"); }
        if (format == null) { throw new System.ArgumentNullException("format"); }

        // The type is read once here and drives both switches below, first for attributes and then
        // for child elements.
        ConditionalFormatType type = format.FormatType;
        writer.WriteStartElement("cfRule");
        writer.WriteAttributeString("type", this.GetFormatTypeName(format.FormatType));

        // If the rule has font, border or pattern formatting but no assigned id (-1), its format
        // is written to formulaWriter under the current ifId. That same number then becomes dxfId
        // and the counter is incremented. For example, with ifId 3 the dxf is written as 3, the
        // rule gets dxfId="3", and ifId becomes 4. An already assigned DxfId is reused and leaves
        // the counter unchanged.
        if (format.IsFontFormatPresent || format.IsBorderFormatPresent || format.IsPatternFormatPresent) {
            if (format.DxfId == -1) {
                this.WriteDxf(formulaWriter, format, (BorderSet)null, ifId);
            }
            if (format.DxfId > -1) {
                this.WriteIntAttribute(writer, "dxfId", format.DxfId, int.MinValue);
            } else {
                this.WriteIntAttribute(writer, "dxfId", ifId++, int.MinValue);
            }
        } else if (format.DxfId > -1) {
            this.WriteIntAttribute(writer, "dxfId", format.DxfId, int.MinValue);
        }

        // Only these types add attributes of their own, and any other type skips this switch.
        switch (type)
        {
            case ConditionalFormatType.CellValue:
                {
                    this.WriteStringAttribute(writer, "operator", this.GetOperatorName(format.Operator), string.Empty);
                    break;
                }
            case ConditionalFormatType.Average:
                {
                    // The Average, TopBottom and text cases read data that is held on
                    // XlsConditionalFormat, so they convert the entry to that type.
                    XlsConditionalFormat condition = format as XlsConditionalFormat;
                    Average average = condition.Average;

                    if (!average.IsAboveAverage) {
                        writer.WriteAttributeString("aboveAverage", "true");
                    }
                    if (average.IsEqualAverage) {
                        writer.WriteAttributeString("equalAverage", "true");
                    }
                    // A zero standard deviation leaves the stdDev attribute out.
                    if (average.StdDev != 0) {
                        writer.WriteAttributeString("stdDev", average.StdDev.ToString());
                    }
                    break;
                }
            case ConditionalFormatType.TopBottom:
                {
                    XlsConditionalFormat condition = format as XlsConditionalFormat;
                    TopBottom topBottom = condition.TopBottom;

                    // A rank of 0 leaves the rank attribute out, and the bottom and percent flags
                    // are written only when they are set.
                    if (topBottom.Rank != 0) {
                        writer.WriteAttributeString("rank", topBottom.Rank.ToString());
                    }
                    if (topBottom.IsBottom) {
                        writer.WriteAttributeString("bottom", "true");
                    }
                    if (topBottom.IsPercent) {
                        writer.WriteAttributeString("percent", "true");
                    }
                    break;
                }
            case ConditionalFormatType.ContainsText:
            case ConditionalFormatType.NotContainsText:
            case ConditionalFormatType.BeginsWith:
            case ConditionalFormatType.EndsWith:
                {
                    XlsConditionalFormat condition = format as XlsConditionalFormat;
                    string text = condition.Text;
                    // The text attribute is skipped only when the text starts with '=' and is
                    // longer than one character. For example, "abc" and "=" are written, but "=A1"
                    // is not.
                    if (text == null || text.Length <= 1 || text[0] != '=') {
                        writer.WriteAttributeString("text", text);
                    }
                    // The operator value is the enum member's name from ToString, not a lookup
                    // table.
                    writer.WriteAttributeString("operator", type.ToString());
                    break;
                }
        }

        if ((format as XlsConditionalFormat).StopIfTrue) {
            writer.WriteAttributeString("stopIfTrue", "1");
        }

        // Priority follows the same scheme as dxfId: an explicit value is kept, or else cfId is
        // used and incremented. For example, with cfId 1 the rule gets priority="1" and cfId
        // becomes 2.
        if (format.Priority > -1) {
            this.WriteIntAttribute(writer, "priority", format.Priority, int.MinValue);
        } else {
            this.WriteIntAttribute(writer, "priority", cfId++, int.MinValue);
        }

        XlsConditionalFormat formatCondition = (XlsConditionalFormat)format;

        // GetFormula is called with true for the first formula and false for the second. Each
        // formula element is written only when its source string is non-empty, so a rule can get
        // zero, one or two formula elements in that order.
        if (format.FirstFormula != null && format.FirstFormula != string.Empty) {
            string firstFormula = formatCondition.GetFormula(this.aidp, true);
            writer.WriteElementString("formula", firstFormula);
        }
        if (format.SecondFormula != null && format.SecondFormula != string.Empty) {
            string secondFormula = formatCondition.GetFormula(this.aidp, false);
            writer.WriteElementString("formula", secondFormula);
        }

        // The visual child is written after the formulas so that it follows them inside cfRule.
        switch (type)
        {
            case ConditionalFormatType.DataBar:
                this.WriteDataBar(writer, format.DataBar.Wrapped);
                // The extension list carrying the rule's ID is added only to data bars whose entry
                // is a ConditionalFormat.
                if (format is ConditionalFormat) {
                    this.WriteExtensionId(writer, ((ConditionalFormat)format).ID);
                }
                break;
            case ConditionalFormatType.IconSet:
                this.WriteIconSet(writer, format.IconSet.Wrapped);
                break;
            case ConditionalFormatType.ColorScale:
                this.WriteColorScale(writer, (IColorScale)format.ColorScale.Wrapped);
                break;
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the extension list that holds the rule's id.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="value">
    /// The id.
    /// </param>
    private void WriteExtensionId(XmlWriter writer, string value)
    {
        // The elements nest as extLst, ext and x14:id, and the three WriteEndElement calls close
        // them innermost first.
        writer.WriteStartElement("extLst");
        writer.WriteStartElement("ext");
        writer.WriteAttributeString("uri", "{B025F937-C7B1-47D3-B67F-A62EFF666E3E}");
        // The x14 prefix is declared on ext so that the x14:id child written next resolves to that
        // namespace.
        writer.WriteAttributeString("xmlns:x14", "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        writer.WriteStartElement("x14:id");
        writer.WriteString(value);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified color scale.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="colorScale">
    /// The color scale.
    /// </param>
    private void WriteColorScale(XmlWriter writer, IColorScale colorScale)
    {
        if (writer == null) { throw new System.ArgumentNullException("writer"); }
        if (colorScale == null) { throw new System.ArgumentNullException("colorScale"); }

        writer.WriteStartElement("colorScale");

        IList<IColorConditionValue> list = colorScale.Criteria;
        // Every cfvo is written before any color, and both loops walk the same list in order. For
        // example, 3 criteria produce 3 cfvo elements followed by 3 color elements, with color i
        // pairing with cfvo i.
        for (int i = 0, count = list.Count; i < count; i++) {
            this.WriteConditionValue(writer, (IConditionValue)list[i]);
        }
        for (int i = 0, count = list.Count; i < count; i++) {
            this.WriteRgbColor(writer, "color", (OColor)list[i].FormatColor);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified icon set.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="iconSet">
    /// The icon set.
    /// </param>
    private void WriteIconSet(XmlWriter writer, IIconSet iconSet)
    {
        if (writer == null) { throw new ArgumentNullException("writer"); }
        if (iconSet == null) { throw new ArgumentNullException("iconSet"); }

        writer.WriteStartElement("iconSet");

        // IconSetType.None leaves the iconSet attribute out. Any other value indexes
        // IconSetTypeNames by the enum's integer value.
        if (iconSet.IconSet != IconSetType.None) {
            writer.WriteAttributeString("iconSet", SpreadsheetLookups.IconSetTypeNames[(int)iconSet.IconSet]);
        }

        WriteBoolAttribute(writer, "percent", iconSet.PercentileValues, false);
        WriteBoolAttribute(writer, "reverse", iconSet.IsReverseOrder, false);
        // showValue is the negation of ShowIconOnly.
        WriteBoolAttribute(writer, "showValue", !iconSet.ShowIconOnly, true);

        IList<IConditionValue> list = iconSet.IconCriteria;
        // One cfvo is written per icon criterion, in list order.
        for (int i = 0, icountEx = list.Count; i < icountEx; i++) {
            this.WriteConditionValue(writer, list[i]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified data bar.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="dataBar">
    /// The data bar.
    /// </param>
    private void WriteDataBar(XmlWriter writer, IDataBar dataBar)
    {
        if (writer == null) { throw new System.ArgumentNullException("writer"); }
        if (dataBar == null) { throw new System.ArgumentNullException("dataBar"); }

        writer.WriteStartElement("dataBar");

        // minLength and maxLength come from PercentMin and PercentMax.
        WriteIntAttribute(writer, "minLength", dataBar.PercentMin, 10);
        WriteIntAttribute(writer, "maxLength", dataBar.PercentMax, 90);

        WriteBoolAttribute(writer, "showValue", dataBar.ShowValue, true);

        // The minimum point is written before the maximum point, and both come before the bar
        // color.
        this.WriteConditionValue(writer, dataBar.MinPoint);
        this.WriteConditionValue(writer, dataBar.MaxPoint);

        this.WriteRgbColor(writer, "color", (OColor)dataBar.BarColor);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the specified value.
    /// </summary>
    /// <param name="writer">
    /// The writer.
    /// </param>
    /// <param name="value">
    /// The value.
    /// </param>
    private void WriteConditionValue(XmlWriter writer, IConditionValue value)
    {
        if (writer == null) { throw new ArgumentNullException("writer"); }

        writer.WriteStartElement("cfvo");
        ConditionValueType type = value.Type;
        // The type name is found by indexing ConditionValueTypes with the enum's integer value,
        // and val is written as the stored string.
        string typeString = SpreadsheetLookups.ConditionValueTypes[(int)type];
        writer.WriteAttributeString("type", typeString);
        writer.WriteAttributeString("val", value.Value);

        // gte="0" is written only when IsGTE is false; otherwise the attribute is omitted.
        if (!value.IsGTE) {
            writer.WriteAttributeString("gte", "0");
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Gets the string.
    /// </summary>
    /// <param name="operatorType">
    /// Type of the operator.
    /// </param>
    /// <returns>
    /// The <see cref="System.String"/>.
    /// </returns>
    private string GetOperatorName(ComparisonOperatorType operatorType)
    {
        // Maps each listed comparison operator to the name written in the operator attribute. Any
        // value not listed falls through the switch to the ArgumentOutOfRangeException below.
        switch (operatorType)
        {
            case ComparisonOperatorType.Between:
                return "between";
            case ComparisonOperatorType.Equal:
                return "equal";
            case ComparisonOperatorType.Greater:
                return "greater";
            case ComparisonOperatorType.GreaterOrEqual:
                return "greaterOrEqual";
            case ComparisonOperatorType.Less:
                return "less";
            case ComparisonOperatorType.LessOrEqual:
                return "lessThanOrEqual";
            case ComparisonOperatorType.NotBetween:
                return "notBetween";
            case ComparisonOperatorType.NotEqual:
                return "notEqual";
            case ComparisonOperatorType.None:
                return "none";
        }

        throw new ArgumentOutOfRangeException("operatorType");
    }
}
