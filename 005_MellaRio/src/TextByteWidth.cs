/*
 * Measures and slices text by width, where each char up to U+007F counts as one unit and every
 * other char counts as two, returning ErrorKind.Value for input it rejects. SubstringByWidth is
 * the core slicer; the left, right, first/last-char and replace helpers call it with a derived
 * start and count. Searches go through MatchWithWildcards, which runs a prefix-table scan where
 * '?' matches any char, a plain IndexOf, or a regex test. EvaluateArrayElements applies that
 * search to each cell of a grid of search texts.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

partial class TextByteWidth
{
	/// <summary>
	/// Turns each run of spaces into one space and drops leading and trailing runs, e.g. "  a   b
	/// " gives "a b": the first run has spaceStart 0 so no space is written, and the last run
	/// reaches the end so nothing is written.
	/// </summary>
	internal static string CollapseSpaces(string text)
	{
		StringBuilder stringBuilder = new StringBuilder(text.Length);
		char[] array = text.ToCharArray();
		for (int index = 0; index < array.Length; index++)
		{
			if (array[index] != ' ')
			{
				stringBuilder.Append(array[index]);
				continue;
			}
			int spaceStart = index;
			index++;
			while (index < array.Length && array[index] == ' ')
			{
				index++;
			}
			if (index < array.Length)
			{
				if (spaceStart != 0)
				{
					stringBuilder.Append(' ');
				}
				stringBuilder.Append(array[index]);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Every char above U+007F counts as 2, including accented Latin letters.
	/// </summary>
	internal static int GetCharWidth(char value)
	{
		if (value <= '\u007f')
		{
			return 1;
		}
		return 2;
	}

	internal static int GetTextWidth(string text)
	{
		int width = 0;
		char[] array = text.ToCharArray();
		int index = 0;
		while (index < array.Length)
		{
			width += GetCharWidth(array[index]);
			index++;
		}
		return width;
	}

	/// <summary>
	/// Start is 1-based in width units. For "aあb" (widths 1,2,1), start 2 and count 2 give "あ".
	/// Start 3 and count 2 land on the second half of あ, so the result is " b".
	/// </summary>
	internal static object SubstringByWidth(string text, int start, int byteCount)
	{
		if (start < 1 || byteCount < 0)
		{
			return ErrorKind.Value;
		}
		StringBuilder stringBuilder = new StringBuilder(byteCount);
		char[] array = text.ToCharArray();
		int width = 0;
		// Make start 0-based so that "width <= start" skips every char that ends at or before it.
		start--;
		int index = 0;
		while (index < array.Length)
		{
			int charWidth = GetCharWidth(array[index]);
			width += charWidth;
			if (width <= start)
			{
				index++;
				continue;
			}
			if (byteCount == 0)
			{
				return string.Empty;
			}
			if (charWidth == 2)
			{
				// Start falls on the second half of a wide char, so a space fills that half and
				// uses one unit.
				if (width - start == 1)
				{
					stringBuilder.Append(' ');
					byteCount--;
				}
				else if (byteCount == 1)
				{
					// Only one unit is left but the char needs two, so a space fills the last
					// unit.
					stringBuilder.Append(' ');
					return stringBuilder.ToString();
				}
				else
				{
					stringBuilder.Append(array[index]);
					byteCount -= 2;
				}
			}
			else
			{
				stringBuilder.Append(array[index]);
				byteCount--;
			}
			if (byteCount <= 0)
			{
				return stringBuilder.ToString();
			}
			index++;
			// Once the first char is written, this loop uses up the remaining count. The outer
			// loop is left afterwards, so it only ever scans the skipped prefix.
			while (index < array.Length)
			{
				charWidth = GetCharWidth(array[index]);
				byteCount -= charWidth;
				if (byteCount == 0)
				{
					stringBuilder.Append(array[index]);
					return stringBuilder.ToString();
				}
				// A wide char that would overrun the count by one unit becomes a trailing space.
				if (byteCount < 0)
				{
					stringBuilder.Append(' ');
					return stringBuilder.ToString();
				}
				stringBuilder.Append(array[index]);
				index++;
			}
			break;
		}
		// A start past the text's total width leaves the builder empty, which gives
		// ErrorKind.Value. A zero count inside the text returns an empty string instead.
		if (stringBuilder.Length != 0)
		{
			return stringBuilder.ToString();
		}
		return ErrorKind.Value;
	}

	internal static object LeftByWidth(string text, int byteCount)
	{
		object obj = SubstringByWidth(text, 1, byteCount);
		return obj;
	}

	internal static object FirstCharByWidth(string text)
	{
		return LeftByWidth(text, 1);
	}

	/// <summary>
	/// Example: "aあb" has width 4, so a count of 2 gives start 3 and the result " b". A count
	/// larger than the width returns the whole text.
	/// </summary>
	internal static object RightByWidth(string text, int byteCount)
	{
		int width = GetTextWidth(text);
		if (width - byteCount >= 0)
		{
			return SubstringByWidth(text, width - byteCount + 1, byteCount);
		}
		return SubstringByWidth(text, 1, width);
	}

	internal static object LastCharByWidth(string text)
	{
		return RightByWidth(text, 1);
	}

	internal static object EvaluateArrayElements(object[][] findTexts, string withinText, object start, bool useWildcards, EvaluationContext context)
	{
		// The result keeps the row layout of findTexts and leaves null rows null. Null cells give
		// 1 and error cells pass through unchanged. Every other cell is upper-cased before the
		// search.
		object[][] array = new object[findTexts.Length][];
		int columnCount = findTexts[0].Length;
		int row = 0;
		while (row < findTexts.Length)
		{
			object[] rowValues = findTexts[row];
			if (rowValues != null)
			{
				array[row] = new object[rowValues.Length];
				for (int column = 0; column < columnCount; column++)
				{
					object obj = rowValues[column];
					if (obj == null)
					{
						array[row][column] = 1;
					}
					else if (obj is ErrorKind)
					{
						array[row][column] = obj;
					}
					else
					{
						array[row][column] = MatchWithWildcards(obj.ToString().ToUpper(), withinText, start, useWildcards, context);
					}
				}
			}
			row++;
		}
		return array;
	}

	internal static object MatchWithWildcards(string findText, string withinText, object start, bool useWildcards, EvaluationContext context)
	{
		// An empty search text gives 1 before withinText is checked, so two empty strings give 1.
		if (findText == "")
		{
			return 1;
		}
		if (withinText == "")
		{
			return ErrorKind.Value;
		}
		if (start != null)
		{
			start = ListParser.alhl(start, context.ywi());
			if (start is ErrorKind)
			{
				return start;
			}
			// This converts start to a 0-based char index. The wildcard branch adds the 1 back
			// because FindWildcardPosition takes a 1-based start.
			int startIndex = (int)ValueConverter2.ToDouble(start) - 1;
			if (useWildcards)
			{
				return FindWildcardPosition(findText, withinText, startIndex + 1);
			}
			if (startIndex < 0 || startIndex >= withinText.Length)
			{
				return ErrorKind.Value;
			}
			// This branch is case-sensitive and returns a 1-based char position, not a width
			// position.
			int position = withinText.IndexOf(findText, startIndex);
			if (position == -1)
			{
				return ErrorKind.Value;
			}
			position++;
			return (double)position;
		}
		if (useWildcards)
		{
			return ListParser.alhl(FindWildcardFromStart(findText, withinText), false);
		}
		// Each flag records whether its check found the marker and rewrote findText through aljb.
		// When a flag is set, the matching Replace step below is skipped.
		bool flag = false;
		bool flag2 = false;
		if (findText.IndexOf(RecordTableEnumerator.b("", 1)) != -1)
		{
			flag = true;
			findText = aljb(findText, RecordTableEnumerator.b("", 1));
		}
		if (findText.IndexOf(RecordTableEnumerator.b("", 1)) != -1)
		{
			flag2 = true;
			findText = aljb(findText, RecordTableEnumerator.b("", 1));
		}
		if (!flag && findText.IndexOf(RecordTableEnumerator.b("", 1)) != -1)
		{
			findText = findText.Replace(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		if (!flag2 && findText.IndexOf(RecordTableEnumerator.b("", 1)) != -1)
		{
			findText = findText.Replace(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
		}
		// findText is used as a regex pattern against withinText. A match returns true, not a
		// position.
		bool flag3 = Regex.IsMatch(withinText, findText);
		if (flag3)
		{
			return flag3;
		}
		return ErrorKind.Value;
	}

	internal static object FindWildcardFromStart(string findText, string withinText)
	{
		return FindWildcardPosition(findText, withinText, 1);
	}

	/// <summary>
	/// Both strings are upper-cased, so the match ignores case.
	/// </summary>
	internal static object FindWildcardPosition(string findText, string withinText, int start)
	{
		string pattern = findText.ToUpper();
		string text = withinText.ToUpper();
		int textLength = text.Length;
		int patternLength = pattern.Length;
		// Gives an error when the pattern cannot fit between start and the end of the text.
		if (start + patternLength - 1 > textLength)
		{
			return ErrorKind.Value;
		}
		if (start <= 0)
		{
			return ErrorKind.Value;
		}
		if (patternLength == 0)
		{
			return (double)start;
		}
		// next[i] is where matching resumes after a mismatch at i. A '?' at the prefix position
		// counts as equal to any char.
		int[] next = new int[patternLength];
		patternLength--;
		int index = 0;
		int prefix = -1;
		next[0] = -1;
		while (index < patternLength)
		{
			if (prefix == -1 || pattern[prefix] == '?' || pattern[index] == pattern[prefix])
			{
				index++;
				prefix++;
				next[index] = prefix;
			}
			else
			{
				prefix = next[prefix];
			}
		}
		patternLength++;
		int position = start - 1;
		int matched = 0;
		while (position < textLength && matched < patternLength)
		{
			if (matched == -1 || pattern[matched] == '?' || text[position] == pattern[matched])
			{
				position++;
				matched++;
			}
			else
			{
				matched = next[matched];
			}
		}
		if (matched < patternLength)
		{
			return ErrorKind.Value;
		}
		// position is one past the match end. For text "aあbc" and pattern "b?", position is 4 and
		// charPosition is 3. The width before the match is 3, so the result is 4.
		int charPosition = position - patternLength + 1;
		int bytePosition = GetTextWidth(withinText.Substring(0, charPosition - 1)) + 1;
		return (double)bytePosition;
	}

	internal static object FindSubstringFromStart(string findText, string withinText)
	{
		return FindSubstringPosition(findText, withinText, 1);
	}

	internal static object FindSubstringPosition(string findText, string withinText, int start)
	{
		int textLength = withinText.Length;
		int patternLength = findText.Length;
		if (start + patternLength - 1 > textLength)
		{
			return ErrorKind.Value;
		}
		// Unlike the wildcard version, this one also rejects a start past the text, compares
		// case-sensitively and has no '?'.
		if (start <= 0 || start > textLength)
		{
			return ErrorKind.Value;
		}
		if (patternLength == 0)
		{
			return (double)start;
		}
		int[] next = new int[patternLength];
		patternLength--;
		int index = 0;
		int prefix = -1;
		next[0] = -1;
		while (index < patternLength)
		{
			if (prefix == -1 || findText[index] == findText[prefix])
			{
				index++;
				prefix++;
				next[index] = prefix;
			}
			else
			{
				prefix = next[prefix];
			}
		}
		patternLength++;
		int position = start - 1;
		int matched = 0;
		while (position < textLength && matched < patternLength)
		{
			if (matched == -1 || withinText[position] == findText[matched])
			{
				position++;
				matched++;
			}
			else
			{
				matched = next[matched];
			}
		}
		if (matched < patternLength)
		{
			return ErrorKind.Value;
		}
		int charPosition = position - patternLength + 1;
		int bytePosition = GetTextWidth(withinText.Substring(0, charPosition - 1)) + 1;
		return (double)bytePosition;
	}

	/// <summary>
	/// SubstringByWidth only validates start and byteCount here. For "abcd" with start 2, count 2
	/// and "X", head is "a" and tail is the slice from width 4 ("d"), giving "aXd". A tail start
	/// past the end gives an error, which the "as string" cast turns into an empty tail.
	/// </summary>
	internal static object ReplaceByWidth(string text, int start, int byteCount, string newText)
	{
		object obj = SubstringByWidth(text, start, byteCount);
		if (!obj.Equals(ErrorKind.Value))
		{
			string head = start > 1 ? ((LeftByWidth(text, start - 1) as string) ?? string.Empty) : string.Empty;
			string tail = (SubstringByWidth(text, start + byteCount, GetTextWidth(text)) as string) ?? string.Empty;
			return head + newText + tail;
		}
		return ErrorKind.Value;
	}
}
