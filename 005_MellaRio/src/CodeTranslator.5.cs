/*
 * Converts three spreadsheet enums (LevelKind, CellDataType3, ColumnKind) to and from text, and
 * maps TokenKind5 values to a pair of texts. Each ToText method switches on the value. Each Parse
 * method compares its input, in a fixed order, against values from RecordTableEnumerator.b called
 * with that method's key. Except in ParsePatternKind, an unmatched value or text ends in a
 * FormulaException with ErrorCode3 6. The methods are static and share no state, so they can be
 * called in any order.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeTranslator
{
	/// <summary>
	/// Only values 0, 1 and 3 have a text. LevelKind 2, or any other value, reaches the throw
	/// below.
	/// </summary>
	internal static string FormatKindToText(LevelKind value)
	{
		int stringKey = 8;
		switch (value)
		{
		case (LevelKind)0:
			return RecordTableEnumerator.b("", stringKey);
		case (LevelKind)1:
			return RecordTableEnumerator.b("", stringKey);
		case (LevelKind)3:
			return RecordTableEnumerator.b("", stringKey);
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}

	/// <summary>
	/// Null text skips every comparison and throws the same FormulaException as an unknown text.
	/// Otherwise the first equal comparison decides the result.
	/// </summary>
	internal static LevelKind ParseFormatKind(string text)
	{
		int stringKey = 17;
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (LevelKind)0;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (LevelKind)1;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (LevelKind)3;
			}
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}

	internal static string StyleKindToText(CellDataType3 value)
	{
		int stringKey = 4;
		switch (value)
		{
		case (CellDataType3)0:
			return RecordTableEnumerator.b("", stringKey);
		case (CellDataType3)1:
			return RecordTableEnumerator.b("", stringKey);
		case (CellDataType3)2:
			return RecordTableEnumerator.b("", stringKey);
		case (CellDataType3)3:
			return RecordTableEnumerator.b("", stringKey);
		case (CellDataType3)4:
			return RecordTableEnumerator.b("", stringKey);
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}

	/// <summary>
	/// Checks run for 1, 2, 3 and 4 before 0, so the first matching comparison wins. Null or
	/// unmatched text throws.
	/// </summary>
	internal static CellDataType3 ParseStyleKind(string text)
	{
		int stringKey = 15;
		if (text != null)
		{
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (CellDataType3)1;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (CellDataType3)2;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (CellDataType3)3;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (CellDataType3)4;
			}
			if (text == RecordTableEnumerator.b("", stringKey))
			{
				return (CellDataType3)0;
			}
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}

	/// <summary>
	/// Covers ColumnKind 0 through 5. Any value outside that range throws.
	/// </summary>
	internal static string PatternKindToText(ColumnKind value)
	{
		int stringKey = 4;
		switch (value)
		{
		case (ColumnKind)0:
			return RecordTableEnumerator.b("", stringKey);
		case (ColumnKind)1:
			return RecordTableEnumerator.b("", stringKey);
		case (ColumnKind)2:
			return RecordTableEnumerator.b("", stringKey);
		case (ColumnKind)3:
			return RecordTableEnumerator.b("", stringKey);
		case (ColumnKind)4:
			return RecordTableEnumerator.b("", stringKey);
		case (ColumnKind)5:
			return RecordTableEnumerator.b("", stringKey);
		}
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}

	/// <summary>
	/// Matches by substring with IndexOf rather than equality, so text containing several known
	/// parts returns the kind of the earliest check that matches. For example, the second check
	/// yields 4 only when the first check found nothing. Text must be non-null, because IndexOf is
	/// called on it directly.
	/// </summary>
	internal static ColumnKind ParsePatternKind(string text)
	{
		int stringKey = 11;
		if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
		{
			return (ColumnKind)2;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
		{
			return (ColumnKind)4;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
		{
			return (ColumnKind)3;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
		{
			return (ColumnKind)1;
		}
		if (text.IndexOf(RecordTableEnumerator.b("", stringKey)) != -1)
		{
			return (ColumnKind)5;
		}
		// Unmatched text falls back to ColumnKind 2, the same kind as the first check, so this
		// method never throws.
		return (ColumnKind)2;
	}

	/// <summary>
	/// Values are grouped so that every member of a group yields the same first and second text.
	/// For example, 24 shares its pair with 6, 9, 31 and 53. Both out values are set on each return
	/// path.
	/// </summary>
	internal static void TextPairKindToText(TokenKind5 value, out string first, out string second)
	{
		int stringKey = 12;
		switch (value)
		{
		case (TokenKind5)6:
		case (TokenKind5)9:
		case (TokenKind5)24:
		case (TokenKind5)31:
		case (TokenKind5)53:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)7:
		case (TokenKind5)10:
		case (TokenKind5)25:
		case (TokenKind5)32:
		case (TokenKind5)54:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)8:
		case (TokenKind5)11:
		case (TokenKind5)26:
		case (TokenKind5)33:
		case (TokenKind5)55:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)14:
		case (TokenKind5)18:
		case (TokenKind5)21:
		case (TokenKind5)28:
		case (TokenKind5)50:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)15:
		case (TokenKind5)19:
		case (TokenKind5)22:
		case (TokenKind5)29:
		case (TokenKind5)51:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)16:
		case (TokenKind5)20:
		case (TokenKind5)23:
		case (TokenKind5)30:
		case (TokenKind5)52:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		case (TokenKind5)17:
		case (TokenKind5)27:
		case (TokenKind5)34:
		case (TokenKind5)56:
			first = RecordTableEnumerator.b("", stringKey);
			second = RecordTableEnumerator.b("", stringKey);
			return;
		}
		// Values outside the listed groups, such as 0, 12 or 13, throw here.
		throw new FormulaException((ErrorCode3)6, RecordTableEnumerator.b("", stringKey));
	}
}
