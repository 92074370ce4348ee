/*
 * Turns conditional formatting rules into spreadsheet XML `cfRule` elements, and writes any
 * differential formats they need to a second writer. WriteConditionalFormatRule writes one rule:
 * its type, dxfId, attributes for that type, stopIfTrue, priority and formulas. It then hands data
 * bars, icon sets and color scales to their own writers, which write each `cfvo` entry through
 * WriteConditionValue. The caller passes two counters by ref, dxfIndex and priority, and must keep
 * the same variables across all rules, so that rules with no id of their own get rising values.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;

internal partial class WorksheetXmlWriter
{
  /// <summary>
  /// Every attribute is written before the first `formula` or child element, because XmlWriter
  /// cannot add attributes to an element once it has content; moving any attribute step below the
  /// formulas would fail.
  /// </summary>
  private void WriteConditionalFormatRule(
    System.Xml.XmlWriter writer,
    System.Xml.XmlWriter dxfsWriter,
    ConditionalFormatBase condition,
    ref int dxfIndex,
    ref int priority)
  {
    if (writer == null)
      throw new ArgumentNullException("prefix");
    if (dxfsWriter == null)
      throw new ArgumentNullException("dxfsWriter");
    if (condition == null)
      throw new ArgumentNullException("condition");
    ConditionalFormatType formatType = condition.FormatType;
    writer.WriteStartElement("cfRule");
    writer.WriteAttributeString("type", this.GetFormatTypeName(condition.FormatType));
    if (condition.IsFontFormatPresent || condition.IsBorderFormatPresent || condition.IsPatternFormatPresent)
    {
      // A rule with font, border or pattern formatting but no dxf id yet (-1) gets a new
      // differential format written at position dxfIndex. The rule then points to it and the
      // counter moves on, so dxfIndex 3 gives dxfId="3" and leaves 4 for the next rule.
      if (condition.DxfId == -1)
        this.WriteDifferentialFormat(dxfsWriter, condition, (CellStyleInfo) null, dxfIndex);
      if (condition.DxfId > -1)
        this.WriteIntAttributeIfChanged(writer, "dxfId", condition.DxfId, int.MinValue);
      else
      {
        this.WriteIntAttributeIfChanged(writer, "dxfId", dxfIndex, int.MinValue);
        ++dxfIndex;
      }
    }
    else if (condition.DxfId > -1)
      this.WriteIntAttributeIfChanged(writer, "dxfId", condition.DxfId, int.MinValue);
    // Adds the attributes that only certain rule types carry; other types add nothing here.
    switch (formatType)
    {
      case ConditionalFormatType.CellValue:
        this.WriteStringAttributeIfChanged(writer, "operator", this.GetOperatorName(condition.Operator), string.Empty);
        break;
      case ConditionalFormatType.Average:
        Average average = (condition as XlsConditionalFormat).Average;
        // aboveAverage is written only as "0", and equalAverage and stdDev only when set, so
        // attributes that match the default are left out.
        if (!average.IsAboveAverage)
          writer.WriteAttributeString("aboveAverage", "0");
        if (average.IsEqualAverage)
          writer.WriteAttributeString("equalAverage", "1");
        if (average.StdDev != 0)
          writer.WriteAttributeString("stdDev", average.StdDev.ToString());
        break;
      case ConditionalFormatType.TopBottom:
        TopBottom topBottom = (condition as XlsConditionalFormat).TopBottom;
        if (topBottom.Rank != 0)
          writer.WriteAttributeString("rank", topBottom.Rank.ToString());
        if (topBottom.IsBottom)
          writer.WriteAttributeString("bottom", "1");
        if (topBottom.IsPercent)
          writer.WriteAttributeString("percent", "1");
        break;
      case ConditionalFormatType.ContainsText:
      case ConditionalFormatType.NotContainsText:
      case ConditionalFormatType.BeginsWith:
      case ConditionalFormatType.EndsWith:
        string text = (condition as XlsConditionalFormat).Text;
        // The text attribute is left out only when the text is longer than one character and
        // starts with '='. For example, "=A1" is skipped, while "abc" or a bare "=" is written.
        if (text == null || text.Length <= 1 || text[0] != '=')
          writer.WriteAttributeString("text", text);
        // The operator value is the enum member's own name, taken through ToString, not through
        // GetOperatorName.
        writer.WriteAttributeString("operator", formatType.ToString());
        break;
    }
    if ((condition as XlsConditionalFormat).StopIfTrue)
      writer.WriteAttributeString("stopIfTrue", "1");
    // A priority above -1 is written as given. Otherwise the shared counter is used and then
    // advanced, so two such rules starting at 1 get 1 and 2.
    if (condition.Priority > -1)
      this.WriteIntAttributeIfChanged(writer, "priority", condition.Priority, int.MinValue);
    else
    {
      this.WriteIntAttributeIfChanged(writer, "priority", priority, int.MinValue);
      ++priority;
    }
    XlsConditionalFormat xlsConditionalFormat = (XlsConditionalFormat) condition;
    // The first formula comes from Expression with true and the second with false. Each one
    // becomes its own `formula` child, in that order.
    if (condition.FirstFormula != null && condition.FirstFormula != string.Empty)
    {
      string expression = xlsConditionalFormat.Expression(this.formulaUtil, true);
      writer.WriteElementString("formula", expression);
    }
    if (condition.SecondFormula != null && condition.SecondFormula != string.Empty)
    {
      string expression = xlsConditionalFormat.Expression(this.formulaUtil, false);
      writer.WriteElementString("formula", expression);
    }
    switch (formatType)
    {
      // Rules of the ConditionalFormat type also get an extension id written after the data bar.
      case ConditionalFormatType.DataBar:
        this.WriteDataBar(writer, condition.DataBar.Wrapped);
        if (condition is ConditionalFormat)
          this.WriteDataBarExtensionId(writer, (condition as ConditionalFormat).ID);
        break;
      case ConditionalFormatType.IconSet:
        this.WriteIconSet(writer, condition.IconSet.Wrapped);
        break;
      case ConditionalFormatType.ColorScale:
        this.WriteColorScale(writer, (IColorScale) condition.ColorScale.Wrapped);
        break;
    }
    writer.WriteEndElement();
  }

  private void WriteExpressionFormatting(
    System.Xml.XmlWriter writer,
    string formula)
  {
    // Writes a complete conditionalFormatting element holding one expression rule with a fixed
    // priority of 1. The three end calls close formula, then cfRule, then conditionalFormatting.
    writer.WriteStartElement("conditionalFormatting");
    writer.WriteStartElement("cfRule");
    writer.WriteAttributeString("type", "expression");
    writer.WriteAttributeString("priority", "1");
    writer.WriteStartElement("formula");
    writer.WriteString(formula);
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.WriteEndElement();
  }

  private void WriteColorScale(
    System.Xml.XmlWriter writer,
    IColorScale colorScale)
  {
    if (writer == null)
      throw new ArgumentNullException("writer");
    if (colorScale != null)
    {
      writer.WriteStartElement("colorScale");
      IList<IColorConditionValue> criteria = colorScale.Criteria;
      int count = criteria.Count;
      // All `cfvo` entries are written first and then all colors, so a scale with 3 criteria gives
      // 3 `cfvo` elements followed by 3 `color` elements.
      for (int index = 0; index < count; ++index)
        this.WriteConditionValue(writer, (IConditionValue) criteria[index]);
      for (int index = 0; index < count; ++index)
        this.WriteRgbColor(writer, "color", (OColor) criteria[index].FormatColor);
      writer.WriteEndElement();
    }
    else
      throw new ArgumentNullException("writer");
  }

  private void WriteIconSet(System.Xml.XmlWriter writer, IIconSet iconSet)
  {
    if (writer == null)
      throw new ArgumentNullException("writer");
    if (iconSet != null)
    {
      writer.WriteStartElement("iconSet");
      // The name is looked up by the enum's integer value. For None, the attribute is left out.
      if (iconSet.IconSet != IconSetType.None)
        writer.WriteAttributeString("iconSet", FormatLookupTables.IconSetNames[(int) iconSet.IconSet]);
      this.WriteBoolAttributeIfChanged(writer, "showValue", iconSet.PercentileValues, false);
      this.WriteBoolAttributeIfChanged(writer, "reverse", iconSet.IsReverseOrder, false);
      this.WriteBoolAttributeIfChanged(writer, "custom", !iconSet.ShowIconOnly, true);

      IList<IConditionValue> criteria = iconSet.IconCriteria;
      int count = criteria.Count;
      for (int index = 0; index < count; ++index)
        this.WriteConditionValue(writer, criteria[index]);
      writer.WriteEndElement();
    }
    else
      throw new ArgumentNullException("writer");
  }

  private void WriteDataBar(System.Xml.XmlWriter writer, IDataBar dataBar)
  {
    if (writer == null)
      throw new ArgumentNullException("writer");
    if (dataBar == null)
      throw new ArgumentNullException("writer");
    writer.WriteStartElement("dataBar");
    // The bar lengths are compared against 10 and 90, and showValue against true.
    this.WriteIntAttributeIfChanged(writer, "minLength", dataBar.PercentMin, 10);
    this.WriteIntAttributeIfChanged(writer, "maxLength", dataBar.PercentMax, 90);
    this.WriteBoolAttributeIfChanged(writer, "showValue", dataBar.ShowValue, true);
    this.WriteConditionValue(writer, dataBar.MinPoint);
    this.WriteConditionValue(writer, dataBar.MaxPoint);
    this.WriteRgbColor(writer, "color", (OColor) dataBar.BarColor);
    writer.WriteEndElement();
  }

  private void WriteConditionValue(System.Xml.XmlWriter writer, IConditionValue conditionValue)
  {
    if (writer == null)
      throw new ArgumentNullException("writer");
    writer.WriteStartElement("cfvo");
    // The enum's integer value indexes the lookup table of type names.
    int type = (int) conditionValue.Type;
    string str = FormatLookupTables.ConditionValueTypeNames[type];
    writer.WriteAttributeString("type", str);
    writer.WriteAttributeString("val", conditionValue.Value);
    // gte is written only as "0", when the value is not greater-or-equal.
    if (!conditionValue.IsGTE)
      writer.WriteAttributeString("gte", "0");
    writer.WriteEndElement();
  }

  /// <summary>
  /// None maps to an empty string, which at the CellValue case is compared against string.Empty.
  /// Any value not listed throws ArgumentOutOfRangeException.
  /// </summary>
  private string GetOperatorName(ComparisonOperatorType operatorType)
  {
    switch (operatorType)
    {
      case ComparisonOperatorType.None:
        return string.Empty;
      case ComparisonOperatorType.Between:
        return "between";
      case ComparisonOperatorType.NotBetween:
        return "notBetween";
      case ComparisonOperatorType.Equal:
        return "equal";
      case ComparisonOperatorType.NotEqual:
        return "notEqual";
      case ComparisonOperatorType.Greater:
        return "greaterThan";
      case ComparisonOperatorType.Less:
        return "lessThan";
      case ComparisonOperatorType.GreaterOrEqual:
        return "greaterThanOrEqual";
      case ComparisonOperatorType.LessOrEqual:
        return "lessThanOrEqual";
    }
    throw new ArgumentOutOfRangeException("operatorType");
  }
}
