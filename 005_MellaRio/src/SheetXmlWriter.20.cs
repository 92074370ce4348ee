/*
 * Writes a worksheet's sort conditions, autofilter columns and conditional-formatting blocks as
 * XML through an XmlWriter. WriteFilterColumn picks one of three filter shapes (top-10, a plain
 * list of values, or custom comparison filters) and hands off to the matching writer, and each
 * writer opens and closes its own element so the nesting stays balanced. Custom filters turn each
 * condition into an operator name and a value string that does not depend on culture.
 * WriteConditionalFormatting passes dxfIndex and priority by reference to
 * WriteConditionalFormatRule, so their values carry across entries and across calls.
 */
using System;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;
using SortOrder = MellaRio.Core.Spreadsheet.Sorting.SortOrder;

internal partial class SheetXmlWriter
{
    /// <summary>
    /// Writes one sort-condition element. It adds an attribute only for descending order, then
    /// attributes that depend on what the sort is keyed on, and finally the range address. Every
    /// setting comes from the reader and range passed in, so the method is static and touches no
    /// instance state.
    /// </summary>
    private static void WriteSortCondition(XmlWriter writer, CellPositionReader reader, CellRange range)
    {
        writer.WriteStartElement("");
        if (reader.GetSortOrder() == SortOrder.Descending)
        {
            writer.WriteAttributeString("", "");
        }

        switch (reader.GetSortOn())
        {
            case SortOnType.Value:
                // A custom list is written only when it is neither null nor empty. Otherwise a
                // fixed attribute is written in its place.
                if (reader.GetCustomList() != null && reader.GetCustomList() != "")
                {
                    writer.WriteAttributeString("", reader.GetCustomList());
                }
                else
                {
                    writer.WriteAttributeString("", "");
                }
                break;
            case SortOnType.CellColor:
                writer.WriteAttributeString("", "");
                // Cell-colour and font-colour sorts both write the differential format id, turned
                // into text by IntToString.
                writer.WriteAttributeString("", SpreadsheetEnumHelper.IntToString(reader.GetDxfId()));
                break;
            case SortOnType.FontColor:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", SpreadsheetEnumHelper.IntToString(reader.GetDxfId()));
                break;
            case SortOnType.Icon:
                writer.WriteAttributeString("", "");
                writer.WriteAttributeString("", SpreadsheetEnumHelper.IconSetToString(reader.GetIconSet()));
                // An icon id of -1 means no specific icon, so that attribute is left out and only
                // the icon set is written.
                if (reader.GetIconId() != -1)
                {
                    writer.WriteAttributeString("", SpreadsheetEnumHelper.IntToString(reader.GetIconId()));
                }
                break;
        }

        // The range address comes last for every sort type, after the type-specific attributes,
        // and then the element is closed.
        writer.WriteAttributeString("", range.RangeAddressLocal);
        writer.WriteEndElement();
    }

    private void WriteFilterColumn(XmlWriter writer, XlsAutoFilter filter)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (filter == null)
        {
            throw new ArgumentNullException("");
        }

        writer.WriteStartElement("");
        // Index is one-based here and is written zero-based: an Index of 3 writes 2. An Index of 0
        // gives -1, which matches the default value passed to WriteIntAttribute.
        WriteIntAttribute(writer, "", filter.Index - 1, -1);

        // Top-10 is checked first, so it wins even if a simple flag is also set. Simple filters
        // become a list of values, and anything else becomes custom comparison filters.
        if (filter.IsTop10Items)
        {
            this.WriteTop10Filter(writer, filter);
        }
        else if (filter.IsSimple1 || filter.IsSimple2)
        {
            // A null here marks a missing condition, and WriteFilters writes no value element for
            // it.
            string first = null;
            string second = null;
            if (filter.HasFirstCondition)
            {
                first = filter.FirstCondition.String;
            }
            if (filter.HasSecondCondition)
            {
                second = filter.SecondCondition.String;
            }
            this.WriteFilters(writer, first, second);
        }
        else
        {
            this.WriteCustomFilters(writer, filter);
        }

        writer.WriteEndElement();
    }

    private void WriteFilters(XmlWriter writer, string first, string second)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        // With neither value present, no wrapper element is written, so the column element stays
        // empty.
        if (first == null && second == null)
        {
            return;
        }

        writer.WriteStartElement("");
        if (first != null)
        {
            this.WriteValueElement(writer, first);
        }
        if (second != null)
        {
            this.WriteValueElement(writer, second);
        }
        writer.WriteEndElement();
    }

    private void WriteValueElement(XmlWriter writer, string value)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        writer.WriteStartElement("");
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }

    private void WriteTop10Filter(XmlWriter writer, XlsAutoFilter filter)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (filter == null)
        {
            throw new ArgumentNullException("");
        }

        writer.WriteStartElement("");
        // Showing top items defaults to true and percent mode defaults to false. These are the
        // defaults passed to each attribute writer.
        WriteBoolAttribute(writer, "", filter.ShowTopItem, true);
        WriteBoolAttribute(writer, "", filter.IsTop10Percent, false);
        WriteIntAttribute(writer, "", filter.Top10Items, -1);
        // The cutoff value is read as a double from the first condition.
        WriteDoubleAttribute(writer, "", filter.FirstCondition.Double, -1d);
        writer.WriteEndElement();
    }

    private void WriteCustomFilters(XmlWriter writer, XlsAutoFilter filter)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (filter == null)
        {
            throw new ArgumentNullException("");
        }

        writer.WriteStartElement("");
        // IsAnd decides how the two conditions are joined. Each condition that is present becomes
        // its own child element, in first-then-second order.
        WriteBoolAttribute(writer, "", filter.IsAnd, false);
        if (filter.HasFirstCondition)
        {
            this.WriteCustomFilter(writer, filter.FirstCondition);
        }
        if (filter.HasSecondCondition)
        {
            this.WriteCustomFilter(writer, filter.SecondCondition);
        }
        writer.WriteEndElement();
    }

    private void WriteCustomFilter(XmlWriter writer, IAutoFilterCondition condition)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (condition == null)
        {
            throw new ArgumentNullException("");
        }

        writer.WriteStartElement("");
        // GetOperatorName throws for any operator outside the six comparisons, so an unsupported
        // condition stops the write partway through an open element.
        string operatorName = this.GetOperatorName(condition.ConditionOperator);
        WriteStringAttribute(writer, "", operatorName, "");
        string value = this.GetConditionValue(condition);
        // The value text comes from GetConditionValue, which formats it according to the
        // condition's data type.
        WriteStringAttribute(writer, "", value, string.Empty);
        writer.WriteEndElement();
    }

    private string GetOperatorName(FilterConditionType conditionType)
    {
        switch (conditionType)
        {
            case FilterConditionType.Less:
                return "";
            case FilterConditionType.Equal:
                return "";
            case FilterConditionType.LessOrEqual:
                return "";
            case FilterConditionType.Greater:
                return "";
            case FilterConditionType.NotEqual:
                return "";
            case FilterConditionType.GreaterOrEqual:
                return "";
            default:
                // Any operator not matched above ends up here.
                throw new ArgumentOutOfRangeException("");
        }
    }

    /// <summary>
    /// Sets the stream's mode based on which halves are zero, then returns GetValue. Both halves
    /// zero gives mode 3, only the low half zero gives 2, and only the high half zero gives 1. If
    /// neither half is zero, the mode is left as it was.
    /// </summary>
    private ushort GetAdjustedValue(BitFieldStream stream)
    {
        if (stream != null)
        {
            if (stream.GetLowValue() == 0 && stream.GetHighValue() == 0)
            {
                stream.SetMode(3);
            }
            else if (stream.GetLowValue() == 0)
            {
                stream.SetMode(2);
            }
            else if (stream.GetHighValue() == 0)
            {
                stream.SetMode(1);
            }
        }
        return stream.GetValue();
    }

    private string GetConditionValue(IAutoFilterCondition condition)
    {
        switch (condition.DataType)
        {
            case FilterDataType.FloatingPoint:
                double number = condition.Double;
                // Formatting with the invariant culture writes 1.5 as "1.5" even under a locale
                // that uses a decimal comma.
                return number.ToString(CultureInfo.InvariantCulture);
            case FilterDataType.String:
                return condition.String;
            case FilterDataType.Boolean:
                if (condition.Boolean)
                {
                    return "";
                }
                return "";
            case FilterDataType.ErrorCode:
                // The error code is cast to int and used as an index into the ErrorCodeToName
                // table.
                return FormulaUtil.ErrorCodeToName[(int)condition.ErrorCode];
            default:
                throw new ArgumentOutOfRangeException("");
        }
    }

    private void WriteConditionalFormatting(XmlWriter writer, XmlWriter dxfWriter, XlsConditionalFormats formats, ref int dxfIndex, ref int priority)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("");
        }
        if (dxfWriter == null)
        {
            throw new ArgumentNullException("");
        }
        if (formats == null)
        {
            throw new ArgumentNullException("");
        }

        // An empty collection writes nothing and leaves both counters unchanged.
        int count = formats.Count;
        if (count == 0)
        {
            return;
        }

        // Pivot formats produce one element per entry. Each element repeats the same cell list and
        // holds exactly one rule.
        if (formats.IsPivot)
        {
            for (int index = 0; index < count; index++)
            {
                writer.WriteStartElement("");
                writer.WriteAttributeString("", "");
                // The cell references are joined into a single attribute value.
                string cells = string.Join("", formats.CellsList);
                WriteStringAttribute(writer, "", cells, null);
                ConditionalFormatEntry entry = formats[index] as ConditionalFormatEntry;
                // The counters are passed by reference, so whatever WriteConditionalFormatRule
                // does to them carries on to the next entry and to later calls.
                this.WriteConditionalFormatRule(writer, dxfWriter, entry, ref dxfIndex, ref priority);
                writer.WriteEndElement();
            }
            return;
        }

        // A lone CellValue entry with no operator would leave the wrapper element without any
        // rule, so in that case nothing is written at all.
        if (count == 1)
        {
            ConditionalFormatEntry single = formats[0] as ConditionalFormatEntry;
            if (single.Operator == ComparisonOperatorType.None && single.FormatType == ConditionalFormatType.CellValue)
            {
                return;
            }
        }

        writer.WriteStartElement("");
        string cellList = string.Join("", formats.CellsList);
        WriteStringAttribute(writer, "", cellList, null);
        for (int i = 0; i < count; i++)
        {
            ConditionalFormatEntry entry = formats[i] as ConditionalFormatEntry;
            // In the multi-entry case such entries are skipped. The rule writer is never called
            // for them, so they get no dxf index or priority.
            if (entry.Operator == ComparisonOperatorType.None && entry.FormatType == ConditionalFormatType.CellValue)
            {
                continue;
            }
            this.WriteConditionalFormatRule(writer, dxfWriter, entry, ref dxfIndex, ref priority);
        }
        writer.WriteEndElement();
    }
}
