/*
 * Collects the merge records of each worksheet, stamps each with a new XF index and records that
 * index under a key built from its sheet and top-left cell, then writes record lists to an
 * XmlWriter in list order. Because new indexes are counted from the entries already in
 * XfIndexByCell, indexes depend on what was added before.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Collections.Generic;
using MellaRio.Core;

internal partial class WorksheetXmlWriter : BaseXmlWriter
{
	private void WriteRecords(XmlWriter writer, List<BorderWriter> records)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("");
		}
		if (records == null)
		{
			throw new ArgumentNullException("");
		}
		for (int i = 0; i < records.Count; i++)
		{
			BorderWriter record = records[i];
			WriteRecord(writer, record);
		}
	}

	private List<BorderWriter> CollectMergeRecords(IWorksheets worksheets)
	{
		if (worksheets == null)
		{
			throw new ArgumentNullException("");
		}
		List<BorderWriter> list = new List<BorderWriter>();
		for (int i = 0; i < worksheets.Count; i++)
		{
			MellaRio.Core.Spreadsheet.XlsWorksheet xlsWorksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)worksheets[i];
			MergeCellCollection mergeCells = xlsWorksheet.MergeCells;
			IList<BorderWriter> records = mergeCells.GetMergeRecords();
			for (int j = 0; j < records.Count; j++)
			{
				BorderWriter record = records[j];
				Rectangle value = mergeCells.GetMergeRectangle(j);
				// X and Y are each shifted by one, so a rectangle at (0,0) becomes cell (1,1).
				long cellIndex = CellKeyFactory.GetCellIndex(value.X + 1, value.Y + 1);
				long key = GetSheetCellKey(xlsWorksheet.Index, cellIndex);
				// With three entries already present, the next record gets 5003.
				int xfIndex = 5000 + this.XfIndexByCell.Count;
				record.SetXfIndex((ushort)xfIndex);
				this.XfIndexByCell.Add(key, xfIndex);
			}
			list.AddRange(records);
		}
		return list;
	}

	private string NormalizeName(string name)
	{
		// Both null and empty names throw ArgumentNullException.
		if (name == null || name.Length == 0)
		{
			throw new ArgumentNullException("");
		}
		if (name.EndsWith(""))
		{
			return "";
		}
		return name;
	}
}
