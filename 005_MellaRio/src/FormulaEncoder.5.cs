/*
 * Turns parsed formula nodes for functions and names into short byte tokens. ParseTokenTypes looks
 * a function name up in FormulaToken2, writes a fixed- or variable-argument token into the node's
 * data, and returns the alignment each argument should be parsed with. Names it cannot resolve go
 * to EncodeReferenceToken or WriteNamedEntry. EncodeNameToken and EncodeReferenceToken look names
 * up in the workbook's name table and pick a five-byte local or seven-byte external form, and
 * EncodeExternalSheet builds the seven-byte form for a given book, adding a missing external name.
 * Most first bytes come from a triple chosen by the Reference, Value or Array alignment.
 */
using System;

internal partial class FormulaEncoder
{
	/// <summary>
	/// Sets the node's kind and data and returns the alignments the caller should use for the
	/// node's children; an empty array comes back when nothing is known about the arguments.
	/// </summary>
	private TextAlignment2[] ParseTokenTypes(RecordNode node, TextAlignment2 alignment, CalcOption option)
	{
		string name = node.get_Name();
		bool hasNamePrefix = false;
		bool hasFunctionPrefix = false;

		// Only one prefix is stripped, and the first test that matches wins; its flag tells later
		// steps whether the caption also carries that prefix.
		if (name.StartsWith(""))
		{
			name = name.Substring("".Length);
			hasFunctionPrefix = true;
		}
		else if (name.StartsWith(""))
		{
			name = name.Substring("".Length);
			hasNamePrefix = true;
		}

		FormulaToken2 token = FormulaToken2.Find(name, option);
		// A token flagged by RequiresPrefix is not encoded as a built-in: the caption gains the
		// prefix if it lacked it, and the node falls through to the name path below.
		if (token != null && FormulaToken2.RequiresPrefix((int)token.Code))
		{
			if (!hasFunctionPrefix)
			{
				node.Caption = "" + node.Caption;
			}
			token = null;
		}

		if (token == null)
		{
			node.set_Kind(OperandKind2.Function);
			// The caption, not the local name, is cut by the prefix length, and the entry is
			// written by name with no argument types.
			if (hasNamePrefix)
			{
				node.Caption = node.Caption.Substring("".Length);
				WriteNamedEntry(node, node.Caption, alignment);
				return FormulaToken2.EmptyTypes;
			}

			// An unknown function is encoded as a name reference, and two special names then get
			// argument alignments by position.
			node.set_Data(EncodeReferenceToken(node, node.Caption, alignment));
			if (name == "")
			{
				TextAlignment2[] alternating = new TextAlignment2[node.get_Children().Count];
				// Example: four children give Reference, Value, Reference, Value, because even
				// indexes map to Reference.
				for (int index = 0; index < alternating.Length; index++)
				{
					alternating[index] = (index % 2 != 0) ? TextAlignment2.Value : TextAlignment2.Reference;
				}
				return alternating;
			}
			if (name == "")
			{
				TextAlignment2[] values = new TextAlignment2[node.get_Children().Count];
				for (int index = 0; index < values.Length; index++)
				{
					values[index] = TextAlignment2.Value;
				}
				return values;
			}
			return FormulaToken2.EmptyTypes;
		}

		// Code 255 is written through WriteNamedEntry like a name, yet it still returns its own
		// argument types.
		if (token.Code == 255)
		{
			node.set_Kind(OperandKind2.Function);
			WriteNamedEntry(node, node.Caption, alignment);
			return token.ArgumentTypes;
		}

		// A fixed argument count needs no count byte, so the token is three bytes: a kind byte,
		// then the code.
		if (token.MinArgs == token.MaxArgs)
		{
			node.set_Data(new byte[3]);
			// IsDirty forces the reference variant whatever the alignment.
			if (IsDirty())
			{
				node.get_Data()[0] = 33;
			}
			else
			{
				switch (alignment)
				{
					case TextAlignment2.Reference:
						node.get_Data()[0] = 33;
						break;
					case TextAlignment2.Value:
						// An array-returning function with no parent still gets the value byte;
						// when nested, it takes the array byte.
						if (token.ReturnType != TextAlignment2.Array || node.get_Parent() == null)
						{
							node.get_Data()[0] = 65;
						}
						else
						{
							node.get_Data()[0] = 97;
						}
						break;
					case TextAlignment2.Array:
						node.get_Data()[0] = 97;
						break;
				}
			}
			// Copies the first two bytes of the code's BitConverter form, which are the low-order
			// bytes on a little-endian machine.
			Array.Copy(BitConverter.GetBytes(token.Code), 0, node.get_Data(), 1, 2);
			return token.ArgumentTypes;
		}

		// Variable-argument tokens are four bytes: kind byte, argument count, then the code at
		// offset 2. When children are null or empty, the count stays zero.
		node.set_Data(new byte[4]);
		switch (alignment)
		{
			case TextAlignment2.Reference:
				node.get_Data()[0] = 34;
				break;
			case TextAlignment2.Value:
				node.get_Data()[0] = 66;
				break;
			case TextAlignment2.Array:
				node.get_Data()[0] = 98;
				break;
		}
		if (node.get_Children() != null && node.get_Children().Count != 0)
		{
			// The count is cast to byte, so more than 255 children would wrap.
			node.get_Data()[1] = (byte)node.get_Children().Count;
		}
		Array.Copy(BitConverter.GetBytes(token.Code), 0, node.get_Data(), 2, 2);
		return token.ArgumentTypes;
	}

	/// <summary>
	/// Resolves a name in one of two ways. If the formula context is a binding or a defined name,
	/// the result is a six-byte form holding a four-byte index. Otherwise the lookup uses the
	/// workbook's name table, scoped to the current cell's sheet.
	/// </summary>
	private byte[] EncodeNameToken(RecordNode node, string name, TextAlignment2 alignment)
	{
		byte[] data = null;
		byte[] result;
		Book.GetBookIndex();
		string upperName = name.ToUpper();
		try
		{
			if (Book.GetFormulaContext() != null && Book.GetFormulaContext() is BindingContext)
			{
				BindingContext context = (BindingContext)Book.GetFormulaContext();
				int bindingIndex = -1;
				bindingIndex = context.IndexOf(name);
				if (bindingIndex == -1)
				{
					throw new FormulaException(ErrorCode3.NameNotFound, "");
				}
				data = new byte[6];
				data[0] = 24;
				data[1] = 29;
				Array.Copy(BitConverter.GetBytes(bindingIndex), 0, data, 2, 4);
				result = data;
				return result;
			}
			if (Book.GetFormulaContext() != null && Book.GetFormulaContext() is DefinedName)
			{
				DefinedName definedName = (DefinedName)Book.GetFormulaContext();
				int referenceIndex = -1;
				referenceIndex = definedName.FindReferenceIndex(name);
				if (referenceIndex == -1)
				{
					throw new FormulaException(ErrorCode3.NameNotFound, "");
				}
				data = new byte[6];
				data[0] = 24;
				data[1] = 29;
				Array.Copy(BitConverter.GetBytes(referenceIndex), 0, data, 2, 4);
				result = data;
				return result;
			}

			// A Name node is switched to Function before lookup, so FindName is asked for a
			// function-style entry.
			if (node.get_Kind() == OperandKind2.Name)
			{
				node.set_Kind(OperandKind2.Function);
			}

			NameTable2 nameTable = Book.GetNameTable();
			// Without a current cell the sheet index is -1.
			int sheetIndex = (cell == null) ? -1 : cell.GetOwner().GetSheet().GetIndex();
			int[] found = nameTable.FindName(sheetIndex, upperName, node.get_Kind() == OperandKind2.Function, true);
			int externalIndex = found[0];
			int nameIndex = found[1];

			if (externalIndex == -1)
			{
				data = new byte[5];
				// The name index is stored one-based: index 0 becomes 1, written as bytes 1, 0 on
				// a little-endian machine.
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
				switch (alignment)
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
			else
			{
				// External names take seven bytes: the external index at offset 1 and the
				// one-based name index at offset 3.
				data = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externalIndex), 0, data, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
				switch (alignment)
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

			// The flag is only ever set here. It goes from false to true when the found entry's
			// stored formula is longer than 8 bytes and holds the two marker bytes at offsets 4
			// and 5.
			if (!hasPrefixWritten)
			{
				CellReference4 entry = Book.GetNameTable().GetEntry(nameIndex);
				byte[] formula = entry.GetFormulaBytes();
				if (formula != null && formula.Length > 8 && formula[4] == 25 && formula[5] == 1)
				{
					hasPrefixWritten = true;
				}
			}
			result = data;
		}
		catch (Exception)
		{
			// Every failure in the try, including the NameNotFound exceptions above, surfaces as a
			// syntax error carrying ErrorMessage.
			throw new FormulaException(ErrorCode3.SyntaxError, ErrorMessage);
		}
		return result;
	}

	/// <summary>
	/// Uses the same local or external layout as EncodeNameToken. Unlike it, this method marks the
	/// node as Function first and searches for a function-style entry with the name as given,
	/// without upper-casing.
	/// </summary>
	private byte[] EncodeReferenceToken(RecordNode node, string name, TextAlignment2 alignment)
	{
		byte[] data = null;
		byte[] result;
		node.set_Kind(OperandKind2.Function);
		Book.GetBookIndex();
		try
		{
			NameTable2 nameTable = Book.GetNameTable();
			int sheetIndex = (cell == null) ? -1 : cell.GetOwner().GetSheet().GetIndex();
			int[] found = nameTable.FindName(sheetIndex, name, true, true);
			int externalIndex = found[0];
			int nameIndex = found[1];

			if (externalIndex == -1)
			{
				data = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
				switch (alignment)
				{
					case TextAlignment2.Reference:
						data[0] = 35;
						break;
					case TextAlignment2.Value:
						if (node.get_Kind() != OperandKind2.Function)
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
			else
			{
				data = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externalIndex), 0, data, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
				switch (alignment)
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
			result = data;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode3.SyntaxError, ErrorMessage);
		}
		return result;
	}

	/// <summary>
	/// True when the text ends in ']'; empty text gives false.
	/// </summary>
	private bool IsStructuredReference(string text)
	{
		if (text.Length <= 0)
		{
			return false;
		}
		return text[text.Length - 1] == ']';
	}

	/// <summary>
	/// True for text that contains a '|' and does not start with a single quote; empty text gives
	/// false.
	/// </summary>
	private bool IsUnquotedName(string text)
	{
		if (text.Length <= 0)
		{
			return false;
		}
		if (text[0] == '\'')
		{
			return false;
		}
		return text.IndexOf('|') != -1;
	}

	/// <summary>
	/// Scans right to left, skipping quoted spans; it returns true at the first '!' and false at
	/// the first ':' outside quotes. Example: "A1:B2" returns false at ':', while "'x:y'" skips the
	/// quoted span, finds neither, and returns true.
	/// </summary>
	private bool ContainsSheetPrefix(string text)
	{
		int index = text.Length - 1;
		while (index >= 0)
		{
			char current = text[index];
			if (current == '!')
			{
				return true;
			}
			if (current == '"' || current == '\'')
			{
				char quote = current;
				index--;
				while (index >= 0 && text[index] != quote)
				{
					index--;
				}
			}
			else if (current == ':')
			{
				return false;
			}
			index--;
		}
		return true;
	}

	/// <summary>
	/// Builds a seven-byte external name token from the reference index and a one-based name index.
	/// For the workbook's own index, the name comes from its name table. For another book, the name
	/// is unquoted, upper-cased and matched case-insensitively against that book's external names.
	/// </summary>
	internal static byte[] EncodeExternalSheet(Workbook2 book, int bookIndex, int referenceIndex, int sheetIndex, string name, OperandKind2 kind, TextAlignment2 alignment)
	{
		int ownIndex = book.GetBookIndex();
		byte[] data = null;
		int nameIndex = -1;

		if (bookIndex == ownIndex)
		{
			nameIndex = book.GetNameTable().GetNameIndex(sheetIndex, name);
		}
		else
		{
			if (name.Length > 2 && name[0] == '\'')
			{
				// Drops the first and last characters, so "'ab'" becomes "AB" after upper-casing.
				name = name.Substring(1, name.Length - 2);
			}
			name = name.ToUpper();
			FilePath path = book.GetExternalBooks().GetPath(bookIndex);
			if (path.Entries().Count > 0)
			{
				for (int index = 0; index < path.Entries().Count; index++)
				{
					ExternalName entry = (ExternalName)path.Entries()[index];
					// There is no break, so if several entries match, the last one's index is
					// kept.
					if (entry.GetName().ToUpper() == name)
					{
						nameIndex = index;
					}
				}
			}
			if (nameIndex == -1)
			{
				ExternalName added = new ExternalName(path);
				added.SetName(name);
				// The position returned by Add becomes the index, so the new name is encoded at
				// once.
				nameIndex = path.Entries().Add(added);
			}
		}

		data = new byte[7];
		switch (alignment)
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
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, data, 1, 2);
		// If the lookup yields -1, the stored value is 0.
		Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
		return data;
	}
}
