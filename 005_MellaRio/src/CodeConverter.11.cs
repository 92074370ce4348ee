/*
 * Converts between text and several enums (token kind, number format, log level, column key, text
 * alignment, function id), and tells whether a record source has reached the end of its records.
 * Most parsers compare the input against strings from RecordTableEnumerator.b in order and return
 * the first match. The column-key and function-id parsers instead build a text-to-index Dictionary
 * on first use, cache it in a LookupTables static field, and map the index to an enum member
 * through a switch. Null or unknown text falls back to a default member, except in
 * ParseFunctionId, which throws FormulaException.
 */
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeConverter {
	/// <summary>
	/// Classifies the current item by source.frb(): an end marker means true, an unrecognised kind
	/// means false, and a record is true only when it carries no number, string or formula record.
	/// </summary>
	internal static bool IsEndOfRecords(IRecordSource source) {
		switch (source.frb()) {
			case CellKind.end_of_file:
			case CellKind.end_of_sheet:
			case CellKind.end_of_book:
			case CellKind.end_of_row:
			case CellKind.end_of_column:
			case CellKind.end_of_block:
			case CellKind.end_of_data:
			case CellKind.end_of_stream:
				return true;
			// A record whose fqr() check fails is treated as an end. Otherwise achk() is
			// inspected, and NumberRecord, StringRecord and FormulaRecord each mean data is still
			// present, so the result is false.
			case CellKind.record:
				if (!source.fqr())
					return true;
				// Any source that reports a record and passes fqr() must really be a RecordReader,
				// or this cast throws InvalidCastException.
				RecordReader reader = (RecordReader)source;
				if (reader.achk() is NumberRecord)
					return false;
				if (reader.achk() is StringRecord)
					return false;
				return !(reader.achk() is FormulaRecord);
			// Kinds not listed above, including any added to CellKind later, count as "not at
			// end".
			default:
				return false;
		}
	}
	/// <summary>
	/// Every TokenKind maps to text from RecordTableEnumerator.b with argument 3. Unlisted values
	/// take the default branch rather than throwing.
	/// </summary>
	internal static string ToText(TokenKind kind) {
		switch (kind) {
			case TokenKind.none:
				return RecordTableEnumerator.b("", 3);
			case TokenKind.simple:
				return RecordTableEnumerator.b("", 3);
			case TokenKind.compound:
				return RecordTableEnumerator.b("", 3);
			default:
				return RecordTableEnumerator.b("", 3);
		}
	}
	/// <summary>
	/// Tests the candidates in order and returns on the first equal one. Null and unmatched text
	/// both give TokenKind.none.
	/// </summary>
	internal static TokenKind ParseKind2(string text) {
		if (text == null)
			return TokenKind.none;
		if (text == RecordTableEnumerator.b("", 19))
			return TokenKind.none;
		if (text == RecordTableEnumerator.b("", 19))
			return TokenKind.simple;
		if (text == RecordTableEnumerator.b("", 19))
			return TokenKind.compound;
		return TokenKind.none;
	}
	/// <summary>
	/// The test depends on length. Text of any length other than 1 is compared case-insensitively
	/// (ignoreCase true) against one string. A single character must equal one of three strings
	/// exactly, with case counting. Text must not be null, because Length is read first.
	/// </summary>
	internal static bool IsFlagName(string text) {
		if (text.Length != 1)
			return string.Compare(text, RecordTableEnumerator.b("", 1), true) == 0;
		return text == RecordTableEnumerator.b("", 1)
			|| text == RecordTableEnumerator.b("", 1)
			|| text == RecordTableEnumerator.b("", 1);
	}
	/// <summary>
	/// Null or unmatched text gives NumberFormat.none, so callers cannot tell absent input from
	/// unknown input.
	/// </summary>
	internal static NumberFormat ParseNumberFormat(string text) {
		if (text == null)
			return NumberFormat.none;
		if (text == RecordTableEnumerator.b("", 2))
			return NumberFormat.single;
		if (text == RecordTableEnumerator.b("", 2))
			return NumberFormat.quote_prefix;
		return NumberFormat.none;
	}
	/// <summary>
	/// Only single and quote_prefix have a text form. NumberFormat.none and any other value return
	/// null, so callers must handle a null result.
	/// </summary>
	internal static string ToText(NumberFormat format) {
		switch (format) {
			case NumberFormat.single:
				return RecordTableEnumerator.b("", 15);
			case NumberFormat.quote_prefix:
				return RecordTableEnumerator.b("", 15);
			default:
				return null;
		}
	}
	/// <summary>
	/// The default is LogLevel.center: null and unmatched text both resolve to it, as does the
	/// middle comparison.
	/// </summary>
	internal static LogLevel ParseLogLevel(string text) {
		if (text == null)
			return LogLevel.center;
		if (text == RecordTableEnumerator.b("", 7))
			return LogLevel.no;
		if (text == RecordTableEnumerator.b("", 7))
			return LogLevel.center;
		if (text == RecordTableEnumerator.b("", 7))
			return LogLevel.yes;
		return LogLevel.center;
	}
	/// <summary>
	/// Each LogLevel, and any value outside the three listed, maps to text from
	/// RecordTableEnumerator.b with argument 5.
	/// </summary>
	internal static string ToText(LogLevel level) {
		switch (level) {
			case LogLevel.no:
				return RecordTableEnumerator.b("", 5);
			case LogLevel.center:
				return RecordTableEnumerator.b("", 5);
			case LogLevel.yes:
				return RecordTableEnumerator.b("", 5);
			default:
				return RecordTableEnumerator.b("", 5);
		}
	}
	/// <summary>
	/// Null and unknown keys return pre_process_key_none instead of throwing. For example, text
	/// stored under index 7 yields pre_process_key_date, and index 3 yields
	/// pre_process_key_fulldatetime_strict.
	/// </summary>
	internal static ColumnKey ParseColumnKey(string text) {
		int index;
		if (text == null)
			return ColumnKey.pre_process_key_none;
		// The table is built once and kept in LookupTables.bbgh for later calls. Dictionary.Add
		// throws ArgumentException on a repeated key, so the ten strings must all be distinct.
		if (LookupTables.bbgh == null) {
			Dictionary<string, int> table = new Dictionary<string, int>(10);
			table.Add(RecordTableEnumerator.b("", 5), 0);
			table.Add(RecordTableEnumerator.b("", 5), 1);
			table.Add(RecordTableEnumerator.b("", 5), 2);
			table.Add(RecordTableEnumerator.b("", 5), 3);
			table.Add(RecordTableEnumerator.b("", 5), 4);
			table.Add(RecordTableEnumerator.b("", 5), 5);
			table.Add(RecordTableEnumerator.b("", 5), 6);
			table.Add(RecordTableEnumerator.b("", 5), 7);
			table.Add(RecordTableEnumerator.b("", 5), 8);
			table.Add(RecordTableEnumerator.b("", 5), 9);
			LookupTables.bbgh = table;
		}
		// Lookup is by exact, case-sensitive string equality, the default Dictionary comparer.
		if (!LookupTables.bbgh.TryGetValue(text, out index))
			return ColumnKey.pre_process_key_none;
		// The indices do not follow enum declaration order, so any new entry needs both an Add
		// above and a matching case here.
		switch (index) {
			case 0:
				return ColumnKey.pre_process_key_function_key;
			case 1:
				return ColumnKey.pre_process_key_func;
			case 2:
				return ColumnKey.pre_process_key_hyperlink;
			case 3:
				return ColumnKey.pre_process_key_fulldatetime_strict;
			case 4:
				return ColumnKey.pre_process_key_normal;
			case 5:
				return ColumnKey.pre_process_key_normal_strict;
			case 6:
				return ColumnKey.pre_process_key_none;
			case 7:
				return ColumnKey.pre_process_key_date;
			case 8:
				return ColumnKey.pre_process_key_fulldatetime;
			case 9:
				return ColumnKey.pre_process_key_func_label;
			default:
				return ColumnKey.pre_process_key_none;
		}
	}
	/// <summary>
	/// The reverse of ParseColumnKey. Every key, listed or not, produces text from
	/// RecordTableEnumerator.b with argument 8.
	/// </summary>
	internal static string ToText(ColumnKey key) {
		switch (key) {
			case ColumnKey.pre_process_key_none:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_function_key:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_func:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_hyperlink:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_normal:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_normal_strict:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_fulldatetime:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_date:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_func_label:
				return RecordTableEnumerator.b("", 8);
			case ColumnKey.pre_process_key_fulldatetime_strict:
				return RecordTableEnumerator.b("", 8);
			default:
				return RecordTableEnumerator.b("", 8);
		}
	}
	/// <summary>
	/// Null, unmatched text and the third candidate all give TextAlignment.none.
	/// </summary>
	internal static TextAlignment ParseAlignment2(string text) {
		if (text == null)
			return TextAlignment.none;
		if (text == RecordTableEnumerator.b("", 10))
			return TextAlignment.spaces_at_the_end;
		if (text == RecordTableEnumerator.b("", 10))
			return TextAlignment.spaces_only;
		if (text == RecordTableEnumerator.b("", 10))
			return TextAlignment.none;
		return TextAlignment.none;
	}
	/// <summary>
	/// spaces_only and spaces_at_the_end have their own branches. none and any other value fall to
	/// the default text.
	/// </summary>
	internal static string ToText(TextAlignment alignment) {
		switch (alignment) {
			case TextAlignment.spaces_only:
				return RecordTableEnumerator.b("", 9);
			case TextAlignment.spaces_at_the_end:
				return RecordTableEnumerator.b("", 9);
			default:
				return RecordTableEnumerator.b("", 9);
		}
	}
	/// <summary>
	/// Unlike the other parsers, this one rejects bad input. Null text and unknown names both throw
	/// FormulaException with ErrorCode.SpireInvalidEnumValue.
	/// </summary>
	internal static FunctionId3 ParseFunctionId(string text) {
		int index;
		if (text == null)
			throw new FormulaException(ErrorCode.SpireInvalidEnumValue, RecordTableEnumerator.b("", 6));
		// The 28-entry table is built lazily and cached in LookupTables.bbgi. Its keys must be
		// distinct, or Add throws on the first build.
		if (LookupTables.bbgi == null) {
			Dictionary<string, int> table = new Dictionary<string, int>(28);
			table.Add(RecordTableEnumerator.b("", 6), 0);
			table.Add(RecordTableEnumerator.b("", 6), 1);
			table.Add(RecordTableEnumerator.b("", 6), 2);
			table.Add(RecordTableEnumerator.b("", 6), 3);
			table.Add(RecordTableEnumerator.b("", 6), 4);
			table.Add(RecordTableEnumerator.b("", 6), 5);
			table.Add(RecordTableEnumerator.b("", 6), 6);
			table.Add(RecordTableEnumerator.b("", 6), 7);
			table.Add(RecordTableEnumerator.b("", 6), 8);
			table.Add(RecordTableEnumerator.b("", 6), 9);
			table.Add(RecordTableEnumerator.b("", 6), 10);
			table.Add(RecordTableEnumerator.b("", 6), 11);
			table.Add(RecordTableEnumerator.b("", 6), 12);
			table.Add(RecordTableEnumerator.b("", 6), 13);
			table.Add(RecordTableEnumerator.b("", 6), 14);
			table.Add(RecordTableEnumerator.b("", 6), 15);
			table.Add(RecordTableEnumerator.b("", 6), 16);
			table.Add(RecordTableEnumerator.b("", 6), 17);
			table.Add(RecordTableEnumerator.b("", 6), 18);
			table.Add(RecordTableEnumerator.b("", 6), 19);
			table.Add(RecordTableEnumerator.b("", 6), 20);
			table.Add(RecordTableEnumerator.b("", 6), 21);
			table.Add(RecordTableEnumerator.b("", 6), 22);
			table.Add(RecordTableEnumerator.b("", 6), 23);
			table.Add(RecordTableEnumerator.b("", 6), 24);
			table.Add(RecordTableEnumerator.b("", 6), 25);
			table.Add(RecordTableEnumerator.b("", 6), 26);
			table.Add(RecordTableEnumerator.b("", 6), 27);
			LookupTables.bbgi = table;
		}
		if (!LookupTables.bbgi.TryGetValue(text, out index))
			throw new FormulaException(ErrorCode.SpireInvalidEnumValue, RecordTableEnumerator.b("", 6));
		// Index order is unrelated to the member suffixes: index 0 gives function_18, index 14
		// gives function_1, and index 27 gives function_0.
		switch (index) {
			case 0:
				return FunctionId3.function_18;
			case 1:
				return FunctionId3.function_8;
			case 2:
				return FunctionId3.function_3;
			case 3:
				return FunctionId3.function_22;
			case 4:
				return FunctionId3.function_11;
			case 5:
				return FunctionId3.function_5;
			case 6:
				return FunctionId3.function_25;
			case 7:
				return FunctionId3.function_15;
			case 8:
				return FunctionId3.function_19;
			case 9:
				return FunctionId3.function_13;
			case 10:
				return FunctionId3.function_9;
			case 11:
				return FunctionId3.function_7;
			case 12:
				return FunctionId3.function_12;
			case 13:
				return FunctionId3.function_14;
			case 14:
				return FunctionId3.function_1;
			case 15:
				return FunctionId3.function_2;
			case 16:
				return FunctionId3.function_4;
			case 17:
				return FunctionId3.function_23;
			case 18:
				return FunctionId3.function_6;
			case 19:
				return FunctionId3.function_26;
			case 20:
				return FunctionId3.function_16;
			case 21:
				return FunctionId3.function_20;
			case 22:
				return FunctionId3.function_24;
			case 23:
				return FunctionId3.function_27;
			case 24:
				return FunctionId3.function_17;
			case 25:
				return FunctionId3.function_21;
			case 26:
				return FunctionId3.function_10;
			case 27:
				return FunctionId3.function_0;
			// Cannot be reached through the table, whose indices run 0 to 27. It throws so that a
			// table entry added without a case fails loudly.
			default:
				throw new FormulaException(ErrorCode.SpireInvalidEnumValue, RecordTableEnumerator.b("", 6));
		}
	}
}
