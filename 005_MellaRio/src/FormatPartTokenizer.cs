/*
 * Splits a number-format string into a list of format tokens and wraps them in a
 * CellFormatCollection. FindMatches walks the string from left to right. At each position it tries
 * the registered scanners in their fixed order, and the first one whose Match returns an end
 * beyond the position wins. A clone of that scanner is stored, and scanning resumes at that end.
 * Placeholder tokens get the DefaultFormatPart instance inserted around them.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormatPartTokenizer : XlsObject
{
	/// <summary>
	/// The order of this list decides precedence, because FindMatches stops at the first scanner
	/// that matches. Index 17 must stay the DefaultFormatPart, since FindMatches inserts parts[17]
	/// directly.
	/// </summary>
	private List<FormatTokenBase> parts = new List<FormatTokenBase>();

	public FormatPartTokenizer(ExcelObjectFactory factory, object parent)
		: base(factory, parent)
	{
		parts.Add(new EscapedCharScanner());
		parts.Add(new QuotedTextScanner());
		parts.Add(new ColorScanner());
		parts.Add(new ExternalReferenceParser());
		parts.Add(new ConditionScanner());
		parts.Add(new DateValueFormatter());
		parts.Add(new LowerDateFormatter());
		parts.Add(new LiteralScanner());
		parts.Add(new HoursFormatter());
		parts.Add(new DateValueFormatter2());
		parts.Add(new MinutesFormatter());
		parts.Add(new SeparatorScanner());
		parts.Add(new SecondsFormatter());
		parts.Add(new AmPmFormatter());
		parts.Add(new FractionFormatter());
		parts.Add(new ExponentFormatter());
		parts.Add(new DigitPlaceholderScanner());
		parts.Add(new DefaultFormatPart());
		parts.Add(new SignificantDigitScanner());
		parts.Add(new SpacePlaceholderScanner());
		parts.Add(new DecimalPointScanner());
		parts.Add(new PercentFormatToken());
		parts.Add(new ThousandsScanner());
		parts.Add(new GeneralFormatScanner());
		parts.Add(new FillCodeParser());
		parts.Add(new TextPlaceholderScanner());
		parts.Add(new MillisecondsFormatter());
		parts.Add(new ElapsedTimeFormatter());
		parts.Add(new YearFormatter());
	}

	public CellFormatCollection FindMatches(string format)
	{
		if (format == null)
		{
			// A null format is rejected before any scanning; an empty string is rejected just
			// below, so the loop always has at least one character to read.
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));
		}
		int length = format.Length;
		if (length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.GetString("", 14), RecordTableEnumerator.GetString("", 14));
		}
		List<FormatTokenBase> list = new List<FormatTokenBase>();
		int position = 0;
		while (position < length)
		{
			for (int index = 0; index < parts.Count; index++)
			{
				FormatTokenBase part = parts[index];
				int end = part.Match(format, position);
				if (end > position)
				{
					// The registered scanner is cloned so that each token in the result is its own
					// object and the scanner list stays reusable for later calls.
					part = (FormatTokenBase)part.Clone();
					// A DefaultFormatPart is inserted before a placeholder that starts the list or
					// follows another placeholder. For example, two adjacent placeholders P P
					// become default, P, default, P, and the trailing step below then appends one
					// more default.
					if (part.GetKind() == TokenKind2.Placeholder && (list.Count == 0 || list[list.Count - 1].GetKind() == TokenKind2.Placeholder))
					{
						list.Add(parts[17]);
					}
					position = end;
					list.Add(part);
					break;
				}
			}
		}
		// A list that ends in a placeholder always gets a closing DefaultFormatPart, the last step
		// of the example above.
		if (list.Count > 0 && list[list.Count - 1].GetKind() == TokenKind2.Placeholder)
		{
			list.Add(parts[17]);
		}
		return new CellFormatCollection((ExcelObjectFactory)base.ReservedHandle, this, list);
	}

	/// <summary>
	/// After Reset the scanner list is null, so FindMatches must not be called on this instance
	/// again.
	/// </summary>
	internal void Reset()
	{
		if (parts != null)
		{
			parts.Clear();
		}
		parts = null;
	}
}
