/*
 * Formats a double as digit characters under a parsed number pattern, then pads the digits and
 * splices literal parts in between them. ParsePattern must run first: it reads the separators,
 * collects placeholder lists, literal parts and gap widths through a PatternBuilder, and creates
 * the ScientificFormatter that FormatNumber uses to write the raw digits. ApplyDigits then makes
 * two passes over the shared part offsets int_7 and int_8. The first pass adds padding for
 * placeholders the digits did not reach. The second copies literal parts between digit runs and
 * records their markers on the result. Initialize passes new settings to the separators, the
 * formatter and every literal part.
 */
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class NumberSection : NumberFormatBase
{
	[SpecialName]
	protected ScientificFormatter InnerFormat()
	{
		return class937_0;
	}

	[SpecialName]
	protected char DecimalSeparator()
	{
		return char_0;
	}

	/// <summary>
	/// Hands out int_3, the same array that ApplyDigits passes to result.method_12 when it is set.
	/// </summary>
	[SpecialName]
	internal override int[] ColorIndexes()
	{
		return int_3;
	}

	internal NumberSection(Container container, string pattern)
		: base(container, pattern)
	{
	}

	internal override void FormatNumber(FormatArgs args, double value, FormatResult4 result)
	{
		// When the lowercased text contains "[dbnum2]" and the value is non-zero, the text from
		// ConditionalPartBase.smethod_3 is the whole result, and digit handling is skipped. Zero
		// still takes the normal path below.
		if (__ne9c3f3238c2cab42c2cfedf9().method_0().ToLower().Contains("[dbnum2]") && value != 0.0)
		{
			string text = ConditionalPartBase.smethod_3(value);
			result.method_1(FormatPartKind.Scaled, text);
			return;
		}
		class937_0.WriteValue(args, value, result);
		ApplyDigits(result.method_7(), args, result);
	}

	internal void ApplyDigits(char[] digits, FormatArgs args, FormatResult4 result)
	{
		// int_7 holds the start offset of each part, with one extra slot at the end, and int_8
		// holds how many leading characters of a part to skip.
		int_7[0] = 0;
		if (__ne9c3f3238c2cab42c2cfedf9().method_0().ToLower().Contains("[dbnum2]"))
		{
			// An empty digit buffer under "[dbnum2]" becomes "00" so there is something to map.
			if (digits.Length == 0)
			{
				digits = new char[2] { '0', '0' };
			}
			ToFinancialNumerals(digits);
		}
		// A leading '-' sets a skip of 1 on part 0, so the sign is not counted as a digit when
		// that part is measured or padded.
		if (digits.Length != 0 && digits[0] == '-')
		{
			int_8[0] = 1;
		}
		else
		{
			int_8[0] = 0;
		}
		// The final slot closes the last part at the end of the buffer, which gives partEnd for
		// the last part.
		int_7[int_7.Length - 1] = digits.Length;
		int_8[int_7.Length - 1] = 0;
		digits = vmethod_6(digits, int_7, int_8);
		char[] expanded = null;
		int writePos = 0;
		int readPos = 0;
		// int_6 is the total placeholder count over all parts, so a value of zero means no part
		// can need padding.
		if (int_6 > 0)
		{
			int[] newOffsets = null;
			for (int i = 0; i < int_4.Length; i++)
			{
				int[] placeholders = int_4[i];
				if (placeholders == null)
				{
					continue;
				}
				int partStart = int_7[i] + int_8[i];
				int partEnd = int_7[i + 1];
				int length = partEnd - partStart;
				// Parts flagged in bool_0 get padding before their digits, and other parts get it
				// after. Placeholders below zero encode position -p-1 and are padded with a space,
				// while all others are padded with '0'.
				if (bool_0[i])
				{
					int lastIndex;
					// Finds the last placeholder whose position the digits did not reach. For
					// example, placeholders {2,1,0} with a one-digit part stop at index 1, so two
					// characters are padded and "5" becomes "005".
					for (lastIndex = placeholders.Length - 1; lastIndex > -1; lastIndex--)
					{
						int position = placeholders[lastIndex];
						if (position < 0)
						{
							position = -position - 1;
						}
						if (position >= length)
						{
							break;
						}
					}
					if (lastIndex < 0)
					{
						continue;
					}
					if (expanded == null)
					{
						// Allocated once, with room for every placeholder and, when
						// class953_0.method_6() is true, for the char_1 separators as well. Later
						// parts append into the same buffer.
						expanded = new char[digits.Length + (class953_0.method_6() ? (int_6 + 1 + (int_6 - 1) / 3) : int_6)];
						Array.Copy(digits, 0, expanded, 0, partStart);
						writePos = partStart;
						newOffsets = new int[int_7.Length];
						Array.Copy(int_7, 0, newOffsets, 0, int_7.Length);
					}
					else
					{
						Array.Copy(digits, readPos, expanded, writePos, partStart - readPos);
						writePos += partStart - readPos;
					}
					readPos = partStart;
					int separatorCount = 0;
					int digitCount = 0;
					// Counts up to three digits of the part before the first char_1 to place
					// separators so that they continue the grouping already present in the digits.
					if (class953_0.method_6())
					{
						for (int j = readPos + digitCount; j < partEnd; j++)
						{
							if (digits[j] == char_1)
							{
								break;
							}
							if (digits[j] >= '0' && digits[j] <= '9')
							{
								digitCount++;
								if (digitCount > 2)
								{
									separatorCount = 1;
									digitCount = 0;
									break;
								}
							}
						}
						separatorCount += (lastIndex + digitCount) / 3;
					}
					// Every later part moves right by the number of inserted characters, so its
					// offset stays correct in the rebuilt buffer.
					for (int k = i + 1; k < int_7.Length; k++)
					{
						newOffsets[k] += lastIndex + 1 + separatorCount;
					}
					for (int l = 0; l <= lastIndex; l++)
					{
						expanded[writePos] = ((placeholders[l] >= 0) ? '0' : ' ');
						writePos++;
						// Inserts a separator wherever the remaining count of padded and existing
						// digits is a multiple of three.
						if (class953_0.method_6() && separatorCount > 0 && (lastIndex - l + digitCount) % 3 == 0)
						{
							expanded[writePos] = ((placeholders[l] >= 0) ? char_1 : ' ');
							writePos++;
							separatorCount--;
						}
					}
					Array.Copy(digits, readPos, expanded, writePos, length);
					readPos = partEnd;
					writePos += length;
					continue;
				}
				int firstIndex = 0;
				// Trailing case: finds the first placeholder the digits did not reach. With
				// placeholders {0,1,2} and a one-digit part this is index 1, so two characters are
				// padded after the digits.
				while (firstIndex < placeholders.Length)
				{
					int position = placeholders[firstIndex];
					if (position < 0)
					{
						position = -position - 1;
					}
					if (position >= length)
					{
						break;
					}
					firstIndex++;
				}
				if (firstIndex == placeholders.Length)
				{
					continue;
				}
				if (expanded == null)
				{
					expanded = new char[digits.Length + int_6];
					Array.Copy(digits, 0, expanded, 0, partEnd);
					writePos = partEnd;
					newOffsets = new int[int_7.Length];
					Array.Copy(int_7, 0, newOffsets, 0, int_7.Length);
				}
				else
				{
					length = partEnd - readPos;
					Array.Copy(digits, readPos, expanded, writePos, length);
					writePos += length;
				}
				readPos = partEnd;
				// Temporarily holds the pad count used to shift later offsets, and the next line
				// restores the start index.
				firstIndex = placeholders.Length - firstIndex;
				for (int m = i + 1; m < int_7.Length; m++)
				{
					newOffsets[m] += firstIndex;
				}
				firstIndex = placeholders.Length - firstIndex;
				while (firstIndex < placeholders.Length)
				{
					expanded[writePos] = ((placeholders[firstIndex] >= 0) ? '0' : ' ');
					writePos++;
					firstIndex++;
				}
			}
			if (expanded != null)
			{
				// Copies the untouched tail and trims the buffer to the written length. The
				// shifted offsets then replace int_7 for the literal pass.
				Array.Copy(digits, readPos, expanded, writePos, digits.Length - readPos);
				writePos += digits.Length - readPos;
				digits = new char[writePos];
				Array.Copy(expanded, 0, digits, 0, writePos);
				int_7 = newOffsets;
			}
		}
		// Second pass: int_5 is the extra width taken by literal parts. Each part's literals in
		// class920_0 are written between runs of int_0 digits.
		if (int_5 > 0 || int_3 != null)
		{
			expanded = new char[digits.Length + int_5];
			if (int_3 != null)
			{
				result.method_12(int_3);
			}
			int markerIndex = 0;
			writePos = 0;
			readPos = 0;
			for (int n = 0; n < class920_0.Length; n++)
			{
				if (class920_0[n] == null)
				{
					continue;
				}
				int partStart = int_7[n] + int_8[n];
				int partEnd = int_7[n + 1];
				int length = partStart - readPos;
				if (length > 0)
				{
					Array.Copy(digits, readPos, expanded, writePos, length);
					readPos = partStart;
					writePos += length;
				}
				if (bool_0[n])
				{
					if (int_2 != null)
					{
						markerIndex = int_2[n] - 1;
					}
					// For parts flagged in bool_0 the pass fills right to left. It jumps to the
					// part's end, then for each literal from last to first it copies up to its gap
					// of digits and then the literal's characters, moving backward.
					writePos += int_1[n] + partEnd - partStart;
					readPos = partEnd;
					for (int p = class920_0[n].Length - 1; p > -1; p--)
					{
						length = Math.Min(readPos - partStart, int_0[n][p]);
						if (length > 0)
						{
							writePos -= length;
							readPos -= length;
							Array.Copy(digits, readPos, expanded, writePos, length);
						}
						FormatResult4 partResult = class920_0[n][p].__n01b58d011da6209a0c60dec8(args, TypeCode.Double, 0.0);
						char[] partChars = partResult.method_7();
						if (partChars != null)
						{
							writePos -= partChars.Length;
							Array.Copy(partChars, 0, expanded, writePos, partChars.Length);
						}
						length = partResult.method_15();
						if (length > 0)
						{
							// Markers are recorded counting down from int_2[n]-1, which mirrors
							// the backward fill. After the part, markerIndex resumes at int_2[n].
							for (int q = length - 1; q > -1; q--)
							{
								result.method_19(markerIndex, writePos + partResult.method_18(q));
								markerIndex--;
							}
						}
					}
					length = readPos - partStart;
					if (length > 0)
					{
						writePos -= length;
						readPos -= length;
						Array.Copy(digits, readPos, expanded, writePos, length);
					}
					writePos += int_1[n] + partEnd - partStart;
					readPos = partEnd;
					if (int_2 != null)
					{
						markerIndex = int_2[n];
					}
					continue;
				}
				// Other parts fill left to right: each gap of digits, then the literal, with
				// markers counted upward.
				for (int r = 0; r < class920_0[n].Length; r++)
				{
					length = Math.Min(partEnd - readPos, int_0[n][r]);
					if (length > 0)
					{
						Array.Copy(digits, readPos, expanded, writePos, length);
						writePos += length;
						readPos += length;
					}
					FormatResult4 partResult = class920_0[n][r].__n01b58d011da6209a0c60dec8(args, TypeCode.Double, 0.0);
					length = partResult.method_15();
					if (length > 0)
					{
						for (int s = 0; s < length; s++)
						{
							result.method_19(markerIndex, writePos + partResult.method_18(s));
							markerIndex++;
						}
					}
					char[] partChars = partResult.method_7();
					if (partChars != null)
					{
						Array.Copy(partChars, 0, expanded, writePos, partChars.Length);
						writePos += partChars.Length;
					}
				}
			}
			// Appends whatever digits follow the last part that has literals.
			Array.Copy(digits, readPos, expanded, writePos, digits.Length - readPos);
			digits = expanded;
		}
		result.method_2(FormatPartKind.Scaled, digits);
	}

	/// <summary>
	/// Replaces each ASCII digit in place with a fixed CJK character and leaves signs, separators
	/// and other characters unchanged.
	/// </summary>
	private void ToFinancialNumerals(char[] digits)
	{
		for (int i = 0; i < digits.Length; i++)
		{
			switch (digits[i])
			{
			case '0':
				digits[i] = '零';
				break;
			case '1':
				digits[i] = '壹';
				break;
			case '2':
				digits[i] = '贰';
				break;
			case '3':
				digits[i] = '叁';
				break;
			case '4':
				digits[i] = '肆';
				break;
			case '5':
				digits[i] = '伍';
				break;
			case '6':
				digits[i] = '陆';
				break;
			case '7':
				digits[i] = '柒';
				break;
			case '8':
				digits[i] = '捌';
				break;
			case '9':
				digits[i] = '玖';
				break;
			}
		}
	}

	protected override void ParsePattern(char[] pattern, int start, int end)
	{
		ReadSeparators(class938_0.method_2());
		StringBuilder text = new StringBuilder(end - start);
		// method_8 rewrites the pattern into text, and parsing then runs over that rewritten copy.
		method_8(pattern, start, end, text);
		pattern = text.ToString().ToCharArray();
		text.Length = 0;
		start = 0;
		end = pattern.Length;
		StringBuilder stringBuilder = new StringBuilder(end - 0);
		PatternBuilder builder = new PatternBuilder(class938_0, text, stringBuilder);
		vmethod_7(pattern, 0, end, builder);
		class920_0 = builder.method_6();
		if (class920_0 != null)
		{
			int_0 = builder.method_7();
			int_1 = builder.method_8();
			int_5 = builder.method_5();
			bool_0 = builder.method_9();
			int_3 = builder.method_10();
			int_2 = builder.method_11();
			int_4 = builder.method_12();
			// Converts the absolute positions in int_0 into gap widths. Flagged parts run forward,
			// so {5,2,0} becomes {3,2,0}. Others run backward, so {1,3,4} becomes {1,2,1}. Each
			// direction reads only neighbours not yet changed.
			for (int i = 0; i < int_0.Length; i++)
			{
				int[] array = int_0[i];
				if (array != null)
				{
					if (bool_0[i])
					{
						for (int j = 1; j < array.Length; j++)
						{
							array[j - 1] -= array[j];
						}
						continue;
					}
					for (int num = array.Length - 1; num > 0; num--)
					{
						array[num] -= array[num - 1];
					}
				}
			}
			if (int_4 != null)
			{
				int_6 = 0;
				for (int k = 0; k < int_4.Length; k++)
				{
					if (int_4[k] != null)
					{
						int_6 += int_4[k].Length;
					}
				}
			}
		}
		// Offsets always have one slot per literal-holding part plus the closing slot, so a
		// pattern without literals still gets a single part.
		int_7 = new int[(class920_0 == null ? 0 : class920_0.Length) + 1];
		int_8 = new int[int_7.Length];
		class937_0 = new ScientificFormatter(class938_0, stringBuilder.ToString());
	}

	/// <summary>
	/// Reads one pattern character into the builder and returns the index where parsing continues.
	/// </summary>
	protected int ParseCharacter(char[] pattern, int index, int end, PatternBuilder builder)
	{
		switch (pattern[index])
		{
		case ',':
			// While class953_0.method_4() is negative, a comma directly after '#' or '0' joins the
			// digit buffer from method_4. Any other comma goes to the literal buffer from
			// method_3.
			if (class953_0.method_4() < 0)
			{
				if (index > 0)
				{
					char c = pattern[index - 1];
					if (c == '#' || c == '0')
					{
						builder.method_4().Append(',');
					}
					else
					{
						builder.method_3().Append(',');
					}
				}
				else
				{
					builder.method_3().Append(',');
				}
			}
			else
			{
				builder.method_3().Append(',');
			}
			break;
		case '.':
			// While class953_0.method_4() is negative, a '.' records its position in the digit
			// buffer with both the builder and class953_0. Otherwise it is emitted as the literal
			// char_0.
			if (class953_0.method_4() < 0)
			{
				builder.method_1(true, builder.method_4().Length);
				class953_0.method_5(builder.method_4().Length);
				builder.method_4().Append('.');
			}
			else
			{
				builder.method_3().Append(char_0);
			}
			break;
		case '0':
			// '0' and '?' both become '#' in the digit buffer and differ only in the flag given to
			// method_2.
			builder.method_2(true);
			builder.method_0();
			builder.method_4().Append('#');
			break;
		case '#':
			builder.method_0();
			builder.method_4().Append(pattern[index]);
			break;
		case '[':
			return class938_0.method_8(pattern, index, end, builder.method_3(), false);
		case '?':
			builder.method_2(false);
			builder.method_0();
			builder.method_4().Append('#');
			break;
		default:
			return vmethod_3(pattern, index, end, builder.method_3());
		}
		return index + 1;
	}

	protected void ReadSeparators(FormatSettings2 settings)
	{
		char_0 = settings.method_11().method_3();
		char_1 = settings.method_11().method_4();
	}

	public override void Initialize(FormatSettings2 settings)
	{
		// class937_0 is created by ParsePattern, so Initialize must run after it.
		ReadSeparators(settings);
		class937_0.imethod_4(settings);
		if (class920_0 == null)
		{
			return;
		}
		for (int i = 0; i < class920_0.Length; i++)
		{
			if (class920_0[i] == null)
			{
				continue;
			}
			ConditionalPartBase[] array = class920_0[i];
			foreach (ConditionalPartBase part in array)
			{
				part.imethod_4(settings);
			}
		}
	}
}
