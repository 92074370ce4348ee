/*
 * Splits a number-format token list into sections and picks which section formats a given value.
 * The constructor runs Parse once, which sets m_bHasConditions when the first section carries a
 * condition. Lookups then scan conditions in order, or choose by sign, using positions 0 to 3 for
 * positive, negative, zero and text. FormatNumber, GetNumberFormatType and IsDateFormatted go
 * through FindSectionForNumber, and FormatText goes through FindTextSection. CloneParented copies
 * the flag and clones each section under the new list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.FormatParser;
using MellaRio.Core.Spreadsheet.Collections;

internal class SectionList : CollectionExtended<FormatContext>, ICloneParent
{
    #region Constants
    private const string errMoreThanFourPart = "Two many sections in format.";

    /// <summary>
    /// Section limits: Parse rejects more than four unconditional sections, or more than three when
    /// the first section is conditional.
    /// </summary>
    private const int iMoreThanFourIgnore = 4;
    private const int iOptimalSubFormatCount = 3;

    private const int sstCellType = 0;
    private const int sstPositive = 1;
    private const int sstNegative = 2;
    private const int sstZero = 3;

    #endregion

    #region Fields
    /// <summary>
    /// Set only by Parse or CloneParented; it switches number lookup to condition scanning and
    /// makes text lookup return null.
    /// </summary>
    private bool m_bHasConditions;
    #endregion

    #region Constructors
    private SectionList(ApplicationObject application, object parent)
        : base((AppContext)application, parent)
    {
    }

    public SectionList(ApplicationObject application, object parent,
        IList<FormatTokenBase> streams)
        : base((AppContext)application, parent)
    {
        const string methodName = "FormatParser(IEnumerable<TokenStream> streams)";

        if (streams == null)
            throw new ArgumentNullException(methodName);

        Parse(streams);
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Gets a number's cell format.
    /// </summary>
    public CellFormatType GetNumberFormatType(double value)
    {
        FormatContext section = FindSectionForNumber(value);

        if (section == null)
        {
            const string methodName = "GetNumberCellType()";
            throw new FormatException(methodName);
        }

        return section.CellType;
    }

    public CellFormatType GetTextFormatType(string value)
    {
        // Any DateTime section wins. Otherwise index 3 wraps, so with two sections 3 % 2 = 1
        // selects the second section.
        if (ContainsDate())
            return CellFormatType.DateTime;
        else
            return GetSectionAt(3).CellType;
    }

    private void Parse(IList<FormatTokenBase> streams)
    {
        if (streams == null)
            throw new ArgumentNullException("streams");

        List<FormatTokenBase> lParameters = new List<FormatTokenBase>();

        // Tokens collect until a Section token closes them into a FormatContext. The tokens after
        // the last separator form the final section added below, so n separators give n+1
        // sections, and an empty list still gives one section.
        for (int i = 0, iCount = streams.Count; i < iCount; i++)
        {
            FormatTokenBase stream = streams[i];
            switch (stream.GetTokenType())
            {
                case MellaRio.Core.FormatParser.FormatTokens.TokenType.Section:
                    InnerList.Add(new FormatContext(AppImplementation as ApplicationObject, this, lParameters));
                    lParameters = new List<FormatTokenBase>();
                    break;
                default:
                    lParameters.Add(stream);
                    break;
            }
        }

        InnerList.Add(new FormatContext((ApplicationObject)ReservedHandle, this, lParameters));

        // For example, five unconditional sections throw, and so do four sections when the first
        // one has a condition.
        if (this[0].HasCondition)
        {
            if (Count > iOptimalSubFormatCount)
                throw new FormatException(errMoreThanFourPart);

            m_bHasConditions = true;
        }
        else if (Count > iMoreThanFourIgnore)
            throw new FormatException(errMoreThanFourPart);
    }

    /// <summary>
    /// Converts value to string.
    /// </summary>
    public string FormatNumber(double value, bool bForDisplay)
    {
        const string methodName = "ConvertValue(double value)";

        FormatContext section = FindSectionForNumber(value);

        if (section == null)
            throw new FormatException(methodName);

        // Without conditions, a negative value that has its own section is passed in as its
        // absolute value; with a single section, -5 stays -5.
        if (!m_bHasConditions && value < 0 && Count > 1)
            value = -value;

        return section.ConvertValue(value, bForDisplay);
    }

    public string FormatText(string value, bool bForDisplay)
    {
        FormatContext section = FindTextSection();
        if (section == null)
            return value;
        return section.ConvertValue(value, bForDisplay);
    }

    /// <summary>
    /// Gets section by index, wrapping around the section count.
    /// </summary>
    private FormatContext GetSectionAt(int index)
    {
        // Parse always adds at least one section, so the modulo never divides by zero; with one
        // section, index 1 returns section 0.
        return this[index % Count];
    }

    /// <summary>
    /// Finds format section for number.
    /// </summary>
    private FormatContext FindSectionForNumber(double value)
    {
        FormatContext section = null;

        // The first section that has no condition or that matches wins; if none does, the result
        // is null, which the number formatting callers turn into a FormatException.
        if (m_bHasConditions)
        {
            for (int i = 0, iCount = Count; i < iCount; i++)
            {
                FormatContext currSection = this[i];

                if (!currSection.HasCondition || currSection.IsMatch(value))
                {
                    section = currSection;
                    break;
                }
            }
        }
        else if (value > 0)
            section = GetSectionAt(0);
        else if (value < 0)
            section = GetSectionAt(1);
        else
            section = FindSectionZero();

        return section;
    }

    /// <summary>
    /// Finds section for zero.
    /// </summary>
    private FormatContext FindSectionZero()
    {
        if (m_bHasConditions)
            throw new NotSupportedException();

        int iLastSection = InnerList.Count - 1;
        FormatContext section;

        // One or two sections format zero with the first. Three sections use the third unless it
        // is Text, so "0;-0;@" formats zero with section 0.
        if (iLastSection < 2)
        {
            section = this[0];
        }
        else
        {
            section = this[2];
            if (iLastSection == 2 && section.CellType == CellFormatType.Text)
                section = this[0];
        }

        return section;
    }

    /// <summary>
    /// Finds text section.
    /// </summary>
    private FormatContext FindTextSection()
    {
        // Returning null here makes FormatText return the input string unchanged.
        if (m_bHasConditions)
            return null;

        int iLastSection = InnerList.Count - 1;

        // The fourth section is used when present; otherwise the last section is used only if it
        // is Text, so "0;@" gives section 1 and "0;-0" gives section 0.
        if (iLastSection >= 3)
            return this[3];

        FormatContext section = this[iLastSection];
        if (section.CellType != CellFormatType.Text)
            section = this[0];

        return section;
    }

    internal bool IsDateFormatted(double value)
    {
        // Negative values return false without looking up a section.
        if (value < 0)
            return false;
        else
            return FindSectionForNumber(value).IsDateFormatted();
    }

    /// <summary>
    /// Contains date.
    /// </summary>
    private bool ContainsDate()
    {
        foreach(FormatContext section in this)
        {
            if (section.CellType == CellFormatType.DateTime)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Clone.
    /// </summary>
    public override object CloneParented(object parent)
    {
        if (parent == null)
            throw new ArgumentNullException("parent");

        // The private constructor skips Parse, so the new list starts empty and is filled with
        // clones parented to it.
        SectionList lstSections = new SectionList((ApplicationObject)ReservedHandle, parent);
        lstSections.m_bHasConditions = m_bHasConditions;

        List<FormatContext> outSections = lstSections.InnerList;
        List<FormatContext> sections = InnerList;

        for (int i = 0; i < Count; i++)
        {
            FormatContext section = sections[i];
            section = (FormatContext)section.CloneParented(lstSections);
            outSections.Add(section);
        }

        return lstSections;
    }

    internal void ReleaseSections()
    {
        int iCount = InnerList.Count;

        // Slots are set to null but not removed, so Count stays the same after release.
        for (int i = 0; i < iCount; i++)
        {
            InnerList[i].Dispose();
            InnerList[i] = null;
        }
    }
    #endregion
}
