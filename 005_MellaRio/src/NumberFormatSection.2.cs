/*
 * Splits a text format into literal sections separated by '@' placeholders and records where '*'
 * and '_' fill markers sit, then renders values against that layout. Parse fills sections,
 * totalLength and the parallel flags, offsets and lengths arrays, which every formatting path
 * reads afterwards. FormatValue lets the base formatter answer first. It then sends numbers
 * through FormatNumber, and booleans, dates and other values through FormatText, which splices the
 * value's text between neighbouring sections. With no '@' in the format, numbers and constant-only
 * requests show just the first section, while text shows the value on its own.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

partial class NumberFormatSection : ValueFormatter
{
	internal NumberFormatSection(FormatContext2 context, string format)
		: base(context, format)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal override int[] Positions()
	{
		return this.flags;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal int TotalLength()
	{
		return this.totalLength;
	}
	[System.Runtime.CompilerServices.SpecialName]
	internal bool IsSingleSection()
	{
		return this.sections.Length < 2;
	}

	/// <summary>
	/// Walks the characters once, building the current literal in builder; a fill marker records
	/// the index of the part being built and the builder length at that moment, which is its offset
	/// inside that part.
	/// </summary>
	protected override void Parse(char[] format, int start, int end)
	{
		ArrayList parts = new ArrayList(3);
		ArrayList fillSections = null;
		ArrayList fillLengths = null;
		ArrayList fillFlags = null;
		StringBuilder builder = new StringBuilder(end - start);
		while (start < end)
		{
			char current = format[start];
			if (current > '*')
			{
				// An empty builder at '@' stores null instead of an empty string, so a format of
				// just @ yields two null sections and totalLength 0.
				if (current == '@')
				{
					if (builder.Length > 0)
					{
						parts.Add(builder.ToString());
						builder.Length = 0;
					}
					else
					{
						parts.Add(null);
					}
				}
				else if (current == '[')
				{
					// ApplicationHost.aevr returns the index to resume from, so continue skips the
					// increment at the end of the loop.
					start = ApplicationHost.aevr(format, start, end, (StringBuilder)null, true);
					continue;
				}
				else if (current == '\\')
				{
					start++;
					if (start < end)
					{
						builder.Append(format[start]);
					}
				}
				else if (current == '_')
				{
					// A '_' or '*' counts only when another character follows; that character goes
					// into the flag and the extra start++ consumes it, so a trailing marker is
					// dropped.
					if (start + 1 < end)
					{
						if (fillSections == null)
						{
							fillSections = new ArrayList(3);
							fillLengths = new ArrayList(3);
							fillFlags = new ArrayList(3);
						}
						fillSections.Add(parts.Count);
						fillLengths.Add(builder.Length);
						fillFlags.Add(ConversionResult.aevb(format[start] == '*', builder.Length, format[start + 1]));
						start++;
					}
				}
				else
				{
					builder.Append(format[start]);
				}
			}
			else if (current == '"')
			{
				// The closing quote is skipped by the loop's own increment; an unclosed quote
				// copies everything up to end.
				start++;
				while (start < end && format[start] != '"')
				{
					builder.Append(format[start]);
					start++;
				}
			}
			else if (current == '*')
			{
				if (start + 1 < end)
				{
					if (fillSections == null)
					{
						fillSections = new ArrayList(3);
						fillLengths = new ArrayList(3);
						fillFlags = new ArrayList(3);
					}
					fillSections.Add(parts.Count);
					fillLengths.Add(builder.Length);
					fillFlags.Add(ConversionResult.aevb(format[start] == '*', builder.Length, format[start + 1]));
					start++;
				}
			}
			else
			{
				builder.Append(format[start]);
			}
			start++;
		}
		if (builder.Length > 0)
		{
			parts.Add(builder.ToString());
		}
		else
		{
			parts.Add(null);
		}
		// Null parts stay null in sections and add nothing to totalLength.
		this.sections = new char[parts.Count][];
		this.totalLength = 0;
		for (int index = 0; index < this.sections.Length; index++)
		{
			object part = parts[index];
			if (part != null)
			{
				this.sections[index] = ((string)part).ToCharArray();
				this.totalLength += this.sections[index].Length;
			}
		}
		// Without fill markers, flags, offsets and lengths are left unassigned, and the formatting
		// methods test for that through flags != null.
		if (fillFlags == null)
		{
			return;
		}
		this.flags = new int[fillFlags.Count];
		this.offsets = new int[this.flags.Length];
		this.lengths = new int[this.flags.Length];
		for (int index = 0; index < this.flags.Length; index++)
		{
			this.offsets[index] = (int)fillSections[index];
			this.lengths[index] = (int)fillLengths[index];
			this.flags[index] = (int)fillFlags[index];
		}
	}

	public override ConversionResult Format(ConvertContext context, TypeCode typeCode, object value)
	{
		return this.FormatValue(context, typeCode, value, false);
	}

	/// <summary>
	/// With constantOnly set, numbers skip the external formatter and single-section text shows the
	/// literal section instead of the value.
	/// </summary>
	internal ConversionResult FormatValue(ConvertContext context, TypeCode typeCode, object value, bool constantOnly)
	{
		ConversionResult result = base.__n5feceb66ffc86f38d952786c(context, typeCode, value);
		// Any kind other than Unformatted means the base formatter already produced the result,
		// which is returned as is.
		if (result.aevd() != ValueKind5.Unformatted)
		{
			return result;
		}
		switch (typeCode)
		{
			case TypeCode.Boolean:
				// Booleans are shown uppercased, so True becomes TRUE.
				this.FormatText(context, value.ToString().ToUpper(), result, constantOnly);
				break;
			case TypeCode.Int32:
				this.FormatNumber(context, (double)(int)value, result, constantOnly);
				break;
			case TypeCode.Double:
				this.FormatNumber(context, (double)value, result, constantOnly);
				break;
			case TypeCode.DateTime:
				this.FormatText(context, this.__n5feceb66ffc86f38d952786c((DateTime)value), result, constantOnly);
				break;
			default:
				this.FormatText(context, value.ToString(), result, constantOnly);
				break;
		}
		return result;
	}

	private void FormatNumber(ConvertContext context, double value, ConversionResult result, bool constantOnly)
	{
		if (this.IsSingleSection())
		{
			// ApplicationHost.aevq() is lowercased and compared with a fixed value; a match prints
			// the number itself through FormatDouble instead of the literal section.
			if (ApplicationHost.aevq() != null && ApplicationHost.aevq().ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 0)))
			{
				this.ApplyGeneralNumber(result, value);
				return;
			}
			// Only the sign of the value survives here: a value below 0.0 prefixes a minus.
			this.ApplyConstantText(result, value < 0.0);
			return;
		}
		// With '@' in the format the number is not spliced into the sections; its text comes from
		// the formatter returned by ApplicationHost.aevs().nyu(), or stays empty when constantOnly
		// is set.
		string text = "";
		if (!constantOnly)
		{
			text = ((ValueFormatter)ApplicationHost.aevs().nyu()).__n5feceb66ffc86f38d952786c(context, TypeCode.Double, (object)value).aevf();
		}
		this.SetPlainText(result, text);
	}

	private void ApplyGeneralNumber(ConversionResult result, double value)
	{
		string text = NumberFormatSection.FormatDouble(value);
		result.aevb(ValueKind5.Text, text);
	}

	internal static string FormatDouble(double value)
	{
		string text = value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 19));
		text = Regex.Replace(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 19));
		string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 19);
		// The match evaluator is created on first use and kept in a static field for later calls.
		if (NumberFormatSection.exponentEvaluator == null)
		{
			NumberFormatSection.exponentEvaluator = new MatchEvaluator(NumberFormatSection.ReplaceExponentDigit);
		}
		return Regex.Replace(text, pattern, NumberFormatSection.exponentEvaluator);
	}

	private void FormatText(ConvertContext context, string value, ConversionResult result, bool constantOnly)
	{
		if (this.IsSingleSection())
		{
			if (constantOnly)
			{
				this.ApplyConstantText(result, false);
				return;
			}
			this.SetPlainText(result, value);
			return;
		}
		if (this.flags != null)
		{
			result.aevb(this.flags);
		}
		char[] text = value.ToCharArray();
		// The value is inserted once between each pair of neighbouring sections, so this size is
		// exact: for "Hi "@"!" and value x it is 4 + 1 × 1 = 5 characters, giving Hi x!.
		char[] buffer = new char[this.totalLength + text.Length * (this.sections.Length - 1)];
		// writePosition and sectionCursor are instance state shared with AppendSection and must be
		// reset before each render.
		this.writePosition = 0;
		this.sectionCursor = 0;
		this.AppendSection(buffer, 0, result);
		for (int index = 1; index < this.sections.Length; index++)
		{
			Array.Copy(text, 0, buffer, this.writePosition, text.Length);
			this.writePosition += text.Length;
			this.AppendSection(buffer, index, result);
		}
		result.aevb(ValueKind5.Text, buffer);
	}

	private void SetPlainText(ConversionResult result, string text)
	{
		// Clears fill positions and color left from earlier steps before setting the text.
		result.aevb((int[])null);
		result.aevb(Color.Empty);
		result.aevb(ValueKind5.Text, text);
	}

	/// <summary>
	/// Reached only from single-section paths, so sections[0] is the whole literal. The minus sign
	/// shifts every fill offset by one, so a marker at offset 2 of kg moves to 3 in -kg.
	/// </summary>
	private void ApplyConstantText(ConversionResult result, bool negative)
	{
		if (this.flags != null)
		{
			result.aevb(this.flags);
			for (int index = 0; index < this.flags.Length; index++)
			{
				int length = negative ? 1 + this.lengths[index] : this.lengths[index];
				result.aevb(index, length);
			}
		}
		char[] text;
		if (negative)
		{
			if (this.sections[0] != null)
			{
				text = new char[this.sections[0].Length + 1];
				Array.Copy(this.sections[0], 0, text, 1, this.sections[0].Length);
				text[0] = '-';
			}
			else
			{
				text = new char[] { '-' };
			}
		}
		else if (this.sections[0] != null)
		{
			text = this.sections[0];
		}
		else
		{
			text = new char[0];
		}
		result.aevb(ValueKind5.Text, text);
	}

	private void AppendSection(char[] buffer, int sectionIndex, ConversionResult result)
	{
		if (this.flags != null)
		{
			// Parse records markers in increasing part order, so one forward cursor reports each
			// marker once. For "AB"@*- with value xy, the marker in section 1 at offset 0 is
			// reported at 2 + 2 + 0 = 4.
			while (this.sectionCursor < this.offsets.Length && this.offsets[this.sectionCursor] == sectionIndex)
			{
				result.aevb(this.sectionCursor, this.writePosition + this.lengths[this.sectionCursor]);
				this.sectionCursor++;
			}
		}
		char[] section = this.sections[sectionIndex];
		if (section != null)
		{
			Array.Copy(section, 0, buffer, this.writePosition, section.Length);
			this.writePosition += section.Length;
		}
	}
	[System.Runtime.CompilerServices.SpecialName]
	public override ValueKind5 __n4e07408562bedb8b60ce05c1()
	{
		return ValueKind5.Text;
	}

	public override void Visit(FormatSettings settings)
	{
	}

	private static string ReplaceExponentDigit(Match match)
	{
		// The match's first character minus 45, the code of '-', indexes a fixed string, so '-'
		// picks position 0 and '0' picks position 3; a second fixed string is then removed from
		// the chosen character.
		char digit = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 9)[match.Value[0] - 45];
		return digit.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("孤嵀孠嵌", 9), "");
	}
}
