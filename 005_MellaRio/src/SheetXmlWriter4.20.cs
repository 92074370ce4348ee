/*
 * Writes a worksheet's auto-filter settings as XML through an XmlWriter. WriteAutoFilter is the
 * entry point: it opens one element, writes the filter range address, and emits one child per
 * filter column through WriteFilterColumn. It then adds the sort state when sort keys exist.
 * WriteFilterColumn switches on FilterType and calls one of six writers, each casting Filter to
 * its concrete type and writing one nested element. Every method closes each element it opens, so
 * the writer's nesting stays balanced for the caller.
 */
using System;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlWriter4
{
	/// <summary>
	/// Maps each of the eight ValidationComparisonOperator values to text; any other value, such as
	/// an integer cast to the enum, reaches the default branch and throws
	/// ArgumentOutOfRangeException rather than returning null.
	/// </summary>
	private string ComparisonOperatorToText(ValidationComparisonOperator validComparison)
	{
		switch (validComparison)
		{
			case ValidationComparisonOperator.Between:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.NotBetween:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.Equal:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.NotEqual:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.Greater:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.Less:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.GreaterOrEqual:
				return RecordTableEnumerator.b("", 16);
			case ValidationComparisonOperator.LessOrEqual:
				return RecordTableEnumerator.b("", 16);
			default:
				throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 16));
		}
	}

	/// <summary>
	/// Expects value to be the concrete XlsAutoFiltersCollection and its Range an XlsRange, because
	/// both are cast to those types to reach the local address, the column list and the sort
	/// condition.
	/// </summary>
	public void WriteAutoFilter(XmlWriter writer, IAutoFilters value)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		// Returns before any element is opened, so a null, empty or range-less filter set leaves
		// nothing in the output.
		if (value == null || value.Count == 0 || value.Range == null)
		{
			return;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8));
		// The range address is an attribute, so it has to be written before any column child;
		// XmlWriter does not accept attributes once element content has started.
		writer.WriteAttributeString(RecordTableEnumerator.b("", 8), (value.Range as XlsRange).RangeAddressLocal);
		FilterColumnList filterColumns = (value as XlsAutoFiltersCollection).FilterColumns;
		if (filterColumns != null)
		{
			// Columns are emitted in list order by index, so their order in the output matches the
			// order in FilterColumnList.
			for (int i = 0; i < filterColumns.Count; i++)
			{
				FilterColumn value2 = filterColumns.GetColumn(i);
				WriteFilterColumn(writer, value2);
			}
		}
		// Sort state is written only when at least one key exists, and after all columns, so it
		// sits inside the same element as the last child.
		if (((XlsAutoFiltersCollection)value).SortCondition != null && ((XlsAutoFiltersCollection)value).SortCondition.Keys.Count > 0)
		{
			WriteSortState(writer, ((XlsAutoFiltersCollection)value).SortCondition, (XlsWorksheet)((XlsAutoFiltersCollection)value).Worksheet);
		}
		// Closing here, after columns and sort state, keeps both nested inside the outer element.
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the field index always and the two button flags only when they differ from the
	/// default: HiddenButton when true, ShowButton when false. All attributes come before the child
	/// filter element, as XmlWriter requires.
	/// </summary>
	private static void WriteFilterColumn(XmlWriter writer, FilterColumn filterColumn)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(filterColumn.FieldIndex));
		if (filterColumn.HiddenButton)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		if (!filterColumn.ShowButton)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		// For FilterType.None, or any type the switch does not list, the column element is closed
		// with attributes only and no child.
		if (filterColumn.FilterType != FilterType.None)
		{
			switch (filterColumn.FilterType)
			{
				case FilterType.ColorFilter:
					WriteColorFilter(writer, filterColumn);
					break;
				case FilterType.IconFilter:
					WriteIconFilter(writer, filterColumn);
					break;
				case FilterType.DynamicFilter:
					WriteDynamicFilter(writer, filterColumn);
					break;
				case FilterType.CustomFilters:
					WriteCustomFilters(writer, filterColumn);
					break;
				case FilterType.Top10:
					WriteTop10Filter(writer, filterColumn);
					break;
				case FilterType.MultipleFilters:
					WriteMultipleFilters(writer, filterColumn);
					break;
			}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The cast throws InvalidCastException if Filter is not a ColorFilter, so FilterType and the
	/// Filter object must agree. The second attribute takes one of two constant values, chosen by
	/// FilterByFillColor.
	/// </summary>
	private static void WriteColorFilter(XmlWriter writer, FilterColumn filterColumn)
	{
		ColorFilter colorFilter = (ColorFilter)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(colorFilter.DxfId));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), (!colorFilter.FilterByFillColor) ? RecordTableEnumerator.b("", 2) : RecordTableEnumerator.b("", 2));
		writer.WriteEndElement();
	}

	private static void WriteIconFilter(XmlWriter writer, FilterColumn filterColumn)
	{
		IconFilterCriteria iconFilter = (IconFilterCriteria)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		// An icon id of -1 means none is set, so the attribute is omitted. The icon set type is
		// still written in every case.
		if (iconFilter.GetIconId() != -1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(iconFilter.GetIconId()));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.IconSetToText(iconFilter.GetIconSetType()));
		writer.WriteEndElement();
	}

	private static void WriteDynamicFilter(XmlWriter writer, FilterColumn filterColumn)
	{
		DynamicFilter dynamicFilter = (DynamicFilter)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.DynamicFilterToText(dynamicFilter.DynamicFilterType));
		// Value and MaxValue are each optional: a null one is skipped and a non-null one is
		// formatted by FormatFilterValue. For example, with only Value set, the element gets two
		// attributes.
		if (dynamicFilter.Value != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), XlsAutoFiltersCollection.FormatFilterValue(dynamicFilter.Value));
		}
		if (dynamicFilter.MaxValue != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), XlsAutoFiltersCollection.FormatFilterValue(dynamicFilter.MaxValue));
		}
		writer.WriteEndElement();
	}

	private static void WriteCustomFilters(XmlWriter writer, FilterColumn filterColumn)
	{
		CustomFilterCollection customFilterCollection = (CustomFilterCollection)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		// The And flag is written only when true, so leaving it out means the default combination.
		if (customFilterCollection.And)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		// Each custom filter becomes its own child element with its operator. The criteria
		// attribute appears only when Criteria is not null.
		for (int i = 0; i < customFilterCollection.Count; i++)
		{
			CustomFilter customFilter = customFilterCollection[i];
			writer.WriteStartElement(RecordTableEnumerator.b("", 2));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FilterOperatorToText(customFilter.FilterOperatorType));
			if (customFilter.Criteria != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), XlsAutoFiltersCollection.FormatFilterValue(customFilter.Criteria));
			}
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	private static void WriteTop10Filter(XmlWriter writer, FilterColumn filterColumn)
	{
		Top10Filter top10Filter = (Top10Filter)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		// Only non-default flags are written (IsTop false, IsPercent true). Items is always
		// written, and Criteria only when present.
		if (!top10Filter.IsTop)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		if (top10Filter.IsPercent)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(top10Filter.Items));
		if (top10Filter.Criteria != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), XlsAutoFiltersCollection.FormatFilterValue(top10Filter.Criteria));
		}
		writer.WriteEndElement();
	}

	private static void WriteMultipleFilters(XmlWriter writer, FilterColumn filterColumn)
	{
		MultipleFilterCollection multipleFilterCollection = (MultipleFilterCollection)filterColumn.Filter;
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		// MatchBlank is written only when true. CalendarType is written as the raw string when
		// set.
		if (multipleFilterCollection.MatchBlank)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		if (multipleFilterCollection.CalendarType != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), multipleFilterCollection.CalendarType);
		}
		for (int i = 0; i < multipleFilterCollection.Count; i++)
		{
			object obj = multipleFilterCollection[i];
			// Items can be DateTimeGroupItem entries or plain values. The two kinds get different
			// child elements and may be mixed in one collection.
			if (obj is DateTimeGroupItem)
			{
				DateTimeGroupItem dateTimeGroupItem = (DateTimeGroupItem)obj;
				writer.WriteStartElement(RecordTableEnumerator.b("", 2));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.DateTimeGroupingToText(dateTimeGroupItem.DateTimeGroupingType));
				// Each grouping level writes the components from Year down to itself. For example,
				// Day writes Year, Month and Day (three attributes), while Second writes all six.
				// A grouping type not listed gets only the grouping attribute.
				switch (dateTimeGroupItem.DateTimeGroupingType)
				{
					case DateTimeGroupingType.Year:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						break;
					case DateTimeGroupingType.Month:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Month));
						break;
					case DateTimeGroupingType.Day:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Month));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Day));
						break;
					case DateTimeGroupingType.Hour:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Month));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Day));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Hour));
						break;
					case DateTimeGroupingType.Minute:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Month));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Day));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Hour));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Minute));
						break;
					case DateTimeGroupingType.Second:
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Year));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Month));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Day));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Hour));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Minute));
						writer.WriteAttributeString(RecordTableEnumerator.b("", 2), SpreadsheetEnumConverter.FormatInt(dateTimeGroupItem.Second));
						break;
				}
				writer.WriteEndElement();
			}
			else
			{
				// Any other item is written as a single-attribute element, with its value
				// formatted by FormatFilterValue.
				writer.WriteStartElement(RecordTableEnumerator.b("", 2));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 2), XlsAutoFiltersCollection.FormatFilterValue(obj));
				writer.WriteEndElement();
			}
		}
		// Closes the collection element after all item children, balancing the start written at
		// the top of this method.
		writer.WriteEndElement();
	}
}
