/// <summary>
/// Splits a format token list into sections at each section-separator token, then picks a section
/// for each value and hands it the formatting and type queries. Parse fills the list once at
/// construction and sets isConditionalFormat when the first section carries a condition. That flag
/// decides how numbers are routed: in order by condition, or by sign into the positive, negative
/// and zero slots. Clone copies the sections and the flag without parsing again.
/// </summary>
internal class FormatSectionCollection : MellaRio.Core.Spreadsheet.Collections.CollectionExtended<FormatContext2>, MellaRio.Core.ICloneParent
{
	private const string TooManySectionsMessage = "Two many sections in format.";

	/// <summary>
	/// Section limits: three when conditional, four otherwise.
	/// </summary>
	private const int MaxConditionalSections = 3;

	private const int MaxSections = 4;

	private const int PositiveSection = 0;

	private const int NegativeSection = 1;

	private const int ZeroSection = 2;

	private const int TextSection = 3;

	/// <summary>
	/// Set only by Parse or Clone; it switches GetSection between condition checks and sign-based
	/// slots.
	/// </summary>
	private bool isConditionalFormat;

	private FormatSectionCollection(ObjectHandle application, object parent) : base((ApplicationHost)application, parent)
	{
	}

	public FormatSectionCollection(ObjectHandle application, object parent, System.Collections.Generic.IList<FormatterBase> tokens) : base((ApplicationHost)application, parent)
	{
		if (tokens == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
		}
		Parse(tokens);
	}

	public MellaRio.CellFormatType GetFormatType(double value)
	{
		FormatContext2 section = GetSection(value);
		if (section == null)
		{
			throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		}
		return section.GetFormatType();
	}

	public MellaRio.CellFormatType GetFormatType(string value)
	{
		// Any DateTime section makes a string count as DateTime. Otherwise the text slot is
		// reached modulo Count, so with two sections index 3 picks section 1.
		if (ContainsDateTimeSection())
		{
			return MellaRio.CellFormatType.DateTime;
		}
		return GetSectionAt(TextSection).GetFormatType();
	}

	private void Parse(System.Collections.Generic.IList<FormatterBase> tokens)
	{
		if (tokens == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
		// Each separator closes the current group. The trailing group is always added, so n
		// separators give n+1 sections, and an empty token list gives one empty section.
		System.Collections.Generic.List<FormatterBase> sectionTokens = new System.Collections.Generic.List<FormatterBase>();
		for (int i = 0, count = tokens.Count; i < count; i++)
		{
			FormatterBase token = tokens[i];
			if (token.GetTokenType() != FormatCategory.Section)
			{
				sectionTokens.Add(token);
				continue;
			}
			InnerList.Add(new FormatContext2((object)AppImplementation as ObjectHandle, (object)this, sectionTokens));
			sectionTokens = new System.Collections.Generic.List<FormatterBase>();
		}
		InnerList.Add(new FormatContext2((ObjectHandle)(object)ReservedHandle, (object)this, sectionTokens));
		// Only the first section decides whether the whole format is conditional.
		if (this[0].HasCondition())
		{
			if (Count > MaxConditionalSections)
			{
				throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
			}
			isConditionalFormat = true;
		}
		else if (Count > MaxSections)
		{
			throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
	}

	public string ApplyFormat(double value, bool showHiddenSymbols)
	{
		FormatContext2 section = GetSection(value);
		if (section == null)
		{
			throw new System.FormatException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
		}
		// With more than one sign-based section, the negative section supplies its own sign, so
		// the value is negated. For example, -5 with two sections formats 5 through section 1.
		// With a single section the minus is kept.
		if (!isConditionalFormat && value < 0.0 && Count > 1)
		{
			value = -value;
		}
		return section.ApplyFormat(value, showHiddenSymbols);
	}

	public string ApplyFormat(string value, bool showHiddenSymbols)
	{
		FormatContext2 section = GetTextSection();
		if (section == null)
		{
			// Only conditional formats have no text section, and they return the string unchanged.
			return value;
		}
		return section.ApplyFormat(value, showHiddenSymbols);
	}

	private FormatContext2 GetSectionAt(int index)
	{
		// The index wraps, so with Count 1 any slot maps to section 0.
		return this[index % Count];
	}

	private FormatContext2 GetSection(double value)
	{
		if (isConditionalFormat)
		{
			// Order matters: the first section that has no condition, or whose condition holds,
			// wins. If none match, the result is null.
			for (int i = 0, count = Count; i < count; i++)
			{
				FormatContext2 section = this[i];
				bool hasCondition = section.HasCondition();
				if (!hasCondition || section.CheckCondition(value))
				{
					return section;
				}
			}
			return null;
		}
		if (value > 0.0)
		{
			return GetSectionAt(PositiveSection);
		}
		if (value < 0.0)
		{
			return GetSectionAt(NegativeSection);
		}
		return GetZeroSection();
	}

	private FormatContext2 GetZeroSection()
	{
		if (isConditionalFormat)
		{
			throw new System.NotSupportedException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// With fewer than three sections, zero uses the first section. With exactly three, a Text
		// third section also falls back to the first.
		int lastIndex = InnerList.Count - 1;
		if (lastIndex < ZeroSection)
		{
			return this[PositiveSection];
		}
		FormatContext2 section = this[ZeroSection];
		if (lastIndex <= ZeroSection && section.GetFormatType() == MellaRio.CellFormatType.Text)
		{
			section = this[PositiveSection];
		}
		return section;
	}

	private FormatContext2 GetTextSection()
	{
		if (isConditionalFormat)
		{
			return null;
		}
		// Four or more sections use slot 3. Otherwise the last section is used if it is Text, else
		// the first.
		int lastIndex = InnerList.Count - 1;
		if (lastIndex >= TextSection)
		{
			return this[TextSection];
		}
		FormatContext2 section = this[lastIndex];
		if (section.GetFormatType() == MellaRio.CellFormatType.Text)
		{
			return section;
		}
		return this[PositiveSection];
	}

	internal bool IsTimeFormat(double value)
	{
		// Negative values never report a time format.
		if (value < 0.0)
		{
			return false;
		}
		return GetSection(value).IsTimeFormat();
	}

	private bool ContainsDateTimeSection()
	{
		using (System.Collections.Generic.IEnumerator<FormatContext2> enumerator = GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.GetFormatType() == MellaRio.CellFormatType.DateTime)
				{
					return true;
				}
			}
		}
		return false;
	}

	public override object Clone(object parent)
	{
		if (parent == null)
		{
			throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		}
		// The private constructor skips Parse; each cloned section gets the new collection as its
		// parent.
		FormatSectionCollection result = new FormatSectionCollection((ObjectHandle)(object)ReservedHandle, parent);
		System.Collections.Generic.List<FormatContext2> sections = InnerList;
		System.Collections.Generic.List<FormatContext2> resultSections = result.InnerList;
		for (int i = 0, count = Count; i < count; i++)
		{
			FormatContext2 section = (FormatContext2)sections[i].Clone((object)result);
			resultSections.Add(section);
		}
		result.isConditionalFormat = isConditionalFormat;
		return result;
	}

	internal void Dispose()
	{
		// Disposes each section and nulls its slot. Count stays the same.
		for (int i = 0, count = InnerList.Count; i < count; i++)
		{
			InnerList[i].Dispose();
			InnerList[i] = null;
		}
	}
}
