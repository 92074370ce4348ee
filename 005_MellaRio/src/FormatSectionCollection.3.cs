/*
 * Splits a number-format token list into sections at each section-separator token, then picks the
 * section used for a number or a text value. Parse runs once in the public constructor and sets
 * the conditional flag when the first section has a condition. The lookup methods depend on that
 * flag. Without conditions, the sign picks the section (positive 0, negative 1, zero 2, text 3),
 * with fallbacks when fewer sections exist. With conditions, the first section whose condition
 * matches, or that has none, is used.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.FormatParser;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core;
using MellaRio;

internal class FormatSectionCollection : CollectionExtended<FormatContext>, ICloneParent
{
    #region Const
    private const string TooManySectionsMessage = "Two many sections in format.";
    /// <summary>
    /// Limit that applies when the first section carries a condition.
    /// </summary>
    private const int MaxConditionalSections = 3;
    private const int MaxSections = 4;
    private const int PositiveSection = 0;
    private const int NegativeSection = 1;
    private const int ZeroSection = 2;
    private const int TextSection = 3;
    #endregion

    #region Fields
    /// <summary>
    /// Set only by Parse, or copied by CloneWithParent, because the clone constructor skips Parse.
    /// </summary>
    private bool m_bConditionalFormat = false;
    #endregion

    #region Constructors
    //temp constructor for clone
    private FormatSectionCollection(
        BufferSource A_0, object A_1)
        : base(A_0, A_1)
    {
    }

    public FormatSectionCollection(
        BufferSource A_0, object A_1,
        IList<FormatToken> A_2)
        : base(A_0, A_1)
    {
        if (A_2 == null)
        {
            throw new ArgumentNullException("tokens");
        }

        Parse(A_2);
    }
    #endregion

    #region Methods
    public CellFormatType GetFormatType(double A_0)
    {
        FormatContext oSection = GetSectionForValue(A_0);
        if (oSection == null)
        {
            throw new FormatException("Can't find format section.");
        }

        return oSection.FormatType();
    }

    /// <summary>
    /// A_0 is not used; with no DateTime section, the type comes from section 3 wrapped by
    /// GetSection, e.g. section 1 when there are two.
    /// </summary>
    public CellFormatType GetDateFormatType(string A_0)
    {
        if (!HasDateTimeSection())
        {
            return GetSection(3).FormatType();
        }

        return CellFormatType.DateTime;
    }

    /// <summary>
    /// Each separator closes the tokens gathered so far, so "0;-0;" yields three sections, the last
    /// one empty.
    /// </summary>
    private void Parse(IList<FormatToken> A_0)
    {
        List<FormatToken> oList = default(List<FormatToken>);
        int i = 0, iCount = 0;
        FormatToken oToken = default(FormatToken);

        if (A_0 == null)
        {
            throw new ArgumentNullException("tokens");
        }

        oList = new List<FormatToken>();
        i = 0; iCount = A_0.Count;
        while (i < iCount)
        {
            oToken = A_0[i];
            if (oToken.TokenKind() == TokenType.Section)
            {
                InnerList.Add(new FormatContext(AppImplementation as BufferSource, this, oList));
                oList = new List<FormatToken>();
            }
            else
            {
                oList.Add(oToken);
            }
            i++;
        }

        //Add the last section in case '0' format section equals '0;'
        InnerList.Add(
            new FormatContext(ReservedHandle as BufferSource, this, oList));
        // this[0] always exists, because Parse adds the final section unconditionally.
        if (this[0].HasCondition())
        {
            if (Count > MaxConditionalSections)
            {
                throw new FormatException(TooManySectionsMessage);
            }
            m_bConditionalFormat = true;
        }
        else if (Count > MaxSections)
        {
            throw new FormatException(TooManySectionsMessage);
        }
    }

    public string FormatValue(double A_0, bool A_1)
    {
        FormatContext oSection = GetSectionForValue(A_0);
        if (oSection == null)
        {
            throw new FormatException("Can't find format section.");
        }

        // The negative section supplies its own sign presentation, so -5 reaches section 1 as 5;
        // with a single section or conditions, the sign is kept.
        if (A_0 < 0 && Count > 1 && !m_bConditionalFormat)
        {
            A_0 = -A_0;
        }
        return oSection.FormatValue(A_0, A_1);
    }

    public string FormatText(string A_0, bool A_1)
    {
        FormatContext oSection = GetTextSection();
        if (oSection == null)
        {
            return A_0;
        }

        return oSection.FormatText(A_0, A_1);
    }

    /// <summary>
    /// The modulo wraps the index: with two sections index 3 gives section 1, and with one section
    /// every index gives section 0.
    /// </summary>
    private FormatContext GetSection(int A_0)
    {
        return this[A_0 % Count];
    }

    private FormatContext GetSectionForValue(double A_0)
    {
        int iSections = Count;
        FormatContext oTestSection = default(FormatContext);
        bool bHasCondition = default(bool);

        // Sections are tested in order; a section without a condition accepts any value, and a
        // null result becomes a FormatException in GetFormatType and FormatValue.
        if (m_bConditionalFormat == true)
        {
            for (int i = 0; i < iSections; i++)
            {
                oTestSection = this[i];
                bHasCondition = oTestSection.HasCondition();
                if (bHasCondition == false || oTestSection.CheckCondition(A_0) == true)
                {
                    return oTestSection;
                }
            }
            return null;
        }

        // NaN is neither above nor below zero, so it falls through to the zero section.
        if (A_0 > 0)
        {
            return GetSection(0);
        }
        if (A_0 < 0)
        {
            return GetSection(1);
        }
        return GetZeroSection();
    }

    /// <summary>
    /// Uses the last index: fewer than three sections give section 0, and exactly three with a Text
    /// third section, like "0;-0;@", also give section 0.
    /// </summary>
    private FormatContext GetZeroSection()
    {
        int iSectionIndex = 0;
        int iSecondSectionIndex = 2;
        FormatContext oTestSection = default(FormatContext);

        if (m_bConditionalFormat == true)
        {
            throw new NotSupportedException("Zero section is not available in a conditional format.");
        }

        iSectionIndex = InnerList.Count;

        iSectionIndex = iSectionIndex - 1;

        if (iSectionIndex < iSecondSectionIndex)
        {
            return this[0];
        }

        oTestSection = this[iSecondSectionIndex];

        if (iSectionIndex == iSecondSectionIndex && oTestSection.FormatType() == CellFormatType.Text)
        {
            oTestSection = this[0];
        }

        return oTestSection;
    }

    /// <summary>
    /// A null result makes FormatText return its input unchanged.
    /// </summary>
    private FormatContext GetTextSection()
    {
        if (m_bConditionalFormat == true)
        {
            return null;
        }
        int iSectionIndex = InnerList.Count;

        iSectionIndex = iSectionIndex - 1;
        FormatContext oRetValue = null;

        if (iSectionIndex >= 3)
        {
            return this[3];
        }

        // With at most three sections, the last one serves text only if its type is Text: "0;@"
        // uses section 1, "0;-0" uses section 0.
        oRetValue = this[iSectionIndex];

        if (oRetValue.FormatType() != CellFormatType.Text)
        {
            oRetValue = this[0];
        }

        return oRetValue;
    }

    internal bool IsDateCompatible(double A_0)
    {
        // Negative values are never treated as dates.
        if (A_0 < 0)
        {
            return false;
        }
        return GetSectionForValue(A_0).IsDateFormat();
    }

    private bool HasDateTimeSection()
    {
        foreach (FormatContext oSection in this)
        {
            if (oSection.FormatType() ==
                CellFormatType.DateTime)
            {
                return true;
            }
        }
        return false;
    }
    #endregion

    #region ICloneParent Members

    public override object CloneWithParent(object A_0)
    {
        FormatSectionCollection oClone = null;
        List<FormatContext> oSourceList = null, oCloneList = null;
        int j = 0, iCount = 0;
        FormatContext oCloneSection = null, oSourceSection = null;

        if (A_0 == null)
        {
            throw new ArgumentNullException("parent");
        }

        oClone = new FormatSectionCollection(ReservedHandle as BufferSource, A_0);

        oSourceList = InnerList;
        oCloneList = oClone.InnerList;
        // Each section is cloned with the new collection as its parent, keeping the original
        // order.
        for (j = 0, iCount = Count; j < iCount; j++)
        {
            oSourceSection = oSourceList[j];
            oCloneSection =
                (FormatContext)oSourceSection.CloneWithParent(oClone);
            oCloneList.Add(oCloneSection);
        }
        oClone.m_bConditionalFormat = m_bConditionalFormat;

        return oClone;
    }

    #endregion

    #region Clearing

    /// <summary>
    /// Clears each section's tokens and nulls its slot, leaving Count unchanged.
    /// </summary>
    internal void ClearSections()
    {
        int iCount = InnerList.Count;
        for (int i = 0; i < iCount; i++)
        {
            InnerList[i].ClearTokens();
            InnerList[i] = null;
        }
    }

    #endregion
}
