/*
 * Builds byte tokens for formula references and resolves names to sheet and name indices in the
 * workbook's tables. EncodeCell looks up the cell text and then does one of four things: it falls
 * back to EncodeSheetReference, writes a named entry, or builds a 3-byte or 4-byte token whose
 * first byte depends on the BindingOptions value. The reference encoders get an extern index and a
 * name index from the defined-name collection. They build a 5-byte token when the extern index is
 * -1 and a 7-byte token otherwise. BuildNameToken, ResolveSheetRange and FindNameIndex add sheets
 * or names when a search misses, so encoding can change the workbook.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
	/// <summary>
	/// The token bytes are stored on the node, not returned. The method returns the lookup's ajkv
	/// array, or EmptyRefs.ajky when there is no usable lookup.
	/// </summary>
	private BindingOptions[] EncodeCell(FormulaNode2 node, BindingOptions options, EncodeContext context)
	{
		string text = node.qqr();
		// The prefix is removed before the lookup, so only the remainder is looked up.
		if (text.StartsWith(RecordTableEnumerator.b("ltw×‡", 5)))
		{
			text = text.Substring(RecordTableEnumerator.b("ltw×‡", 5).Length);
		}
		EmptyRefs refs = EmptyRefs.ajlo(text, context);
		if (refs != null)
		{
			ushort index = refs.ajkr;
			// An ajkr of 480 is treated as no match, so it takes the sheet-reference fallback
			// below.
			if (index == 480)
			{
				refs = null;
			}
		}
		if (refs == null)
		{
			node.qqr((FormulaTokenKind)5);
			node.qqr(this.EncodeSheetReference(node, node.qqk, options));
			return EmptyRefs.ajky;
		}
		// An ajkr of 255 goes to WriteNamedEntry instead of producing a numeric token.
		if (refs.ajkr == 255)
		{
			node.qqr((FormulaTokenKind)5);
			WriteNamedEntry(node, node.qqk, options);
			return refs.ajkv;
		}
		// When ajkt equals ajku, the token has three bytes: byte 0 comes from the options and
		// bytes 1 and 2 hold ajkr.
		if (refs.ajkt == refs.ajku)
		{
			node.qqr(new byte[3]);
			// When ltx() holds, byte 0 is 33 whatever the options are.
			if (ltx())
			{
				node.qqs()[0] = 33;
			}
			else
			{
				switch (options)
				{
				case (BindingOptions)0:
					node.qqs()[0] = 33;
					break;
				case (BindingOptions)1:
					// With options 1, byte 0 is 97 only when the lookup's own binding is 2 and
					// qqt() is set. Otherwise it is 65.
					if (refs.ajkw == (BindingOptions)2 && node.qqt() != null)
					{
						node.qqs()[0] = 97;
					}
					else
					{
						node.qqs()[0] = 65;
					}
					break;
				case (BindingOptions)2:
					node.qqs()[0] = 97;
					break;
				}
			}
			// BitConverter uses machine byte order. For example, an ajkr of 300 gives bytes 44 and
			// 1 on a little-endian host.
			Array.Copy(BitConverter.GetBytes(refs.ajkr), 0, node.qqs(), 1, 2);
			return refs.ajkv;
		}
		// Otherwise the token has four bytes: byte 0 is 34, 66 or 98 by options, byte 1 holds the
		// qqu() count, and bytes 2 and 3 hold ajkr.
		node.qqr(new byte[4]);
		switch (options)
		{
		case (BindingOptions)0:
			node.qqs()[0] = 34;
			break;
		case (BindingOptions)1:
			node.qqs()[0] = 66;
			break;
		case (BindingOptions)2:
			node.qqs()[0] = 98;
			break;
		}
		if (node.qqu() != null && node.qqu().Count != 0)
		{
			// The byte cast keeps only the low 8 bits, so a count of 256 stores 0. An empty or
			// null list leaves the byte 0.
			node.qqs()[1] = (byte)node.qqu().Count;
		}
		Array.Copy(BitConverter.GetBytes(refs.ajkr), 0, node.qqs(), 2, 2);
		return refs.ajkv;
	}

	/// <summary>
	/// When Sheet.sqy() is a DrawingKey or a CacheField, the name is looked up there. The result is
	/// a 6-byte token of 24, 29 and the 4-byte index. Every exception inside the try, including the
	/// code-12 ones thrown here, comes out as a FormulaException with code 5.
	/// </summary>
	private byte[] EncodeReference(FormulaNode2 node, string name, BindingOptions options)
	{
		byte[] array;
		Sheet.ssf();
		try
		{
			if (Sheet.sqy() != null)
			{
				if (Sheet.sqy() is DrawingKey)
				{
					DrawingKey drawingKey = (DrawingKey)Sheet.sqy();
					int drawingIndex = drawingKey.alax(name);
					if (drawingIndex == -1)
					{
						throw new FormulaException((ErrorCode2)12, RecordTableEnumerator.b("ltwÉ", 6));
					}
					array = new byte[6];
					array[0] = 24;
					array[1] = 29;
					Array.Copy(BitConverter.GetBytes(drawingIndex), 0, array, 2, 4);
					return array;
				}
				if (Sheet.sqy() is CacheField)
				{
					CacheField cacheField = (CacheField)Sheet.sqy();
					int fieldIndex = cacheField.ajel(name);
					if (fieldIndex == -1)
					{
						throw new FormulaException((ErrorCode2)12, RecordTableEnumerator.b("ltwÇ", 6));
					}
					array = new byte[6];
					array[0] = 24;
					array[1] = 29;
					Array.Copy(BitConverter.GetBytes(fieldIndex), 0, array, 2, 4);
					return array;
				}
			}
			// A kind of 3 is switched to 5, so the resolution below runs with its third argument
			// true.
			if (node.qqv() == (FormulaTokenKind)3)
			{
				node.qqr((FormulaTokenKind)5);
			}
			DefinedNameCollection names = Sheet.sre();
			int sheetIndex = -1;
			// Without a Context, the sheet index stays -1.
			if (Context != null)
			{
				sheetIndex = Context.Sheet().afor().lhw();
			}
			int[] reference = names.ResolveReference(sheetIndex, name, node.qqv() == (FormulaTokenKind)5, true);
			int externIndex = reference[0];
			int nameIndex = reference[1];
			if (externIndex == -1)
			{
				array = new byte[5];
				// The name index is stored plus one, so index 0 is written as 1. Bytes 3 and 4
				// stay zero.
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
				switch (options)
				{
				case (BindingOptions)0:
					array[0] = 35;
					break;
				case (BindingOptions)1:
					array[0] = 67;
					break;
				case (BindingOptions)2:
					array[0] = 99;
					break;
				}
			}
			else
			{
				// In this form, bytes 1 and 2 hold the extern index and bytes 3 and 4 hold the
				// name index plus one.
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
				switch (options)
				{
				case (BindingOptions)0:
					array[0] = 57;
					break;
				case (BindingOptions)1:
					array[0] = 89;
					break;
				case (BindingOptions)2:
					array[0] = 121;
					break;
				}
			}
		}
		catch (Exception)
		{
			throw new FormulaException((ErrorCode2)5, ErrorMessage);
		}
		return array;
	}

	/// <summary>
	/// This follows the defined-name branch of EncodeReference. The difference is that it always
	/// sets the node kind to 5 first and resolves with both flags true.
	/// </summary>
	private byte[] EncodeSheetReference(FormulaNode2 node, string name, BindingOptions options)
	{
		byte[] array;
		node.qqr((FormulaTokenKind)5);
		Sheet.ssf();
		try
		{
			DefinedNameCollection names = Sheet.sre();
			int sheetIndex = -1;
			if (Context != null)
			{
				sheetIndex = Context.Sheet().afor().lhw();
			}
			int[] reference = names.ResolveReference(sheetIndex, name, true, true);
			int externIndex = reference[0];
			int nameIndex = reference[1];
			if (externIndex == -1)
			{
				array = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 1, 2);
				switch (options)
				{
				case (BindingOptions)0:
					array[0] = 35;
					break;
				case (BindingOptions)1:
					// With options 1, byte 0 is 67 unless the node's kind reads 5, in which case
					// it is 35.
					if (node.qqv() != (FormulaTokenKind)5)
					{
						array[0] = 67;
					}
					else
					{
						array[0] = 35;
					}
					break;
				case (BindingOptions)2:
					array[0] = 99;
					break;
				}
			}
			else
			{
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
				switch (options)
				{
				case (BindingOptions)0:
					array[0] = 57;
					break;
				case (BindingOptions)1:
					array[0] = 89;
					break;
				case (BindingOptions)2:
					array[0] = 121;
					break;
				}
			}
		}
		catch (Exception)
		{
			throw new FormulaException((ErrorCode2)5, ErrorMessage);
		}
		return array;
	}

	/// <summary>
	/// Returns true for non-empty text that starts with '[' and ends with ']'. For example, "[]" is
	/// true and "[" is false.
	/// </summary>
	private bool IsBracketedName(string text)
	{
		if (text.Length <= 0)
		{
			return false;
		}
		if (text[0] != '[')
		{
			return false;
		}
		if (text[text.Length - 1] != ']')
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns true for non-empty text that does not start with a quote and contains '|' anywhere.
	/// </summary>
	private bool IsSimpleSheetName(string text)
	{
		if (text.Length <= 0)
		{
			return false;
		}
		if (text[0] == '\'')
		{
			return false;
		}
		if (text.IndexOf('|') == -1)
		{
			return false;
		}
		return true;
	}

	private bool HasSheetSeparator(string text)
	{
		// The scan runs from the end. It returns true at the first '!' and false at the first ':'.
		// For example, "A!B:C" gives false and "A:B!C" gives true. Text with neither character,
		// including empty text, gives true.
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
	/// The result is always the 7-byte form, with the name index plus one in bytes 3 and 4. On the
	/// current sheet the name goes through InsertUniqueNameAfter. On any other sheet it is matched
	/// against the andd() entries and appended when absent.
	/// </summary>
	internal static byte[] BuildNameToken(Workbook2 workbook, int sheetIndex, int externIndex, int position, string name, FormulaTokenKind kind, BindingOptions options)
	{
		int currentSheet = workbook.ssf();
		byte[] array = null;
		int nameIndex = -1;
		if (sheetIndex == currentSheet)
		{
			nameIndex = workbook.sre().InsertUniqueNameAfter(position, name);
		}
		else
		{
			// Drops the first and last characters without checking that the last one is a quote.
			if (name.Length > 2 && name[0] == '\'')
			{
				name = name.Substring(1, name.Length - 2);
			}
			name = name.ToUpper();
			CellCursor cursor = workbook.sru().aiuv(sheetIndex);
			if (cursor.andd().Count > 0)
			{
				for (int i = 0; i < cursor.andd().Count; i++)
				{
					BufferStream entry = (BufferStream)cursor.andd()[i];
					// The loop does not break, so when a name appears twice the last matching
					// index wins.
					if (entry.awlm().ToUpper() == name)
					{
						nameIndex = i;
					}
				}
			}
			if (nameIndex == -1)
			{
				BufferStream added = new BufferStream(cursor);
				added.awlg(name);
				nameIndex = cursor.andd().Add(added);
			}
		}
		array = new byte[7];
		switch (options)
		{
		case (BindingOptions)0:
			array[0] = 57;
			break;
		case (BindingOptions)1:
			array[0] = 89;
			break;
		case (BindingOptions)2:
			array[0] = 121;
			break;
		}
		Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, array, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
		return array;
	}

	/// <summary>
	/// Returns {sheetIndex, nameIndex}. A sheet name that azzq accepts is parsed and used directly
	/// as the index. Otherwise, sheets whose andk() is true are searched by name.
	/// </summary>
	private static int[] ResolveSheetRange(Workbook2 workbook, string sheetName, string name, bool create)
	{
		int sheetIndex = 0;
		int nameIndex = 0;
		ChartList sheets = workbook.sru();
		sheetName = CellCursor.andc(sheetName, (ParseFlags)0);
		bool found = false;
		if (sheets != null)
		{
			if (AddressValidator.azzq(sheetName))
			{
				sheetIndex = int.Parse(sheetName);
				CellCursor sheet = sheets.aiuv(sheetIndex);
				int[] match = FindNameIndex(workbook, sheet, sheet.andg(), name, sheetIndex);
				int position;
				if (match != null)
				{
					position = match[0];
				}
				else
				{
					// A missed match uses position 0.
					position = 0;
				}
				nameIndex = workbook.ssb().lwf(sheetIndex, position);
				return new int[] { sheetIndex, nameIndex };
			}
			for (int i = 0; i < sheets.Count; i++)
			{
				CellCursor sheet = sheets.aiuv(i);
				if (!sheet.andk())
				{
					continue;
				}
				int[] match = FindNameIndex(workbook, sheet, sheetName, name, i);
				found = match != null;
				if (found)
				{
					sheetIndex = i;
					nameIndex = workbook.ssb().lwf(i, match[0]);
					break;
				}
			}
		}
		if (found)
		{
			return new int[] { sheetIndex, nameIndex };
		}
		// A null list is created first, with an internal sheet at index 0. So the first external
		// sheet gets index 1.
		if (workbook.sru() == null)
		{
			workbook.sqz(new ChartList());
			CellCursor internalSheet = new CellCursor();
			internalSheet.andc((ItemKind)1);
			workbook.sru().aiuw(internalSheet);
		}
		CellCursor externalSheet = new CellCursor();
		externalSheet.andc((ItemKind)0);
		externalSheet.andj(sheetName);
		// The new sheet's index is the count before appending. For example, two existing sheets
		// give index 2.
		sheetIndex = workbook.sru().Count;
		workbook.sru().aiuw(externalSheet);
		// A null or empty name is registered with 65534 in both positions. A real name uses 0.
		if (name == null || name == "")
		{
			externalSheet.andc(new string[] { RecordTableEnumerator.b("", 16) });
			nameIndex = workbook.ssb().lwf((ushort)(workbook.sru().Count - 1), (ushort)65534, (ushort)65534);
		}
		else
		{
			externalSheet.andc(new string[] { name });
			nameIndex = workbook.ssb().lwf((ushort)(workbook.sru().Count - 1), (ushort)0, (ushort)0);
		}
		return new int[] { sheetIndex, nameIndex };
	}

	/// <summary>
	/// Returns null when the sheet's name differs from sheetName, ignoring case. A null or empty
	/// name yields 65534, registered when lwf reports -1. Otherwise the name is matched
	/// case-insensitively in andf().
	/// </summary>
	private static int[] FindNameIndex(Workbook2 workbook, CellCursor sheet, string sheetName, string name, int sheetIndex)
	{
		int index = -1;
		if (string.Compare(sheet.andg(), sheetName, true) != 0)
		{
			return null;
		}
		if (name == null || name == "")
		{
			int existing = workbook.ssb().lwf((int)(ushort)sheetIndex, 65534);
			if (existing == -1)
			{
				workbook.ssb().lwf((ushort)sheetIndex, (ushort)65534, (ushort)65534);
			}
			index = 65534;
			return new int[] { index };
		}
		name = name.ToUpper();
		bool found = false;
		for (int i = 0; i < sheet.andf().Length; i++)
		{
			if (sheet.andf()[i].ToUpper() == name.ToUpper())
			{
				index = i;
				found = true;
				break;
			}
		}
		if (!found)
		{
			// A missing name is appended and registered at the new last index. For example, with
			// three existing names it gets index 3.
			sheet.ande(name);
			index = sheet.andf().Length - 1;
			workbook.ssb().lwf((ushort)sheetIndex, (ushort)index, (ushort)index);
		}
		return new int[] { index };
	}
}
