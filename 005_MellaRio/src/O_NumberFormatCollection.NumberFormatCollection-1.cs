/*
 * Splits a token list into format sections at each section-separator token, then picks one section
 * per value to format it. Numbers are routed by sign to the positive, negative or zero slot,
 * unless the first section carries a condition. In that case sections are tried in order. Text
 * goes to the fourth slot or to a fallback section. The isConditional flag, set during parsing,
 * switches every lookup between these two modes. Clone builds a new collection under another
 * parent holding a clone of each section, and ReleaseSections releases and clears them.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class NumberFormatCollection : CollectionExtended<FormatOptions>, ICloneParent
{
	private const string TooManySectionsMessage = "Two many sections in format.";
	private const int MaxConditionalSectionsCount = 3;
	private const int MaxSectionsCount = 4;
	private const int PositiveSectionIndex = 0;
	private const int NegativeSectionIndex = 1;
	private const int ZeroSectionIndex = 2;
	private const int TextSectionIndex = 3;
	/// <summary>
	/// True when the first parsed section has a condition; sections are then chosen by condition
	/// instead of by sign, zero and text slots.
	/// </summary>
	private bool isConditional;

	private NumberFormatCollection(ExcelObjectFactory factory, object parent) : base((IWorkbookApplication)factory, parent)
	{
	}

	/// <summary>
	/// Sections are built immediately: a null token list throws ArgumentNullException, and too many
	/// sections surface as FormatException from Parse.
	/// </summary>
	public NumberFormatCollection(ExcelObjectFactory factory, object parent, IList<FormatterBase> tokens) : base((IWorkbookApplication)factory, parent)
	{
		if (tokens == null)
		{
			throw new System.ArgumentNullException();
		}
		Parse(tokens);
	}

	/// <summary>
	/// Throws FormatException when conditional sections exist and none matches the value, because
	/// GetSection then returns null.
	/// </summary>
	public MellaRio.CellFormatType GetCellFormatType(double value)
	{
		FormatOptions section;
		section = GetSection(value);
		if (section == null)
		{
			throw new System.FormatException();
		}
		return section.FormatType();
	}

	public MellaRio.CellFormatType GetCellFormatType(string value)
	{
		// Without a date-time section, text takes the type of slot 3 wrapped by modulo, so with
		// two sections 3 % 2 = 1 picks the second.
		if (HasDateTimeSection() == false)
		{
			return GetSectionAt(3).FormatType();
		}
		else
		{
			// If any section is date-time, every string reports DateTime, whichever section would
			// format it.
			return CellFormatType.DateTime;
		}
	}

	private void Parse(IList<FormatterBase> tokens)
	{
		if (tokens == null)
		{
			throw new System.ArgumentNullException();
		}
		List<FormatterBase> sectionTokens = new System.Collections.Generic.List<FormatterBase>();
		// Each separator closes the current section, so tokens between two separators, possibly
		// none, form one section.
		for (int i = 0, count = tokens.Count; i < count; i++)
		{
			FormatterBase token = tokens[i];
			if (token.GetTokenKind() == TokenKind2.SectionSeparator)
			{
				InnerList.Add(new FormatOptions(this.AppImplementation as ExcelObjectFactory, this, sectionTokens));
				sectionTokens = new System.Collections.Generic.List<FormatterBase>();
			}
			else
			{
				sectionTokens.Add(token);
			}
		}
		// Trailing tokens always become a final section, so n separators yield n+1 sections, and
		// an empty list still gives one.
		InnerList.Add(new FormatOptions((ExcelObjectFactory)(object)this.ReservedHandle, this, sectionTokens));
		// Only the first section decides the mode: conditional formats allow at most three
		// sections and plain ones four, beyond which FormatException is thrown.
		if (this[0].HasCondition())
		{
			if (Count > 3)
			{
				throw new System.FormatException();
			}
			isConditional = true;
			return;
		}
		if (Count > 4)
		{
			throw new System.FormatException();
		}
	}

	public string FormatNumber(double value, bool flag)
	{
		FormatOptions section = GetSection(value);
		if (section == null)
		{
			throw new System.FormatException();
		}
		// In sign mode with two or more sections, -5 is handed to the negative section as 5; with
		// a single section, -5 passes unchanged.
		if (isConditional == false)
		{
			if (value < 0.0)
			{
				if (Count > 1)
				{
					value = -value;
				}
			}
		}
		return section.ApplyFormat(value, flag);
	}

	public string FormatText(string value, bool flag)
	{
		// A null text section arises only in conditional mode, and the text is then returned
		// unformatted.
		FormatOptions section = GetTextSection();
		if (section == null)
		{
			return value;
		}
		return section.ApplyFormat(value, flag);
	}

	private FormatOptions GetSectionAt(int index)
	{
		// Modulo wraps indexes past the end back to the start; for example, index 2 with two
		// sections gives section 0.
		return this[index % Count];
	}

	private FormatOptions GetSection(double value)
	{
		if (isConditional == false)
		{
			if (value > 0.0)
			{
				return GetSectionAt(0);
			}
			if (value < 0.0)
			{
				return GetSectionAt(1);
			}
			// Zero has its own lookup rather than using the positive section.
			return GetZeroSection();
		}
		int count = Count;
		// The first section without a condition acts as a catch-all, so later sections are never
		// reached after it; null results only when all conditions fail.
		for (int i = 0; i < count; i++)
		{
			FormatOptions section = this[i];
			bool hasCondition = section.HasCondition();
			if (!hasCondition || section.CheckCondition(value))
			{
				return section;
			}
		}
		return null;
	}

	private FormatOptions GetZeroSection()
	{
		if (isConditional)
		{
			throw new System.NotSupportedException();
		}
		int count = InnerList.Count;
		int lastIndex = count - 1;
		// With one or two sections, zero uses the first section.
		if (lastIndex < 2)
		{
			return this[0];
		}
		// With four sections, the third is the zero section.
		if (lastIndex > 2)
		{
			return this[2];
		}
		// With exactly three sections, a Text-typed third section is skipped and zero falls back
		// to the first.
		FormatOptions section = this[2];
		if (section.FormatType() != CellFormatType.Text)
		{
			return section;
		}
		return this[0];
	}

	private FormatOptions GetTextSection()
	{
		if (isConditional)
		{
			return null;
		}
		int count = InnerList.Count;
		int lastIndex = count - 1;
		// With four sections, the fourth formats text.
		if (lastIndex >= 3)
		{
			return this[3];
		}
		// With fewer sections, the last one formats text only if typed Text; otherwise the first
		// section does.
		FormatOptions section = this[lastIndex];
		if (section.FormatType() == CellFormatType.Text)
		{
			return section;
		}
		return this[0];
	}

	internal bool IsValidFor(double value)
	{
		// Negative values are rejected before any section lookup.
		if (value < 0.0)
		{
			return false;
		}
		FormatOptions section = GetSection(value);
		bool result = section.IsValidValue();
		return result;
	}

	private bool HasDateTimeSection()
	{
		foreach (FormatOptions section in this)
		{
			if (section.FormatType() == CellFormatType.DateTime)
			{
				return true;
			}
		}
		return false;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new System.ArgumentNullException();
		}
		// The private constructor skips parsing, so the clone is filled by cloning each section
		// with the new collection as its parent.
		NumberFormatCollection result = new NumberFormatCollection((ExcelObjectFactory)(object)this.ReservedHandle, parent);
		List<FormatOptions> source = this.InnerList;
		List<FormatOptions> target = result.InnerList;
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			FormatOptions section = (FormatOptions)source[i].Clone(result);
			target.Add(section);
		}
		return result;
	}

	internal void ReleaseSections()
	{
		int count = InnerList.Count;
		for (int i = 0; i < count; i++)
		{
			// Slots are set to null but stay in the list, so Count is unchanged.
			InnerList[i].Release();
			InnerList[i] = null;
		}
	}
}
