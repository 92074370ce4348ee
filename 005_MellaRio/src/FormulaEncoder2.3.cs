/*
 * Encodes parsed formula nodes as token byte arrays. EncodeOperands strips at most one
 * SeperatorConst prefix from a function node's text, resolves the bare name through
 * FormulaToken4.Find and writes the function token into node.Tokens. It returns the classes its
 * arguments should be encoded with, and hands unresolved names to RegisterName or EncodeReference.
 * EncodeName, EncodeReference and EncodeExternalName search a name table or external book and emit
 * a five-, six- or seven-byte token whose first byte follows the requested token class. EncodeName
 * also sets the shared isDirty flag, which nothing here clears.
 */
using System;

internal partial class FormulaEncoder2
{
	private ElementDescriptor[] EncodeOperands(FormulaNode node, ElementDescriptor tokenClass, ParseOptions2 options)
	{
		FormulaToken4 function;
		string str;

		str = node.GetTrimmedText();
		bool isD = false;
		bool isB = false;
		// Only one prefix is removed; isD or isB records which one. str holds the bare name for
		// lookup while node.Text keeps the original spelling.
		if (str.StartsWith(SeperatorConst.D))
		{
			str = str.Substring(SeperatorConst.D.Length);
			isD = true;
		}
		else if (str.StartsWith(SeperatorConst.ARG_SEPERATOR))
		{
			str = str.Substring(SeperatorConst.ARG_SEPERATOR.Length);
			isB = true;
		}

		function = FormulaToken4.Find(str, options);
		// A match that IsPrefixed reports is treated as not found, and node.Text gains the D
		// prefix if it lacked it, so it is encoded as a name below.
		if (function != null && FormulaToken4.IsPrefixed((int)function.Index))
		{
			if (!isD)
			{
				node.Text = SeperatorConst.D + node.Text;
			}
			function = null;
		}

		if (function == null)
		{
			// With the ARG_SEPERATOR prefix, that prefix is cut from node.Text and the name is
			// registered, with no argument classes returned.
			if (isB)
			{
				node.Kind = NodeKind.FunctionName;
				node.Text = node.Text.Substring(SeperatorConst.ARG_SEPERATOR.Length);
				RegisterName(node, node.Text, tokenClass);
				return FormulaToken4.NoArguments;
			}

			node.Kind = NodeKind.FunctionName;
			node.Tokens = EncodeReference(node, node.Text, tokenClass);
			// The bare name picks argument classes: for B, even positions are Reference and odd
			// ones Value, so three arguments give Reference, Value, Reference; for ARG_SEPERATOR
			// all are Value; otherwise none.
			switch (str)
			{
				case SeperatorConst.B:
					ElementDescriptor[] alternating = new ElementDescriptor[node.Arguments.Count];
					for (int i = 0; i < alternating.Length; i++)
						alternating[i] = i % 2 != 0 ? ElementDescriptor.Value : ElementDescriptor.Reference;
					return alternating;
				case SeperatorConst.ARG_SEPERATOR:
					ElementDescriptor[] values = new ElementDescriptor[node.Arguments.Count];
					for (int i = 0; i < values.Length; i++)
						values[i] = ElementDescriptor.Value;
					return values;
				default:
					return FormulaToken4.NoArguments;
			}
		}

		// Index 255 gets no function token; the node is registered as a name, and the table's
		// argument classes are still returned.
		if (function.Index == 255)
		{
			node.Kind = NodeKind.FunctionName;
			RegisterName(node, node.Text, tokenClass);
			return function.ArgumentClasses;
		}

		// Fixed-arity functions take three bytes: a type byte, then the first two bytes
		// BitConverter yields for Index.
		if (function.MinArgs == function.MaxArgs)
		{
			node.Tokens = new byte[3];
			// IsVolatile forces the same type byte as the Reference class, whatever tokenClass is.
			if (IsVolatile)
			{
				node.Tokens[0] = 0x21;
			}
			else
			{
				switch (tokenClass)
				{
					case ElementDescriptor.Reference:
						node.Tokens[0] = 0x21;
						break;
					case ElementDescriptor.Value:
						// In Value context, an array-returning function whose node has an
						// ArrayOwner gets the Array byte instead.
						node.Tokens[0] = function.ReturnClass == ElementDescriptor.Array && node.ArrayOwner != null ?
									(byte)0x61 : (byte)0x41;
						break;
					case ElementDescriptor.Array:
						node.Tokens[0] = 0x61;
						break;
				}
			}
			System.Array.Copy(BitConverter.GetBytes(function.Index), 0, node.Tokens, 1, 2);
		}
		else
		{
			// Variable-arity functions take four bytes: type byte, argument count, then two index
			// bytes.
			node.Tokens = new byte[4];
			switch (tokenClass)
			{
				case ElementDescriptor.Reference:
					node.Tokens[0] = 0x22;
					break;
				case ElementDescriptor.Value:
					node.Tokens[0] = 0x42;
					break;
				case ElementDescriptor.Array:
					node.Tokens[0] = 0x62;
					break;
			}
			if (node.Arguments != null && node.Arguments.Count != 0)
			{
				// The count stays 0 when Arguments is null or empty; the byte cast keeps only the
				// low eight bits, so 256 arguments store 0.
				node.Tokens[1] = (byte)node.Arguments.Count;
			}
			System.Array.Copy(BitConverter.GetBytes(function.Index), 0, node.Tokens, 2, 2);
		}
		return function.ArgumentClasses;
	}

	/// <summary>
	/// Inside a CellBlock2 or CacheField scope the name's index in that scope fills bytes 2 to 5
	/// after two fixed bytes. Elsewhere the upper-cased name is looked up in the workbook name
	/// table.
	/// </summary>
	private byte[] EncodeName(FormulaNode node, string content, ElementDescriptor tokenClass)
	{
		byte[] tokens = null;
		string str;

		workbook.GetLocalBookIndex();
		str = content.ToUpper();
		try
		{
			if (workbook.GetCurrentScope() != null)
			{
				if (workbook.GetCurrentScope() is CellBlock2)
				{
					CellBlock2 block = (CellBlock2)workbook.GetCurrentScope();
					int blockIndex = -1;
					blockIndex = block.IndexOfName(content);
					if (blockIndex == -1)
					{
						throw new RecordException(ErrorCode.NameNotFound, "Invalid name in formula");
					}
					tokens = new byte[6];
					tokens[0] = 0x18;
					tokens[1] = 0x1D;
					System.Array.Copy(BitConverter.GetBytes(blockIndex), 0, tokens, 2, 4);
					return tokens;
				}
				if (workbook.GetCurrentScope() is CacheField)
				{
					CacheField field = (CacheField)workbook.GetCurrentScope();
					int fieldIndex = -1;
					fieldIndex = field.IndexOfName(content);
					if (fieldIndex == -1)
					{
						throw new RecordException(ErrorCode.NameNotFound, "Invalid name in formula");
					}
					tokens = new byte[6];
					tokens[0] = 0x18;
					tokens[1] = 0x1D;
					System.Array.Copy(BitConverter.GetBytes(fieldIndex), 0, tokens, 2, 4);
					return tokens;
				}
			}

			// The Name kind is rewritten to FunctionName on the caller's node, so the lookup flag
			// below is true for both kinds.
			if (node.Kind == NodeKind.Name)
			{
				node.Kind = NodeKind.FunctionName;
			}

			NameTable2 names = workbook.GetNameTable();
			int sheetIndex = cellContext == null ? -1 : cellContext.Sheet().GetWorksheet().GetIndex();
			// FindName yields the book index first and the name index second; a book index of -1
			// selects the five-byte local form.
			int[] location = names.FindName(sheetIndex, str, node.Kind == NodeKind.FunctionName, true);
			int bookIndex = location[0];
			int nameIndex = location[1];

			if (bookIndex == -1)
			{
				tokens = new byte[5];
				// The stored index is one-based: nameIndex 4 is written as 5.
				System.Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, tokens, 1, 2);
				switch (tokenClass)
				{
					case ElementDescriptor.Reference:
						tokens[0] = 0x23;
						break;
					case ElementDescriptor.Value:
						tokens[0] = 0x43;
						break;
					case ElementDescriptor.Array:
						tokens[0] = 0x63;
						break;
				}
			}
			else
			{
				tokens = new byte[7];
				System.Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, tokens, 1, 2);
				System.Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, tokens, 3, 2);
				switch (tokenClass)
				{
					case ElementDescriptor.Reference:
						tokens[0] = 0x39;
						break;
					case ElementDescriptor.Value:
						tokens[0] = 0x59;
						break;
					case ElementDescriptor.Array:
						tokens[0] = 0x79;
						break;
				}
			}

			// isDirty becomes true when the found name's definition is longer than 8 bytes with
			// 0x19 at offset 4 and 1 at offset 5.
			if (!isDirty)
			{
				Formula3 formula = workbook.GetNameTable().GetFormula(nameIndex);
				byte[] definition = formula.GetTokens();
				if (definition != null
					&& definition.Length > 8
					&& definition[4] == 0x19
					&& definition[5] == 1)
				{
					isDirty = true;
				}
			}
			return tokens;
		}
		catch (Exception)
		{
			// Every exception above, including the name-not-found ones, surfaces as InvalidSyntax
			// carrying errorMessage.
			throw new RecordException(ErrorCode.InvalidSyntax, errorMessage);
		}
	}

	/// <summary>
	/// Same token layout as EncodeName's table path, but content is searched as given, always as a
	/// function name, and isDirty is untouched.
	/// </summary>
	private byte[] EncodeReference(FormulaNode node, string content, ElementDescriptor tokenClass)
	{
		byte[] tokens = null;

		node.Kind = NodeKind.FunctionName;
		workbook.GetLocalBookIndex();
		try
		{
			NameTable2 names = workbook.GetNameTable();
			int sheetIndex = cellContext == null ? -1 : cellContext.Sheet().GetWorksheet().GetIndex();
			int[] location = names.FindName(sheetIndex, content, true, true);
			int bookIndex = location[0];
			int nameIndex = location[1];

			if (bookIndex == -1)
			{
				tokens = new byte[5];
				System.Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, tokens, 1, 2);
				switch (tokenClass)
				{
					case ElementDescriptor.Reference:
						tokens[0] = 0x23;
						break;
					case ElementDescriptor.Value:
						tokens[0] = node.Kind != NodeKind.FunctionName ? (byte)0x43 : (byte)0x23;
						break;
					case ElementDescriptor.Array:
						tokens[0] = 0x63;
						break;
				}
			}
			else
			{
				tokens = new byte[7];
				System.Array.Copy(BitConverter.GetBytes((ushort)bookIndex), 0, tokens, 1, 2);
				System.Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, tokens, 3, 2);
				switch (tokenClass)
				{
					case ElementDescriptor.Reference:
						tokens[0] = 0x39;
						break;
					case ElementDescriptor.Value:
						tokens[0] = 0x59;
						break;
					case ElementDescriptor.Array:
						tokens[0] = 0x79;
						break;
				}
			}
			return tokens;
		}
		catch (Exception)
		{
			throw new RecordException(ErrorCode.InvalidSyntax, errorMessage);
		}
	}

	/// <summary>
	/// True only for non-empty text whose last character is ']'.
	/// </summary>
	private bool IsBracketed(string content)
	{
		return content.Length > 0 && content[content.Length - 1] == ']';
	}

	/// <summary>
	/// False for empty text or text opening with an apostrophe; otherwise true exactly when '|'
	/// occurs anywhere.
	/// </summary>
	private bool IsSheetNameValid(string content)
	{
		if (content.Length <= 0)
			return false;
		if (content[0] == '\'')
			return false;
		return content.IndexOf('|') != -1;
	}

	/// <summary>
	/// Scans right to left, skipping quoted runs: "a:b!c" meets '!' first and returns true, "a!b:c"
	/// meets ':' first and returns false, and text with neither returns true.
	/// </summary>
	private bool IsValidReference(string content)
	{
		int index = content.Length - 1;
		while (index >= 0)
		{
			char current = content[index];
			if (current == '!')
			{
				return true;
			}
			if (current == '"' || current == '\'')
			{
				char quote = current;
				// An unmatched quote runs index below zero, ending the scan with true.
				index--;
				while (index >= 0 && content[index] != quote)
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
	/// Always emits the seven-byte form, with referenceIndex, not bookIndex, in bytes 1 and 2.
	/// </summary>
	internal static byte[] EncodeExternalName(SheetContext3 context, int bookIndex, int referenceIndex, int sheetIndex, string name, NodeKind kind, ElementDescriptor tokenClass)
	{
		int localBookIndex = context.GetLocalBookIndex();
		byte[] tokens = null;
		int nameIndex = -1;

		// For the local book the name is added to the name table, and AddName's result becomes the
		// index.
		if (bookIndex == localBookIndex)
		{
			nameIndex = context.GetNameTable().AddName(sheetIndex, name);
		}
		else
		{
			// A quoted name longer than two characters loses its first and last characters, so
			// 'Rate' becomes Rate, before the case-insensitive search.
			if (name.Length > 2 && name[0] == '\'')
			{
				name = name.Substring(1, name.Length - 2);
			}
			name = name.ToUpper();
			PathValue book = context.GetExternalBooks().GetBook(bookIndex);
			// The loop does not stop at a match, so with duplicates the last matching entry wins.
			for (int i = 0; i < book.Entries().Count; i++)
			{
				DefinedName definedName = (DefinedName)book.Entries()[i];
				if (definedName.Name.ToUpper() == name)
				{
					nameIndex = i;
				}
			}
			// An unknown name is appended to the book's entries, and Add's result becomes its
			// index.
			if (nameIndex == -1)
			{
				DefinedName definedName = new DefinedName(book);
				definedName.Name = name;
				nameIndex = book.Entries().Add(definedName);
			}
		}

		tokens = new byte[7];
		switch (tokenClass)
		{
			case ElementDescriptor.Reference:
				tokens[0] = 0x39;
				break;
			case ElementDescriptor.Value:
				tokens[0] = 0x59;
				break;
			case ElementDescriptor.Array:
				tokens[0] = 0x79;
				break;
		}
		System.Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, tokens, 1, 2);
		System.Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, tokens, 3, 2);
		return tokens;
	}
}
