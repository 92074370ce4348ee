/*
 * Writes a worksheet's auto-filter column settings and its sort state as XML elements. The private
 * StartElement for a FilterColumn writes one filterColumn element. It then branches on FilterType,
 * casts the column's Filter object to the matching class and writes one child element of that
 * kind, or none. The internal StartElement for a DataSorter writes sortState with its range and
 * flags. It then builds a one-row or one-column range for each sort key and passes each key, with
 * its range, to the StartElement overload that takes both. Each method closes every element it
 * opens before returning, so the caller can write sibling elements straight after.
 */
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.AutoFilter;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Sorting;
using CellRange = MellaRio.CellRange;

internal partial class SheetXmlWriter
{
	/// <summary>
	/// The column's Filter object must be of the class that FilterType names, because each case
	/// casts it directly. A None or unlisted type produces an empty filterColumn element.
	/// </summary>
	private static void StartElement(XmlWriter writer, FilterColumn column)
	{
		writer.WriteStartElement("filterColumn");
		writer.WriteAttributeString("colId", SpreadsheetEnumHelper.IntToString(column.FieldIndex));

		// Both button flags are written only in their non-default state: hiddenButton only when it
		// is true, and showButton only when it is false.
		if(column.HiddenButton)
		{
			writer.WriteAttributeString("hiddenButton", "1");
		}

		if(!column.ShowButton)
		{
			writer.WriteAttributeString("showButton", "0");
		}

		switch(column.FilterType)
		{
			case FilterType.ColorFilter:

				if(true)
				{
					ColorFilter colorFilter = (ColorFilter) column.Filter;

					writer.WriteStartElement("colorFilter");
					writer.WriteAttributeString("dxfId", SpreadsheetEnumHelper.IntToString(colorFilter.DxfId));

					// Unlike the other flags, cellColor is always written: 1 for filtering by fill
					// color, 0 otherwise.
					if(colorFilter.FilterByFillColor)
					{
						writer.WriteAttributeString("cellColor", "1");
					}
					else
					{
						writer.WriteAttributeString("cellColor", "0");
					}

					writer.WriteEndElement();
				}

				break;

			case FilterType.CustomFilters:

				if(true)
				{
					CustomFilterCollection customFilters = (CustomFilterCollection) column.Filter;

					writer.WriteStartElement("customFilters");

					// The and attribute appears only when every condition must hold; when it is
					// left out, the conditions are combined the other way.
					if(customFilters.And)
					{
						writer.WriteAttributeString("and", "1");
					}

					// Each condition becomes a customFilter child, in collection order. An empty
					// collection leaves an empty customFilters element.
					for(int count = 0; count < customFilters.Count; ++count)
					{
						CustomFilter customFilter = customFilters[count];
						writer.WriteStartElement("customFilter");
						writer.WriteAttributeString("operator", SpreadsheetEnumHelper.FilterOperatorToString(customFilter.FilterOperatorType));

						// When Criteria is null, val is omitted and the element carries only its
						// operator.
						if(customFilter.Criteria != null)
						{
							writer.WriteAttributeString("val", XlsAutoFiltersCollection.ToString(customFilter.Criteria));
						}

						writer.WriteEndElement();
					}

					writer.WriteEndElement();
				}

				break;

			case FilterType.DynamicFilter:

				if(true)
				{
					DynamicFilter dynamicFilter = (DynamicFilter) column.Filter;

					writer.WriteStartElement("dynamicFilter");

					writer.WriteAttributeString("type", SpreadsheetEnumHelper.DynamicFilterToString(dynamicFilter.DynamicFilterType));

					// Both val and maxVal are optional; each is written only when it is non-null.
					if(dynamicFilter.Value != null)
					{
						writer.WriteAttributeString("val", XlsAutoFiltersCollection.ToString(dynamicFilter.Value));
					}

					if(dynamicFilter.MaxValue != null)
					{
						writer.WriteAttributeString("maxVal", XlsAutoFiltersCollection.ToString(dynamicFilter.MaxValue));
					}

					writer.WriteEndElement();
				}

				break;

			case FilterType.IconFilter:

				if(true)
				{
					IconFilterCriteria iconFilter = (IconFilterCriteria) column.Filter;

					writer.WriteStartElement("iconFilter");

					// A value of -1 from GetIconId means no specific icon, so iconId is left out
					// and only iconSet is written.
					if(iconFilter.GetIconId() != -1)
					{
						writer.WriteAttributeString("iconId", SpreadsheetEnumHelper.IntToString(iconFilter.GetIconId()));
					}

					writer.WriteAttributeString("iconSet", SpreadsheetEnumHelper.IconSetToString(iconFilter.GetIconSet()));

					writer.WriteEndElement();
				}

				break;

			case FilterType.MultipleFilters:

				if(true)
				{
					MultipleFilterCollection multipleFilters = (MultipleFilterCollection) column.Filter;

					writer.WriteStartElement("filters");

					if(multipleFilters.MatchBlank)
					{
						writer.WriteAttributeString("blank", "1");
					}

					if(multipleFilters.CalendarType != null)
					{
						writer.WriteAttributeString("calendarType", multipleFilters.CalendarType);
					}

					// Items can be mixed. A DateTimeGroupItem becomes a dateGroupItem, and any
					// other value becomes a filter element whose val is formatted by
					// XlsAutoFiltersCollection.ToString.
					for(int count = 0; count < multipleFilters.Count; ++count)
					{
						object value = multipleFilters[count];

						if(value is DateTimeGroupItem)
						{
							DateTimeGroupItem dateTime = (DateTimeGroupItem) value;

							writer.WriteStartElement("dateGroupItem");
							writer.WriteAttributeString("dateTimeGrouping", SpreadsheetEnumHelper.DateTimeGroupingToString(dateTime.DateTimeGroupingType));

							// Each grouping level writes year plus every coarser-to-finer part
							// down to its own level. For example, Hour writes year, month, day and
							// hour, while Month writes only year and month. A grouping type not
							// listed here writes only dateTimeGrouping.
							switch(dateTime.DateTimeGroupingType)
							{
								case DateTimeGroupingType.Day:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));
									writer.WriteAttributeString("month", SpreadsheetEnumHelper.IntToString(dateTime.Month));
									writer.WriteAttributeString("day", SpreadsheetEnumHelper.IntToString(dateTime.Day));

									break;

								case DateTimeGroupingType.Hour:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));
									writer.WriteAttributeString("month", SpreadsheetEnumHelper.IntToString(dateTime.Month));
									writer.WriteAttributeString("day", SpreadsheetEnumHelper.IntToString(dateTime.Day));
									writer.WriteAttributeString("hour", SpreadsheetEnumHelper.IntToString(dateTime.Hour));

									break;

								case DateTimeGroupingType.Minute:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));
									writer.WriteAttributeString("month", SpreadsheetEnumHelper.IntToString(dateTime.Month));
									writer.WriteAttributeString("day", SpreadsheetEnumHelper.IntToString(dateTime.Day));
									writer.WriteAttributeString("hour", SpreadsheetEnumHelper.IntToString(dateTime.Hour));
									writer.WriteAttributeString("minute", SpreadsheetEnumHelper.IntToString(dateTime.Minute));

									break;

								case DateTimeGroupingType.Month:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));
									writer.WriteAttributeString("month", SpreadsheetEnumHelper.IntToString(dateTime.Month));

									break;

								case DateTimeGroupingType.Second:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));
									writer.WriteAttributeString("month", SpreadsheetEnumHelper.IntToString(dateTime.Month));
									writer.WriteAttributeString("day", SpreadsheetEnumHelper.IntToString(dateTime.Day));
									writer.WriteAttributeString("hour", SpreadsheetEnumHelper.IntToString(dateTime.Hour));
									writer.WriteAttributeString("minute", SpreadsheetEnumHelper.IntToString(dateTime.Minute));
									writer.WriteAttributeString("second", SpreadsheetEnumHelper.IntToString(dateTime.Second));

									break;

								case DateTimeGroupingType.Year:

									writer.WriteAttributeString("year", SpreadsheetEnumHelper.IntToString(dateTime.Year));

									break;
							}

							writer.WriteEndElement();
						}
						else 
						{
							writer.WriteStartElement("filter");
							writer.WriteAttributeString("val", XlsAutoFiltersCollection.ToString(value));
							writer.WriteEndElement();
						}
					}

					writer.WriteEndElement();
				}

				break;

			case FilterType.Top10:

				if(true)
				{
					Top10Filter top10Filter = (Top10Filter) column.Filter;

					writer.WriteStartElement("top10");

					// The top attribute is written only as 0, for bottom items, and percent only
					// when the count is a percentage.
					if(!top10Filter.IsTop)
					{
						writer.WriteAttributeString("top", "0");
					}

					if(top10Filter.IsPercent)
					{
						writer.WriteAttributeString("percent", "1");
					}

					// val holds the item count, for example 10 for a top-ten filter. filterVal is
					// added only when Criteria is set.
					writer.WriteAttributeString("val", SpreadsheetEnumHelper.IntToString(top10Filter.Items));

					if(top10Filter.Criteria != null)
					{
						writer.WriteAttributeString("filterVal", XlsAutoFiltersCollection.ToString(top10Filter.Criteria));
					}

					writer.WriteEndElement();
				}
			break;

			case FilterType.None:
				break;

			default:

				break;
		}
		// Closes filterColumn. Every case above has already closed its own child element, so the
		// nesting stays balanced.
		writer.WriteEndElement();
	}

	/// <summary>
	/// The sort range is written once on sortState. Each key's range is then derived from that
	/// range and the key's index.
	/// </summary>
	internal static void StartElement(XmlWriter writer, DataSorter sorter, XlsWorksheet sheet)
	{
		writer.WriteStartElement("sortState");
		if(sorter.CaseSensitive)
		{
			writer.WriteAttributeString("caseSensitive", "1");
		}

		if(sorter.SortLeftToRight)
		{
			writer.WriteAttributeString("columnSort", "1");
		}

		CellRange range = sorter.SortRange;
		writer.WriteAttributeString("ref", range.RangeAddressLocal);

		// sortMethod is skipped both when it is null and when it is an empty string.
		if(sorter.SortMethod != null && sorter.SortMethod != "")
		{
			writer.WriteAttributeString("sortMethod", sorter.SortMethod);
		}

		// In a left-to-right sort, the key index is a row, so keyRange is that single row across
		// the sort range's columns. Otherwise the index is a column spanning the sort range's
		// rows. Example: for rows 2–10 and columns 1–4 with key index 3, a top-to-bottom sort
		// gives rows 2–10, column 3.
		foreach(CellPositionReader key in sorter.Keys)
		{
			// A new range is built for each key, so bounds set for one key never carry over to the
			// next.
			CellRange keyRange = new CellRange(sheet.AppImplementation, sheet);

			if(sorter.SortLeftToRight)
			{
				keyRange.FirstRow = key.GetIndex();
				keyRange.LastRow = key.GetIndex();
				keyRange.FirstColumn = range.FirstColumn;
				keyRange.LastColumn = range.LastColumn;
			}
			else
			{
				keyRange.FirstRow = range.FirstRow;
				keyRange.LastRow = range.LastRow;
				keyRange.FirstColumn = key.GetIndex();
				keyRange.LastColumn = key.GetIndex();
			}

			StartElement(writer, key, keyRange);
		}

		// Closes sortState only after every key element has been written inside it.
		writer.WriteEndElement();
	}
}
