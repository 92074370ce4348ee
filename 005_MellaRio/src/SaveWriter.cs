/*
 * Writes a worksheet's table definitions into a nested binary stream made of numbered scopes and
 * numbered fields. WriteElements walks the table list. WriteElement then writes each table's
 * range, states, name, auto-filter, sort, columns and style. The auto-filter path goes down
 * through its filter items to a separate writer for each filter kind, and the table and the
 * auto-filter both use the same sort writer. Every method writes through the same `writer` field,
 * which is passed by ref to each WriterScope; a child scope is opened and disposed inside its
 * parent's using block, so scopes close in nesting order.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Chart;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.QueryTables;
using MellaRio.Core.Exceptions;

internal class SaveWriter : BinaryWriterBase
{
	internal SaveWriter(ExportContext context, ref Workbook2 workbook, byte mode = 1) : base(ref context, ref workbook, mode)
	{
	}

	/// <summary>
	/// Each table is written inside its own tag-0 scope, in list order, and an empty list writes
	/// nothing.
	/// </summary>
	internal void WriteElements(ElementList elements, Worksheet4 sheet)
	{
		for (int c = 0; c < elements.Count; c++)
		{
			using (new WriterScope(ref writer, 0, 0))
			{
				WriteElement(elements.GetItem(c), sheet);
			}
		}
	}

	/// <summary>
	/// Values that match a default are left out: outline state 1, pending state 0, null name, null
	/// auto-filter, null style info and an empty column list. The style scope (tag 7) is always
	/// written, and it is written last.
	/// </summary>
	private void WriteElement(ListObject2 listObject, Worksheet4 sheet)
	{
		string c = GetAreaText(listObject);
		if (c != null)
		{
			writer.WriteStringField(1, c);
		}
		if (listObject.GetOutlineState() != 1)
		{
			using (new WriterScope(ref writer, 8, 0))
			{
				writer.WriteInt32(listObject.GetOutlineState());
			}
		}
		if (listObject.GetPendingState() != 0)
		{
			using (new WriterScope(ref writer, 2, 0))
			{
				writer.WriteInt32(listObject.GetPendingState());
			}
		}
		if (listObject.GetDisplayName() != null)
		{
			writer.WriteStringField(3, listObject.GetDisplayName());
		}
		if (listObject.GetAutoFilter() != null)
		{
			using (new WriterScope(ref writer, 4, 0))
			{
				WriteGroup(listObject.GetAutoFilter());
			}
		}
		if (listObject.StyleInfo != null)
		{
			using (new WriterScope(ref writer, 5, 0))
			{
				WriteSort(listObject.StyleInfo);
			}
		}
		if (listObject.GetColumns().Count > 0)
		{
			using (new WriterScope(ref writer, 6, 0))
			{
				WriteColumns(listObject.GetColumns());
			}
		}
		using (new WriterScope(ref writer, 7, 0))
		{
			WriteStyle(listObject);
		}
	}

	/// <summary>
	/// The area is built from the table's four edges. When top and bottom are the same row, the end
	/// row is moved down by one, so a table at top 4 and bottom 4 is written as rows 4 to 5.
	/// </summary>
	private string GetAreaText(ListObject2 listObject)
	{
		CellArea2 c;
		c = default(CellArea2);
		c.StartRow = listObject.GetTop();
		c.StartColumn = listObject.GetLeft();
		c.EndRow = listObject.GetBottom();
		if (listObject.GetBottom() - listObject.GetTop() == 0)
		{
			c.EndRow = c.EndRow + 1;
		}
		c.EndColumn = listObject.GetRight();
		return TextUtil.ToRangeString(c);
	}

	/// <summary>
	/// The range text goes in field 0. The item scope (tag 1) is opened only for a non-null,
	/// non-empty item list. The sort scope (tag 3) is opened only when the sort state has at least
	/// one level.
	/// </summary>
	internal void WriteGroup(AutoFilter2 autoFilter)
	{
		if (autoFilter.GetRangeText() != null)
		{
			writer.WriteStringField(0, autoFilter.GetRangeText());
		}
		ChildList c = autoFilter.GetItems();
		if (c != null && c.Count > 0)
		{
			using (new WriterScope(ref writer, 1, 0))
			{
				WriteItems(c);
			}
		}
		if (autoFilter.SortState != null && autoFilter.SortState.Levels().Count > 0)
		{
			using (new WriterScope(ref writer, 3, 0))
			{
				WriteSort(autoFilter.SortState);
			}
		}
	}

	/// <summary>
	/// Each filter item gets its own tag-2 scope, in list order.
	/// </summary>
	private void WriteItems(ChildList items)
	{
		for (int c = 0; c < items.Count; c++)
		{
			AutoFilterItem d = items.GetItem(c);
			using (new WriterScope(ref writer, 2, 0))
			{
				WriteItem(d);
			}
		}
	}

	/// <summary>
	/// The column index is always written first (tag 0) and the show-button flag always last (tag
	/// 9). Between them at most one payload is written, chosen by filter type: boolean 5,
	/// conditions 4, dynamic 7, values 1, error 6. Filter types not listed here write no payload.
	/// </summary>
	private void WriteItem(AutoFilterItem item)
	{
		using (new WriterScope(ref writer, 0, 0))
		{
			writer.WriteInt32(item.ColumnIndex());
		}
		if (item.FilterType() != AutoFilterType.None)
		{
			switch (item.FilterType())
			{
			case AutoFilterType.BooleanValue:
			{
				// The cast requires Filter() to return the type that matches FilterType; a
				// mismatch throws InvalidCastException.
				BooleanCellValue booleanValue = (BooleanCellValue)item.Filter();
				if (booleanValue != null)
				{
					using (new WriterScope(ref writer, 5, 0))
					{
						WriteBooleanValue(booleanValue);
					}
				}
				break;
			}
			case AutoFilterType.Conditions:
			{
				FilterConditionCollection conditions = (FilterConditionCollection)item.Filter();
				if (conditions != null)
				{
					using (new WriterScope(ref writer, 4, 0))
					{
						WriteConditions(conditions);
					}
				}
				break;
			}
			case AutoFilterType.Dynamic:
			{
				ConstantInstruction dynamicFilter = (ConstantInstruction)item.Filter();
				if (dynamicFilter != null)
				{
					using (new WriterScope(ref writer, 7, 0))
					{
						WriteDynamic(dynamicFilter);
					}
				}
				break;
			}
			case AutoFilterType.Values:
			{
				FilterList filterList = (FilterList)item.Filter();
				if (filterList.Count > 0)
				{
					using (new WriterScope(ref writer, 1, 0))
					{
						WriteFilterList(filterList);
					}
				}
				break;
			}
			case AutoFilterType.ErrorValue:
			{
				ErrorCellValue errorValue = (ErrorCellValue)item.Filter();
				if (errorValue != null)
				{
					using (new WriterScope(ref writer, 6, 0))
					{
						WriteErrorValue(errorValue);
					}
				}
				break;
			}
			}
		}
		using (new WriterScope(ref writer, 9, 0))
		{
			writer.WriteBoolean(item.ShowButton());
		}
	}

	/// <summary>
	/// The list is read in two passes. Plain values go first under tag 2, then date conditions
	/// under tag 3, whatever their order in the list. For example [a, date1, b] is written as a, b,
	/// date1. The allow-null flag (tag 10) always follows.
	/// </summary>
	private void WriteFilterList(FilterList filterList)
	{
		for (int c = 0; c < filterList.Count; c++)
		{
			object value = filterList.GetItemAt(c);
			if (!(value is DateTimeCondition))
			{
				using (new WriterScope(ref writer, 2, 0))
				{
					WriteValue(value);
				}
			}
		}
		for (int d = 0; d < filterList.Count; d++)
		{
			object value2 = filterList.GetItemAt(d);
			if (value2 is DateTimeCondition)
			{
				using (new WriterScope(ref writer, 3, 0))
				{
					WriteDateTimeCondition((DateTimeCondition)value2);
				}
			}
		}
		using (new WriterScope(ref writer, 10, 0))
		{
			writer.WriteBoolean(filterList.get_AllowNull());
		}
	}

	/// <summary>
	/// A null value writes no field, but the caller has already opened the tag-2 scope, so the
	/// result is an empty scope.
	/// </summary>
	private void WriteValue(object value)
	{
		if (value != null)
		{
			writer.WriteStringValue(0, AutoFilter2.FormatValue(value));
		}
	}

	/// <summary>
	/// The precision byte goes in field 0. Then the date parts are written from coarsest down to
	/// that precision: year 6, month 4, day 1, hour 2, minute 3, second 5. For example, Hour
	/// precision writes year, month, day and hour. Any other precision writes only the byte.
	/// </summary>
	private void WriteDateTimeCondition(DateTimeCondition condition)
	{
		writer.WriteByteField(0, OfficeValueConverters.FromParagraphSpacingKind(condition.Precision()));
		switch (condition.Precision())
		{
		case DateGroupingMode.Day:
			writer.WriteIntField(6, condition.Year());
			writer.WriteIntField(4, condition.Month());
			writer.WriteIntField(1, condition.Day());
			break;
		case DateGroupingMode.Hour:
			writer.WriteIntField(6, condition.Year());
			writer.WriteIntField(4, condition.Month());
			writer.WriteIntField(1, condition.Day());
			writer.WriteIntField(2, condition.Hour());
			break;
		case DateGroupingMode.Minute:
			writer.WriteIntField(6, condition.Year());
			writer.WriteIntField(4, condition.Month());
			writer.WriteIntField(1, condition.Day());
			writer.WriteIntField(2, condition.Hour());
			writer.WriteIntField(3, condition.Minute());
			break;
		case DateGroupingMode.Month:
			writer.WriteIntField(6, condition.Year());
			writer.WriteIntField(4, condition.Month());
			break;
		case DateGroupingMode.Second:
			writer.WriteIntField(6, condition.Year());
			writer.WriteIntField(4, condition.Month());
			writer.WriteIntField(1, condition.Day());
			writer.WriteIntField(2, condition.Hour());
			writer.WriteIntField(3, condition.Minute());
			writer.WriteIntField(5, condition.Second());
			break;
		case DateGroupingMode.Year:
			writer.WriteIntField(6, condition.Year());
			break;
		}
	}

	/// <summary>
	/// The match-all flag (tag 0) is always written. The condition scope (tag 1) is opened only
	/// when there is at least one condition.
	/// </summary>
	private void WriteConditions(FilterConditionCollection conditions)
	{
		using (new WriterScope(ref writer, 0, 0))
		{
			writer.WriteBoolean(conditions.MatchAll());
		}
		if (conditions.Count > 0)
		{
			using (new WriterScope(ref writer, 1, 0))
			{
				WriteConditionItems(conditions);
			}
		}
	}

	private void WriteConditionItems(FilterConditionCollection conditions)
	{
		for (int c = 0; c < conditions.Count; c++)
		{
			using (new WriterScope(ref writer, 2, 0))
			{
				WriteCondition(conditions.GetConditionAt(c));
			}
		}
	}

	/// <summary>
	/// An operator of None is left out. The value is formatted with the same FormatValue used for
	/// value-list entries.
	/// </summary>
	private void WriteCondition(FilterCondition condition)
	{
		if (condition.Operator() != ConditionOperator.None)
		{
			byte operatorCode = OfficeValueConverters.FromPictureCropMode(condition.Operator());
			writer.WriteByteField(3, operatorCode);
		}
		if (condition.Value() != null)
		{
			writer.WriteTextField(4, AutoFilter2.FormatValue(condition.Value()));
		}
	}

	/// <summary>
	/// The mode, the value and the maximum are each optional and are written only when set.
	/// </summary>
	private void WriteDynamic(ConstantInstruction dynamicFilter)
	{
		if (dynamicFilter.Mode() != DynamicFilterMode.None)
		{
			byte modeCode = OfficeValueConverters.FromProjectionType(dynamicFilter.Mode());
			writer.WriteByteField(0, modeCode);
		}
		if (dynamicFilter.Value() != null)
		{
			writer.WriteDoubleField(1, (double)dynamicFilter.Value());
		}
		if (dynamicFilter.MaxValue() != null)
		{
			writer.WriteDoubleField(2, (double)dynamicFilter.MaxValue());
		}
	}

	private void WriteBooleanValue(BooleanCellValue booleanValue)
	{
		writer.WriteBoolField(0, booleanValue.GetValue());
		writer.WriteIntField(1, booleanValue.GetIndex());
	}

	/// <summary>
	/// The filter value is optional. The top flag, the percent flag and the value are always
	/// written.
	/// </summary>
	private void WriteErrorValue(ErrorCellValue errorValue)
	{
		if (errorValue.GetFilterValue() != null)
		{
			writer.WriteDoubleField(0, (double)errorValue.GetFilterValue());
		}
		writer.WriteBoolField(1, errorValue.IsTop());
		writer.WriteBoolField(2, errorValue.IsPercent());
		writer.WriteDoubleField(3, errorValue.GetValue());
	}

	/// <summary>
	/// The range string (field 0), ignore-case (tag 1) and by-columns (tag 8) are always written.
	/// The title is written only when it is non-empty and is stored as a converted byte (tag 9).
	/// Levels are written under tag 2 only when there are any.
	/// </summary>
	private void WriteSort(SortOperation sort)
	{
		writer.WriteStringValue(0, TextUtil.ToRangeString(sort.GetRange()));
		using (new WriterScope(ref writer, 1, 0))
		{
			writer.WriteBoolean(sort.IgnoreCase());
		}
		using (new WriterScope(ref writer, 8, 0))
		{
			writer.WriteBoolean(sort.ByColumns());
		}
		if (sort.title != null && sort.title != "")
		{
			using (new WriterScope(ref writer, 9, 0))
			{
				writer.WriteByte(OfficeValueConverters.ParseStrokeKind(sort.title));
			}
		}
		if (sort.Levels().Count > 0)
		{
			using (new WriterScope(ref writer, 2, 0))
			{
				WriteSortLevels(sort);
			}
		}
	}

	/// <summary>
	/// Each level's area is one line of the sort range. Sorting by columns gives a single row at
	/// the level index that spans the range's columns. Otherwise the area is a single column that
	/// spans the range's rows. For example, a range of rows 2–10 and columns 1–4 with level index
	/// 3, not by columns, gives column 3, rows 2–10.
	/// </summary>
	private void WriteSortLevels(SortOperation sort)
	{
		foreach (BlockEntry d in sort.Levels())
		{
			CellArea2 c;
			c = default(CellArea2);
			if (sort.ByColumns())
			{
				c.StartRow = d.GetIndex();
				c.EndRow = d.GetIndex();
				c.StartColumn = sort.GetRange().StartColumn;
				c.EndColumn = sort.GetRange().EndColumn;
			}
			else
			{
				c.StartRow = sort.GetRange().StartRow;
				c.EndRow = sort.GetRange().EndRow;
				c.StartColumn = d.GetIndex();
				c.EndColumn = d.GetIndex();
			}
			using (new WriterScope(ref writer, 3, 0))
			{
				WriteSortLevel(d, c);
			}
		}
	}

	/// <summary>
	/// Sort-by is written as its raw byte and direction as a descending flag. A format index of -1
	/// means none, so it is left out.
	/// </summary>
	private void WriteSortLevel(BlockEntry level, CellArea2 area)
	{
		writer.WriteTextField(4, TextUtil.ToRangeString(area));
		writer.WriteByteField(5, (byte)level.GetSortBy());
		writer.WriteBoolField(6, level.GetKind() == BlockEntryKind.Descending);
		if (level.GetFormatIndex() != -1)
		{
			writer.WriteIntField(7, level.GetFormatIndex());
		}
	}

	/// <summary>
	/// Each column gets its own tag-0 scope, in list order.
	/// </summary>
	private void WriteColumns(AttributeList columns)
	{
		for (int c = 0; c < columns.Count; c++)
		{
			using (new WriterScope(ref writer, 0, 0))
			{
				WriteColumn(columns.GetItem(c));
			}
		}
	}

	/// <summary>
	/// Name (field 1), caption (3), label (5) and formula (6) are written only when non-null. The
	/// function byte (tag 4) is always written. The id at slot 1 (tag 2) is written only when the
	/// array exists and that slot is not -1.
	/// </summary>
	private void WriteColumn(AttributeItem column)
	{
		if (column.GetName() != null)
		{
			writer.WriteStringField(1, column.GetName());
		}
		if (column.GetCaption() != null)
		{
			writer.WriteStringField(3, column.GetCaption());
		}
		using (new WriterScope(ref writer, 4, 0))
		{
			writer.WriteByte(OfficeValueConverters.FromShapeKind(column.GetFunction()));
		}
		if (column.GetLabel() != null)
		{
			writer.WriteStringField(5, column.GetLabel());
		}
		if (column.ids != null && column.ids[1] != -1)
		{
			using (new WriterScope(ref writer, 2, 0))
			{
				writer.WriteInt32(column.ids[1]);
			}
		}
		if (column.GetFormula() != null)
		{
			writer.WriteStringField(6, column.GetFormula());
		}
	}

	/// <summary>
	/// The number-format text is left out when it is null or the literal "None". The four flags in
	/// fields 1–4 are always written.
	/// </summary>
	private void WriteStyle(ListObject2 listObject)
	{
		if (listObject.GetNumberFormatText() != null && listObject.GetNumberFormatText() != "None")
		{
			writer.WriteTextField(0, listObject.GetNumberFormatText());
		}
		writer.WriteBoolField(1, listObject.IsProtected());
		writer.WriteBoolField(2, listObject.IsCollapsed());
		writer.WriteBoolField(3, listObject.IsReadOnly());
		writer.WriteBoolField(4, listObject.IsHighlighted());
	}
}
