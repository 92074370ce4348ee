/*
 * Turns formula nodes that name functions, defined names or sheet-qualified names into byte
 * tokens. ParseTokens sorts a node's text: a built-in function gets a 3-byte token when its arity
 * is fixed and a 4-byte token when it varies, while prefixed or unknown names are marked as
 * defined names and passed to EncodeFunctionName or AddSheetReference. EncodeReference and
 * EncodeFunctionName look names up in the context's name table, scoped to the worksheet of
 * indecydaRel when that is set. They write a 7-byte token when the lookup finds a sheet index and
 * a 5-byte token when it does not. The requested TokenKind6 picks the leading byte of each token.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FormulaEncoder
{
	/// <summary>
	/// Encodes A_0 into its own data and returns the kinds its arguments should be parsed as. Known
	/// functions return info.ArgumentKinds, and names return DefaultKinds or a generated list.
	/// </summary>
	private TokenKind6[] ParseTokens(FormulaNode A_0, TokenKind6 A_1, ParseOptions A_2)
	{
		string text = A_0.GetText();
		TokenKind6[] array = null;
		bool flag = false;
		bool flag2 = false;
		// A leading marker is cut off the text and recorded in a flag, which changes how the later
		// lookup is treated.
		if (text.StartsWith(RecordTableEnumerator.b("႟", 15)))
		{
			text = text.Substring(RecordTableEnumerator.b("4Ä", 15).Length);
			flag2 = true;
		}
		else if (text.StartsWith(RecordTableEnumerator.b("ಟ", 15)))
		{
			text = text.Substring(RecordTableEnumerator.b("\u0ce1", 15).Length);
			flag = true;
		}
		FunctionInfo info = FunctionInfo.Find(text, A_2);
		// A function that needs a prefix gets one added to its name if the text lacked it, then
		// falls through to the unknown-name path.
		if (info != null && FunctionInfo.RequiresPrefix(info.Index))
		{
			if (!flag2)
			{
				A_0.Name = RecordTableEnumerator.b("", 15) + A_0.Name;
			}
			info = null;
		}
		if (info == null)
		{
			A_0.SetMode(ReferenceMode.DefinedName);
			if (flag)
			{
				A_0.Name = A_0.Name.Substring(RecordTableEnumerator.b("", 15).Length);
				AddSheetReference(A_0, A_0.Name, A_1);
				return FunctionInfo.DefaultKinds;
			}
			A_0.SetData(EncodeFunctionName(A_0, A_0.Name, A_1));
			if (text != RecordTableEnumerator.b("", 15))
			{
				return FunctionInfo.DefaultKinds;
			}
			// The arguments alternate Reference and Value starting with Reference, so three
			// arguments give Reference, Value, Reference.
			array = new TokenKind6[A_0.GetArguments().Count];
			for (int num = 0; num < array.Length; num++)
			{
				array[num] = ((num % 2 == 0) ? TokenKind6.Reference : TokenKind6.Value);
			}
			return array;
		}
		// Index 255 is routed through the sheet-reference path instead of getting an index token.
		if (info.Index == 255)
		{
			A_0.SetMode(ReferenceMode.DefinedName);
			AddSheetReference(A_0, A_0.Name, A_1);
			return info.ArgumentKinds;
		}
		// Fixed arity needs no count, so the token is one kind byte followed by two index bytes.
		// Index 5 gives the bytes 05 00 at offsets 1 and 2.
		if (info.MinArgs == info.MaxArgs)
		{
			A_0.SetData(new byte[3]);
			// When IsLocked is true, the same code as a Reference request is written whatever A_1
			// asks for.
			if (IsLocked())
			{
				A_0.GetData()[0] = 33;
			}
			else if (A_1 == TokenKind6.Reference)
			{
				A_0.GetData()[0] = 33;
			}
			else if (A_1 == TokenKind6.Value)
			{
				// An array-returning function used as a value keeps the array code only when the
				// node has a parent.
				if (info.ReturnKind != TokenKind6.Array || A_0.GetParent() == null)
				{
					A_0.GetData()[0] = 65;
				}
				else
				{
					A_0.GetData()[0] = 97;
				}
			}
			else if (A_1 == TokenKind6.Array)
			{
				A_0.GetData()[0] = 97;
			}
			Array.Copy(BitConverter.GetBytes(info.Index), 0, A_0.GetData(), 1, 2);
			return info.ArgumentKinds;
		}
		// Variable arity adds a count byte at offset 1, so the index moves to offsets 2 and 3.
		A_0.SetData(new byte[4]);
		if (A_1 == TokenKind6.Reference)
		{
			A_0.GetData()[0] = 34;
		}
		else if (A_1 == TokenKind6.Value)
		{
			A_0.GetData()[0] = 66;
		}
		else if (A_1 == TokenKind6.Array)
		{
			A_0.GetData()[0] = 98;
		}
		if (A_0.GetArguments() != null && A_0.GetArguments().Count != 0)
		{
			// The count stays 0 when there are no arguments. A count above 255 keeps only its low
			// byte.
			A_0.GetData()[1] = (byte)A_0.GetArguments().Count;
		}
		Array.Copy(BitConverter.GetBytes(info.Index), 0, A_0.GetData(), 2, 2);
		return info.ArgumentKinds;
	}

	/// <summary>
	/// Encodes a name reference. Any failure, including the UnknownName errors thrown inside,
	/// leaves as an InvalidFormula error carrying Label.
	/// </summary>
	private byte[] EncodeReference(FormulaNode A_0, string A_1, TokenKind6 A_2)
	{
		byte[] array = null;
		context.GetInternalBookIndex();
		string text = A_1.ToUpper();
		try
		{
			if (context.GetOwner() != null)
			{
				// Inside an array constant or a local name scope, a name resolves to its position.
				// That position is written as 4 bytes at offset 2 of a 6-byte token.
				if (context.GetOwner() is ArrayConstant)
				{
					ArrayConstant arrayConstant = (ArrayConstant)context.GetOwner();
					int num2 = -1;
					num2 = arrayConstant.IndexOfName(A_1);
					if (num2 == -1)
					{
						throw new FormulaException(ErrorCode2.UnknownName, RecordTableEnumerator.b("Ἵ", 13));
					}
					array = new byte[]
					{
						24,
						29,
						0,
						0,
						0,
						0
					};
					Array.Copy(BitConverter.GetBytes(num2), 0, array, 2, 4);
					return array;
				}
				if (context.GetOwner() is LocalNameScope)
				{
					LocalNameScope localNameScope = (LocalNameScope)context.GetOwner();
					int num = -1;
					num = localNameScope.IndexOfName(A_1);
					if (num == -1)
					{
						throw new FormulaException(ErrorCode2.UnknownName, RecordTableEnumerator.b("Ἵ", 13));
					}
					array = new byte[]
					{
						24,
						29,
						0,
						0,
						0,
						0
					};
					Array.Copy(BitConverter.GetBytes(num), 0, array, 2, 4);
					return array;
				}
			}
			// An Undefined mode is promoted first, so it also makes Resolve's third argument true.
			if (A_0.GetMode() == ReferenceMode.Undefined)
			{
				A_0.SetMode(ReferenceMode.DefinedName);
			}
			NameTable2 nameTable = context.GetNames();
			int @do;
			if (indecydaRel != null)
			{
				@do = indecydaRel.GetRange().GetWorksheet().GetIndex();
			}
			else
			{
				@do = -1;
			}
			// Resolve returns a pair: [0] is a sheet or external index, or -1 for none, and [1] is
			// the name index, written one-based. Name index 0 becomes 01 00.
			int[] array2 = nameTable.Resolve(@do, text, A_0.GetMode() == ReferenceMode.DefinedName, true);
			int num3 = array2[0];
			int num4 = array2[1];
			if (num3 != -1)
			{
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)num3), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(num4 + 1)), 0, array, 3, 2);
				switch (A_2)
				{
				case TokenKind6.Reference:
					array[0] = 57;
					break;
				case TokenKind6.Value:
					array[0] = 89;
					break;
				case TokenKind6.Array:
					array[0] = 121;
					break;
				}
			}
			else
			{
				array = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(num4 + 1)), 0, array, 1, 2);
				switch (A_2)
				{
				case TokenKind6.Reference:
					array[0] = 35;
					break;
				case TokenKind6.Value:
					array[0] = 67;
					break;
				case TokenKind6.Array:
					array[0] = 99;
					break;
				}
			}
			// Once set, the flag stops later checks. It is set by a name whose stored tokens are
			// longer than 8 bytes with bytes 4 and 5 equal to 25 and 1.
			if (!hasExternalRef)
			{
				Cell cell = context.GetNames().GetCell(num4);
				byte[] tokens = cell.GetTokens();
				if (tokens != null && tokens.Length > 8 && tokens[4] == 25 && tokens[5] == 1)
				{
					hasExternalRef = true;
				}
			}
			return array;
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, Label);
		}
	}

	/// <summary>
	/// Works like the name path of EncodeReference, but with no owner check, no upper-casing and
	/// the mode forced to DefinedName.
	/// </summary>
	private byte[] EncodeFunctionName(FormulaNode A_0, string A_1, TokenKind6 A_2)
	{
		byte[] array = null;
		A_0.SetMode(ReferenceMode.DefinedName);
		context.GetInternalBookIndex();
		try
		{
			NameTable2 nameTable = context.GetNames();
			int num;
			if (indecydaRel != null)
			{
				num = indecydaRel.GetRange().GetWorksheet().GetIndex();
			}
			else
			{
				int num2 = -1;
				num = num2;
			}
			int[] array2 = nameTable.Resolve(num, A_1, true, true);
			int num3 = array2[0];
			int num4 = array2[1];
			if (num3 != -1)
			{
				array = new byte[7];
				Array.Copy(BitConverter.GetBytes((ushort)num3), 0, array, 1, 2);
				Array.Copy(BitConverter.GetBytes((ushort)(num4 + 1)), 0, array, 3, 2);
				switch (A_2)
				{
				case TokenKind6.Reference:
					array[0] = 57;
					break;
				case TokenKind6.Value:
					array[0] = 89;
					break;
				case TokenKind6.Array:
					array[0] = 121;
					break;
				}
			}
			else
			{
				array = new byte[5];
				Array.Copy(BitConverter.GetBytes((ushort)(num4 + 1)), 0, array, 1, 2);
				switch (A_2)
				{
				case TokenKind6.Reference:
					array[0] = 35;
					break;
				case TokenKind6.Value:
					// The mode was set to DefinedName on entry, so a Value request here gets the
					// Reference code unless the mode changed in between.
					if (A_0.GetMode() != ReferenceMode.DefinedName)
					{
						array[0] = 67;
					}
					else
					{
						array[0] = 35;
					}
					break;
				case TokenKind6.Array:
					array[0] = 99;
					break;
				}
			}
		}
		catch (Exception)
		{
			throw new FormulaException(ErrorCode2.InvalidFormula, Label);
		}
		return array;
	}

	/// <summary>
	/// True only for a non-empty string ending in ']'.
	/// </summary>
	private bool IsBracketedReference(string A_0)
	{
		if (A_0.Length > 0)
		{
			return A_0[A_0.Length - 1] == ']';
		}
		return false;
	}

	/// <summary>
	/// True for a non-empty string that does not start with a quote and contains '|'. For example,
	/// "a|b" is true and "'a|b" is false.
	/// </summary>
	private bool IsPlainName(string A_0)
	{
		if (A_0.Length > 0 && A_0[0] != '\'')
		{
			return A_0.IndexOf('|') != -1;
		}
		return false;
	}

	/// <summary>
	/// Scans from the end and skips quoted runs. A '!' returns true and an unquoted ':' returns
	/// false, so "Sheet1!A1:B2" is false because ':' comes first. Text with neither character,
	/// including the empty string, returns true.
	/// </summary>
	private bool IsSheetQualified(string A_0)
	{
		int num = A_0.Length - 1;
		while (num >= 0)
		{
			char c = A_0[num];
			if (c == '!')
			{
				return true;
			}
			if (c == '"' || c == '\'')
			{
				char quote = A_0[num];
				num--;
				while (num >= 0 && A_0[num] != quote)
				{
					num--;
				}
			}
			else if (c == ':')
			{
				return false;
			}
			num--;
		}
		return true;
	}

	/// <summary>
	/// Builds a 7-byte name token with A_2 at offsets 1 and 2 and a one-based sheet index at
	/// offsets 3 and 4. A_3 is used only when A_1 is the internal book.
	/// </summary>
	internal static byte[] EncodeNameToken(WorkbookContext4 A_0, int A_1, int A_2, int A_3, string A_4, ReferenceMode A_5, TokenKind6 A_6)
	{
		int num = A_0.GetInternalBookIndex();
		byte[] array = null;
		int num2 = -1;
		if (A_1 == num)
		{
			num2 = A_0.GetNames().GetOrAddIndex(A_3, A_4);
		}
		else
		{
			// Surrounding quotes are stripped when the name has at least three characters, so
			// "'Data'" becomes "Data".
			if (A_4.Length > 2 && A_4[0] == '\'')
			{
				A_4 = A_4.Substring(1, A_4.Length - 2);
			}
			A_4 = A_4.ToUpper();
			// Sheets in the external book are matched by upper-cased name. The first match wins,
			// and a missing sheet is appended, with its index taken from Add.
			ExternalBook book = A_0.GetExternalBooks().GetBook(A_1);
			if (book.Children().Count > 0)
			{
				for (int i = 0; i < book.Children().Count; i++)
				{
					SheetReference sheetReference = (SheetReference)book.Children()[i];
					if (sheetReference.GetName().ToUpper() == A_4)
					{
						num2 = i;
						break;
					}
				}
			}
			if (num2 == -1)
			{
				SheetReference sheetReference2 = new SheetReference(book);
				sheetReference2.SetName(A_4);
				num2 = book.Children().Add(sheetReference2);
			}
		}
		array = new byte[7];
		switch (A_6)
		{
		case TokenKind6.Reference:
			array[0] = 57;
			break;
		case TokenKind6.Value:
			array[0] = 89;
			break;
		case TokenKind6.Array:
			array[0] = 121;
			break;
		}
		Array.Copy(BitConverter.GetBytes((ushort)A_2), 0, array, 1, 2);
		Array.Copy(BitConverter.GetBytes((ushort)(num2 + 1)), 0, array, 3, 2);
		return array;
	}
}
