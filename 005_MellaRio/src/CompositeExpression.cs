/*
 * Parses a format pattern into literal text segments split by '@' placeholders, then formats a
 * value by writing its text into every gap between segments. Parsing also records each '*' or '_'
 * marker's segment and character offset, so output positions can be reported as text is laid out.
 * FormatValue lets the base formatter run first and fills in text only when the base returns
 * Deferred. Numbers go to FormatNumber and everything else to FormatText. FormatText and
 * AppendSegment share writePos and indexPos, so segments must be appended in order from zero.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal class CompositeExpression : TokenParserBase
{
	private char[][] segments;

	private int totalLength;

	private int[] indexes;

	private int[] segmentIndexes;

	private int[] segmentOffsets;

	private int writePos;

	private int indexPos;

	internal CompositeExpression(FormatContext A_0, string A_1)
		: base(A_0, A_1)
	{
	}

	internal override int[] GetIndexes()
	{
		return indexes;
	}

	internal int TotalLength()
	{
		return totalLength;
	}

	internal bool IsSingleSegment()
	{
		return segments.Length < 2;
	}

	/// <summary>
	/// Splits A_0[A_1..A_2) into segments, with null for an empty one, so n '@' characters give n+1
	/// entries; "a@b" yields ["a","b"] and "@" yields [null,null].
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(char[] A_0, int A_1, int A_2)
	{
		ArrayList arrayList = new ArrayList(3);
		ArrayList arrayList2 = null;
		ArrayList arrayList3 = null;
		ArrayList arrayList4 = null;
		StringBuilder stringBuilder = new StringBuilder(A_2 - A_1);
		while (A_1 < A_2)
		{
			char c = A_0[A_1];
			switch (c)
			{
			case '@':
				if (stringBuilder.Length > 0)
				{
					arrayList.Add((object)stringBuilder.ToString());
					stringBuilder.Length = 0;
				}
				else
				{
					arrayList.Add((object)null);
				}
				break;
			// A marker is recorded with the current segment number and text offset and adds no
			// text; the A_1++ skips its following character, and a marker in last position is
			// simply dropped.
			case '*':
			case '_':
				if (!(A_1 + 1 < A_2))
				{
					break;
				}
				if (arrayList2 == null)
				{
					arrayList2 = new ArrayList(3);
					arrayList3 = new ArrayList(3);
					arrayList4 = new ArrayList(3);
				}
				arrayList2.Add((object)arrayList.Count);
				arrayList3.Add((object)stringBuilder.Length);
				arrayList4.Add(FormatResult2.afvi('*' == A_0[A_1], stringBuilder.Length, A_0[A_1 + 1]));
				A_1++;
				break;
			// Quoted text is copied verbatim; the closing quote is skipped by the increment at
			// loop end, and an unterminated quote consumes the rest.
			case '"':
				A_1++;
				while (A_1 < A_2 && A_0[A_1] != '"')
				{
					stringBuilder.Append(A_0[A_1]);
					A_1++;
				}
				break;
			// A trailing backslash with nothing after it adds no character.
			case '\\':
				A_1++;
				if (A_1 < A_2)
				{
					stringBuilder.Append(A_0[A_1]);
				}
				break;
			case '[':
				// The helper returns the next index to read, so continue bypasses the usual
				// increment; the bracket content is not appended.
				A_1 = Workbook.afvy(A_0, A_1, A_2, (StringBuilder)null, true);
				continue;
			default:
				stringBuilder.Append(A_0[A_1]);
				break;
			}
			A_1++;
		}
		if (stringBuilder.Length > 0)
		{
			arrayList.Add(stringBuilder.ToString());
		}
		else
		{
			arrayList.Add(null);
		}
		// totalLength counts literal characters only; empty segments stay null in the array.
		segments = new char[arrayList.Count][];
		totalLength = 0;
		for (int i = 0; i < segments.Length; i++)
		{
			object obj = arrayList[i];
			if (obj != null)
			{
				segments[i] = ((string)obj).ToCharArray();
				totalLength += segments[i].Length;
			}
		}
		// With no markers the three position arrays stay null, which later methods test through
		// indexes != null.
		if (arrayList2 != null)
		{
			indexes = new int[arrayList4.Count];
			segmentIndexes = new int[indexes.Length];
			segmentOffsets = new int[indexes.Length];
			for (int j = 0; j < segmentIndexes.Length; j++)
			{
				segmentIndexes[j] = (int)arrayList2[j];
				segmentOffsets[j] = (int)arrayList3[j];
				indexes[j] = (int)arrayList4[j];
			}
		}
	}

	public override FormatResult2 __n5feceb66ffc86f38d952786c(ValueContext A_0, TypeCode A_1, object A_2)
	{
		return FormatValue(A_0, A_1, A_2, false);
	}

	internal FormatResult2 FormatValue(ValueContext A_0, TypeCode A_1, object A_2, bool A_3)
	{
		FormatResult2 val = base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
		if (val.afvl() == ValueKind2.Deferred)
		{
			switch (A_1)
			{
			// Booleans are upper-cased, so true becomes "TRUE".
			case TypeCode.Boolean:
				FormatText(A_0, A_2.ToString().ToUpper(), val, A_3);
				break;
			case TypeCode.Int32:
				FormatNumber(A_0, (double)(int)A_2, val, A_3);
				break;
			case TypeCode.Double:
				FormatNumber(A_0, (double)A_2, val, A_3);
				break;
			case TypeCode.DateTime:
				// A DateTime is first turned into a number by the base helper, then formatted as a
				// number.
				FormatNumber(A_0, base.__n5feceb66ffc86f38d952786c((DateTime)A_2), val, A_3);
				break;
			default:
				FormatText(A_0, A_2.ToString(), val, A_3);
				break;
			}
		}
		return val;
	}

	/// <summary>
	/// A single-segment pattern gives scientific text when Workbook.afvx() matches the comparison
	/// string, else the literal segment signed by A_1 &lt; 0. Multi-segment patterns take text from
	/// another formatter, or empty text when A_3 is set.
	/// </summary>
	private void FormatNumber(ValueContext A_0, double A_1, FormatResult2 A_2, bool A_3)
	{
		if (IsSingleSegment())
		{
			if (Workbook.afvx() != null && Workbook.afvx().ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)))
			{
				ApplyScientific(A_2, A_1);
				return;
			}
			ApplyLiteral(A_2, A_1 < 0.0);
			return;
		}
		string resultStr;
		if (A_3)
		{
			resultStr = "";
		}
		else
		{
			resultStr = ((TokenParserBase)Workbook.afvy().ohl()).__n5feceb66ffc86f38d952786c(A_0, TypeCode.Double, A_1).afvm();
		}
		ApplyText(A_2, resultStr);
	}

	private void ApplyScientific(FormatResult2 A_0, double A_1)
	{
		string resultStr = ToScientific(A_1);
		A_0.afvi(ValueKind2.Text, resultStr);
	}

	/// <summary>
	/// For example, 0.00125 gives "1.250000E-003"; the first regex does not match, and the second
	/// hands "-003" to ReplaceExponent.
	/// </summary>
	internal static string ToScientific(double A_0)
	{
		string text = A_0.ToString("E");
		string text2 = Regex.Replace(text, "-(0)+$", "");
		return Regex.Replace(text2, "-[0-9]+$", new MatchEvaluator(ReplaceExponent));
	}

	/// <summary>
	/// Buffer size is totalLength plus the text once per gap: segments ["x","y","z"] and text "ab"
	/// give 3 + 2*2 = 7 chars, "xabyabz".
	/// </summary>
	private void FormatText(ValueContext A_0, string A_1, FormatResult2 A_2, bool A_3)
	{
		if (IsSingleSegment())
		{
			if (A_3)
			{
				ApplyLiteral(A_2, false);
				return;
			}
			ApplyText(A_2, A_1);
			return;
		}
		if (indexes != null)
		{
			A_2.afvi(indexes);
		}
		char[] array = A_1.ToCharArray();
		char[] array2 = new char[totalLength + array.Length * (segments.Length - 1)];
		// The shared cursors are reset so every call starts writing and reporting from position
		// zero.
		writePos = 0;
		indexPos = 0;
		AppendSegment(array2, 0, A_2);
		for (int i = 1; i < segments.Length; i++)
		{
			Array.Copy(array, 0, array2, writePos, array.Length);
			writePos += array.Length;
			AppendSegment(array2, i, A_2);
		}
		A_2.afvi(ValueKind2.Text, array2);
	}

	private void ApplyText(FormatResult2 A_0, string A_1)
	{
		// Plain text clears any marker indexes and color left on the result.
		A_0.afvi((int[])null);
		A_0.afvi(Color.Empty);
		A_0.afvi(ValueKind2.Text, A_1);
	}

	/// <summary>
	/// Only segment 0 is output; when negative a '-' is prepended, so every marker offset moves by
	/// 1, for example "12" becomes "-12".
	/// </summary>
	private void ApplyLiteral(FormatResult2 A_0, bool A_1)
	{
		if (indexes != null)
		{
			A_0.afvi(indexes);
			int num = 0;
			while (num < indexes.Length)
			{
				A_0.afvi(num, A_1 ? (1 + segmentOffsets[num]) : segmentOffsets[num]);
				num++;
			}
		}
		char[] array;
		if (!A_1)
		{
			array = ((segments[0] != null) ? segments[0] : new char[0]);
		}
		else if (segments[0] != null)
		{
			array = new char[segments[0].Length + 1];
			Array.Copy((Array)segments[0], 0, (Array)array, 1, segments[0].Length);
			array[0] = '-';
		}
		else
		{
			array = new char[1] { '-' };
		}
		A_0.afvi(ValueKind2.Text, array);
	}

	/// <summary>
	/// Markers were recorded in parse order, so segmentIndexes ascends and indexPos can keep
	/// advancing from where the last segment left off.
	/// </summary>
	private void AppendSegment(char[] A_0, int A_1, FormatResult2 A_2)
	{
		if (indexes != null)
		{
			while (indexPos < segmentIndexes.Length && segmentIndexes[indexPos] == A_1)
			{
				A_2.afvi(indexPos, writePos + segmentOffsets[indexPos]);
				indexPos++;
			}
		}
		char[] array = segments[A_1];
		if (array != null)
		{
			Array.Copy((Array)array, 0, (Array)A_0, writePos, array.Length);
			writePos += array.Length;
		}
	}

	public override ValueKind2 __n5feceb66ffc86f38d952786c()
	{
		return ValueKind2.Text;
	}

	public override void __n5feceb66ffc86f38d952786c(FormatVisitor A_0)
	{
	}

	private static string ReplaceExponent(Match A_0)
	{
		// Every match starts with '-' (code 45), so the index is always 0.
		char c = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)[A_0.Value[0] - 45];
		return c.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), "");
	}
}
