using System;
using System.Collections;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reference to an external workbook, its sheets and its parts.
/// </summary>
internal class ExternalBook
{

	#region Fields

	TokenKind2 kind;
	ArrayList children; // SheetReference[]
	/// <summary>
	/// Part names; position i here pairs with slot i in cells for the name lookups.
	/// </summary>
	string[]      parts;
	/// <summary>
	/// Stays null until GetOrCreateCell or SetCells assigns it, and individual slots may hold null.
	/// </summary>
	ArrayList cells;
	string        definition;

	#endregion

	internal ExternalBook()
	{
		children = new System.Collections.ArrayList();
	}

	internal ExternalBook(TokenKind2 extype)
	{
		kind = extype;
		children = new System.Collections.ArrayList();
	}

	#region Properties

	internal TokenKind2 Kind
	{
		get { return kind; }
		set { kind = value; }
	}

	internal ArrayList Children
	{
		get { return children; }
		set { children = value; }
	}

	#endregion

	/// <summary>
	/// Matches case-insensitively and returns a 1-based position. For example, with children "A"
	/// and "B", "b" returns 2, and "C" appends a new SheetReference and returns 3.
	/// </summary>
	internal int FindOrAddSegment(WorkbookContext4 ss, string sheetName)
	{

		bool find = false;
		int ret = -1;
		for (int i = 0; i < Children.Count; i++)
		{
			SheetReference wss = (SheetReference)Children[i];
        
			if (wss.Name.ToUpper() == sheetName.ToUpper())
			{
				find = true;
				ret = i + 1;
				break;
			}
		}

		if (!find)
		{
			SheetReference wss = new SheetReference(this);
			Children.Add(wss);

			ret = Children.Count;
		}

		return ret;

	}

	/// <summary>
	/// Each call copies the array into a new one that is one element longer; duplicates are not
	/// checked, so IndexOfPart finds the first copy.
	/// </summary>
	internal void AppendPart(string filter)
	{
		if (parts == null)
			parts = new string[]{filter};
		else
		{
			string[] newArray = new string[parts.Length + 1];
			for (int i = 0; i < parts.Length; i++)
				newArray[i] = parts[i];
			newArray[newArray.Length -1] = filter;
			parts = newArray;
		}
	}

	#region Properties

	internal string[] Parts
	{
		get { return parts; }
		set { parts = value; }
	}


	
	/// <summary>
	/// Returns the 0-based index of the first case-insensitive match, or -1 when there are no parts
	/// or no match.
	/// </summary>
	internal int IndexOfPart(string s)
	{
		string[] df = this.Parts;

		if (df == null)
			return -1;

		for (int i = 0; i < df.Length; i++)
			if (String.Compare(df[i], s, true) == 0)
				return i;

		return -1;
	}

	internal ArrayList GetCells()
	{
		return cells;
	}

	internal void SetCells(ArrayList value)
	{
		cells = value;
	}

	/// <summary>
	/// Pads the list with nulls until index ki exists. For example, ki = 3 on an empty list adds
	/// four nulls, then fills slot 3 with a new BlockCache.
	/// </summary>
	internal BlockCache GetOrCreateCell(int ki)
	{
		if (cells == null)
			cells = new ArrayList();
				
		while(cells.Count < ki + 1)
			cells.Add(null);

		BlockCache reda = (BlockCache)cells[ki];
		if (reda == null)
		{
			reda = new BlockCache();
			cells[ki] = reda;
		}

		return reda;
	}

		
	/// <summary>
	/// Never creates anything; it returns null for a missing list, an index past the end, or an
	/// empty slot.
	/// </summary>
	internal BlockCache GetCell(int ki)
	{
		if (cells == null)
			return null;
		else if (ki >= cells.Count )
			return null;
		else
			return (BlockCache)cells[ki];
	}

	/// <summary>
	/// Uses the index of the first case-insensitive part-name match as the cell index, and returns
	/// null when there are no parts or no match.
	/// </summary>
	internal BlockCache GetOrCreateCellByName(string ki)
	{
		string upper = ki.ToUpper();

		if (parts == null)
			return null;

		for(int i = 0; i < parts.Length; i++)
		{
			if (parts[i].ToUpper() == upper)
				return GetOrCreateCell(i);
		}

		return null;
	}

	internal BlockCache GetCellByName(string ki)
	{
		string upper = ki.ToUpper();

		if (parts == null)
			return null;

		for(int i = 0; i < parts.Length; i++)
		{
			if (parts[i].ToUpper() == upper)
				return GetCell(i);
		}

		return null;
	}

	#endregion

	#region External Workbook Properties

	/// <summary>
	/// Assigning either true or false sets kind to Internal.
	/// </summary>
	internal bool IsLocal
	{
		get { return kind == TokenKind2.Internal; }
		set { kind = TokenKind2.Internal; }
	}

	internal bool IsAbsolute
	{
		get { return kind == TokenKind2.Self; }
	}

	internal bool IsRelative
	{
		get { return kind == TokenKind2.External; }
	}

	#endregion

	/// <summary>
	/// Copies parts and cells element by element and rebuilds each sheet reference with this book
	/// as parent. It adds them to the existing children without clearing them, and leaves parts or
	/// cells untouched when the source's is null.
	/// </summary>
	internal void CopyFrom(ExternalBook source)
	{
		kind = source.kind;

		definition = source.definition;

		if (source.parts != null)
		{
			parts      = new string[source.parts.Length];

			for(int i = 0; i < parts.Length; i++)
				parts[i] = source.parts[i];
		}

		if (source.children != null && source.children.Count > 0)
		{
			for(int i = 0; i < source.children.Count; i++)
			{				
				SheetReference srcss = (SheetReference)source.children[i];
				
				SheetReference wss = new SheetReference(this);
				wss.Copy(srcss);

				children.Add(wss);
			}
		}

		if (source.cells != null)
		{
			cells = new System.Collections.ArrayList();
			for(int i = 0; i < source.cells.Count; i++)
			{
				BlockCache srcnref = (BlockCache)source.cells[i];

				if (srcnref == null)
				{
					cells.Add(null);
				}
				else
				{
					BlockCache wrkDn = new BlockCache();
					wrkDn.Copy(srcnref);

					cells.Add(wrkDn);
				}
				
			}
		}
	}

	#region Properties

	internal string Definition
	{
		get {return definition;}
		set {definition = value;}
	}

	internal string ToFormulaText()
	{
		if (definition == null)
			return null;

		else if (definition == "")
			return null;

		return QuoteSheetName(definition);
	}

	internal string FormatDefinition(Workbook2 workbook)
	{
		if (definition == null || definition == "")
			return null;

		string data = definition;
		StringBuilder resultString = new StringBuilder();
		char[] sda = data.ToCharArray();

		switch (sda[0])
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				break;
			default:
				if (workbook.FullName != null)
					resultString.Append(workbook.FullName);
				resultString.Append(data);
				return resultString.ToString();
		}

		for (int i = 1; i < sda.Length; i++)
		{
			char ch = sda[i];
			switch (ch)
			{
				case '\u0001':
					// A volume marker is followed by a drive letter, which is written out, or by
					// '@', which NormalizePath writes for a path starting with two backslashes and
					// which is skipped here.
					if (sda[i + 1] != '@')
					{
						resultString.Append(sda[i + 1]);
						i++;
						resultString.Append(RecordTableEnumerator.b("", 5));
					}
					else
					{
						i++;
						resultString.Append(RecordTableEnumerator.b("", 5));
					}
					break;
				case '\u0002':
					if (workbook.FullName == null)
						resultString.Append(RecordTableEnumerator.b("", 5));
					else
						resultString.Append(PathHelper.GetVolumeRoot(workbook.FullName));
					break;
				case '\u0003':
					if (workbook.FullName != null && resultString.Length == 0)
						resultString.Append(workbook.FullName);
					else
						resultString.Append(RecordTableEnumerator.b("", 5));
					break;
				// Appends the workbook's directory including its trailing backslash, so
				// "C:\a\b.xls" gives "C:\a\". The whole name is used when it has no backslash or
				// ends with one.
				case '\u0004':
					if (workbook.FullName == null)
					{
						resultString.Append(RecordTableEnumerator.b("", 5));
					}
					else
					{
						int lastSeparator = workbook.FullName.LastIndexOf('\\');
						if (lastSeparator == -1 || lastSeparator == workbook.FullName.Length - 1)
							resultString.Append(workbook.FullName);
						else
							resultString.Append(workbook.FullName.Substring(0, lastSeparator + 1));
					}
					break;
				// At the first marker position, returns everything after the character that
				// follows.
				case '\u0005':
					if (i == 1)
						return definition.Substring(i + 2);
					resultString.Append(sda[i]);
					break;
				case '\u0006':
					if (DateConverter.StartupDirectory() != null)
						resultString.Append(DateConverter.StartupDirectory());
					break;
				case '\u0007':
					if (DateConverter.AltStartupDirectory() != null)
						resultString.Append(DateConverter.AltStartupDirectory());
					break;
				case '\u0008':
					if (DateConverter.LibraryDirectory() != null)
						resultString.Append(DateConverter.LibraryDirectory());
					break;
				// The quote itself is never copied; the separator string is added only when the
				// next character exists and is not another quote.
				case '\'':
					if (i + 1 < sda.Length && sda[i + 1] != '\'')
						resultString.Append(RecordTableEnumerator.b("", 5));
					break;
				default:
					if (i == 1 && workbook.FullName != null)
						resultString.Append(workbook.FullName);
					resultString.Append(sda[i]);
					break;
			}
		}

		return resultString.ToString();
	}

	internal void SplitDefinition(out string first, out string second)
	{
		first = second = "";

		if (kind == TokenKind2.Dde || kind == TokenKind2.Ole)
		{
			string[] skst = definition.Split(new char[] { '\u0003' });
			first = skst[0];
			second = skst[1];
		}
	}

	/// <summary>
	/// Produces the two-part form that SplitDefinition reads back.
	/// </summary>
	internal void SetDefinition(string first, string second)
	{
		definition = first + '\u0003' + second;
	}

	internal void SplitDefinitionPath(out string directoryPath, out string fileName)
	{
		fileName = directoryPath = "";

		if (kind == TokenKind2.Dde || kind == TokenKind2.Ole)
		{
			string[] skst = definition.Split(new char[] { '\u0003' });
			directoryPath = skst[0];
			fileName = skst[1];

			// A file name longer than two characters that starts with a drive ("X:") or with two
			// backslashes gets a prefix from RecordTableEnumerator.b.
			if (fileName != null && fileName.Length > 2)
			{
				if (fileName[1] == ':')
					fileName = RecordTableEnumerator.b("", 7) + fileName;
				else if (fileName[0] == '\\' && fileName[1] == '\\')
					fileName = RecordTableEnumerator.b("", 7) + fileName;
			}
		}
	}

	internal void SetDefinitionNormalized(string directoryPath, string fileName)
	{
		if (fileName.StartsWith(RecordTableEnumerator.b("", 14))) 
		{
			fileName = fileName.Substring(8);
		}
		definition = directoryPath + '\u0003' + fileName;
	}

	/// <summary>
	/// An empty path clears the definition. The new array is stored by reference, not copied.
	/// </summary>
	internal void SetDefinitionParts(string path, string[] newParts, BorderKind3 pathKind)
	{
		if (path == null || path == "")
			definition = null;
		else
			definition = NormalizePath(path, pathKind);

		parts = newParts;
	}
		 
	internal string SheetName
	{
		get 
		{ 
			if (kind == TokenKind2.Dde || kind == TokenKind2.Ole)
			{
				string[] skst = definition.Split(new char[] { '\u0003' });
				return skst[0];
			}

			return QuoteSheetName(definition);
		}
	}

	internal string BookPath
	{
		get
		{
			string path = null;

			if (kind == TokenKind2.Dde || kind == TokenKind2.Ole)
			{
				string[] skst = definition.Split(new char[] { '\u0003' });
				path = skst[0];
			}
			else
			{
				path = QuoteSheetName(definition);
			}

			// Applies the same drive and double-backslash check as SplitDefinitionPath, but with a
			// different prefix string.
			if (path != null && path.Length > 2)
			{
				if (path[1] == ':')
					path = RecordTableEnumerator.b("", 12) + path;
				else if (path[0] == '\\' && path[1] == '\\')
					path = RecordTableEnumerator.b("", 12) + path;
			}

			return path;
		}
	}

	/// <summary>
	/// Removes the first 8 characters when the value starts with the given prefix string, then
	/// encodes it with BorderKind3.None.
	/// </summary>
	internal void SetRawDefinition(string value)
	{
		string path = value;
		if (path.StartsWith(RecordTableEnumerator.b("", 6)))
			path = path.Substring(8);

		definition = NormalizePath(path, BorderKind3.None);
	}
	#endregion

	internal static string NormalizePath(string path, BorderKind3 pathKind)
	{
		path = path.Replace('/', '\\');

		if (pathKind == BorderKind3.None && path.IndexOf('\\') == -1)
			return path;

		char[] sda = path.ToCharArray();
		StringBuilder resultString = new StringBuilder();
		resultString.Append('\u0001');
		int i = 0;
		bool hasVolume = false;

		if (sda.Length >= 2)
		{
			// A leading double backslash is marked as Volume plus '@' because it has no drive
			// letter; a single leading backslash is marked as SameVolume.
			if (sda[0] == '\\')
			{
				if (sda[1] == '\\')
				{
					hasVolume = true;
					resultString.Append(ToChar(BorderKind3.Volume));
					resultString.Append('@');
					i = 2;
				}
				else
				{
					resultString.Append(ToChar(BorderKind3.SameVolume));
					i = 1;
				}
			}
			else if (sda[0] == '.' && sda[1] == '.')
			{
				resultString.Append(ToChar(BorderKind3.UpDirectory));
				i = 3;
			}
			else if (sda[1] == ':')
			{
				hasVolume = true;
				resultString.Append(ToChar(BorderKind3.Volume));
				resultString.Append(sda[0]);
				i = 3;
			}
		}

		if (!hasVolume)
		{
			switch (pathKind)
			{
				case BorderKind3.StartupDirectory:
				case BorderKind3.AltStartupDirectory:
				case BorderKind3.LibraryDirectory:
					if (resultString.Length >= 2)
						resultString.Insert(1, ToChar(pathKind));
					else
						resultString.Append(ToChar(pathKind));
					break;
			}
		}

		// Each remaining separator becomes a DownDirectory marker.
		for (; i < sda.Length; i++)
		{
			if (sda[i] == '\\')
				resultString.Append(ToChar(BorderKind3.DownDirectory));
			else
				resultString.Append(sda[i]);
		}

		return resultString.ToString();
	}

	internal static string QuoteSheetName(string path)
	{
		if (path == null || path == "")
			return "";

		StringBuilder resultString = new StringBuilder();
		char[] sda = path.ToCharArray();

		switch (sda[0])
		{
			case '\u0000':
			case '\u0002':
				return "";
			case '\u0001':
				break;
			default:
				return path;
		}

		for (int i = 1; i < sda.Length; i++)
		{
			switch (sda[i])
			{
				case '\u0001':
					if (sda[i + 1] != '@')
					{
						resultString.Append(sda[i + 1]);
						i++;
						resultString.Append(RecordTableEnumerator.b("", 3));
					}
					else
					{
						i++;
						resultString.Append(RecordTableEnumerator.b("", 3));
					}
					break;
				case '\u0002':
					resultString.Append(RecordTableEnumerator.b("", 3));
					break;
				case '\u0003':
					resultString.Append(RecordTableEnumerator.b("", 3));
					break;
				case '\u0004':
					resultString.Append(RecordTableEnumerator.b("", 3));
					break;
				case '\u0005':
					i++;
					break;
				case '\u0006':
				case '\u0007':
				case '\u0008':
					break;
				default:
					resultString.Append(sda[i]);
					break;
			}
		}

		return resultString.ToString();
	}

	/// <summary>
	/// NormalizePath writes these casts as the marker characters the decoders switch on.
	/// </summary>
	internal static char ToChar(BorderKind3 value)
	{
		return (char)value;
	}

}
