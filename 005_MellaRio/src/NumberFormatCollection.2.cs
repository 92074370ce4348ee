using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.FormatParser.FormatTokens;

/// <summary>
/// Represents a collection of <see cref="FormatContext2"/>.
/// </summary>
internal class NumberFormatCollection : CollectionExtended<FormatContext2>, ICloneParent
{
	#region Fields
	private const string TooManySectionsMessage = "Two many sections in format.";

	private const int MaxConditionalSectionCount = 3;
	private const int MaxSectionCount = 4;

	private const int PositiveSectionIndex = 0;
	private const int NegativeSectionIndex = 1;
	private const int ZeroSectionIndex = 2;
	private const int TextSectionIndex = 3;

	private bool hasConditionalSections;

	#endregion

	#region Constructors

	#region Constructor (Spreadsheet, Object)
	private NumberFormatCollection(ExcelApplication application, Object parent)
		: base(application, parent)
	{ }
	#endregion

	#region Constructor (Spreadsheet, Object, IList<Token>)
	/// <summary>
	/// Initializes a new instance of the <see cref="NumberFormatCollection"/> class.
	/// </summary>
	/// <param name="application">Application that contains this collection.</param>
	/// <param name="parent">Parent object.</param>
	/// <param name="tokens">List of tokens used to create the sections.</param>
	/// <exception cref="ArgumentNullException"><c>tokens</c> is <b>null</b>.</exception>
	public NumberFormatCollection(ExcelApplication application, Object parent,
		IList<FormatToken> tokens)
		: base(application, parent)
	{
		if (tokens == null)
			throw new ArgumentNullException(FilePassRecord.b("", 6));

		CreateSections(tokens);
	}
	#endregion

	#endregion

	#region Methods

	public CellFormatType GetNumberFormatType(double value)
	{
		int index = 15;
		FormatContext2 section = GetSectionByValue(value);
		if (section == null) throw new FormatException(FilePassRecord.b("", index));
		return section.akck();
	}

	#region DetermineType (String)
	/// <summary>
	/// Determines the type of object formatted by this instance for a text value.
	/// </summary>
	/// <param name="value">Value to format.</param>
	/// <returns>Type of object formatted by this instance.</returns>
	public CellFormatType GetDateFormatType(string value)
	{
		if (HasDateTimeSection())
		{
			return CellFormatType.DateTime;
		}
		return GetSectionByIndex(TextSectionIndex).akck();
	}
	#endregion

	#region CreateSections (IList<Token>)
	private void CreateSections(IList<FormatToken> tokens)
	{
		if (tokens == null) throw new ArgumentNullException(FilePassRecord.b("", 6));

		List<FormatToken> sectionTokens = new List<FormatToken>();
		for (int i = 0, count = tokens.Count; i < count; i++)
		{
			FormatToken token = tokens[i];
			if (token.__n5feceb66ffc86f38d952786c() == TokenType.Section)
			{
				InnerList.Add(new FormatContext2(AppImplementation as ExcelApplication, this, sectionTokens));
				sectionTokens = new List<FormatToken>();
			}
			else
			{
				sectionTokens.Add(token);
			}
		}
		//The loop ended and we have some tokens left.
		InnerList.Add(new FormatContext2((ExcelApplication)ReservedHandle, this, sectionTokens));

		if (this[PositiveSectionIndex].akcj())
		{
			//We have too many conditional sections.
			if (Count > MaxConditionalSectionCount) throw new FormatException(TooManySectionsMessage);
			hasConditionalSections = true;
		}
		//We have too many sections.
		else if (Count > MaxSectionCount) throw new FormatException(TooManySectionsMessage);
	}
	#endregion

	#region FormatNumber (Double, bool)
	/// <summary>
	/// Formats a number using the section that matches it.
	/// </summary>
	/// <param name="value">Value to format.</param>
	/// <param name="flag">Formatting option passed to the section.</param>
	/// <returns>Formatted value.</returns>
	/// <exception cref="FormatException">No section matches the value.</exception>
	public string FormatNumber(double value, bool flag)
	{
		FormatContext2 section = GetSectionByValue(value);
		if (section == null) throw new FormatException(FilePassRecord.b("", 0));

		if (!hasConditionalSections && value < 0 && Count > NegativeSectionIndex)
			value = -value;

		return section.akcc(value, flag);
	}
	#endregion

	#region FormatText (string, bool)
	public string FormatText(string value, bool flag)
	{
		FormatContext2 section = GetTextSection();
		if (section == null) return value;
		return section.akcc(value, flag);
	}
	#endregion

	#region GetSectionByIndex (int)
	private FormatContext2 GetSectionByIndex(int index)
	{
		return this[index % Count];
	}
	#endregion

	#region GetSectionByValue (double)
	/// <summary>
	/// Gets section using value to compare.
	/// </summary>
	/// <param name="value">Value used to determine section.</param>
	/// <returns>Section (<see cref="FormatContext2"/>) if exist or null.</returns>
	private FormatContext2 GetSectionByValue(double value)
	{
		FormatContext2 result = null;

		#region Use conditional sections
		if (hasConditionalSections)
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				FormatContext2 section = this[i];
				bool hasComparison = section.akcj();
				if (!hasComparison || section.akcf(value))
				{
					result = section;
					break;
				}
			}
			return result;
		}
		#endregion

		#region Positive
		if (value > 0)
		{
			result = GetSectionByIndex(PositiveSectionIndex);
		}
		#endregion

		#region Negative
		else if (value < 0)
		{
			result = GetSectionByIndex(NegativeSectionIndex);
		}
		#endregion

		#region Zero
		else
		{
			result = GetDefaultSection();
		}
		#endregion

		return result;
	}
	#endregion

	#region GetDefaultSection ()
	/// <summary>
	/// Gets the section used for a zero value.
	/// </summary>
	/// <returns>
	/// The third section, unless there are exactly 3 sections and the third one is a text section;
	/// otherwise the first section.
	/// </returns>
	private FormatContext2 GetDefaultSection()
	{
		if (hasConditionalSections) throw new NotSupportedException(FilePassRecord.b("", 8));

		int lastIndex = InnerList.Count - 1;
		if (lastIndex < ZeroSectionIndex)
		{
			return this[PositiveSectionIndex];
		}

		FormatContext2 result = this[ZeroSectionIndex];
		if (lastIndex == ZeroSectionIndex && result.akck() == CellFormatType.Text)
		{
			result = this[PositiveSectionIndex];
		}

		return result;
	}
	#endregion

	#region GetTextSection ()
	private FormatContext2 GetTextSection()
	{
		if (hasConditionalSections) return null;

		int lastIndex = InnerList.Count - 1;
		if (lastIndex >= TextSectionIndex)
		{
			return this[TextSectionIndex];
		}

		FormatContext2 result = this[lastIndex];
		if (result.akck() != CellFormatType.Text)
		{
			//The last section is not Text
			result = this[PositiveSectionIndex];
		}

		return result;
	}

	internal bool HasValidFormat(double value)
	{
		if (value < 0)
			return false;

		return GetSectionByValue(value).akcg();
	}
	#endregion

	private bool HasDateTimeSection()
	{
		foreach (FormatContext2 item in this)
			if (item.akck() == CellFormatType.DateTime) return true;
		return false;
	}
	#endregion

	#region ICloneParent Members

	public override object Clone(object parent)
	{
		if (parent == null) throw new ArgumentNullException(FilePassRecord.b("", 10));

		NumberFormatCollection tempCopy = new NumberFormatCollection((ExcelApplication)ReservedHandle, parent);

		List<FormatContext2> src = this.InnerList;
		List<FormatContext2> dst = tempCopy.InnerList;
		for (int i = 0, count = this.Count; i < count; i++)
		{
			FormatContext2 item = src[i];
			item = (FormatContext2)item.akcc(tempCopy);
			dst.Add(item);
		}

		return tempCopy;
	}
	#endregion

	#region DisposeSections ()
	internal void DisposeSections()
	{
		int count = InnerList.Count;
		for (int i = 0; i < count; i++)
		{
			InnerList[i].akch();
			InnerList[i] = null;
		}
	}
	#endregion
}
