/*
 * Keeps an ordered list of SheetEntry records and builds references to them in a SheetContext3's
 * extern-sheet table. GetReference and ParseReference find or create an entry, then record a
 * reference to it. Resolve copies an entry from another context and remaps that context's
 * references to the copy. Each reference stores the entry's list position as its book index, so
 * entries must keep their positions once referenced.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;

internal partial class RecordCollection3 : CollectionBase
{
	/// <summary>
	/// This indexer is read-only and casts the stored item. An index outside the list throws.
	/// </summary>
	public SheetEntry this[int index]
	{
		get
		{
			return (SheetEntry)base.InnerList[index];
		}
	}

	/// <summary>
	/// Uses the first Internal entry, or appends a new one if there is none. It then adds the
	/// reference (bookIndex, 65534, 65534) and returns {referenceIndex, bookIndex, 65534, 65534}.
	/// Example: for entries [Link, Internal], bookIndex is 1.
	/// </summary>
	public int[] GetReference(SheetContext3 A_0)
	{
		SheetEntry entry = null;
		int num = -1;
		int i = 0;
		int count = base.Count;
		while (i < count)
		{
			entry = this[i];
			if (entry.GetKind() == CellKind5.Internal)
			{
				num = i;
				break;
			}
			i++;
		}
		if (num == -1)
		{
			SheetEntry newEntry = new SheetEntry(CellKind5.Internal);
			base.InnerList.Add(newEntry);
			num = base.InnerList.Count - 1;
		}
		int num1 = A_0.GetExternSheets().AddReference((ushort)num, (ushort)65534, (ushort)65534);
		return new int[] { num1, num, 65534, 65534 };
	}

	/// <summary>
	/// Appends without checking for duplicates and returns the new entry's position.
	/// </summary>
	public int AddItem(SheetEntry A_0)
	{
		base.InnerList.Add(A_0);
		return base.Count - 1;
	}

	/// <summary>
	/// Compares names exactly and case-sensitively. It returns the first match, or -1.
	/// </summary>
	internal int IndexOfName(string A_0)
	{
		SheetEntry entry = null;
		int i = 0;
		while (i < base.Count)
		{
			entry = this[i];
			if (entry.GetName() == A_0)
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// A match needs the same kind. Paths then match ignoring case, so "C:\A.xls" matches
	/// "c:\a.XLS". An entry without a path matches only an argument without a path.
	/// </summary>
	internal int FindIndex(SheetEntry A_0)
	{
		SheetEntry entry = null;
		int i = 0;
		while (i < base.Count)
		{
			entry = this[i];
			if (entry.GetKind() == A_0.GetKind())
			{
				if (entry.GetPath() != null)
				{
					if (A_0.GetPath() != null && entry.GetPath().ToLower() == A_0.GetPath().ToLower())
					{
						return i;
					}
				}
				else if (A_0.GetPath() == null)
				{
					return i;
				}
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// A_2 indexes A_1's books. A copy is always appended here, and its position is returned. A_3
	/// maps each extern-sheet index in A_1 to its new index in A_0.
	/// </summary>
	internal int Resolve(SheetContext3 A_0, SheetContext3 A_1, int A_2, Hashtable A_3)
	{
		SheetEntry source = A_1.GetSupBooks()[A_2];
		string[] names = null;
		int num = -1;
		// A self-referencing book is recorded under the source document's full name, or under
		// text-table strings when that name is empty. It lists every sheet of A_1 in order.
		if (source.IsSelf())
		{
			SheetEntry entry = new SheetEntry();
			num = base.InnerList.Count;
			base.InnerList.Add(entry);
			string fileName = A_1.GetDocument().GetFullName();
			if (fileName == null || fileName == "")
			{
				string prefix = RecordTableEnumerator.GetText("", 16);
				string suffix;
				if (A_1.GetDocument().IsNamed())
				{
					suffix = RecordTableEnumerator.GetText("", 16);
				}
				else
				{
					suffix = RecordTableEnumerator.GetText("", 16);
				}
				fileName = prefix + suffix;
			}
			names = new string[A_1.Count];
			for (int i = 0; i < A_1.Count; i++)
			{
				names[i] = A_1.GetSheet(i).GetName();
			}
			entry.SetBook(fileName, names, WriteOption.None);
		}
		else
		{
			SheetEntry entry = new SheetEntry();
			entry.SetPath(source.GetPath());
			entry.SetKind(source.GetKind());
			num = base.InnerList.Count;
			base.InnerList.Add(entry);
			if (source.GetSheetNames() != null)
			{
				names = new string[source.GetSheetNames().Length];
				// The sheet-name array is copied, so the new entry does not share the source's
				// array.
				Array.Copy(source.GetSheetNames(), names, names.Length);
				entry.SetSheetNames(names);
			}
			entry.SetNames(source.GetNames());
		}
		// Each reference in A_1 to book A_2 is added again in A_0 with the new book index. A_3
		// keeps only the first index mapped for each source reference.
		for (int j = 0; j < A_1.GetExternSheets().Count; j++)
		{
			CellAddress address = A_1.GetExternSheets().GetReference(j);
			if (address.BookIndex == A_2)
			{
				int index = A_0.GetExternSheets().AddReference((ushort)num, address.FirstSheet, address.LastSheet);
				if (A_3[j] == null)
				{
					A_3.Add(j, index);
				}
			}
		}
		return num;
	}

	/// <summary>
	/// Splits the text on '!' into a book part and a sheet part. A quoted sheet loses its first and
	/// last characters, so "[2]!'My Sheet'" gives "[2]" and "My Sheet".
	/// </summary>
	internal static int[] ParseReference(SheetContext3 A_0, string A_1)
	{
		string[] parts = A_1.Split(new char[] { '!' });
		A_1 = parts[0];
		string sheetName = parts[1];
		if (sheetName[0] == '\'')
		{
			sheetName = sheetName.Substring(1, sheetName.Length - 2);
		}
		int num = -1;
		RecordCollection3 books = A_0.GetSupBooks();
		int num1 = -1;
		SheetEntry entry = null;
		// A bracketed number is a direct index into the books: "[3]" selects book 3, and its
		// existing reference is looked up.
		if (A_1 != null && A_1.Length > 2 && A_1[0] == '[' && A_1[A_1.Length - 1] == ']' && TextHelper2.IsNumeric(A_1.Substring(1, A_1.Length - 2)))
		{
			A_1 = A_1.Substring(1, A_1.Length - 2);
			num = int.Parse(A_1);
			entry = books[num];
			num1 = A_0.GetExternSheets().FindReference(num, 65534, 65534);
		}
		else
		{
			// Otherwise the book part is "application|topic", matched against Link and Embedded
			// entries. If nothing matches, a new Link entry is appended and a reference to it is
			// inserted.
			string[] link = A_1.Split(new char[] { '|' });
			for (int i = 0; i < books.Count; i++)
			{
				SheetEntry item = books[i];
				if (item.GetKind() == CellKind5.Link || item.GetKind() == CellKind5.Embedded)
				{
					string application;
					string topic;
					item.GetLink(out application, out topic);
					if (application == link[0] && topic == link[1])
					{
						num = i;
						break;
					}
				}
			}
			if (num == -1)
			{
				entry = new SheetEntry(CellKind5.Link);
				entry.SetLink(link[0], link[1]);
				books.AddItem(entry);
				num = books.Count - 1;
				num1 = A_0.GetExternSheets().InsertReference((ushort)num, (ushort)65534, (ushort)65534);
			}
			else
			{
				entry = books[num];
				num1 = A_0.GetExternSheets().FindReference(num, 65534, 65534);
			}
		}
		ArrayList sheetNames = entry.GetNames();
		int num2 = -1;
		for (int j = 0; j < sheetNames.Count; j++)
		{
			CellFormat6 format = (CellFormat6)sheetNames[j];
			if (format.GetName() == sheetName)
			{
				num2 = j;
				break;
			}
		}
		// A missing sheet name is added. An empty list also gets a second, text-table entry after
		// it. If the last entry has that text-table name, the new sheet goes before it so that
		// entry stays last.
		if (num2 == -1)
		{
			if (sheetNames.Count == 0)
			{
				num2 = 0;
				CellFormat6 format = new CellFormat6(entry);
				format.SetName(sheetName);
				sheetNames.Add(format);
				format = new CellFormat6(entry);
				format.SetName(RecordTableEnumerator.GetText("", 12));
				sheetNames.Add(format);
			}
			else
			{
				CellFormat6 format = new CellFormat6(entry);
				format.SetName(sheetName);
				if (((CellFormat6)sheetNames[sheetNames.Count - 1]).GetName() == RecordTableEnumerator.GetText("", 12))
				{
					num2 = sheetNames.Count - 1;
					sheetNames.Insert(num2, format);
				}
				else
				{
					sheetNames.Add(format);
					num2 = sheetNames.Count - 1;
				}
			}
		}
		// Returns the reference index and the sheet's 1-based position: a match at j = 0 returns
		// 1.
		return new int[] { num1, num2 + 1 };
	}

	public RecordCollection3()
	{
	}
}
