/*
 * Evaluates formula nodes for text search, criteria matching, text replacement, lookups and
 * conditional selection. Each method reads its argument nodes through rat() and evaluates each one
 * with aaqy against the current cell. Problems found in argument values come back as ErrorValue
 * results, while a wrong argument count throws RecordException. EvaluateLookup uses
 * ResolveRelativeCell to turn a match position into a value from the result array or range.
 * EvaluateElementwiseArray picks a branch either once for a scalar condition or cell by cell for
 * an array condition.
 */
using System;

internal partial class FormulaEvaluator2
{
	private object EvaluateSearch(FormulaNode A_0, CellValue8 A_1, bool A_2)
	{
		// Fewer than two arguments is a malformed node, so this throws instead of returning an
		// ErrorValue.
		if (A_0.rat() == null || A_0.rat().Count < 2)
		{
			throw new RecordException(ErrorCode.UseVaueError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd쐵苷誹ꠛ셝队薡ꨣ蔥㔧쐩苫読꠯셱阳薵꨷蔹", 11) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd쐵苷誹ꠛ셝队薡ꨣ蔥㔧쐩苫読꠯셱阳薵꨷蔹", 11) + A_1.ToAddress());
		}
		object object_3 = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		// A null or empty search string yields position 1, so it matches at the start of any text.
		if (object_3 == null)
		{
			return 1;
		}
		if (object_3 is ErrorValue)
		{
			return object_3;
		}
		string @string = object_3.ToString();
		if (@string == "")
		{
			return 1;
		}
		object_3 = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
		if (object_3 == null)
		{
			return ErrorValue.VALUE;
		}
		// An array second argument is accepted only as a single value: the outer and inner arrays
		// must each hold at most one element, or the result is ErrorValue.VALUE.
		if (object_3 is Array)
		{
			Array array = (Array)object_3;
			if (array.Length > 1)
			{
				return ErrorValue.VALUE;
			}
			array = (Array)array.GetValue(0);
			if (array.Length > 1)
			{
				return ErrorValue.VALUE;
			}
			object_3 = array.GetValue(0);
			if (object_3 == null)
			{
				return ErrorValue.VALUE;
			}
		}
		if (object_3 is ErrorValue)
		{
			return object_3;
		}
		string text = object_3.ToString();
		if (text == "")
		{
			return ErrorValue.VALUE;
		}
		int num;
		// Without a start argument the result is IndexOf plus one, so it is 1-based; for example,
		// searching "b" in "abc" gives index 1, returned as 2.0.
		if (A_0.rat().Count == 2)
		{
			if (A_2)
			{
				return ValueConverter.amix(StringConverter.amkm(@string, text), false);
			}
			num = text.IndexOf(@string);
			if (num == -1)
			{
				return ErrorValue.VALUE;
			}
			num++;
			return (double)num;
		}
		object_3 = this.aaqy((FormulaNode)A_0.rat()[2], A_1);
		if (object_3 == null)
		{
			return ErrorValue.VALUE;
		}
		// The start value from amiz is a 0-based offset here, which is why the flag path passes
		// num + 1 to amkm; a start at or beyond the text length gives ErrorValue.VALUE.
		num = ValueConverter.amiz(this.Context, object_3, true);
		if (num < 0)
		{
			return ErrorValue.VALUE;
		}
		if (A_2)
		{
			return StringConverter.amkm(@string, text, num + 1);
		}
		if (num >= text.Length)
		{
			return ErrorValue.VALUE;
		}
		// IndexOf begins looking at num but reports a position within the whole text, so the
		// 1-based result counts from the start of the text, not from num.
		int num2 = text.IndexOf(@string, num);
		if (num2 == -1)
		{
			return ErrorValue.VALUE;
		}
		num2++;
		return (double)num2;
	}

	private object EvaluateCriteriaRange(FormulaNode A_0, CellValue8 A_1, bool A_2)
	{
		if (A_0.rat() == null || A_0.rat().Count < 2)
		{
			throw new RecordException(ErrorCode.UseVaueError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd쐵苷誹ꠛ셝队薡ꨣ蔥㔧쐩苫読꠯셱阳薵꨷蔹", 17) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd쐵苷誹ꠛ셝队薡ꨣ蔥㔧쐩苫読꠯셱阳薵꨷蔹", 17) + A_1.ToAddress());
		}
		object object_0 = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		if (object_0 == null)
		{
			return 1;
		}
		if (object_0 is ErrorValue)
		{
			return object_0;
		}
		// The first argument and the second are both upper-cased before amkm, so matching here
		// ignores case; the jagged-array case below passes the raw first value, not string_.
		string string_ = object_0.ToString().ToUpper();
		object object_ = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
		if (object_ == null)
		{
			return ErrorValue.VALUE;
		}
		if (object_ is ErrorValue)
		{
			return object_;
		}
		if (object_ is Array)
		{
			Array array = (Array)object_;
			if (array.Length > 1)
			{
				return ErrorValue.VALUE;
			}
			array = (Array)array.GetValue(0);
			if (array.Length > 1)
			{
				return ErrorValue.VALUE;
			}
			object_ = array.GetValue(0);
			if (object_ == null)
			{
				return ErrorValue.VALUE;
			}
		}
		string text = object_.ToString().ToUpper();
		if (text == "")
		{
			return ErrorValue.VALUE;
		}
		// The optional third argument stays null when absent, and a present one that evaluates to
		// null gives VALUE, so amkm receives null only when there is no third argument.
		object obj = null;
		if (A_0.rat().Count > 2)
		{
			obj = this.aaqy((FormulaNode)A_0.rat()[2], A_1);
			if (obj == null)
			{
				return ErrorValue.VALUE;
			}
		}
		// A jagged-array first argument goes to the array overload of amkm; any other value uses
		// its upper-cased string form.
		if (object_0 is object[][])
		{
			return StringConverter.amkm((object[][])object_0, text, obj, A_2, this.Context.afnp());
		}
		return StringConverter.amkm(string_, text, obj, A_2, this.Context.afnp());
	}

	private object EvaluateReplace(FormulaNode A_0, CellValue8 A_1, bool A_2)
	{
		if (A_0.rat() == null || A_0.rat().Count != 4)
		{
			throw new RecordException(ErrorCode.UseVaueError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffdᠵ磹꠻阽ⰿꜱꂳ퐵薷┹ᠽ磻꠳阳ⰻꜷꂿ푡", 8) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffdᠵ磹꠻阽ⰿꜱꂳ퐵薷┹ᠽ磻꠳阳ⰻꜷꂿ푡", 8) + A_1.ToAddress());
		}
		object object_ = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		// The first and fourth arguments are passed through amiz and then cast to string, so amiz
		// must return either a string or an ErrorValue for them.
		object_ = ValueConverter.amiz(object_);
		if (object_ is ErrorValue)
		{
			return object_;
		}
		string text = (string)object_;
		object object_2 = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
		if (object_2 == null)
		{
			return ErrorValue.VALUE;
		}
		// The start offset is read with amiz(..., true) and the length with amiz(..., false); both
		// must be non-negative or the result is VALUE.
		int num = ValueConverter.amiz(this.Context, object_2, true);
		if (num < 0)
		{
			return ErrorValue.VALUE;
		}
		object obj = this.aaqy((FormulaNode)A_0.rat()[2], A_1);
		if (obj == null)
		{
			return ErrorValue.VALUE;
		}
		int num2 = ValueConverter.amiz(this.Context, obj, false);
		if (num2 < 0)
		{
			return ErrorValue.VALUE;
		}
		object obj3 = this.aaqy((FormulaNode)A_0.rat()[3], A_1);
		obj3 = ValueConverter.amiz(obj3);
		string text2 = (string)obj3;
		// The flag path receives num + 1, while the plain path below uses num as a 0-based offset
		// into text.
		if (A_2)
		{
			return StringConverter.amkm(text, num + 1, num2, text2);
		}
		// Worked example for the plain path: text "abcdef", num 2, num2 3, text2 "X" gives "ab" +
		// "X" + "f" = "abXf"; with num 4 and num2 5 the span runs past the end, giving "abcd" +
		// "X"; with num 6 or more, "X" is appended.
		if (text == "")
		{
			return text2;
		}
		if (num >= text.Length)
		{
			return text + text2;
		}
		if (num + num2 <= text.Length)
		{
			return text.Substring(0, num) + text2 + text.Substring(num + num2);
		}
		return text.Substring(0, num) + text2;
	}

	/// <summary>
	/// Returns the converted string of the second argument when one is given and it does not
	/// evaluate to null, otherwise that of the first; a null first argument returns null, and an
	/// ErrorValue from either is returned unchanged.
	/// </summary>
	private object EvaluateTextArgument(FormulaNode A_0, CellValue8 A_1)
	{
		string result = null;
		object obj = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		if (obj == null)
		{
			return null;
		}
		obj = ValueConverter.amiz(obj);
		if (obj is ErrorValue)
		{
			return obj;
		}
		string text = (string)obj;
		result = text;
		if (A_0.rat().Count > 1)
		{
			obj = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
			if (obj != null)
			{
				obj = ValueConverter.amiz(obj);
				if (obj is ErrorValue)
				{
					return obj;
				}
				result = (string)obj;
			}
		}
		return result;
	}

	private object EvaluateLookup(FormulaNode A_0, CellValue8 A_1)
	{
		if (A_0.rat() == null || A_0.rat().Count < 2)
		{
			throw new RecordException(ErrorCode.UseVaueError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd麵鱳귟\ufffd칵紋鸿글\ufffd곭몱驳濿겳\ufffd쳱綸麷꼻\ufffd", 6) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd麵鱳귟\ufffd칵紋鸿글\ufffd곭몱驳濿겳\ufffd쳱綸麷꼻\ufffd", 6) + A_1.ToAddress());
		}
		object obj = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		object obj3 = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
		// With two arguments the whole lookup is handed to JaggedIndexResolver; a third argument
		// is the result source, read through ResolveRelativeCell.
		if (A_0.rat().Count == 2)
		{
			return JaggedIndexResolver.ResolveJaggedIndex(obj, obj3, this.Context.afnp().zqe());
		}
		object object_3 = this.aaqy((FormulaNode)A_0.rat()[2], A_1);
		if (obj == null)
		{
			return ErrorValue.NA;
		}
		// A result range that spans more than one position on both axes (aedv differs from aedw
		// and aedx differs from aedy) is rejected with NA.
		if (object_3 is RangeReference)
		{
			RangeReference @internal = (RangeReference)object_3;
			if (@internal.bbfh.aedv != @internal.bbfh.aedw && @internal.bbfh.aedx != @internal.bbfh.aedy)
			{
				return ErrorValue.NA;
			}
		}
		if (obj is Array)
		{
			return ErrorValue.VALUE;
		}
		if (!(obj3 is Array))
		{
			return ErrorValue.NA;
		}
		Array array = (Array)obj3;
		// A one-row lookup vector is scanned from its last element back to its first, skipping
		// nulls, and the first element for which audt gives a non-negative number returns the
		// result entry at offset (0, i). For example, comparisons [1, 0, -1] at positions 0 to 2
		// match position 1.
		if (array.Length == 1)
		{
			Array array2 = (Array)array.GetValue(0);
			for (int i = array2.Length - 1; i >= 0; i--)
			{
				object value = array2.GetValue(i);
				if (value == null)
				{
					continue;
				}
				object value2 = ValueComparer.audt(obj, value, this.Context.afnp().zqe(), true);
				if (value2 is ErrorValue)
				{
					return value2;
				}
				if ((double)value2 >= 0.0)
				{
					return this.ResolveRelativeCell(object_3, 0, i);
				}
			}
			return ErrorValue.NA;
		}
		// Otherwise the first entry of each row is scanned from the bottom up; unlike the one-row
		// case, error entries are skipped as well as nulls, and a hit returns the result entry at
		// offset (j, 0).
		for (int j = array.Length - 1; j >= 0; j--)
		{
			Array array3 = (Array)array.GetValue(j);
			object value3 = array3.GetValue(0);
			if (value3 == null || value3 is ErrorValue)
			{
				continue;
			}
			object value4 = ValueComparer.audt(obj, value3, this.Context.afnp().zqe(), true);
			if (value4 is ErrorValue)
			{
				return value4;
			}
			if ((double)value4 >= 0.0)
			{
				return this.ResolveRelativeCell(object_3, j, 0);
			}
		}
		return ErrorValue.NA;
	}

	/// <summary>
	/// Maps offsets A_1 and A_2 onto a result source. In a jagged array, A_1 picks the row and A_2
	/// the element, and an out-of-bounds offset gives null. A non-array row is reachable only at
	/// A_2 of 0, and a plain value only at (0, 0).
	/// </summary>
	private object ResolveRelativeCell(object A_0, int A_1, int A_2)
	{
		if (A_0 == null)
		{
			return null;
		}
		if (A_0 is Array)
		{
			Array array = (Array)A_0;
			if (A_1 >= array.Length)
			{
				return null;
			}
			object value = array.GetValue(A_1);
			if (value is Array)
			{
				Array array2 = (Array)value;
				if (A_2 >= array2.Length)
				{
					return null;
				}
				return array2.GetValue(A_2);
			}
			if (A_2 != 0)
			{
				return null;
			}
			return value;
		}
		// For a range, A_1 is added to bbfh.aedv and A_2 to bbfh.aedx; for example, a range with
		// aedv 4 and aedx 2 at offset (0, 3) reads agqe(4, 5) on the sheet found through bbff, and
		// ResolveValue then converts that cell.
		if (A_0 is RangeReference)
		{
			RangeReference @internal = (RangeReference)A_0;
			int aedv = @internal.bbfh.aedv + A_1;
			int aedx = @internal.bbfh.aedx + A_2;
			CellValue8 value2 = this.Context.afnx().tco(@internal.bbff).lnm().agqe(aedv, aedx, false);
			return this.ResolveValue(value2);
		}
		if (A_1 != 0 || A_2 != 0)
		{
			return null;
		}
		return A_0;
	}

	private object EvaluateElementwiseArray(FormulaNode A_0, CellValue8 A_1)
	{
		if (A_0.rat() == null || (A_0.rat().Count != 2 && A_0.rat().Count != 3))
		{
			throw new RecordException(ErrorCode.UseVaueError, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd脵侣胺찣謭邵젯ໟ넱爳雵阷ູ能춡謳邧젻ຽ넿爱難", 7) + A_1.Sheet().agpp().lns() + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\ufffd\ufffd脵侣胺찣謭邵젯ໟ넱爳雵阷ູ能춡謳邧젻ຽ넿爱難", 7) + A_1.ToAddress());
		}
		object object_ = this.aaqy((FormulaNode)A_0.rat()[0], A_1);
		if (object_ is ErrorValue)
		{
			return object_;
		}
		// rar() is read on the second argument node before that node is evaluated; when it is set,
		// true cells in the array case get AmPmMarkers.miq instead of the evaluated second
		// argument.
		bool flag = ((FormulaNode)A_0.rat()[1]).rar();
		// For a scalar condition only the chosen branch is evaluated. amiy must yield a bool, and
		// any other result, such as an error, is returned directly. A false condition with no
		// third argument gives false.
		if (!(object_ is object[][]))
		{
			object obj2 = ValueConverter.amiy(object_, this.Context.afnp().zqe());
			if (!(obj2 is bool))
			{
				return obj2;
			}
			if ((bool)obj2)
			{
				return this.aaqy((FormulaNode)A_0.rat()[1], A_1);
			}
			if (A_0.rat().Count == 2)
			{
				return false;
			}
			return this.aaqy((FormulaNode)A_0.rat()[2], A_1);
		}
		// For an array condition both branches are evaluated up front. MarkNullCells then receives
		// all three values together, and its three results are read back as jagged arrays for the
		// condition, the true branch and the false branch.
		object object_3 = this.aaqy((FormulaNode)A_0.rat()[1], A_1);
		object obj = null;
		if (A_0.rat().Count == 3)
		{
			obj = this.aaqy((FormulaNode)A_0.rat()[2], A_1);
		}
		object[] array3 = new object[3];
		array3[0] = object_;
		array3[1] = object_3;
		array3[2] = obj;
		object[] array4 = ArrayOperations.MarkNullCells(array3);
		object[][] array = (object[][])array4[0];
		object[][] array2 = (object[][])array4[1];
		object[][] array5 = (object[][])array4[2];
		// The result has one row per condition row. A null condition row leaves a null result row,
		// and cells whose branch row is missing stay null.
		object[][] result = new object[array.Length][];
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			object[] row = array[i];
			result[i] = new object[row.Length];
			for (int j = 0; j < row.Length; j++)
			{
				object obj3 = ValueConverter.amiy(row[j], this.Context.afnp().zqe());
				// A single cell that does not convert to bool ends the whole loop and returns that
				// value instead of the partial result.
				if (!(obj3 is bool))
				{
					return obj3;
				}
				if ((bool)obj3)
				{
					if (flag)
					{
						result[i][j] = AmPmMarkers.miq;
					}
					else if (array2 != null && array2[i] != null)
					{
						result[i][j] = array2[i][j];
					}
				}
				else if (A_0.rat().Count == 2)
				{
					result[i][j] = false;
				}
				else if (array5 != null && array5[i] != null)
				{
					result[i][j] = array5[i][j];
				}
			}
		}
		return result;
	}
}
