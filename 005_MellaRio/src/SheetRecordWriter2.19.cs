/*
 * Writes the header captions of a pivot-style layout into cells of atot, using field, item and
 * data-field metadata from atos. WriteRowItems walks columnRecords and gives each entry its own
 * row, writing captions across level columns. WriteColumnItems walks colSpans and gives each entry
 * its own column, writing captions down level rows. Both resolve a member caption by indexing the
 * field at a level, then that field's item through MemberIndexes[level], so MemberIndexes must
 * cover every level read. HasMissingMember and ResolveDataField are per-item helpers for the
 * member and data-field lookups.
 */
using System;

internal partial class SheetRecordWriter2
{
	private void WriteRowItems(int rowOffset, int columnOffset)
	{
		// Declared outside the loop, so it carries across items until a non-compact level resets
		// it to -1. For example, with columnOffset 2 and fields 0 and 1 both outline and compact,
		// levels 1 and 2 both write to column 2+1-1 = 2.
		int compactColumn = -1;
		for (int i = 0; i < columnRecords.Count; i++)
		{
			CellInfo item = (CellInfo)columnRecords[i];
			// Blank entries still use up their index, so they leave an empty row.
			if (item.ItemType == BorderSide.Blank)
			{
				continue;
			}
			int row = rowOffset + i;
			// Levels below RepeatCount are not rewritten, so cells stay empty where an entry
			// repeats the previous entry's leading members.
			int level = item.RepeatCount;
			if (item.HasDataField())
			{
				if (item.IsSubtotal())
				{
					CellKey2 key = atos.GetRowFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
					// At or past level atpa the caption is the member value plus the type caption.
					// Below it, the data field's name is added after a separator obtained from b.
					if (item.RepeatCount >= atpa)
					{
						atot.GetCell(row, columnOffset + level, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), item.GetTypeCaption()));
					}
					else
					{
						int dataFieldIndex = item.GetDataFieldIndex();
						atot.GetCell(row, columnOffset + level, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), atos.GetDataFields().GetAt(dataFieldIndex).GetName()));
					}
				}
				else if (item.IsGrandTotal())
				{
					atot.GetCell(row, columnOffset, false).SetText(atos.GetGrandTotalCaption());
				}
				else
				{
					// Each level writes its member value, except level atpa, which writes the data
					// field's name.
					for (level = item.RepeatCount; level < item.MemberCount; level++)
					{
						if (level != atpa)
						{
							CellKey2 key = atos.GetRowFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
							atot.GetCell(row, columnOffset + level, false).SetValue(ValueOrDefault(key.GetValue()));
						}
						else
						{
							int dataFieldIndex = item.GetDataFieldIndex();
							atot.GetCell(row, columnOffset + level, false).SetText(atos.GetDataFields().GetAt(dataFieldIndex).GetName());
						}
					}
				}
			}
			else if (item.IsSubtotal())
			{
				// Without a data field, a subtotal caption is written at the RepeatCount level
				// only.
				CellKey2 key = atos.GetRowFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
				atot.GetCell(row, columnOffset + level, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), item.GetTypeCaption()));
			}
			else if (item.IsGrandTotal())
			{
				// Unlike the data-field grand total, this one is placed at columnOffset +
				// RepeatCount rather than at columnOffset.
				atot.GetCell(row, columnOffset + level, false).SetText(atos.GetGrandTotalCaption());
			}
			else
			{
				for (level = item.RepeatCount; level < item.MemberCount; level++)
				{
					CellKey2 key = atos.GetRowFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
					// A level whose parent field is both outline and compact shares the parent's
					// column instead of taking its own.
					if (level > 0 && atos.GetRowFields().GetAt(level - 1).IsOutline() && atos.GetRowFields().GetAt(level - 1).IsCompact())
					{
						if (compactColumn == -1)
						{
							compactColumn = columnOffset + level - 1;
						}
						atot.GetCell(row, compactColumn, false).SetValue(ValueOrDefault(key.GetValue()));
					}
					else
					{
						compactColumn = -1;
						atot.GetCell(row, columnOffset + level, false).SetValue(ValueOrDefault(key.GetValue()));
					}
				}
			}
		}
	}

	private void WriteColumnItems(int rowOffset, int columnOffset)
	{
		// When atpg is false, only data field names are written, one per column in a single row.
		// With no data fields, one text from b is written and the method returns.
		if (!atpg)
		{
			if (atos.GetDataFields().Count() == 0)
			{
				atot.GetCell(rowOffset, columnOffset, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
				return;
			}
			int dataFieldCount = atos.GetDataFields().Count();
			for (int i = 0; i < dataFieldCount; i++)
			{
				atot.GetCell(rowOffset, columnOffset + i, false).SetText(atos.GetDataFields().GetAt(i).GetName());
			}
			return;
		}
		for (int i = 0; i < colSpans.Count; i++)
		{
			CellInfo item = (CellInfo)colSpans[i];
			// Each entry gets one column, and each level maps to row rowOffset + level.
			int column = columnOffset + i;
			int level = item.RepeatCount;
			if (item.HasDataField())
			{
				if (item.IsSubtotal())
				{
					CellKey2 key = atos.GetColumnFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
					if (item.RepeatCount >= atpa)
					{
						atot.GetCell(rowOffset + level, column, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), item.GetTypeCaption()));
					}
					else
					{
						int dataFieldIndex = item.GetDataFieldIndex();
						atot.GetCell(rowOffset + level, column, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), atos.GetDataFields().GetAt(dataFieldIndex).GetName()));
					}
				}
				else if (item.IsGrandTotal())
				{
					// With a data axis the caption is a text from b followed by the data field's
					// name. Otherwise it is the shared grand total caption.
					if (atos.GetDataAxis() != null)
					{
						atot.GetCell(rowOffset, column, false).SetText(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + atos.GetDataFields().GetAt(item.GetDataFieldIndex()).GetName());
					}
					else
					{
						atot.GetCell(rowOffset, column, false).SetText(atos.GetGrandTotalCaption());
					}
				}
				else
				{
					for (level = item.RepeatCount; level < item.MemberCount; level++)
					{
						if (level != atpa)
						{
							CellKey2 key = atos.GetColumnFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
							atot.GetCell(rowOffset + level, column, false).SetValue(ValueOrDefault(key.GetValue()));
						}
						else
						{
							int dataFieldIndex = item.GetDataFieldIndex();
							atot.GetCell(rowOffset + level, column, false).SetText(atos.GetDataFields().GetAt(dataFieldIndex).GetName());
						}
					}
				}
			}
			else if (item.IsSubtotal())
			{
				CellKey2 key = atos.GetColumnFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
				atot.GetCell(rowOffset + level, column, false).SetText(string.Concat(ValueOrDefault(key.GetValue()), item.GetTypeCaption()));
			}
			else if (item.IsGrandTotal())
			{
				atot.GetCell(rowOffset + level, column, false).SetText(atos.GetGrandTotalCaption());
			}
			else
			{
				for (level = item.RepeatCount; level < item.MemberCount; level++)
				{
					CellKey2 key = atos.GetColumnFields().GetAt(level).GetItems().GetItem(item.MemberIndexes[level]);
					atot.GetCell(rowOffset + level, column, false).SetValue(ValueOrDefault(key.GetValue()));
				}
			}
		}
	}

	private bool HasMissingMember(CellInfo item, RecordList2 fields)
	{
		// Returns true as soon as any member from RepeatCount onward is marked missing.
		for (int i = item.RepeatCount; i < item.MemberCount; i++)
		{
			CellKey2 key = fields.GetAt(i).GetItems().GetItem(item.MemberIndexes[i]);
			if (key.IsMissing())
			{
				return true;
			}
		}
		// Data entries are decided by their member checks alone.
		if (item.ItemType == BorderSide.Data)
		{
			return false;
		}
		if (fields.State() == LayoutMode.Column)
		{
			// Column-layout fields read flags from atpc and others from atpd, starting past
			// RepeatCount + MemberCount. With RepeatCount 1 and MemberCount 2, the scan starts at
			// index 3.
			for (int j = item.RepeatCount + item.MemberCount; j < atpc.Length; j++)
			{
				if (atpc[j])
				{
					return true;
				}
			}
			return false;
		}
		for (int k = item.RepeatCount + item.MemberCount; k < atpd.Length; k++)
		{
			if (atpd[k])
			{
				return true;
			}
		}
		return false;
	}

	private BlockNode ResolveDataField(CellInfo rowItem, CellInfo columnItem)
	{
		// Returns null when there are no data fields. Otherwise the row entry's data field is
		// preferred, then the column entry's, then the first data field.
		if (atos.GetDataFields() == null || atos.GetDataFields().Count() == 0)
		{
			return null;
		}
		if (rowItem != null && rowItem.HasDataField())
		{
			return atos.GetDataFields().GetAt(rowItem.GetDataFieldIndex());
		}
		if (columnItem != null && columnItem.HasDataField())
		{
			return atos.GetDataFields().GetAt(columnItem.GetDataFieldIndex());
		}
		return atos.GetDataFields().GetAt(0);
	}
}
