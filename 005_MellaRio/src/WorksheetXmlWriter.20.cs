/*
 * Serializes a worksheet's autofilter columns and its sort state to XML through an XmlWriter.
 * WriteFilterColumn writes one column element and picks at most one nested filter element from
 * FilterType, handing date-time group items to WriteDateTimeGroupItem. WriteSortState writes a
 * sort-state element and then one sort condition per key through WriteSortCondition. Each key gets
 * a single-row or single-column range cut from the sort range. Every start element is closed
 * within the same method, so the writer ends each call at the depth where it began.
 */
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;

internal partial class WorksheetXmlWriter
{
	/// <summary>
	/// Opens the column element with its field index and optional button flags, writes the nested
	/// filter element for the column's FilterType, then closes the column element at the end.
	/// </summary>
	private static void WriteFilterColumn(XmlWriter writer, FilterColumn filterColumn)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 18));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(filterColumn.FieldIndex));
		// The attribute is written only when the flag differs from its default, so the default
		// state produces no attribute.
		if (filterColumn.HiddenButton)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		}
		if (!filterColumn.ShowButton)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
		}
		// A column without a filter closes its element here and writes no nested content.
		if (filterColumn.FilterType == FilterType.None)
		{
			writer.WriteEndElement();
			return;
		}
		// A FilterType with no case below writes no nested element, leaving the column element
		// empty but still closed by the final WriteEndElement.
		switch (filterColumn.FilterType)
		{
		case FilterType.ColorFilter:
		{
			// The cast relies on Filter holding the type that matches FilterType; a mismatch
			// throws InvalidCastException.
			ColorFilter colorFilter = (ColorFilter)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(colorFilter.DxfId));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), colorFilter.FilterByFillColor ? RecordTableEnumerator.b("", 18) : RecordTableEnumerator.b("", 18));
			writer.WriteEndElement();
			break;
		}
		case FilterType.CustomFilters:
		{
			CustomFilterCollection customFilterCollection = (CustomFilterCollection)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			// The And flag appears only when true.
			if (customFilterCollection.And)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
			}
			// Writes one child per custom filter, each holding its operator and, when Criteria is
			// not null, its criteria value.
			for (int index = 0; index < customFilterCollection.Count; index++)
			{
				CustomFilter customFilter = customFilterCollection[index];
				writer.WriteStartElement(RecordTableEnumerator.b("", 18));
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.FilterOperatorToString(customFilter.FilterOperatorType));
				if (customFilter.Criteria != null)
				{
					writer.WriteAttributeString(RecordTableEnumerator.b("", 18), XlsAutoFiltersCollection.ValueToString(customFilter.Criteria));
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			break;
		}
		case FilterType.DynamicFilter:
		{
			DynamicFilter dynamicFilter = (DynamicFilter)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.DynamicFilterTypeToString(dynamicFilter.DynamicFilterType));
			// Value and MaxValue are each optional and are omitted when null.
			if (dynamicFilter.Value != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), XlsAutoFiltersCollection.ValueToString(dynamicFilter.Value));
			}
			if (dynamicFilter.MaxValue != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), XlsAutoFiltersCollection.ValueToString(dynamicFilter.MaxValue));
			}
			writer.WriteEndElement();
			break;
		}
		case FilterType.MultipleFilters:
		{
			MultipleFilterCollection multipleFilterCollection = (MultipleFilterCollection)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			// MatchBlank is written only when true and CalendarType only when it is not null.
			if (multipleFilterCollection.MatchBlank)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
			}
			if (multipleFilterCollection.CalendarType != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), multipleFilterCollection.CalendarType);
			}
			for (int index = 0; index < multipleFilterCollection.Count; index++)
			{
				// The collection can hold a mix of items: date-time group items get their own
				// element, and any other item is written as a single value element through
				// ValueToString.
				object item = multipleFilterCollection[index];
				if (item is DateTimeGroupItem)
				{
					WriteDateTimeGroupItem(writer, (DateTimeGroupItem)item);
				}
				else
				{
					writer.WriteStartElement(RecordTableEnumerator.b("", 18));
					writer.WriteAttributeString(RecordTableEnumerator.b("", 18), XlsAutoFiltersCollection.ValueToString(item));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			break;
		}
		case FilterType.IconFilter:
		{
			IconFilterCriteria iconFilter = (IconFilterCriteria)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			// An icon id of -1 means no specific icon, so the id attribute is left out while the
			// icon set type is always written.
			if (iconFilter.GetIconId() != -1)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(iconFilter.GetIconId()));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IconSetTypeToString(iconFilter.GetIconSetType()));
			writer.WriteEndElement();
			break;
		}
		case FilterType.Top10:
		{
			Top10Filter top10Filter = (Top10Filter)filterColumn.Filter;
			writer.WriteStartElement(RecordTableEnumerator.b("", 18));
			// Defaults are omitted: the attribute goes out only for a bottom filter or a percent
			// filter, while the item count is always written.
			if (!top10Filter.IsTop)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
			}
			if (top10Filter.IsPercent)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
			}
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(top10Filter.Items));
			if (top10Filter.Criteria != null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 18), XlsAutoFiltersCollection.ValueToString(top10Filter.Criteria));
			}
			writer.WriteEndElement();
			break;
		}
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one date-time group element whose grouping type controls how many date and time parts
	/// are emitted, starting from Year and working down to finer units.
	/// </summary>
	private static void WriteDateTimeGroupItem(XmlWriter writer, DateTimeGroupItem dateTimeGroupItem)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 18));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.DateTimeGroupingToString(dateTimeGroupItem.DateTimeGroupingType));
		int depth;
		// Example: Day maps to depth 3, so Year, Month and Day are written and Hour, Minute and
		// Second are skipped; an unlisted grouping gives depth 0 and only the grouping attribute.
		switch (dateTimeGroupItem.DateTimeGroupingType)
		{
		case DateTimeGroupingType.Year:
			depth = 1;
			break;
		case DateTimeGroupingType.Month:
			depth = 2;
			break;
		case DateTimeGroupingType.Day:
			depth = 3;
			break;
		case DateTimeGroupingType.Hour:
			depth = 4;
			break;
		case DateTimeGroupingType.Minute:
			depth = 5;
			break;
		case DateTimeGroupingType.Second:
			depth = 6;
			break;
		default:
			depth = 0;
			break;
		}
		// The thresholds are cumulative, so each finer part is written only together with all the
		// coarser parts.
		if (depth >= 1)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Year));
		}
		if (depth >= 2)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Month));
		}
		if (depth >= 3)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Day));
		}
		if (depth >= 4)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Hour));
		}
		if (depth >= 5)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Minute));
		}
		if (depth >= 6)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 18), SpreadsheetValueConverter.IntToString(dateTimeGroupItem.Second));
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the sort-state element with optional case and direction flags, the local address of
	/// the sort range, an optional sort method, and then one condition for each key in order.
	/// </summary>
	internal static void WriteSortState(XmlWriter writer, DataSorter sorter, XlsWorksheet worksheet)
	{
		writer.WriteStartElement(RecordTableEnumerator.b("", 2));
		if (sorter.CaseSensitive)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		if (sorter.SortLeftToRight)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
		}
		CellRange sortRange = sorter.SortRange;
		writer.WriteAttributeString(RecordTableEnumerator.b("", 2), sortRange.RangeAddressLocal);
		// Both null and empty sort methods omit the attribute.
		if (sorter.SortMethod != null && sorter.SortMethod != "")
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 2), sorter.SortMethod);
		}
		foreach (SortCriteria sortCriteria in sorter.Keys)
		{
			// A fresh range is built for each key so that one key's bounds never carry over to the
			// next.
			CellRange cellRange = new CellRange(worksheet.AppImplementation, worksheet);
			// When sorting left to right, the key's index selects a row across the sort range's
			// columns. Otherwise it selects a column across the sort range's rows. For example,
			// with a sort range covering rows 2 to 10 and key index 4, the range is rows 2 to 10
			// of column 4 only.
			if (sorter.SortLeftToRight)
			{
				cellRange.FirstRow = sortCriteria.ColumnIndex();
				cellRange.LastRow = sortCriteria.ColumnIndex();
				cellRange.FirstColumn = sortRange.FirstColumn;
				cellRange.LastColumn = sortRange.LastColumn;
			}
			else
			{
				cellRange.FirstRow = sortRange.FirstRow;
				cellRange.LastRow = sortRange.LastRow;
				cellRange.FirstColumn = sortCriteria.ColumnIndex();
				cellRange.LastColumn = sortCriteria.ColumnIndex();
			}
			WriteSortCondition(writer, sortCriteria, cellRange);
		}
		writer.WriteEndElement();
	}
}
