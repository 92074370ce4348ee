internal partial class Excel2007Serializator {
    /// <summary>
    /// Maps each of the six filter condition kinds to the operator name written for an autofilter
    /// condition, with each name coming from RecordTableEnumerator.b. Any other enum value,
    /// including one cast from an out-of-range integer, throws ArgumentOutOfRangeException rather
    /// than writing an empty operator.
    /// </summary>
    private string FilterConditionToOperator(MellaRio.FilterConditionType condition) {
        switch (condition) {
        case MellaRio.FilterConditionType.Less:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case MellaRio.FilterConditionType.Equal:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case MellaRio.FilterConditionType.LessOrEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case MellaRio.FilterConditionType.Greater:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case MellaRio.FilterConditionType.NotEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        case MellaRio.FilterConditionType.GreaterOrEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        default:
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
        }
    }
    /// <summary>
    /// Sets the record's combined flag value from its two separate flags before reading it back:
    /// first set and second clear gives 1, first clear and second set gives 2, both clear gives 3.
    /// When both flags are set, SetFlags is not called, so GetFlags returns whatever value the
    /// record already held.
    /// </summary>
    private ushort EncodeRecordFlags(BiffRecord65 record) {
        if (record != null) {
            if (record.GetFirstFlag() != 0) {
                if (record.GetSecondFlag() == 0) {
                    record.SetFlags(1);
                }
            } else if (record.GetSecondFlag() != 0) {
                record.SetFlags(2);
            } else {
                record.SetFlags(3);
            }
        }
        return record.GetFlags();
    }
    /// <summary>
    /// Turns the condition's stored value into the text written for it, and the branch is chosen by
    /// DataType, not by which property holds data. A FloatingPoint value such as 2.5 goes through
    /// double.ToString(), so its text follows the current thread culture.
    /// </summary>
    private string GetFilterConditionValue(MellaRio.Core.IAutoFilterCondition condition) {
        switch (condition.DataType) {
        case MellaRio.FilterDataType.FloatingPoint:
            double value = condition.Double;
            return value.ToString();
        case MellaRio.FilterDataType.String:
            return condition.String;
        case MellaRio.FilterDataType.Boolean:
            // True and false each return their own name from RecordTableEnumerator.b.
            if (condition.Boolean) {
                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
            }
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
        case MellaRio.FilterDataType.ErrorCode:
            // The error code's integer value is used directly as an index into ErrorCodeToName, so
            // the enum order and the table order must match.
            return MellaRio.Core.Spreadsheet.FormulaUtil.ErrorCodeToName[(int)condition.ErrorCode];
        default:
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2));
        }
    }
    /// <summary>
    /// Writes one wrapper element for a block of conditional formats that share a cell range, then
    /// one rule element per format. dxfIndex and priority are passed by ref so that the counters
    /// keep running across every block the caller writes: each rule takes the next priority, and
    /// each rule with formatting takes the next differential-format slot.
    /// </summary>
    private void WriteConditionalFormats(System.Xml.XmlWriter writer, System.Xml.XmlWriter stylesWriter, MellaRio.Core.Spreadsheet.Collections.XlsConditionalFormats formats, ref int dxfIndex, ref int priority) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        if (stylesWriter == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        if (formats == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        }
        int count = formats.Count;
        // An empty collection writes nothing at all, not even an empty wrapper element, and leaves
        // both counters unchanged.
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
        // All ranges in CellsList are joined into a single attribute value with the separator
        // returned by RecordTableEnumerator.b.
        string cells = string.Join(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), formats.CellsList);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10), cells, (string)null);
        for (int i = 0; i < count; i++) {
            // The as-cast yields null for an entry of another type, and WriteConditionalFormat
            // then throws ArgumentNullException for that entry.
            ConditionalFormatRecord format = formats[i] as ConditionalFormatRecord;
            this.WriteConditionalFormat(writer, stylesWriter, format, ref dxfIndex, ref priority);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one rule element. All attributes are written before any child element, because
    /// XmlWriter throws InvalidOperationException if an attribute follows element content. Font,
    /// border or pattern formatting goes to stylesWriter, and the rule points to it by index.
    /// </summary>
    private void WriteConditionalFormat(System.Xml.XmlWriter writer, System.Xml.XmlWriter stylesWriter, ConditionalFormatRecord format, ref int dxfIndex, ref int priority) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (stylesWriter == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        if (format == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        }
        MellaRio.ConditionalFormatType formatType = format.FormatType;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), this.GetConditionalFormatTypeName(format.FormatType));
        // The formatting entry is appended to stylesWriter and the rule records the current
        // dxfIndex, so the Nth entry written to the styles output is the one numbered N-1. For
        // example, if dxfIndex is 0 and two rules both have a font, they get 0 and 1, and dxfIndex
        // ends at 2. Rules without formatting leave the counter unchanged.
        if (format.IsFontFormatPresent || format.IsBorderFormatPresent || format.IsPatternFormatPresent) {
            this.WriteFormatRule(stylesWriter, format, null);
            SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), dxfIndex, int.MinValue);
            dxfIndex = dxfIndex + 1;
        }
        // Only cell-value rules carry a comparison operator. Formula, data bar, icon set and color
        // scale rules get no operator attribute.
        if (formatType == MellaRio.ConditionalFormatType.CellValue) {
            SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), this.GetComparisonOperatorName(format.Operator), string.Empty);
        }
        // Every rule takes a priority, whether or not it has formatting, so priorities stay
        // consecutive. Starting from 1, three rules get 1, 2 and 3.
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), priority, int.MinValue);
        priority = priority + 1;
        // The ConditionalFormatRecord is cast to XlsConditionalFormat to reach GetFormula, which
        // renders the stored formula through the formulaUtil field. true selects the first formula
        // and false the second.
        MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat = (MellaRio.Core.Spreadsheet.XlsConditionalFormat)format;
        if (format.FirstFormula != null && format.FirstFormula != string.Empty) {
            string firstFormula = conditionalFormat.GetFormula(formulaUtil, true);
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), firstFormula);
        }
        // The second formula is written only when it is non-empty. It is written after the first,
        // so the order of the formula elements follows first, then second.
        if (format.SecondFormula != null && format.SecondFormula != string.Empty) {
            string secondFormula = conditionalFormat.GetFormula(formulaUtil, false);
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), secondFormula);
        }
        // Type-specific content is added only for data bars, icon sets and color scales.
        // Cell-value and formula rules end after their formula elements.
        switch (formatType) {
        case MellaRio.ConditionalFormatType.DataBar:
            this.WriteDataBar(writer, format.DataBar.Wrapped);
            break;
        case MellaRio.ConditionalFormatType.IconSet:
            this.WriteIconSet(writer, format.IconSet.Wrapped);
            break;
        case MellaRio.ConditionalFormatType.ColorScale:
            this.WriteColorScale(writer, (MellaRio.Core.IColorScale)format.ColorScale.Wrapped);
            break;
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes every criterion's condition value first and then every criterion's color in a second
    /// pass. The two groups therefore line up by position: with three criteria, the output is value
    /// 0, value 1, value 2, then color 0, color 1, color 2.
    /// </summary>
    private void WriteColorScale(System.Xml.XmlWriter writer, MellaRio.Core.IColorScale colorScale) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        if (colorScale == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0));
        System.Collections.Generic.IList<MellaRio.Core.IColorConditionValue> criteria = colorScale.Criteria;
        for (int i = 0, count = criteria.Count; i < count; i++) {
            this.WriteConditionValue(writer, (MellaRio.IConditionValue)criteria[i]);
        }
        for (int i = 0, count = criteria.Count; i < count; i++) {
            this.WriteIndexedColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0), (MellaRio.OColor)criteria[i].FormatColor);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// The icon set type's integer value indexes IconSetTypeNames directly. The three boolean
    /// attributes are passed with defaults of false, false and true. The third is written as the
    /// negation of ShowIconOnly, so icon-only sets produce false there.
    /// </summary>
    private void WriteIconSet(System.Xml.XmlWriter writer, MellaRio.Core.IIconSet iconSet) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        if (iconSet == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), ConditionalFormatNames.IconSetTypeNames[(int)iconSet.IconSet]);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), iconSet.PercentileValues, false);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), iconSet.IsReverseOrder, false);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), !iconSet.ShowIconOnly, true);
        // Icon sets write only condition values, with no colors, in the order of IconCriteria.
        System.Collections.Generic.IList<MellaRio.IConditionValue> criteria = iconSet.IconCriteria;
        for (int i = 0, count = criteria.Count; i < count; i++) {
            this.WriteConditionValue(writer, criteria[i]);
        }
        writer.WriteEndElement();
    }
    /// <summary>
    /// Passes the bar's minimum and maximum lengths with defaults of 10 and 90, and ShowValue with
    /// a default of true. It then writes the minimum point, the maximum point and finally the bar
    /// color, in that fixed order.
    /// </summary>
    private void WriteDataBar(System.Xml.XmlWriter writer, MellaRio.Core.IDataBar dataBar) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if (dataBar == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), dataBar.PercentMin, 10);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), dataBar.PercentMax, 90);
        SerializeAttribute(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), dataBar.ShowValue, true);
        this.WriteConditionValue(writer, dataBar.MinPoint);
        this.WriteConditionValue(writer, dataBar.MaxPoint);
        this.WriteIndexedColor(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), (MellaRio.OColor)dataBar.BarColor);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Writes one condition value as an element with a type name and a value text. conditionValue
    /// is not null-checked, so a null argument fails when Type is read, after the start element has
    /// already been written.
    /// </summary>
    private void WriteConditionValue(System.Xml.XmlWriter writer, MellaRio.IConditionValue conditionValue) {
        if (writer == null) {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        // The enum's integer value is used as an index into ValueTypeNames, so the table must have
        // an entry at every index the enum can take.
        int typeIndex = (int)conditionValue.Type;
        string typeName = ConditionalFormatNames.ValueTypeNames[typeIndex];
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), typeName);
        writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), conditionValue.Value);
        writer.WriteEndElement();
    }
    /// <summary>
    /// Maps all nine comparison operators, None included, to the operator names written on
    /// cell-value rules. Any other value throws ArgumentOutOfRangeException.
    /// </summary>
    private string GetComparisonOperatorName(MellaRio.ComparisonOperatorType comparisonOperator) {
        switch (comparisonOperator) {
        case MellaRio.ComparisonOperatorType.None:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.Between:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.NotBetween:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.Equal:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.NotEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.Greater:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.Less:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.GreaterOrEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        case MellaRio.ComparisonOperatorType.LessOrEqual:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        default:
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        }
    }
    /// <summary>
    /// Maps the five conditional format kinds to the type attribute written on each rule element.
    /// Any other value throws ArgumentOutOfRangeException before any attribute is written, because
    /// the call happens inside WriteAttributeString's argument list.
    /// </summary>
    private string GetConditionalFormatTypeName(MellaRio.ConditionalFormatType formatType) {
        switch (formatType) {
        case MellaRio.ConditionalFormatType.CellValue:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        case MellaRio.ConditionalFormatType.Formula:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        case MellaRio.ConditionalFormatType.DataBar:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        case MellaRio.ConditionalFormatType.IconSet:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        case MellaRio.ConditionalFormatType.ColorScale:
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        default:
            throw new System.ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }
    }
}
