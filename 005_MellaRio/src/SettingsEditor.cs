/*
 * Edits a single PathValue inside a DocumentModel, and the PathValue is supplied through Page.
 * Path reads its escaped value and writes a new value while keeping its segments. UpdateEntry adds
 * a DefinedName to its Entries or replaces one. IsDirty reports whether any workbook formula or
 * cell formula refers to this PathValue. Path and UpdateEntry dereference the PathValue, so Page
 * must be set before they are used.
 */
using System.Collections;

internal class SettingsEditor
{
	private DocumentModel document;
	private PathValue pathValue;

	internal SettingsEditor(DocumentModel document)
	{
		this.document = document;
	}

	internal PathValue Page
	{
		get
		{
			return pathValue;
		}
		set
		{
			pathValue = value;
		}
	}

	public string Path
	{
		get
		{
			return pathValue.EscapeValue(document.rbk().tcn());
		}
		set
		{
			pathValue.SetValueAndSegments(value, pathValue.Segments, default(EntryFlags));
		}
	}

	public void UpdateEntry(string name, string value)
	{
		// A sheet prefix comes before the last '!'. For example, "'My Sheet'!Total" gives sheet
		// "My Sheet" and name "Total". Quotes are removed by dropping the first and last
		// characters.
		int separatorIndex = name.LastIndexOf('!');
		string sheetName = null;
		int sheetIndex = -1;
		if (separatorIndex != -1)
		{
			sheetName = name.Substring(0, separatorIndex);
			if (sheetName[0] == '\'')
			{
				sheetName = sheetName.Substring(1, sheetName.Length - 2);
			}
			sheetIndex = pathValue.IndexOfSegment(sheetName);
			name = name.Substring(separatorIndex + 1);
		}
		// An empty or null value stops here, after parsing but before any entry changes.
		if (value == null || value.Length == 0)
		{
			return;
		}
		// A leading '=' is stripped, so "=A1" and "A1" are stored the same way.
		if (value[0] == '=')
		{
			value = value.Substring(1);
		}
		DefinedName definedName = new DefinedName(pathValue);
		definedName.axty(name);
		// The scope is stored as sheetIndex + 1, so a name with no sheet prefix gets scope 0.
		definedName.axuc(sheetIndex + 1);
		definedName.axty(document.rbk(), value);
		if (pathValue.Entries == null)
		{
			pathValue.Entries = new ArrayList();
		}
		// An entry with the same scope and a case-insensitively equal name is replaced in place,
		// keeping its position; otherwise the new entry is appended.
		for (int i = 0; i < pathValue.Entries.Count; i++)
		{
			DefinedName existing = (DefinedName)pathValue.Entries[i];
			if (existing.axub() == sheetIndex + 1 && string.Compare(existing.axuc(), name, true) == 0)
			{
				pathValue.Entries[i] = definedName;
				return;
			}
		}
		pathValue.Entries.Add(definedName);
	}

	public bool IsDirty
	{
		get
		{
			Hashtable rangeIndices = new Hashtable();
			SheetContext3 context = document.rbk();
			DefinedNameCollection definedNames = context.tdq();
			int nameIndex = -1;
			// The PathValue is found by reference, not by name; if it is absent from the
			// collection, nothing can refer to it.
			for (int i = 0; i < definedNames.Count; i++)
			{
				if (object.ReferenceEquals(definedNames[i], pathValue))
				{
					nameIndex = i;
					break;
				}
			}
			if (nameIndex == -1)
			{
				return false;
			}
			RangeCollection ranges = context.tcx();
			// The indices of ranges whose kcr equals the found index become the keys that
			// ReadTables checks against.
			for (int i = 0; i < ranges.Count; i++)
			{
				CellAddress address = ranges.meg(i);
				if (address.kcr == nameIndex)
				{
					rangeIndices[i] = i;
				}
			}
			// One visited table is shared by every ReadTables call in this scan.
			Hashtable visited = new Hashtable();
			for (int i = 0; i < context.tbx().Count; i++)
			{
				Formula3 formula = context.tbx().qpo(i);
				if (formula.aaeb() != null && MessageRouter.ReadTables(formula.aaeb(), -1, -1, context, rangeIndices, visited))
				{
					return true;
				}
			}
			for (int sheet = 0; sheet < context.Count; sheet++)
			{
				CellGrid grid = context.tco(sheet).lnm();
				for (int rowIndex = 0; rowIndex < grid.agpo().Count; rowIndex++)
				{
					CellInfo4 row = grid.agpo().wci(rowIndex);
					for (int cellIndex = 0; cellIndex < row.akck(); cellIndex++)
					{
						CellValue8 cell = row.akco(cellIndex);
						if (!cell.HasFormula)
						{
							continue;
						}
						// Cells with a ucb() object are checked through its bytes; all other
						// formula cells are checked through their raw bytes.
						if (cell.ucb() != null)
						{
							if (MessageRouter.ReadTables(cell.ucb().aeej(), -1, -1, context, rangeIndices, visited))
							{
								return true;
							}
						}
						else if (MessageRouter.ReadTables(cell.GetRawBytes(), -1, -1, context, rangeIndices, visited))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
