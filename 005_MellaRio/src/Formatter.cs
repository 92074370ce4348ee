/*
 * Formats values as text using a format string that is split at each '@' into literal parts, with
 * '*' or '_' markers recording spacing positions. Parse builds the parts and the spacing tables
 * once, and the Format overloads then use them per value. For text, the value is inserted between
 * the parts, and WritePart places each spacing marker as the buffer is filled. For numbers, either
 * the first literal part is written or a general-number rendering is used. FormatText resets the
 * two write cursors before each fill.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

internal class Formatter : CharScanner
{
	private char[][] _parts;
	private int _partsLength;
	/// <summary>
	/// Parallel arrays, one entry per spacing marker in format order: the part the marker belongs
	/// to, its offset within that part, and its encoded code.
	/// </summary>
	private int[] _spacingPartIndexes;
	private int[] _spacingOffsets;
	private int[] _spacingCodes;
	/// <summary>
	/// Write cursors shared across WritePart calls within one FormatText call.
	/// </summary>
	private int _writePosition;
	private int _spacingIndex;

	internal Formatter(FormatContext context, string format) : base(context, format)
	{
	}

	/// <summary>
	/// Null when the format had no '*' or '_' followed by a character.
	/// </summary>
	internal override int[] PartFlags
	{
		get { return _spacingCodes; }
	}

	internal int TotalLength
	{
		get { return _partsLength; }
	}

	/// <summary>
	/// True when the format contains no '@', so there is nowhere to insert the value.
	/// </summary>
	internal bool IsSinglePart
	{
		get { return _parts.Length < 2; }
	}

	public override ValueKind3 Kind
	{
		get { return ValueKind3.Text; }
	}

	public override void ApplySettings(FormatSettings settings)
	{
	}

	protected override void Parse(char[] format, int start, int end)
	{
		ArrayList parts = new ArrayList(3);
		ArrayList spacingParts = null;
		ArrayList spacingOffsets = null;
		ArrayList spacingCodes = null;
		StringBuilder text = new StringBuilder(end - start);
		while (start < end)
		{
			char c = format[start];
			// The marker and the character after it are both consumed without being appended to
			// the text. A marker at the very end is dropped.
			if (c == '*' || c == '_')
			{
				if (start + 1 < end)
				{
					if (spacingParts == null)
					{
						spacingParts = new ArrayList(3);
						spacingOffsets = new ArrayList(3);
						spacingCodes = new ArrayList(3);
					}
					spacingParts.Add(parts.Count);
					spacingOffsets.Add(text.Length);
					spacingCodes.Add(FormatResult.EncodeSpacing(format[start] == '*', text.Length, format[start + 1]));
					start++;
				}
			}
			else if (c == '@')
			{
				// An empty segment is stored as null, so "@@" yields null parts and adds nothing
				// to _partsLength.
				if (text.Length <= 0)
				{
					parts.Add(null);
				}
				else
				{
					parts.Add(text.ToString());
					text.Length = 0;
				}
			}
			else if (c == '[')
			{
				// ParseColorSpec returns the next position to scan, so `continue` skips the shared
				// increment below.
				start = CultureProvider.ParseColorSpec(format, start, end, null, true);
				continue;
			}
			else if (c == '\\')
			{
				// A trailing backslash is dropped. An unterminated quote below consumes the rest
				// of the format.
				start++;
				if (start < end)
				{
					text.Append(format[start]);
				}
			}
			else if (c == '"')
			{
				start++;
				while (start < end && format[start] != '"')
				{
					text.Append(format[start]);
					start++;
				}
			}
			else
			{
				text.Append(c);
			}
			start++;
		}
		// The text after the last '@' always forms the final part, so a format with n '@'
		// characters has n+1 parts.
		if (text.Length <= 0)
		{
			parts.Add(null);
		}
		else
		{
			parts.Add(text.ToString());
		}
		_parts = new char[parts.Count][];
		_partsLength = 0;
		for (int i = 0; i < _parts.Length; i++)
		{
			object part = parts[i];
			if (part != null)
			{
				_parts[i] = ((string)part).ToCharArray();
				_partsLength += _parts[i].Length;
			}
		}
		if (spacingCodes != null)
		{
			_spacingCodes = new int[spacingCodes.Count];
			_spacingPartIndexes = new int[_spacingCodes.Length];
			_spacingOffsets = new int[_spacingCodes.Length];
			for (int i = 0; i < _spacingCodes.Length; i++)
			{
				_spacingPartIndexes[i] = (int)spacingParts[i];
				_spacingOffsets[i] = (int)spacingOffsets[i];
				_spacingCodes[i] = (int)spacingCodes[i];
			}
		}
	}

	public override FormatResult Format(FormatContext2 context, TypeCode typeCode, object value)
	{
		return Format(context, typeCode, value, false);
	}

	internal FormatResult Format(FormatContext2 context, TypeCode typeCode, object value, bool emptyNumbers)
	{
		FormatResult result = base.Format(context, typeCode, value);
		// Any kind other than Pending means the base class already produced the final result.
		if (result.GetKind() != ValueKind3.Pending)
		{
			return result;
		}
		switch (typeCode)
		{
			case TypeCode.Boolean:
				FormatText(context, value.ToString().ToUpper(), result, emptyNumbers);
				break;
			case TypeCode.Int32:
				FormatNumber(context, (double)(int)value, result, emptyNumbers);
				break;
			case TypeCode.Double:
				FormatNumber(context, (double)value, result, emptyNumbers);
				break;
			case TypeCode.DateTime:
				base.ToSerialDate((DateTime)value);
				FormatNumber(context, base.ToSerialDate((DateTime)value), result, emptyNumbers);
				break;
			case TypeCode.Decimal:
			default:
				FormatText(context, value.ToString(), result, emptyNumbers);
				break;
		}
		return result;
	}

	private void FormatNumber(FormatContext2 context, double value, FormatResult result, bool emptyNumbers)
	{
		// With no '@', the number is not shown at all. Only the first part is written, with a
		// leading '-' for negative values, unless the CultureProvider title check selects
		// general-number text.
		if (IsSinglePart)
		{
			if (CultureProvider.Title == null || !CultureProvider.Title.ToLower().Equals(RecordTableEnumerator.b("", 7)))
			{
				WriteLiteral(result, value < 0d);
				return;
			}
			SetGeneralNumber(result, value);
			return;
		}
		string text;
		// With '@' present, the number is rendered by the general format, or as an empty string,
		// and the literal parts are ignored.
		if (emptyNumbers)
		{
			text = "";
		}
		else
		{
			text = ((CharScanner)CultureProvider.Source.GetGeneralFormat()).Format(context, TypeCode.Double, (object)value).GetText();
		}
		SetPlainText(result, text);
	}

	private void SetGeneralNumber(FormatResult result, double value)
	{
		string text = FormatGeneralNumber(value);
		result.SetValue(ValueKind3.Text, text);
	}

	internal static string FormatGeneralNumber(double value)
	{
		string text = value.ToString(RecordTableEnumerator.b("", 19));
		string replaced = Regex.Replace(text, RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
		string pattern = RecordTableEnumerator.b("", 19);
		return Regex.Replace(replaced, pattern, new MatchEvaluator(ReplaceMatch));
	}

	private void FormatText(FormatContext2 context, string text, FormatResult result, bool emptyNumbers)
	{
		if (IsSinglePart)
		{
			if (!emptyNumbers)
			{
				SetPlainText(result, text);
				return;
			}
			WriteLiteral(result, false);
			return;
		}
		if (_spacingCodes != null)
		{
			result.SetSpacingCodes(_spacingCodes);
		}
		char[] value = text.ToCharArray();
		// The value fills each gap between parts. For example, parts "A", "B", "C" with text "x"
		// give 3 + 1*2 = 5 chars, "AxBxC".
		char[] buffer = new char[_partsLength + value.Length * (_parts.Length - 1)];
		_writePosition = 0;
		_spacingIndex = 0;
		// Markers are recorded in increasing part order, so each WritePart call consumes the next
		// run of markers for its part.
		WritePart(buffer, 0, result);
		for (int i = 1; i < _parts.Length; i++)
		{
			Array.Copy(value, 0, buffer, _writePosition, value.Length);
			_writePosition += value.Length;
			WritePart(buffer, i, result);
		}
		result.SetValue(ValueKind3.Text, buffer);
	}

	private void SetPlainText(FormatResult result, string text)
	{
		// Plain text clears any spacing codes and colour left from the format.
		result.SetSpacingCodes((int[])null);
		result.SetColor(Color.Empty);
		result.SetValue(ValueKind3.Text, text);
	}

	private void WriteLiteral(FormatResult result, bool isNegative)
	{
		if (_spacingCodes != null)
		{
			result.SetSpacingCodes(_spacingCodes);
			for (int i = 0; i < _spacingCodes.Length; i++)
			{
				int position;
				if (isNegative)
				{
					// The leading '-' shifts every marker one position to the right.
					position = 1 + _spacingOffsets[i];
				}
				else
				{
					position = _spacingOffsets[i];
				}
				result.SetSpacingPosition(i, position);
			}
		}
		char[] text;
		if (!isNegative)
		{
			if (_parts[0] != null)
			{
				text = _parts[0];
			}
			else
			{
				text = new char[0];
			}
		}
		else if (_parts[0] != null)
		{
			text = new char[_parts[0].Length + 1];
			Array.Copy(_parts[0], 0, text, 1, _parts[0].Length);
			text[0] = '-';
		}
		else
		{
			text = new char[] { '-' };
		}
		result.SetValue(ValueKind3.Text, text);
	}

	private void WritePart(char[] buffer, int partIndex, FormatResult result)
	{
		if (_spacingCodes != null)
		{
			while (_spacingIndex < _spacingPartIndexes.Length && _spacingPartIndexes[_spacingIndex] == partIndex)
			{
				// The marker position is resolved before the part is copied, so it becomes
				// absolute within the buffer.
				result.SetSpacingPosition(_spacingIndex, _writePosition + _spacingOffsets[_spacingIndex]);
				_spacingIndex++;
			}
		}
		char[] part = _parts[partIndex];
		if (part != null)
		{
			Array.Copy(part, 0, buffer, _writePosition, part.Length);
			_writePosition += part.Length;
		}
	}

	private static string ReplaceMatch(Match match)
	{
		// Indexes the lookup string by the first matched character's distance from '-'. A
		// character below '-' gives a negative index and throws.
		char c = RecordTableEnumerator.b("", 10)[match.Value[0] - '-'];
		return c.ToString().Replace(RecordTableEnumerator.b("", 10), "");
	}
}
