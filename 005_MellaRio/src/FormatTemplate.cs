/*
 * Parses a format string into literal segments split at '@', along with a list of '*' and '_'
 * placeholder markers, and then formats values by inserting their text between those segments.
 * Parse fills segments, totalLength and the three parallel placeholder arrays. FormatTyped first
 * asks the base converter and goes on only while the result is still Pending, converting the value
 * by type code for one of the two FormatValue overloads. Those overloads write the output through
 * WriteText, WriteLiteral, WriteNumber or a segment-joining loop that uses writePosition and
 * placeholderIndex as running cursors.
 */
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using Spire.License;
using System.Runtime.InteropServices;
using System.Web;
using MellaRio.Core;
using System.Windows.Forms;
using System.Drawing.Printing;

internal class FormatTemplate : CharComparer {
	private char[][] segments;
	private int totalLength;
	/// <summary>
	/// Parallel arrays with one entry per '*' or '_' marker, in parse order: the segment the marker
	/// fell in, its offset inside that segment, and the code built from it. All of them stay null
	/// when the format has no markers.
	/// </summary>
	private int[] placeholderSegments;
	private int[] placeholderPositions;
	private int[] placeholders;
	private int writePosition;
	private int placeholderIndex;

	internal FormatTemplate(FormatContext2 context, string format) : base(context, format) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] Offsets() {
		return placeholders;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalLength() {
		return totalLength;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleSegment() {
		return segments.Length < 2;
	}

	protected override void Parse(char[] chars, int index, int end) {
		ArrayList parts = new ArrayList(3);
		ArrayList segmentIndexes = null;
		ArrayList positions = null;
		ArrayList codes = null;
		// Collects the current segment. A '@' ends it, and an empty segment is stored as null
		// rather than as an empty string.
		StringBuilder current = new StringBuilder(end - index);
		while (index < end) {
			char ch = chars[index];
			if (ch == '@') {
				if (current.Length > 0) {
					parts.Add(current.ToString());
					current.Length = 0;
				} else {
					parts.Add(null);
				}
			} else if (ch == '[') {
				// The helper returns the index just past the bracketed section, which is dropped
				// from the output; continue skips the shared index++ below.
				index = ApplicationHost.aeup(chars, index, end, null, true);
				continue;
			} else if (ch == '\\') {
				// Copies the next character literally; a trailing backslash adds nothing.
				index++;
				if (index < end) {
					current.Append(chars[index]);
				}
			} else if (ch == '"') {
				index++;
				while (index < end && chars[index] != '"') {
					current.Append(chars[index]);
					index++;
				}
			} else if (ch == '*' || ch == '_') {
				// The character after the marker is consumed into the code and never output. For
				// example, "a_)" records segment 0, offset 1, and ')' is skipped. A marker that
				// ends the format is ignored.
				if (index + 1 < end) {
					if (segmentIndexes == null) {
						segmentIndexes = new ArrayList(3);
						positions = new ArrayList(3);
						codes = new ArrayList(3);
					}
					segmentIndexes.Add(parts.Count);
					positions.Add(current.Length);
					codes.Add(ConversionResult.aetz(ch == '*', current.Length, chars[index + 1]));
					index++;
				}
			} else {
				current.Append(ch);
			}
			index++;
		}
		if (current.Length > 0) {
			parts.Add(current.ToString());
		} else {
			parts.Add(null);
		}
		segments = new char[parts.Count][];
		totalLength = 0;
		for (int i = 0; i < segments.Length; i++) {
			string part = (string)parts[i];
			if (part != null) {
				segments[i] = part.ToCharArray();
				totalLength += segments[i].Length;
			}
		}
		if (codes == null) {
			return;
		}
		placeholders = new int[codes.Count];
		placeholderSegments = new int[placeholders.Length];
		placeholderPositions = new int[placeholders.Length];
		for (int i = 0; i < placeholders.Length; i++) {
			placeholderSegments[i] = (int)segmentIndexes[i];
			placeholderPositions[i] = (int)positions[i];
			placeholders[i] = (int)codes[i];
		}
	}

	public override ConversionResult Format(ConversionContext context, TypeCode typeCode, object value) {
		return this.FormatTyped(context, typeCode, value, false);
	}

	internal ConversionResult FormatTyped(ConversionContext context, TypeCode typeCode, object value, bool textOnly) {
		// Any result other than Pending means the base converter already produced the output.
		ConversionResult result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		if (result.aeub() != ConverterKind.Pending) {
			return result;
		}
		switch (typeCode) {
		case TypeCode.Boolean:
			this.FormatValue(context, value.ToString().ToUpper(), result, textOnly);
			break;
		case TypeCode.Int32:
			this.FormatValue(context, (double)(int)value, result, textOnly);
			break;
		case TypeCode.Double:
			this.FormatValue(context, (double)value, result, textOnly);
			break;
		case TypeCode.DateTime:
			this.__n5feceb66ffc86f38d952786c((DateTime)value);
			this.FormatValue(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), result, textOnly);
			break;
		default:
			this.FormatValue(context, value.ToString(), result, textOnly);
			break;
		}
		return result;
	}

	private void FormatValue(ConversionContext context, double value, ConversionResult result, bool textOnly) {
		if (this.IsSingleSegment()) {
			// When the host value, lowercased, equals the fixed string, the number itself is
			// written. Otherwise, including when the host value is null, only the template literal
			// is written, with a leading '-' for negatives.
			if (ApplicationHost.aeuo() == null || !ApplicationHost.aeuo().ToLower().Equals(RecordTableEnumerator.b("", 11))) {
				this.WriteLiteral(result, value < 0d);
				return;
			}
			this.WriteNumber(result, value);
			return;
		}
		string text;
		// Multi-segment numeric output is the host converter's text, written as plain text. With
		// textOnly set, it is the empty string.
		if (textOnly) {
			text = "";
		} else {
			text = ((CharComparer)ApplicationHost.aeuq().nxv()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)value).aeud();
		}
		this.WriteText(result, text);
	}

	private void WriteNumber(ConversionResult result, double value) {
		string text = FormatDouble(value);
		result.aetz(ConverterKind.Text, text);
	}

	internal static string FormatDouble(double value) {
		string text = value.ToString(RecordTableEnumerator.b("", 0));
		text = Regex.Replace(text, RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		return Regex.Replace(text, RecordTableEnumerator.b("", 0), ReplaceMatch);
	}

	private void FormatValue(ConversionContext context, string text, ConversionResult result, bool textOnly) {
		if (this.IsSingleSegment()) {
			if (textOnly) {
				this.WriteLiteral(result, false);
				return;
			}
			this.WriteText(result, text);
			return;
		}
		if (placeholders != null) {
			result.aetz(placeholders);
		}
		char[] value = text.ToCharArray();
		// The value is inserted once between each pair of adjacent segments. For example, "a@b"
		// gives segments ["a","b"] and totalLength 2, so "xyz" needs 2 + 3*1 = 5 characters and
		// produces "axyzb". For "@", both segments are null, so "hi" gives "hi".
		char[] buffer = new char[totalLength + value.Length * (segments.Length - 1)];
		writePosition = 0;
		placeholderIndex = 0;
		this.AppendSegment(buffer, 0, result);
		for (int i = 1; i < segments.Length; i++) {
			Array.Copy(value, 0, buffer, writePosition, value.Length);
			writePosition += value.Length;
			this.AppendSegment(buffer, i, result);
		}
		result.aetz(ConverterKind.Text, buffer);
	}

	private void WriteText(ConversionResult result, string text) {
		result.aetz((int[])null);
		result.aetz(Color.Empty);
		result.aetz(ConverterKind.Text, text);
	}

	/// <summary>
	/// Writes only the first segment, which is the whole template on the single-segment paths that
	/// call this. A minus sign shifts that segment and every placeholder offset one character
	/// right.
	/// </summary>
	private void WriteLiteral(ConversionResult result, bool negative) {
		if (placeholders != null) {
			result.aetz(placeholders);
			for (int i = 0; i < placeholders.Length; i++) {
				if (negative) {
					result.aetz(i, 1 + placeholderPositions[i]);
				} else {
					result.aetz(i, placeholderPositions[i]);
				}
			}
		}
		char[] chars;
		if (negative) {
			if (segments[0] != null) {
				chars = new char[segments[0].Length + 1];
				Array.Copy(segments[0], 0, chars, 1, segments[0].Length);
				chars[0] = '-';
			} else {
				chars = new char[] { '-' };
			}
		} else {
			if (segments[0] != null) {
				chars = segments[0];
			} else {
				chars = new char[0];
			}
		}
		result.aetz(ConverterKind.Text, chars);
	}

	/// <summary>
	/// Placeholders are reported before the segment's characters are copied, at the segment's start
	/// in the buffer plus their recorded offset. This works because Parse records them in
	/// nondecreasing segment order.
	/// </summary>
	private void AppendSegment(char[] buffer, int segment, ConversionResult result) {
		if (placeholders != null) {
			while (placeholderIndex < placeholderSegments.Length && placeholderSegments[placeholderIndex] == segment) {
				result.aetz(placeholderIndex, writePosition + placeholderPositions[placeholderIndex]);
				placeholderIndex++;
			}
		}
		char[] part = segments[segment];
		if (part != null) {
			Array.Copy(part, 0, buffer, writePosition, part.Length);
			writePosition += part.Length;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override ConverterKind __n4e07408562bedb8b60ce05c1() {
		return ConverterKind.Text;
	}

	public override void Visit(ConverterVisitor visitor) {
	}

	/// <summary>
	/// Looks up the first matched character in a lookup string by its offset from character code 45
	/// ('-'). It then removes every occurrence of that same string from the one-character result.
	/// </summary>
	private static string ReplaceMatch(Match match) {
		char mapped = RecordTableEnumerator.b("", 3)[match.Value[0] - 45];
		return mapped.ToString().Replace(RecordTableEnumerator.b("", 3), "");
	}
}
