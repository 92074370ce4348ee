/*
 * Turns parsed formula nodes for functions, defined names and external names into small byte
 * records: a leading class byte, then little-endian index fields copied in with BitConverter.
 * WriteExpression chooses between a built-in function record and the user-function path through
 * EncodeAddInFunction. EncodeReference and EncodeAddInFunction look names up through the
 * workbook's name table. The static helpers BuildNameRecord, FindSheetRange and
 * FindOrAddSheetIndex find or append external-book entries, sheet segments and index entries so
 * that a record can point at them. For each of the three operand classes, a record kind uses its
 * own leading byte, and those bytes step by 32 (33/65/97, 35/67/99, 57/89/121).
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellAddressParser
{
	private TextAlignment2[] WriteExpression(RecordNode node, TextAlignment2 operandClass, CalcOption option)
	{
		string name = node.Name;
		// The prefix is removed only when present, so the lookup below sees the same name either
		// way.
		if (name.StartsWith(RecordTableEnumerator.b("", 15)))
		{
			name = name.Substring(RecordTableEnumerator.b("", 15).Length);
		}

		FormulaToken2 token = FormulaToken2.akpn(name, option);
		// A token whose akoq is 480 is handled as if no built-in token was found, so it goes down
		// the user-function path.
		if (token != null && token.akoq == 480)
		{
			token = null;
		}

		if (token == null)
		{
			node.Kind = OperandKind2.UserFunction;
			node.Data = EncodeAddInFunction(node, node.Caption, operandClass);
			return FormulaToken2.akox;
		}

		if (token.akoq == 255)
		{
			node.Kind = OperandKind2.UserFunction;
			WriteExternalSheet(node, node.Caption, operandClass);
			return token.akou;
		}

		// When akos equals akot, the record has three bytes: class byte, then two id bytes.
		// Otherwise it has four bytes, with the argument count at index 1.
		if (token.akos == token.akot)
		{
			node.Data = new byte[3];
			// When mcq() is true, the class byte is 33 whatever operandClass is.
			if (mcq())
			{
				node.Data[0] = 33;
			}
			else
			{
				switch (operandClass)
				{
					case TextAlignment2.Reference:
						node.Data[0] = 33;
						break;
					case TextAlignment2.Value:
						// A Value operand gets the array byte (97) only when the token's own class
						// is Array and the node has a parent; a top-level node keeps 65.
						if (token.akov != TextAlignment2.Array || node.Parent == null)
						{
							node.Data[0] = 65;
						}
						else
						{
							node.Data[0] = 97;
						}
						break;
					case TextAlignment2.Array:
						node.Data[0] = 97;
						break;
				}
			}
			// The first two bytes of the BitConverter form of akoq become the token id at offsets
			// 1–2.
			Array.Copy(BitConverter.GetBytes(token.akoq), 0, node.Data, 1, 2);
			return token.akou;
		}

		node.Data = new byte[4];
		// Any operandClass outside these three cases leaves byte 0 at zero.
		switch (operandClass)
		{
			case TextAlignment2.Reference:
				node.Data[0] = 34;
				break;
			case TextAlignment2.Value:
				node.Data[0] = 66;
				break;
			case TextAlignment2.Array:
				node.Data[0] = 98;
				break;
		}
		if (node.Children != null && node.Children.Count != 0)
		{
			// The count is cast to byte, so 256 children would be written as 0. With no children,
			// the byte stays 0.
			node.Data[1] = (byte)node.Children.Count;
		}
		Array.Copy(BitConverter.GetBytes(token.akoq), 0, node.Data, 2, 2);
		return token.akou;
	}

	private byte[] EncodeReference(RecordNode node, string name, TextAlignment2 operandClass)
	{
		byte[] retValue = null;
		byte[] data;

		workbook.tdw();
		try
		{
			// When the workbook's tcm() is a BindingContext or a DefinedName, the name resolves to
			// a 4-byte index and the name table is not used.
			if (workbook.tcm() != null && workbook.tcm() is BindingContext)
			{
				BindingContext context = (BindingContext)workbook.tcm();
				int index = -1;
				index = context.amfh(name);
				if (index == -1)
				{
					// This exception is raised inside the try, so the catch below replaces it with
					// an InvalidFormula error that carries errorMessage.
					throw new FormulaException(ErrorCode3.UnknownName, RecordTableEnumerator.b("", 14));
				}
				data = new byte[6];
				data[0] = 24;
				data[1] = 29;
				Array.Copy(BitConverter.GetBytes(index), 0, data, 2, 4);
				retValue = data;
				return retValue;
			}

			if (workbook.tcm() != null && workbook.tcm() is DefinedName)
			{
				DefinedName definedName = (DefinedName)workbook.tcm();
				int index = -1;
				index = definedName.FindReferenceIndex(name);
				if (index == -1)
				{
					throw new FormulaException(ErrorCode3.UnknownName, RecordTableEnumerator.b("", 14));
				}
				data = new byte[6];
				data[0] = 24;
				data[1] = 29;
				Array.Copy(BitConverter.GetBytes(index), 0, data, 2, 4);
				retValue = data;
				return retValue;
			}

			if (node.Kind == OperandKind2.Name)
			{
				node.Kind = OperandKind2.UserFunction;
			}

			NameTable2 nameTable = workbook.tcs();
			// Without a host, the lookup uses sheet index -1.
			int sheetIndex = host == null ? -1 : host.uay().agqk().lqs();
			int[] found = nameTable.qqi(sheetIndex, name, node.Kind == OperandKind2.UserFunction, true);
			// qqi returns a pair: the extern index, which is -1 when the name is local, and the
			// zero-based name index.
			int externIndex = found[0];
			int nameIndex = found[1];

			if (externIndex != -1)
			{
				data = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, data, 1, 2);
				// Name indices are stored one-based: a nameIndex of 0 is written as 1.
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
				switch (operandClass)
				{
					case TextAlignment2.Reference:
						data[0] = 57;
						break;
					case TextAlignment2.Value:
						data[0] = 89;
						break;
					case TextAlignment2.Array:
						data[0] = 121;
						break;
				}
			}
			else
			{
				// A local name uses a 5-byte record. Bytes 3–4 remain zero.
				data = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
				switch (operandClass)
				{
					case TextAlignment2.Reference:
						data[0] = 35;
						break;
					case TextAlignment2.Value:
						data[0] = 67;
						break;
					case TextAlignment2.Array:
						data[0] = 99;
						break;
				}
			}
			retValue = data;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
		}

		return retValue;
	}

	private byte[] EncodeAddInFunction(RecordNode node, string name, TextAlignment2 operandClass)
	{
		byte[] retValue = null;
		byte[] data;

		// Kind is set before the lookup, so qqi is always asked for a function name.
		node.Kind = OperandKind2.UserFunction;
		workbook.tdw();
		try
		{
			NameTable2 nameTable = workbook.tcs();
			int sheetIndex = host == null ? -1 : host.uay().agqk().lqs();
			int[] found = nameTable.qqi(sheetIndex, name, true, true);
			int externIndex = found[0];
			int nameIndex = found[1];

			if (externIndex != -1)
			{
				data = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, data, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
				switch (operandClass)
				{
					case TextAlignment2.Reference:
						data[0] = 57;
						break;
					case TextAlignment2.Value:
						data[0] = 89;
						break;
					case TextAlignment2.Array:
						data[0] = 121;
						break;
				}
			}
			else
			{
				data = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
				switch (operandClass)
				{
					case TextAlignment2.Reference:
						data[0] = 35;
						break;
					case TextAlignment2.Value:
						// Because Kind was set to UserFunction on entry, a Value operand here gets
						// 35, the same byte as Reference.
						if (node.Kind != OperandKind2.UserFunction)
						{
							data[0] = 67;
						}
						else
						{
							data[0] = 35;
						}
						break;
					case TextAlignment2.Array:
						data[0] = 99;
						break;
				}
			}
			retValue = data;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode3.InvalidFormula, errorMessage);
		}

		return retValue;
	}

	private bool IsBracketedName(string name)
	{
		// A name counts as bracketed only when it has at least two characters, starts with '[' and
		// ends with ']'.
		if (name.Length <= 0)
		{
			return false;
		}
		if (name[0] != '[')
		{
			return false;
		}
		if (name[name.Length - 1] != ']')
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true for a non-empty name that does not start with a quote and contains '|'.
	/// </summary>
	private bool IsPlainName(string name)
	{
		if (name.Length <= 0)
		{
			return false;
		}
		if (name[0] == '\'')
		{
			return false;
		}
		if (name.IndexOf('|') == -1)
		{
			return false;
		}
		return true;
	}

	private bool HasSheetSeparator(string text)
	{
		// Scans from the end. For "Sheet1!A1:B2" the ':' is met first, so the result is false. For
		// "Sheet1!A1" the result is true. Text with neither character, including an empty string,
		// also gives true.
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

	internal static byte[] BuildNameRecord(Workbook2 book, int supBookIndex, int externSheetIndex, int scopeIndex, string name, OperandKind2 kind, TextAlignment2 operandClass)
	{
		int currentIndex = book.tdw();
		byte[] retValue = null;
		int nameIndex = -1;

		// When supBookIndex matches the value from tdw(), the name is resolved in the workbook's
		// own name table. Otherwise it is found in, or added to, the external book's entries.
		if (supBookIndex == currentIndex)
		{
			nameIndex = book.tcs().qqk(scopeIndex, name);
		}
		else
		{
			if (name.Length > 2 && name[0] == '\'')
			{
				// Removes the first and last characters, so "'Rate'" becomes "Rate". The closing
				// quote is not checked.
				name = name.Substring(1, name.Length - 2);
			}
			name = name.ToUpper();
			FilePath path = book.tel().GetEntry(supBookIndex);
			if (path.Entries.Count > 0)
			{
				for (int i = 0; i < path.Entries.Count; i++)
				{
					ExternalName externalName = (ExternalName)path.Entries[i];
					// Names are compared in upper case. The loop does not stop at a match, so if
					// names repeat, the last matching entry wins.
					if (externalName.axux().ToUpper() == name)
					{
						nameIndex = i;
					}
				}
			}
			if (nameIndex == -1)
			{
				ExternalName newName = new ExternalName(path);
				newName.axut(name);
				// A new external name is stored in upper case, and its position from Add becomes
				// the index.
				nameIndex = path.Entries.Add(newName);
			}
		}

		retValue = new byte[7];
		switch (operandClass)
		{
			case TextAlignment2.Reference:
				retValue[0] = 57;
				break;
			case TextAlignment2.Value:
				retValue[0] = 89;
				break;
			case TextAlignment2.Array:
				retValue[0] = 121;
				break;
		}
		// The externSheetIndex passed in goes straight into bytes 1–2, and the one-based name
		// index goes into bytes 3–4.
		Array.Copy(BitConverter.GetBytes((ushort)externSheetIndex), 0, retValue, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, retValue, 3, 2);
		return retValue;
	}

	private static int[] FindSheetRange(Workbook2 book, string fileName, string sheetName, bool createIfMissing)
	{
		int supBookIndex = 0;
		int sheetIndex = 0;
		EntryCollection3 entries = book.tel();
		fileName = FilePath.NormalizePath(fileName, AttributeFlags2.None);
		bool found = false;
		FilePath path;

		if (entries != null)
		{
			// When bbkf accepts fileName, the text is parsed as an entry index and used directly.
			// If no sheet index comes back, sheet index 0 is used.
			if (NameValidator.bbkf(fileName))
			{
				supBookIndex = int.Parse(fileName);
				path = entries.GetEntry(supBookIndex);
				int[] result = FindOrAddSheetIndex(book, path, path.Path, sheetName, supBookIndex);
				int index = result != null ? result[0] : 0;
				sheetIndex = book.tds().mfa(supBookIndex, index);
				return new int[] { supBookIndex, sheetIndex };
			}

			for (int i = 0; i < entries.Count; i++)
			{
				path = entries.GetEntry(i);
				if (!path.IsEmpty)
				{
					continue;
				}
				int[] result = FindOrAddSheetIndex(book, path, fileName, sheetName, i);
				found = result != null;
				if (found)
				{
					supBookIndex = i;
					sheetIndex = book.tds().mfa(i, result[0]);
					break;
				}
			}
		}

		if (!found)
		{
			// An empty entry collection is created first with a Self entry, so the first external
			// book gets index 1.
			if (book.tel() == null)
			{
				book.tcn(new EntryCollection3());
				FilePath selfPath = new FilePath();
				selfPath.Mode = ValueKind6.Self;
				book.tel().AppendEntry(selfPath);
			}

			path = new FilePath();
			path.Mode = ValueKind6.External;
			path.Path = fileName;
			// The count is read before the append, so it equals the new entry's position.
			supBookIndex = book.tel().Count;
			book.tel().AppendEntry(path);

			if (sheetName == null || sheetName == "")
			{
				path.Segments = new string[] { RecordTableEnumerator.b("", 11) };
				// With no sheet name, one placeholder segment is stored and both sheet values sent
				// to mfa are 65534.
				sheetIndex = book.tds().mfa((ushort)(book.tel().Count - 1), (ushort)65534, (ushort)65534);
			}
			else
			{
				path.Segments = new string[] { sheetName };
				sheetIndex = book.tds().mfa((ushort)(book.tel().Count - 1), (ushort)0, (ushort)0);
			}
		}

		return new int[] { supBookIndex, sheetIndex };
	}

	private static int[] FindOrAddSheetIndex(Workbook2 book, FilePath path, string fileName, string sheetName, int supBookIndex)
	{
		int sheetIndex = -1;

		// Paths are compared case-insensitively. A null return tells the caller this entry is for
		// another file.
		if (string.Compare(path.Path, fileName, true) != 0)
		{
			return null;
		}

		bool found = false;
		if (sheetName == null || sheetName == "")
		{
			// With no sheet name, an entry for 65534 is added only if mfa does not already report
			// one, and 65534 is returned.
			int index = book.tds().mfa((int)(ushort)supBookIndex, 65534);
			if (index == -1)
			{
				book.tds().mfa((ushort)supBookIndex, (ushort)65534, (ushort)65534);
			}
			sheetIndex = 65534;
		}
		else
		{
			// The sheet name is upper-cased before the search, so a segment appended below is
			// stored in upper case.
			sheetName = sheetName.ToUpper();
			for (int i = 0; i < path.Segments.Length; i++)
			{
				if (path.Segments[i].ToUpper() == sheetName)
				{
					sheetIndex = i;
					found = true;
					break;
				}
			}
			if (!found)
			{
				path.AddSegment(sheetName);
				sheetIndex = path.Segments.Length - 1;
				// A new segment's position is registered with mfa as both the first and the last
				// sheet.
				book.tds().mfa((ushort)supBookIndex, (ushort)sheetIndex, (ushort)sheetIndex);
			}
		}

		return new int[] { sheetIndex };
	}
}
