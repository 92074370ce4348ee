/*
 * Builds the byte tokens that encode name, sheet and external-book references inside a formula.
 * WriteFormulaTokens looks up the buffer's text and then either hands off to WriteSheetReference
 * or WriteNameRecord or writes a 3- or 4-byte token into the buffer itself. The name writers get a
 * book and name index from the cell table's lookup and choose a leading byte from the
 * ReferenceKind; the Reference, Value and Array variants of each token differ by 32.
 * ResolveCellAddress, FindSheetIndex and BuildNameReference add books, sheets, names and reference
 * entries to the cell table when a lookup misses, so resolving a reference can change that table.
 */
using System;

internal partial class FormulaTokenWriter
{
	private ReferenceKind[] WriteFormulaTokens(FormulaBuffer buffer, ReferenceKind kind, ParseSettings settings)
	{
		string text = buffer.qpy();
		// The prefix is removed when present, so the lookup only sees the text that follows it.
		if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㍿㉆㉍㉎㉁㍻㉅㉄㌱㉇㉏㍻㉍㉐㉀\u318d㌱㉀㉍㉎㌲㉁㉒㉅㉎㉁㉍", 3)))
		{
			text = text.Substring(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("㍿㉆㉍㉎㉁㍻㉅㉄㌱㉇㉏㍻㉍㉐㉀\u318d㌱㉀㉍㉎㌲㉁㉒㉅㉎㉁㉍", 3).Length);
		}
		EmptyReferences result = EmptyReferences.ajko(text, settings);
		// A result whose ajjr is 480 is treated like no result and takes the sheet-reference path
		// below.
		if (result != null && result.ajjr == 480)
		{
			result = null;
		}
		if (result == null)
		{
			buffer.qpy(BiffVersion.Biff8);
			buffer.qpy(WriteSheetReference(buffer, buffer.qpr, kind));
			return EmptyReferences.ajjy;
		}
		// An ajjr of 255 is written as a name record rather than as an inline token.
		if (result.ajjr == byte.MaxValue)
		{
			buffer.qpy(BiffVersion.Biff8);
			WriteNameRecord(buffer, buffer.qpr, kind);
			return result.ajjv;
		}
		// Equal ajjt and ajju give a 3-byte token: the kind byte followed by the first two bytes
		// of BitConverter.GetBytes(ajjr).
		if (result.ajjt == result.ajju)
		{
			buffer.qpy(new byte[3]);
			// When ltg() is true the Reference variant (33) is written whatever kind was
			// requested.
			if (ltg())
			{
				buffer.qpz()[0] = 33;
			}
			else
			{
				switch (kind)
				{
				case ReferenceKind.Reference:
					buffer.qpz()[0] = 33;
					break;
				case ReferenceKind.Value:
					// A Value request is written as the Array variant only when the looked-up
					// result is itself an Array and qqa() is non-null.
					if (result.ajjw == ReferenceKind.Array && buffer.qqa() != null)
					{
						buffer.qpz()[0] = 97;
					}
					else
					{
						buffer.qpz()[0] = 65;
					}
					break;
				case ReferenceKind.Array:
					buffer.qpz()[0] = 97;
					break;
				}
			}
			Array.Copy(BitConverter.GetBytes(result.ajjr), 0, buffer.qpz(), 1, 2);
			return result.ajjv;
		}
		// Otherwise a 4-byte token is written: the kind byte, a count byte, then two bytes taken
		// from ajjr.
		buffer.qpy(new byte[4]);
		switch (kind)
		{
		case ReferenceKind.Reference:
			buffer.qpz()[0] = 34;
			break;
		case ReferenceKind.Value:
			buffer.qpz()[0] = 66;
			break;
		case ReferenceKind.Array:
			buffer.qpz()[0] = 98;
			break;
		}
		if (buffer.qqb() != null && buffer.qqb().Count != 0)
		{
			// The count is cast to byte, so a count of 300 is stored as 44; a null or empty qqb()
			// leaves the byte at 0.
			buffer.qpz()[1] = (byte)buffer.qqb().Count;
		}
		Array.Copy(BitConverter.GetBytes(result.ajjr), 0, buffer.qpz(), 2, 2);
		return result.ajjv;
	}

	/// <summary>
	/// Sources of type RecordSource or AreaReference are checked first and return a 6-byte token
	/// (24, 29, then the four bytes of the index). The catch below wraps every exception, including
	/// the NameNotFound ones thrown here, so callers receive InvalidFormula with lastError.
	/// </summary>
	private byte[] WriteNameReference(FormulaBuffer buffer, string name, ReferenceKind kind)
	{
		cellTable.srl();
		try
		{
			if (cellTable.sqf() != null)
			{
				if (cellTable.sqf() is RecordSource)
				{
					RecordSource source = (RecordSource)cellTable.sqf();
					int sourceIndex = source.akzx(name);
					if (sourceIndex == -1)
					{
						throw new FormulaException(ErrorCode.NameNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("喊罩薔藪䶘嗷唜媲屉坷", 8));
					}
					byte[] sourceToken = new byte[6];
					sourceToken[0] = 24;
					sourceToken[1] = 29;
					Array.Copy(BitConverter.GetBytes(sourceIndex), 0, sourceToken, 2, 4);
					return sourceToken;
				}
				if (cellTable.sqf() is AreaReference)
				{
					AreaReference area = (AreaReference)cellTable.sqf();
					int areaIndex = area.ajdl(name);
					if (areaIndex == -1)
					{
						throw new FormulaException(ErrorCode.NameNotFound, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("喊罩薔藪䶘嗷唜媲屉坷", 8));
					}
					byte[] areaToken = new byte[6];
					areaToken[0] = 24;
					areaToken[1] = 29;
					Array.Copy(BitConverter.GetBytes(areaIndex), 0, areaToken, 2, 4);
					return areaToken;
				}
			}
			// A Biff5 buffer is switched to Biff8 before the lookup, and the lookup is told
			// whether the buffer is Biff8.
			if (buffer.qqc() == BiffVersion.Biff5)
			{
				buffer.qpy(BiffVersion.Biff8);
			}
			ReferenceLookup lookup = cellTable.sql();
			int sheetIndex = -1;
			if (worksheet != null)
			{
				sheetIndex = worksheet.tos().afnu().lhf();
			}
			int[] position = lookup.qet(sheetIndex, name, buffer.qqc() == BiffVersion.Biff8, true);
			int bookIndex = position[0];
			int nameIndex = position[1];
			byte[] array;
			// A book index of -1 gives a 5-byte token. The name index is stored one-based, so
			// index 0 is written as 1, and bytes 3 and 4 stay zero.
			if (bookIndex == -1)
			{
				array = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
				switch (kind)
				{
				case ReferenceKind.Reference:
					array[0] = 35;
					break;
				case ReferenceKind.Value:
					array[0] = 67;
					break;
				case ReferenceKind.Array:
					array[0] = 99;
					break;
				}
			}
			else
			{
				// Any other book index gives a 7-byte token: the book index in bytes 1–2 and the
				// one-based name index in bytes 3–4.
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
				switch (kind)
				{
				case ReferenceKind.Reference:
					array[0] = 57;
					break;
				case ReferenceKind.Value:
					array[0] = 89;
					break;
				case ReferenceKind.Array:
					array[0] = 121;
					break;
				}
			}
			return array;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode.InvalidFormula, lastError);
		}
	}

	/// <summary>
	/// Works like the lookup part of WriteNameReference, but it always switches the buffer to Biff8
	/// first and skips the RecordSource and AreaReference checks.
	/// </summary>
	private byte[] WriteSheetReference(FormulaBuffer buffer, string name, ReferenceKind kind)
	{
		buffer.qpy(BiffVersion.Biff8);
		cellTable.srl();
		try
		{
			ReferenceLookup lookup = cellTable.sql();
			int sheetIndex = -1;
			if (worksheet != null)
			{
				sheetIndex = worksheet.tos().afnu().lhf();
			}
			int[] position = lookup.qet(sheetIndex, name, true, true);
			int bookIndex = position[0];
			int nameIndex = position[1];
			byte[] array;
			if (bookIndex == -1)
			{
				array = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
				switch (kind)
				{
				case ReferenceKind.Reference:
					array[0] = 35;
					break;
				case ReferenceKind.Value:
					// A Value request gives 35, the Reference byte, when the buffer reports Biff8,
					// and 67 otherwise.
					if (buffer.qqc() != BiffVersion.Biff8)
					{
						array[0] = 67;
					}
					else
					{
						array[0] = 35;
					}
					break;
				case ReferenceKind.Array:
					array[0] = 99;
					break;
				}
			}
			else
			{
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
				switch (kind)
				{
				case ReferenceKind.Reference:
					array[0] = 57;
					break;
				case ReferenceKind.Value:
					array[0] = 89;
					break;
				case ReferenceKind.Array:
					array[0] = 121;
					break;
				}
			}
			return array;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode.InvalidFormula, lastError);
		}
	}

	private bool IsBracketedName(string text)
	{
		// Needs at least two characters to be true: "[" alone is false and "[]" is true.
		return text.Length > 0 && text[0] == '[' && text[text.Length - 1] == ']';
	}

	private bool IsPlainSheetName(string text)
	{
		return text.Length > 0 && text[0] != '\'' && text.IndexOf('|') != -1;
	}

	private bool HasSheetSeparator(string text)
	{
		// Scans from the end, so the last '!' or ':' decides. "A!B:C" is false, "A:B!C" is true,
		// and text with neither character is true.
		for (int i = text.Length - 1; i >= 0; i--)
		{
			char c = text[i];
			if (c == '!')
			{
				return true;
			}
			if (c == ':')
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// A name in the local book is resolved through qeu. For any other book the name is matched
	/// without regard to case among that book's defined names and added when missing, so this can
	/// grow the book's name list.
	/// </summary>
	internal static byte[] BuildNameReference(CellTable table, int bookIndex, int sheetIndex, int scope, string name, BiffVersion version, ReferenceKind kind)
	{
		int localBook = table.srl();
		int nameIndex = -1;
		if (bookIndex == localBook)
		{
			nameIndex = table.sql().qeu(scope, name);
		}
		else
		{
			if (name.Length > 2 && name[0] == '\'')
			{
				// When the name is longer than two characters and starts with a quote, the first
				// and last characters are dropped.
				name = name.Substring(1, name.Length - 2);
			}
			name = name.ToUpper();
			RecordGroup book = table.sqx().aitv(bookIndex);
			for (int i = 0; i < book.ancd().Count; i++)
			{
				DefinedName definedName = (DefinedName)book.ancd()[i];
				if (definedName.awkc().ToUpper() == name)
				{
					// The loop does not stop at a match, so the last matching name wins.
					nameIndex = i;
				}
			}
			if (nameIndex == -1)
			{
				DefinedName added = new DefinedName(book);
				added.awjw(name);
				nameIndex = book.ancd().Add(added);
			}
		}
		byte[] array = new byte[7];
		switch (kind)
		{
		case ReferenceKind.Reference:
			array[0] = 57;
			break;
		case ReferenceKind.Value:
			array[0] = 89;
			break;
		case ReferenceKind.Array:
			array[0] = 121;
			break;
		}
		Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
		return array;
	}

	/// <summary>
	/// Returns {bookIndex, referenceIndex}. A book that is not found is appended as an external
	/// book, so repeated calls reuse it instead of adding it again.
	/// </summary>
	private static int[] ResolveCellAddress(CellTable table, string bookName, string sheetName, bool option)
	{
		int bookIndex = 0;
		int referenceIndex = 0;
		CellRangeResolver books = table.sqx();
		bookName = RecordGroup.ancc(bookName, NameCompareMode.Default);
		bool found = false;
		if (books != null)
		{
			if (NameRules.azyd(bookName))
			{
				bookIndex = int.Parse(bookName);
				RecordGroup indexedBook = books.aitv(bookIndex);
				// The book's own name is passed, so the name comparison in FindSheetIndex always
				// matches. A null result falls back to sheet 0.
				int[] indexedSheet = FindSheetIndex(table, indexedBook, indexedBook.ancg(), sheetName, bookIndex);
				int sheetIndex = indexedSheet != null ? indexedSheet[0] : 0;
				referenceIndex = table.sri().lvo(bookIndex, sheetIndex);
				return new int[] { bookIndex, referenceIndex };
			}
			for (int i = 0; i < books.Count; i++)
			{
				RecordGroup book = books.aitv(i);
				if (!book.anck())
				{
					continue;
				}
				int[] sheet = FindSheetIndex(table, book, bookName, sheetName, i);
				found = sheet != null;
				if (found)
				{
					bookIndex = i;
					referenceIndex = table.sri().lvo(i, sheet[0]);
					break;
				}
			}
		}
		if (found)
		{
			return new int[] { bookIndex, referenceIndex };
		}
		if (table.sqx() == null)
		{
			table.sqg(new CellRangeResolver());
			RecordGroup internalBook = new RecordGroup();
			internalBook.ancc(CellType.Internal);
			table.sqx().aitw(internalBook);
		}
		RecordGroup externalBook = new RecordGroup();
		externalBook.ancc(CellType.External);
		externalBook.ancj(bookName);
		// The new book's index is the count before adding it. With two books already present, it
		// gets index 2.
		bookIndex = table.sqx().Count;
		table.sqx().aitw(externalBook);
		// With no sheet name, the book gets a single placeholder sheet, and its reference entry
		// uses 65534 for both sheet values.
		if (sheetName == null || sheetName == "")
		{
			externalBook.ancc(new string[]
			{
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("暯", 1)
			});
			referenceIndex = table.sri().lvo((ushort)(table.sqx().Count - 1), (ushort)65534, (ushort)65534);
		}
		else
		{
			externalBook.ancc(new string[] { sheetName });
			referenceIndex = table.sri().lvo((ushort)(table.sqx().Count - 1), (ushort)0, (ushort)0);
		}
		return new int[] { bookIndex, referenceIndex };
	}

	/// <summary>
	/// Returns null when the book name differs, ignoring case. Otherwise it returns a one-element
	/// array holding the sheet index.
	/// </summary>
	private static int[] FindSheetIndex(CellTable table, RecordGroup book, string bookName, string sheetName, int bookIndex)
	{
		if (string.Compare(book.ancg(), bookName, true) != 0)
		{
			return null;
		}
		if (sheetName == null || sheetName == "")
		{
			// If the two-argument lvo reports -1, the 65534 entry is added, so repeated calls do
			// not add duplicates.
			if (table.sri().lvo((int)(ushort)bookIndex, 65534) == -1)
			{
				table.sri().lvo((ushort)bookIndex, (ushort)65534, (ushort)65534);
			}
			return new int[] { 65534 };
		}
		sheetName = sheetName.ToUpper();
		int index = -1;
		bool found = false;
		for (int i = 0; i < book.ancf().Length; i++)
		{
			if (book.ancf()[i].ToUpper() == sheetName.ToUpper())
			{
				index = i;
				found = true;
				break;
			}
		}
		// A missing sheet is appended under its uppercased name and gets a reference entry that
		// uses its new index for both sheet values.
		if (!found)
		{
			book.ance(sheetName);
			index = book.ancf().Length - 1;
			table.sri().lvo((ushort)bookIndex, (ushort)index, (ushort)index);
		}
		return new int[] { index };
	}
}
