using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The book's sheets in tab order, as the workbook readers fill them (AddSheet for each sheet record) and
/// the reference writers, name lookups and sheet loops read them, and the same sheets by upper-case name,
/// where the formula parser looks up a name read before a '!' (tbv); the index of the book's own
/// supporting book (SUPBOOK) under the names its readers and encoders call; the active tab the WINDOW1
/// record keeps.
/// </summary>
partial class SheetContext3
{
	private List<Worksheet2> sheets = new List<Worksheet2>();

	private readonly Hashtable sheetsByName = new Hashtable();

	private int activeSheetIndex;

	internal Hashtable tbv()
	{
		return sheetsByName;
	}

	internal int Count
	{
		get { return sheets.Count; }
	}

	internal Worksheet2 GetSheet(int index)
	{
		return sheets[index];
	}

	internal Worksheet2 GetWorksheet(int index)
	{
		return sheets[index];
	}

	/// <summary>Adds a sheet of that name at the end of the tabs and returns its index.</summary>
	internal int AddSheet(string name)
	{
		Worksheet2 sheet = new Worksheet2();
		sheet.workbook = this;
		sheet.sheetIndex = sheets.Count;
		sheet.name = name;
		sheets.Add(sheet);
		sheetsByName[name.ToUpper()] = sheet;
		return sheet.sheetIndex;
	}

	internal void ClearSheets()
	{
		sheets.Clear();
		sheetsByName.Clear();
	}

	/// <summary>The sheet of that name (sheet names compare without regard to case), or null.</summary>
	internal Worksheet2 FindSheet(string name)
	{
		return (Worksheet2)sheetsByName[name.ToUpper()];
	}

	internal Worksheet2 GetSheetByName(string name)
	{
		return FindSheet(name);
	}

	internal int GetLocalBookIndex()
	{
		return bookIndex;
	}

	internal int LocalBookIndex()
	{
		return bookIndex;
	}

	internal int GetSelfReferenceIndex()
	{
		return bookIndex;
	}

	/// <summary>The reader sets it to the number of supporting books read before the book's own one.</summary>
	internal void SetSelfReferenceIndex(int index)
	{
		bookIndex = index;
	}

	internal int ActiveSheetIndex()
	{
		return activeSheetIndex;
	}

	internal void SetActiveSheetIndex(int index)
	{
		activeSheetIndex = index;
	}
}
