/*
 * Formats a value by placing its text into every gap of a pattern, where '@' marks each gap
 * between literal segments. ParseSegments splits the pattern once into segments and records marks
 * from '*' and '_' together with the segment and offset each falls in. WriteTypedValue lets the
 * base class answer first and only acts while the result is still Pending. For a multi-segment
 * pattern, strings are repeated into each gap and numbers get general-format text instead.
 * writePosition and markIndex are shared between WriteString and AppendSegment and reset on each
 * write.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;

internal class ValueWriter : FormatNode
{
	private char[][] segments;
	private int totalLength;
	private int[] markSegments;
	private int[] markOffsets;
	private int[] marks;
	private int writePosition;
	private int markIndex;

	internal ValueWriter (FormatContext2 context, string pattern) : base (context, pattern)
	{
	}

	internal override int[] Marks
	{
		get {
			return marks;
		}
	}

	internal int TotalLength
	{
		get {
			return totalLength;
		}
	}

	internal bool IsSingleSegment
	{
		get {
			return segments.Length < 2;
		}
	}

	/// <summary>
	/// Quoted text is copied literally, '\' escapes the next char, bracket groups are skipped, and
	/// '@' closes a segment, storing null when it is empty; for example "a@b" gives segments "a"
	/// and "b" with totalLength 2.
	/// </summary>
	protected override void ParseSegments (char[] chars, int start, int end)
	{
		ArrayList arrayList = new ArrayList (3);
		ArrayList arrayList2 = null;
		ArrayList arrayList3 = null;
		ArrayList arrayList4 = null;
		StringBuilder stringBuilder = new StringBuilder (end - start);
		while (start < end) {
			char c = chars [start];
			if (c == '*' || c == '_') {
				// A '*' or '_' as the last char has no partner char, so parsing ends and the
				// marker is dropped.
				if (start + 1 >= end) {
					break;
				}
				if (arrayList2 == null) {
					arrayList2 = new ArrayList (3);
					arrayList3 = new ArrayList (3);
					arrayList4 = new ArrayList (3);
				}
				arrayList2.Add (arrayList.Count);
				arrayList3.Add (stringBuilder.Length);
				arrayList4.Add (FormatValue.CreateMark (chars [start] == '*', stringBuilder.Length, chars [start + 1]));
				// Skips the partner char; it only goes into the mark and never into the text.
				start++;
			} else if (c == '"') {
				start++;
				while (start < end) {
					char c2 = chars [start];
					if (c2 == '"') {
						break;
					}
					stringBuilder.Append (c2);
					start++;
				}
			} else if (c == '@') {
				if (stringBuilder.Length > 0) {
					arrayList.Add (stringBuilder.ToString ());
					stringBuilder.Length = 0;
				} else {
					arrayList.Add (null);
				}
			} else if (c == '[') {
				start = Formats.SkipBracket (chars, start, end, null, true);
				// SkipBracket returns the next position itself, so the shared increment below must
				// be bypassed.
				continue;
			} else if (c == '\\') {
				start++;
				if (start < end) {
					stringBuilder.Append (chars [start]);
				}
			} else {
				stringBuilder.Append (chars [start]);
			}
			start++;
		}
		// The last segment is always added, so there is one more segment than there are '@' chars;
		// an empty pattern gives a single null segment.
		if (stringBuilder.Length > 0) {
			arrayList.Add (stringBuilder.ToString ());
		} else {
			arrayList.Add (null);
		}
		segments = new char[arrayList.Count][];
		totalLength = 0;
		for (int i = 0; i < segments.Length; i++) {
			object obj = arrayList [i];
			if (obj != null) {
				segments [i] = ((string)obj).ToCharArray ();
				totalLength += segments [i].Length;
			}
		}
		// marks and its parallel arrays stay null when the pattern has no markers; later code
		// checks marks before using them.
		if (arrayList4 == null) {
			return;
		}
		marks = new int[arrayList4.Count];
		markSegments = new int[marks.Length];
		markOffsets = new int[marks.Length];
		for (int j = 0; j < marks.Length; j++) {
			markSegments [j] = (int)arrayList2 [j];
			markOffsets [j] = (int)arrayList3 [j];
			marks [j] = (int)arrayList4 [j];
		}
	}

	public override FormatValue WriteValue (FormatState state, TypeCode typeCode, object value)
	{
		return WriteTypedValue (state, typeCode, value, false);
	}

	internal FormatValue WriteTypedValue (FormatState state, TypeCode typeCode, object value, bool suppressText)
	{
		FormatValue result = base.WriteValue (state, typeCode, value);
		if (result.GetKind () == FormatKind.Pending) {
			switch (typeCode) {
			case TypeCode.Boolean:
				// Booleans are uppercased, so true is written as "TRUE".
				WriteString (state, value.ToString ().ToUpper (), result, suppressText);
				break;
			case TypeCode.Int32:
				WriteNumber (state, (double)((int)value), result, suppressText);
				break;
			case TypeCode.Double:
				WriteNumber (state, (double)value, result, suppressText);
				break;
			case TypeCode.DateTime:
				this.ConvertDate ((DateTime)value);
				WriteString (state, this.ConvertDate ((DateTime)value), result, suppressText);
				break;
			default:
				WriteString (state, value.ToString (), result, suppressText);
				break;
			}
		}
		return result;
	}

	private void WriteNumber (FormatState state, double number, FormatValue value, bool suppressText)
	{
		// With no '@' in the pattern, the number is not written at all: only the first literal,
		// with a minus prefix when negative.
		if (IsSingleSegment) {
			WriteSign (value, number < 0.0);
			return;
		}
		WriteText (value, (!suppressText) ? ((FormatNode)Formats.Current ().GeneralFormat ()).WriteValue (state, TypeCode.Double, number).GetText () : "");
	}

	private void WriteString (FormatState state, string text, FormatValue value, bool suppressText)
	{
		if (IsSingleSegment) {
			if (!suppressText) {
				WriteText (value, text);
				return;
			}
			WriteSign (value, false);
			return;
		}
		if (marks != null) {
			value.SetMarks (marks);
		}
		char[] array = text.ToCharArray ();
		// One copy of the text per gap: segments "a", "b", "c" with text "xy" need 3 + 2*2 = 7
		// chars and give "axybxyc".
		char[] array2 = new char[totalLength + array.Length * (segments.Length - 1)];
		writePosition = 0;
		markIndex = 0;
		AppendSegment (array2, 0, value);
		for (int i = 1; i < segments.Length; i++) {
			Array.Copy (array, 0, array2, writePosition, array.Length);
			writePosition += array.Length;
			AppendSegment (array2, i, value);
		}
		value.SetText (FormatKind.Text, array2);
	}

	private void WriteText (FormatValue value, string text)
	{
		value.SetMarks ((int[])null);
		value.SetColor (Color.Empty);
		value.SetText (FormatKind.Text, text);
	}

	private void WriteSign (FormatValue value, bool negative)
	{
		char[] chars;
		if (marks != null) {
			value.SetMarks (marks);
			int i = 0;
			while (i < marks.Length) {
				FormatValue target = value;
				int num = i;
				int j;
				if (negative) {
					// A leading '-' pushes every mark one char to the right.
					j = 1 + markOffsets [i];
				} else {
					j = markOffsets [i];
				}
				target.SetMark (num, j);
				i++;
			}
		}
		if (!negative) {
			if (segments [0] == null) {
				chars = new char[0];
			} else {
				chars = segments [0];
			}
			value.SetText (FormatKind.Text, chars);
			return;
		}
		if (segments [0] == null) {
			chars = new char[1];
			chars [0] = '-';
		} else {
			chars = new char[segments [0].Length + 1];
			Array.Copy (segments [0], 0, chars, 1, segments [0].Length);
			chars [0] = '-';
		}
		value.SetText (FormatKind.Text, chars);
	}

	private void AppendSegment (char[] buffer, int segmentIndex, FormatValue value)
	{
		if (marks != null) {
			// Marks were recorded in segment order, so markIndex only moves forward; each offset
			// is relative to where its segment starts in the buffer.
			while (markIndex < markSegments.Length && markSegments [markIndex] == segmentIndex) {
				value.SetMark (markIndex, writePosition + markOffsets [markIndex]);
				markIndex++;
			}
		}
		char[] array = segments [segmentIndex];
		// An empty segment adds no chars, but its marks are still placed above.
		if (array == null) {
			return;
		}
		Array.Copy (array, 0, buffer, writePosition, array.Length);
		writePosition += array.Length;
	}

	public override void Accept (FormatContext context)
	{
	}

	public override FormatKind Kind
	{
		get {
			return FormatKind.Text;
		}
	}
}
