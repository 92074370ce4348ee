/*
 * Turns parsed formula pieces into byte tokens: areas given by two corners on one sheet,
 * sheet-prefixed areas, variable-argument headers, indexed tokens and external names. The area
 * encoders fill a 15-byte token with a class byte, the sheet index, two row slots and two column
 * slots. When the two corners cannot form one area, they instead encode each corner through
 * EncodeCell and join the results with a trailing 0x11 byte. The other encoders store their bytes
 * on the FormulaNode through SetTokens, and all of them read the shared workbook, map, colBase and
 * IsVolatile state.
 */
using System;

internal partial class FormulaEncoder2
{
	/// <summary>
	/// Encodes an area given by two cell references on a single sheet
	/// </summary>
	private byte[] EncodeFormulaPair(FormulaNode A_0, string A_1, string A_2, string A_3, ElementDescriptor A_4)
	{
		try
		{
			// Quotes are stripped before the lookup so that a quoted sheet name matches the
			// workbook's own name; the first element of the result is used as the sheet index.
			A_1 = UnquoteText(A_1);
			int[] address = ValueConverter.ParseSheetAddress(workbook, A_1);
			int sheetIndex = address[0];

			// Layout by offset: byte 0 is the class byte, 1–2 the sheet index, 3 and 7 the first
			// and last row, 11 and 13 the first and last column.
			byte[] ret = new byte[15];
			Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, ret, 1, 2);

			bool firstRowFlag = false;
			bool firstColumnFlag = false;
			bool firstWholeRow = false;
			bool firstWholeColumn = false;

			bool secondRowFlag = false;
			bool secondColumnFlag = false;
			bool secondWholeRow = false;
			bool secondWholeColumn = false;

			int firstRow;
			int firstColumn;
			int secondRow;
			int secondColumn;

			// The bool refs come back set by TryParseCell: a per-part flag for row and column, and
			// whether the text named a whole row or a whole column.
			bool first = TryParseCell(A_2, out firstRow, out firstColumn, true, ref firstRowFlag, ref firstColumnFlag, ref firstWholeRow, ref firstWholeColumn);
			bool second = TryParseCell(A_3, out secondRow, out secondColumn, true, ref secondRowFlag, ref secondColumnFlag, ref secondWholeRow, ref secondWholeColumn);

			// A single area is only possible when both corners parse and agree on whole-row and
			// whole-column form; for example, a whole column paired with a plain cell takes this
			// path.
			if (!first || !second || firstWholeRow != secondWholeRow || firstWholeColumn != secondWholeColumn)
			{
				// The separately encoded corners are requested as Reference unless the caller
				// asked for Array, so a Value request is downgraded here.
				if (A_4 != ElementDescriptor.Array)
				{
					A_4 = ElementDescriptor.Reference;
				}

				// The node's text and tokens are overwritten for each corner before EncodeCell
				// runs, so the caller's node no longer holds the original text afterwards.
				A_0.SetText(A_2);
				A_0.SetTokens(null);
				byte[] s1 = EncodeCell(A_0, A_0.GetText(), A_4);

				A_0.SetText(A_3);
				A_0.SetTokens(null);
				byte[] s2 = EncodeCell(A_0, A_0.GetText(), A_4);

				// The combined buffer is s1, then s2, then one 0x11 byte; for two 7-byte corner
				// tokens the result is 15 bytes with 0x11 at index 14.
				ret = new byte[s1.Length + s2.Length + 1];
				Array.Copy(s1, 0, ret, 0, s1.Length);
				Array.Copy(s2, 0, ret, s1.Length, s2.Length);
				ret[ret.Length - 1] = 0x11;
				return ret;
			}

			if (firstWholeRow)
			{
				ExternalReferenceFormatter.WriteInt32Biased(ret, 3, firstRow, map, firstRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(ret, 7, secondRow, map, secondRowFlag, IsVolatile);
				// Only the last column is given an explicit value, 16383 (0x3FFF); bytes 11–12
				// stay zero, so the first column slot holds 0.
				Array.Copy(BitConverter.GetBytes(16383), 0, ret, 13, 2);

				if (!firstRowFlag)
				{
					// The flag bits live in the high byte of each column word, bit 0x80 for the
					// row and 0x40 for the column; with 0x3FFF already in bytes 13–14, ORing 0x80
					// into byte 14 gives 0xBF.
					ret[12] |= 128;
				}
				if (!secondRowFlag)
				{
					ret[14] |= 128;
				}
			}
			else if (firstWholeColumn)
			{
				// The first row slot stays zero, and the last row is set to 1048575 (0xFFFFF)
				// across four bytes starting at offset 7.
				Array.Copy(BitConverter.GetBytes(1048575), 0, ret, 7, 4);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 11, firstColumn, colBase, firstColumnFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 13, secondColumn, colBase, secondColumnFlag, IsVolatile);

				if (!firstColumnFlag)
				{
					ret[12] |= 64;
				}
				if (!secondColumnFlag)
				{
					ret[14] |= 64;
				}
			}
			else
			{
				ExternalReferenceFormatter.WriteInt32Biased(ret, 3, firstRow, map, firstRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(ret, 7, secondRow, map, secondRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 11, firstColumn, colBase, firstColumnFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 13, secondColumn, colBase, secondColumnFlag, IsVolatile);

				if (!firstRowFlag)
				{
					ret[12] |= 128;
				}
				if (!firstColumnFlag)
				{
					ret[12] |= 64;
				}
				if (!secondRowFlag)
				{
					ret[14] |= 128;
				}
				if (!secondColumnFlag)
				{
					ret[14] |= 64;
				}
			}

			// Only these three descriptors set byte 0; any other value leaves it 0. The three
			// codes differ by 32 each: 59, 91, 123.
			switch (A_4)
			{
				case ElementDescriptor.Reference:
					ret[0] = 59;
					break;
				case ElementDescriptor.Value:
					ret[0] = 91;
					break;
				case ElementDescriptor.Array:
					ret[0] = 123;
					break;
			}

			return ret;
		}
		catch (Exception)
		{
			// Any failure, including one raised inside the EncodeCell fallback, is replaced by an
			// InvalidFormula RecordException and the original exception is not kept.
			throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
		}
	}

	/// <summary>
	/// Encodes an area reference that is prefixed with a sheet name
	/// </summary>
	private byte[] EncodeReference(FormulaNode A_0, string A_1, string A_2, int A_3, ElementDescriptor A_4)
	{
		if (A_2.IndexOf("") != -1)
		{
			byte[] s1 = EncodeCell(A_0, A_1, ElementDescriptor.Reference);
			byte[] s2 = EncodeCell(A_0, A_2, ElementDescriptor.Reference);

			byte[] result = new byte[s1.Length + s2.Length + 1];
			Array.Copy(s1, result, s1.Length);
			Array.Copy(s2, 0, result, s1.Length, s2.Length);
			result[result.Length - 1] = 0x11;
			return result;
		}

		// The first relative external link gives the link index for an unknown sheet; with no
		// links, or none relative, index 0 is used.
		int linkIndex = 0;
		if (workbook.GetExternalLinks() != null && workbook.GetExternalLinks().Count != 0)
		{
			for (int i = 0; i < workbook.GetExternalLinks().Count; i++)
			{
				PathValue link = workbook.GetExternalLinks()[i];
				if (!link.IsRelative())
				{
					continue;
				}

				linkIndex = i;
				break;
			}
		}

		try
		{
			// A_3 is the position of the separator in A_1: the text before it is the sheet name,
			// and the text after it becomes the first corner.
			string sheetName = A_1.Substring(0, A_3);
			sheetName = UnquoteText(sheetName);

			int[] address = ValueConverter.ParseSheetAddress(workbook, sheetName);
			int sheetIndex = address[0];
			// A sheet that is not found in the workbook is registered as a new reference-table
			// entry under the chosen link, and that entry's index is written as the sheet index.
			if (-1 == sheetIndex)
			{
				sheetIndex = workbook.GetReferenceTable().AddReference(linkIndex, -1);
			}

			byte[] ret = new byte[15];
			Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, ret, 1, 2);
			A_1 = A_1.Substring(A_3 + 1);

			bool firstRowFlag = false;
			bool firstColumnFlag = false;
			bool firstWholeRow = false;
			bool firstWholeColumn = false;

			bool secondRowFlag = false;
			bool secondColumnFlag = false;
			bool secondWholeRow = false;
			bool secondWholeColumn = false;

			int firstRow;
			int firstColumn;
			int secondRow;
			int secondColumn;

			bool first = TryParseCell(A_1, out firstRow, out firstColumn, true, ref firstRowFlag, ref firstColumnFlag, ref firstWholeRow, ref firstWholeColumn);
			bool second = TryParseCell(A_2, out secondRow, out secondColumn, true, ref secondRowFlag, ref secondColumnFlag, ref secondWholeRow, ref secondWholeColumn);

			if (!first || !second || firstWholeRow != secondWholeRow || firstWholeColumn != secondWholeColumn)
			{
				if (A_4 != ElementDescriptor.Array)
				{
					A_4 = ElementDescriptor.Reference;
				}

				A_0.SetText(A_1);
				A_0.SetTokens(null);
				byte[] s1 = EncodeCell(A_0, A_0.GetText(), A_4);

				A_0.SetText(A_2);
				A_0.SetTokens(null);
				byte[] s2 = EncodeCell(A_0, A_0.GetText(), A_4);

				ret = new byte[s1.Length + s2.Length + 1];
				Array.Copy(s1, 0, ret, 0, s1.Length);
				Array.Copy(s2, 0, ret, s1.Length, s2.Length);
				ret[ret.Length - 1] = 0x11;
				return ret;
			}

			if (firstWholeRow)
			{
				ExternalReferenceFormatter.WriteInt32Biased(ret, 3, firstRow, map, firstRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(ret, 7, secondRow, map, secondRowFlag, IsVolatile);
				Array.Copy(BitConverter.GetBytes(16383), 0, ret, 13, 2);

				if (!firstRowFlag)
				{
					ret[12] |= 128;
				}
				if (!secondRowFlag)
				{
					ret[14] |= 128;
				}
			}
			else if (firstWholeColumn)
			{
				Array.Copy(BitConverter.GetBytes(1048575), 0, ret, 7, 4);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 11, firstColumn, colBase, firstColumnFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 13, secondColumn, colBase, secondColumnFlag, IsVolatile);

				if (!firstColumnFlag)
				{
					ret[12] |= 64;
				}
				if (!secondColumnFlag)
				{
					ret[14] |= 64;
				}
			}
			else
			{
				ExternalReferenceFormatter.WriteInt32Biased(ret, 3, firstRow, map, firstRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt32Biased(ret, 7, secondRow, map, secondRowFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 11, firstColumn, colBase, firstColumnFlag, IsVolatile);
				ExternalReferenceFormatter.WriteInt16Flagged(ret, 13, secondColumn, colBase, secondColumnFlag, IsVolatile);

				if (!firstRowFlag)
				{
					ret[12] |= 128;
				}
				if (!firstColumnFlag)
				{
					ret[12] |= 64;
				}
				if (!secondRowFlag)
				{
					ret[14] |= 128;
				}
				if (!secondColumnFlag)
				{
					ret[14] |= 64;
				}
			}

			switch (A_4)
			{
				case ElementDescriptor.Reference:
					ret[0] = 59;
					break;
				case ElementDescriptor.Value:
					ret[0] = 91;
					break;
				case ElementDescriptor.Array:
					ret[0] = 123;
					break;
			}

			return ret;
		}
		catch (Exception)
		{
			throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
		}
	}

	/// <summary>
	/// Writes the header of a function token with a variable number of arguments
	/// </summary>
	private ElementDescriptor[] BuildTokenHeader(FormulaNode A_0, ElementDescriptor A_1)
	{
		// A node with null or no arguments gets the fixed header 25, 16, 0, 0.
		if (A_0.GetArguments() == null || A_0.GetArguments().Count == 0)
		{
			A_0.SetTokens(new byte[4]);
			A_0.GetBuffer()[0] = 25;
			A_0.GetBuffer()[1] = 16;
			return FormulaToken4.DefaultClasses;
		}

		// The argument count is stored in a single byte, so more than 255 arguments is rejected.
		if (A_0.GetArguments().Count > 255)
		{
			throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
		}

		A_0.SetTokens(new byte[4]);
		if (A_1 == ElementDescriptor.Array)
		{
			A_0.GetBuffer()[0] = 98;
		}
		else
		{
			A_0.GetBuffer()[0] = 66;
		}

		A_0.GetBuffer()[1] = (byte)A_0.GetArguments().Count;
		// Bytes 2–3 read as a little-endian ushort give 4, the same slot EncodeIndexedRef fills
		// with its index.
		A_0.GetBuffer()[2] = 4;
		return FormulaToken4.DefaultClasses;
	}

	private ElementDescriptor[] EncodeIndexedRef(FormulaNode A_0, ushort A_1, ElementDescriptor A_2, ParseOptions2 A_3)
	{
		A_0.SetTokens(new byte[4]);

		// The class byte is 34, 66 or 98 for Reference, Value or Array; byte 1 holds the argument
		// count and stays 0 when there are none.
		switch (A_2)
		{
			case ElementDescriptor.Reference:
				A_0.GetBuffer()[0] = 34;
				break;
			case ElementDescriptor.Value:
				A_0.GetBuffer()[0] = 66;
				break;
			case ElementDescriptor.Array:
				A_0.GetBuffer()[0] = 98;
				break;
		}

		if (A_0.GetArguments() != null && A_0.GetArguments().Count != 0)
		{
			A_0.GetBuffer()[1] = (byte)A_0.GetArguments().Count;
		}

		// BitConverter writes in machine byte order, so on little-endian hosts bytes 2–3 hold A_1
		// low byte first; the returned classes come from ValueConverter for that index and
		// options.
		Array.Copy(BitConverter.GetBytes(A_1), 0, A_0.GetBuffer(), 2, 2);
		return ValueConverter.GetOperandClasses((int)A_1, A_3);
	}

	private ElementDescriptor[] EncodeIndexedToken(FormulaNode A_0, ushort A_1, ElementDescriptor A_2, ParseOptions2 A_3)
	{
		A_0.SetTokens(new byte[3]);

		// When IsVolatile is set, the class byte is forced to 33 whatever class the caller
		// requested.
		if (IsVolatile)
		{
			A_0.GetBuffer()[0] = 33;
		}
		else
		{
			switch (A_2)
			{
				case ElementDescriptor.Reference:
					A_0.GetBuffer()[0] = 33;
					break;
				case ElementDescriptor.Value:
					// A Value request becomes 97 only when ValueConverter reports an Array return
					// class for this index and the node has tokens; otherwise it is 65.
					if (ValueConverter.GetReturnClass((int)A_1, A_3) == ElementDescriptor.Array && A_0.GetTokens() != null)
					{
						A_0.GetBuffer()[0] = 97;
					}
					else
					{
						A_0.GetBuffer()[0] = 65;
					}
					break;
				case ElementDescriptor.Array:
					A_0.GetBuffer()[0] = 97;
					break;
			}
		}

		Array.Copy(BitConverter.GetBytes(A_1), 0, A_0.GetBuffer(), 1, 2);
		return ValueConverter.GetOperandClasses((int)A_1, A_3);
	}

	/// <summary>
	/// Registers an external name and writes the token that refers to it
	/// </summary>
	private void RegisterName(FormulaNode A_0, string A_1, ElementDescriptor A_2)
	{
		string name = A_1;

		int linkIndex = -1;
		int referenceIndex = -1;
		int nameIndex = -1;

		DefinedNameCollection links = workbook.GetExternalLinks();

		bool linkFound = false;
		bool nameFound = false;
		PathValue link = null;

		// The first absolute external link is reused, and later links are not examined.
		for (int i = 0; i < links.Count; i++)
		{
			link = links[i];
			if (!link.IsAbsolute())
			{
				continue;
			}

			linkIndex = i;
			linkFound = true;
			break;
		}

		if (linkFound)
		{
			// The reference index for the found link is looked up with 65534 for both of its
			// remaining arguments.
			referenceIndex = workbook.GetReferenceTable().GetReferenceIndex(linkIndex, 65534, 65534);

			for (int i = 0; i < link.Entries().Count; i++)
			{
				DefinedName entry = (DefinedName)link.Entries()[i];
				// Names are compared after ToUpper, so the match ignores letter case; the name
				// index is 1-based, so the third entry gives 3.
				if (entry.GetName().ToUpper() == name.ToUpper())
				{
					nameIndex = i + 1;
					nameFound = true;
					break;
				}
			}

			if (!nameFound)
			{
				// An unknown name is appended to the link, and its index is the new entry count.
				DefinedName entry = new DefinedName(link);
				entry.SetName(name, true);
				link.Entries().Add(entry);
				nameIndex = link.Entries().Count;
			}
		}
		else
		{
			// Without an absolute link, a new add-in link holding only this name is appended; its
			// name index is 1, and its reference uses the link's position, Count - 1.
			link = new PathValue();
			link.Kind(ReferenceKind3.AddIn);

			DefinedName entry = new DefinedName(link);
			entry.SetName(name, true);
			link.Entries().Add(entry);

			nameIndex = 1;
			workbook.GetExternalLinks().AddName(link);
			referenceIndex = workbook.GetReferenceTable().AddReference((ushort)(workbook.GetExternalLinks().Count - 1), (ushort)65534, (ushort)65534);
		}

		// Token layout: byte 0 class (57, 89 or 121), bytes 1–2 reference index, bytes 3–4 name
		// index, bytes 5–6 left zero.
		byte[] recData = new byte[7];
		Array.Copy(BitConverter.GetBytes((ushort)referenceIndex), 0, recData, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, recData, 3, 2);

		switch (A_2)
		{
			case ElementDescriptor.Reference:
				recData[0] = 57;
				break;
			case ElementDescriptor.Value:
				recData[0] = 89;
				break;
			case ElementDescriptor.Array:
				recData[0] = 121;
				break;
		}

		// The node is marked as an external name before the token bytes are attached to it.
		A_0.SetKind(NodeKind.ExternalName);
		A_0.SetTokens(recData);
	}
}
