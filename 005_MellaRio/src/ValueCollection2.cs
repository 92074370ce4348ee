/*
 * Adds named values to a record collection and gives each new record an ID one above the highest
 * BaseId present. AddReference parses a cell reference through the workbook's parser and stores
 * the referenced cell's text as a normal record. It then adds a second, public record that holds
 * the raw reference, with an ID made by setting bit 0x1000000 on the first record's ID.
 */
using System;
#pragma warning disable
internal class ValueCollection2 : RecordCollection7
{
	private Workbook2 HelperTable;

	/// <param name="helper"></param>
	internal ValueCollection2(Workbook2 helper)
	{
		HelperTable = helper;
	}
	// Add3
	internal CellRecord6 Add3(string name, object value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, value, false);
	}
	// Add2
	public CellRecord6 Add2(string name, string value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, (object)value, false);
	}
	// Add4
	public CellRecord6 Add4(string name, int value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, (object)value, false);
	}
	// Add7
	public CellRecord6 Add7(string name, DateTime value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, (object)value, false);
	}
	// Add6
	public CellRecord6 Add6(string name, bool value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, (object)value, false);
	}
	// Add5
	public CellRecord6 Add5(string name, double value)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		return Add(RecordKind.Default, NextID, name, (object)value, false);
	}
	/// <summary>
	/// Adds a record holding the text of the referenced cell and a linked record holding the reference.
	/// </summary>
	/// <param name="name"></param>
	/// <param name="referValue"></param>
	/// <returns></returns>
	public CellRecord6 AddReference(string name, string referValue)
	{
		ArgumentChecker.CheckNotNull(name, "name");
		// Refer to a cell
		CellReference4 reference = HelperTable.ReferenceParser.Parse(referValue);
		// If the reference fails to parse, is invalid, has no range or points at no cell, the
		// stored text stays empty.
		string calcValue = "";
		if (reference != null && reference.IsValid)
		{
			CellRange3 range = reference.Range;
			if (range != null)
			{
				Cell4 cell = range.Workbook.Cells.GetCell(range.Left, range.Top);
				if (cell != null)
					calcValue = cell.Text;
			}
		}
		CellRecord6 record = Add(RecordKind.Default, NextID, name, (object)calcValue, false);
		// Store the formula value.
		int id = record.Id | 0x1000000;
		name = "_Link" + record.Id + "_" + id;
		Add(RecordKind.Default, id, name, (object)referValue, true);
		return record;
	}
	private int NextID
	{
		get
		{
			// Starting at 1 makes the first ID 2 in an empty collection, and each call scans every
			// record again to find the highest BaseId.
			int id = 1;
			foreach (CellRecord6 rec in this)
			{
				id = Math.Max(id, rec.BaseId);
			}
			return id + 1;
		}
	}
}
#pragma warning restore
