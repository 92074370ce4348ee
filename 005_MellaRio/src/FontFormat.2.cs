/*
 * Holds a set of formatting values, each with its own getter and setter method pair, and writes
 * them onto a CellData3 record. Most setters store their value and pass a StyleFlags bit to
 * Tracker.yrd. CopyFrom and both write methods then use Tracker.yrc to choose which values take
 * part. CopyFrom fills gaps in this instance from another FontFormat. WriteTo pushes values into a
 * CellData3 without overriding fields the record already reports as changed, while WriteBasicTo
 * overwrites without asking the record.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class FontFormat
{
    #region Field
    /// <summary>
    /// Each StyleFlags constant is a single bit (1, 2, 4 … 4096), so any mix of them can be
    /// combined into one value; each names one property for the Tracker calls below.
    /// </summary>
    private const StyleFlags FlagTitle = (StyleFlags)1u;
    private const StyleFlags FlagLocked = (StyleFlags)2u;
    private const StyleFlags FlagFormat = (StyleFlags)4u;
    private const StyleFlags FlagRatio = (StyleFlags)8u;
    private const StyleFlags FlagSpan = (StyleFlags)16u;
    private const StyleFlags FlagText = (StyleFlags)32u;
    private const StyleFlags FlagBackground = (StyleFlags)64u;
    private const StyleFlags FlagHidden = (StyleFlags)256u;
    private const StyleFlags FlagFrozen = (StyleFlags)512u;
    private const StyleFlags FlagReadOnly = (StyleFlags)1024u;
    private const StyleFlags FlagExtent = (StyleFlags)2048u;
    private const StyleFlags FlagTitleCopy = (StyleFlags)4096u;
    /// <summary>
    /// FlagAll is 65535, the low sixteen bits set, so it spans every single-bit flag declared above
    /// at once.
    /// </summary>
    private const StyleFlags FlagAll = (StyleFlags)65535u;

    /// <summary>
    /// The RecordFlag values are plain numbers rather than bits; WriteTo passes each one to
    /// data.IsChangeFlagSet to decide whether the matching field on the record is left alone.
    /// </summary>
    private const RecordFlag RecordWidthChars = (RecordFlag)12;
    private const RecordFlag RecordFontName = (RecordFlag)13;
    private const RecordFlag RecordCharset = (RecordFlag)14;
    private const RecordFlag RecordColor = (RecordFlag)16;
    private const RecordFlag RecordBold = (RecordFlag)17;
    private const RecordFlag RecordStrikeout = (RecordFlag)18;
    private const RecordFlag RecordScript = (RecordFlag)19;
    private const RecordFlag RecordVerticalJustify = (RecordFlag)20;
    private const RecordFlag RecordTint = (RecordFlag)23;

    private bool m_hasAlignments;
    private string m_fontName;
    private bool m_has_Fonts;
    private bool m_has_Values;
    private FillType2 m_format;
    private string m_numFormat;
    private string m_chinese_num_format;
    /// <summary>
    /// Key, Label and Tag are open fields that no method in this class reads or writes.
    /// </summary>
    internal string Key;
    internal string Label;
    internal string Tag;
    private string m_localNumFormat;
    private string m_englishNumFormat;
    private bool m_caseAdapt;
    private bool m_fontsize_bystyle;
    private bool m_forcebychinese;
    /// <summary>
    /// Tracker is created with each FontFormat; setters report to it through yrd, and CopyFrom,
    /// WriteTo, WriteBasicTo and HasChanges query it through yrc.
    /// </summary>
    internal ChangeTracker Tracker = new ChangeTracker();
    /// <summary>
    /// A value of -1 in m_span or m_extent means no value; Ratio, WriteTo and WriteBasicTo test for
    /// it before using the field.
    /// </summary>
    private int m_span = -1;
    private ThemeColor m_background = new ThemeColor(false);
    /// <summary>
    /// m_index starts at -1 and m_rank at 1; both are reached only through Index2 and Rank2, whose
    /// setters never touch Tracker.
    /// </summary>
    private int m_index = -1;
    private int m_rank = 1;
    private int m_extent = -1;
    #endregion

    /// <summary>
    /// Each property is a getter and setter method pair sharing one name; a setter that passes a
    /// flag to Tracker.yrd makes that property eligible for CopyFrom and the write methods.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool Visible2()
    {
        return m_hasAlignments;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Visible2(bool value)
    {
        m_hasAlignments = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title2()
    {
        return m_fontName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Title2(string value)
    {
        m_fontName = value;
        Tracker.yrd(FlagTitle);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsModified2()
    {
        return m_has_Fonts;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsModified2(bool value)
    {
        m_has_Fonts = value;
        // This setter reports FlagTitle, the same flag as the Title2 setter, and CopyFrom and
        // WriteTo read FlagTitle as the IsModified2 flag, so setting Title2 alone also brings
        // IsModified2 into CopyFrom and WriteTo.
        Tracker.yrd(FlagTitle);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool Locked2()
    {
        return m_has_Values;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Locked2(bool value)
    {
        m_has_Values = value;
        Tracker.yrd(FlagLocked);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FillType2 Format2()
    {
        return m_format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Format2(FillType2 value)
    {
        m_format = value;
        Tracker.yrd(FlagFormat);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Caption2()
    {
        return m_numFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Caption2(string value)
    {
        // Caption2 and Note2 setters report nothing to Tracker, and neither value is copied by
        // CopyFrom or written to a record here.
        m_numFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Note2()
    {
        return m_chinese_num_format;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Note2(string value)
    {
        m_chinese_num_format = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double Ratio()
    {
        // The stored extent is read in twentieths, so 240 gives 12.0 and 250 gives 12.5; the
        // division runs in float and is widened to double on return.
        if (m_extent == -1)
        {
            return -1.0;
        }
        return m_extent / 20f;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Ratio(double value)
    {
        // The value is multiplied by 20 and truncated toward zero, so 12.53 becomes 250.6, is
        // stored as 250 and reads back as 12.5; Extent2 has already reported FlagRatio.
        Extent2((int)(value * 20.0));
        Tracker.yrd(FlagRatio);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Span2()
    {
        return m_span;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Span2(int value)
    {
        m_span = value;
        Tracker.yrd(FlagSpan);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Text2()
    {
        return m_localNumFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetText(string value)
    {
        string text = value;
        // A value equal to the string returned by RecordTableEnumerator.b for these arguments is
        // dropped, so the previous text and its flag state stay as they were; null is not compared
        // and is stored normally.
        if (text != null && text == RecordTableEnumerator.b("教彃噅娇噇奉", 6))
        {
            return;
        }
        m_localNumFormat = value;
        Tracker.yrd(FlagText);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string DisplayText()
    {
        // The value set through the DisplayText setter wins unless it is null or empty, in which
        // case the text from SetText is returned, so the result is null only when both are
        // missing.
        if (string.IsNullOrEmpty(m_englishNumFormat))
        {
            return m_localNumFormat;
        }
        return m_englishNumFormat;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void DisplayText(string value)
    {
        // Setting the display text reports no flag; WriteTo still writes it whenever the getter
        // returns non-null.
        m_englishNumFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ThemeColor Background2()
    {
        return m_background;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Background2(ThemeColor value)
    {
        m_background = value;
        Tracker.yrd(FlagBackground);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Index2()
    {
        return m_index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Index2(int value)
    {
        m_index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Rank2()
    {
        return m_rank;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Rank2(int value)
    {
        m_rank = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsHidden2()
    {
        return m_caseAdapt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsHidden2(bool value)
    {
        m_caseAdapt = value;
        Tracker.yrd(FlagHidden);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsFrozen2()
    {
        return m_fontsize_bystyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsFrozen2(bool value)
    {
        m_fontsize_bystyle = value;
        Tracker.yrd(FlagFrozen);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsReadOnly2()
    {
        return m_forcebychinese;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsReadOnly2(bool value)
    {
        m_forcebychinese = value;
        Tracker.yrd(FlagReadOnly);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Extent2()
    {
        return m_extent;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Extent2(int value)
    {
        // Both flags are reported because Ratio is derived from m_extent, so a change made through
        // either accessor counts as a change to both.
        m_extent = value;
        Tracker.yrd(FlagRatio);
        Tracker.yrd(FlagExtent);
    }

    /// <summary>
    /// Only properties that the source has flagged and this instance has not are copied, so values
    /// already set here always win; a null source does nothing. Copies go through the setters, so
    /// each copied property becomes flagged here and a later CopyFrom from another source will not
    /// replace it.
    /// </summary>
    internal void CopyFrom(FontFormat source, double scale)
    {
        if (source == null)
        {
            return;
        }
        if (source.Tracker.yrc(FlagBackground) && !Tracker.yrc(FlagBackground))
        {
            // The background is copied into this instance's existing ThemeColor instead of through
            // the Background2 setter, so FlagBackground is not reported here by this copy.
            Background2().CopyFrom(source.Background2());
        }
        if (source.Tracker.yrc(FlagSpan) && !Tracker.yrc(FlagSpan))
        {
            Span2(source.Span2());
        }
        if (source.Tracker.yrc(FlagLocked) && !Tracker.yrc(FlagLocked))
        {
            Locked2(source.Locked2());
        }
        if (source.Tracker.yrc(FlagTitle) && !Tracker.yrc(FlagTitle))
        {
            IsModified2(source.IsModified2());
        }
        if (source.Tracker.yrc(FlagFormat) && !Tracker.yrc(FlagFormat))
        {
            Format2(source.Format2());
        }
        if (source.Tracker.yrc(FlagHidden) && !Tracker.yrc(FlagHidden))
        {
            IsHidden2(source.IsHidden2());
        }
        if (source.Tracker.yrc(FlagFrozen) && !Tracker.yrc(FlagFrozen))
        {
            IsFrozen2(source.IsFrozen2());
        }
        if (source.Tracker.yrc(FlagReadOnly) && !Tracker.yrc(FlagReadOnly))
        {
            IsReadOnly2(source.IsReadOnly2());
        }
        if (source.Tracker.yrc(FlagText) && !Tracker.yrc(FlagText))
        {
            // The copy passes through SetText, so a source text equal to the excluded string
            // leaves this instance's text unchanged and unflagged.
            SetText(source.Text2());
        }
        if (source.Tracker.yrc(FlagExtent) && !Tracker.yrc(FlagExtent))
        {
            // The extent is scaled and truncated, e.g. 240 with scale 1.5 gives 360, and 100 with
            // scale 0.333 gives 33.3, stored as 33; the Extent2 setter then also reports
            // FlagRatio.
            Extent2((int)(source.Extent2() * scale));
        }
        if (source.Tracker.yrc(FlagTitleCopy) && !Tracker.yrc(FlagTitleCopy))
        {
            Title2(source.Title2());
        }
    }

    internal void ApplyRowData(CellStyle5 style)
    {
        // The record comes from style.apcl(); when that returns null, nothing is written.
        CellData3 data = style.apcl();
        if (data == null)
        {
            return;
        }
        WriteTo(data);
    }

    /// <summary>
    /// Each flagged property is written only when data does not already report the matching record
    /// flag, so changes already made on the record take precedence; a null record is ignored.
    /// </summary>
    internal void WriteTo(CellData3 data)
    {
        if (data == null)
        {
            return;
        }
        // Background is the only property for which this method itself marks the record flag after
        // writing, by calling MarkChanged with RecordColor.
        if (Tracker.yrc(FlagBackground) && !data.IsChangeFlagSet(RecordColor))
        {
            data.Format.CopyFrom(Background2());
            data.MarkChanged(RecordColor);
        }
        // Convert.ToByte throws OverflowException for a span outside 0 to 255; the -1 check only
        // keeps the no-value case out.
        if (Span2() != -1 && Tracker.yrc(FlagSpan) && !data.IsChangeFlagSet(RecordCharset))
        {
            data.SetCharset(Convert.ToByte(Span2()));
        }
        if (Tracker.yrc(FlagLocked) && !data.IsChangeFlagSet(RecordBold))
        {
            data.SetBold(Locked2());
        }
        if (Tracker.yrc(FlagTitle) && !data.IsChangeFlagSet(RecordStrikeout))
        {
            data.SetStrikeout(IsModified2());
        }
        if (Tracker.yrc(FlagFormat) && !data.IsChangeFlagSet(RecordScript))
        {
            data.SetScript(Format2());
        }
        // IsHidden2 goes to the vertical-justify setting, IsFrozen2 to the negative tint and
        // IsReadOnly2 to the positive tint; the mapping is the same in WriteBasicTo.
        if (Tracker.yrc(FlagHidden) && !data.IsChangeFlagSet(RecordVerticalJustify))
        {
            data.SetVerticalJustify(IsHidden2());
        }
        if (Tracker.yrc(FlagFrozen) && !data.IsChangeFlagSet(RecordTint))
        {
            data.SetNegativeTint(IsFrozen2());
        }
        if (Tracker.yrc(FlagReadOnly) && !data.IsChangeFlagSet(RecordTint))
        {
            data.SetPositiveTint(IsReadOnly2());
        }
        // Text2 is applied as the font name; afterwards certain text values, found by comparing
        // with strings returned by RecordTableEnumerator.b, also switch on bold or strikeout.
        if (Text2() != null && Tracker.yrc(FlagText) && !data.IsChangeFlagSet(RecordFontName))
        {
            data.ApplyFontName(Text2());
            string text = Text2();
            if (text != null)
            {
                if (text == RecordTableEnumerator.b("", 11) || text == RecordTableEnumerator.b("", 11))
                {
                    data.SetBold(true);
                }
                else if (text == RecordTableEnumerator.b("", 11) || text == RecordTableEnumerator.b("", 11))
                {
                    data.SetStrikeout(true);
                }
            }
        }
        if (Extent2() != -1 && Tracker.yrc(FlagExtent) && !data.IsChangeFlagSet(RecordBold))
        {
            data.SetRawWidth(Extent2());
        }
        // Ratio returns -1.0 only when the extent is -1, so this check passes exactly when the
        // extent check above would.
        if (Ratio() != -1.0 && Tracker.yrc(FlagRatio) && !data.IsChangeFlagSet(RecordWidthChars))
        {
            data.SetWidthChars(Ratio());
        }
        // The Title2 and DisplayText values are written whenever they are non-null, with no
        // Tracker or record-flag check.
        if (Title2() != null)
        {
            data.SetNormalizedLabel(Title2());
        }
        if (DisplayText() != null)
        {
            data.SetDisplayName(DisplayText());
        }
    }

    /// <summary>
    /// Applies the same property-to-record mapping as WriteTo but never asks the record for its
    /// change flags, so flagged values overwrite whatever the record holds; it does not write the
    /// display name.
    /// </summary>
    internal void WriteBasicTo(CellData3 data)
    {
        if (data == null)
        {
            return;
        }
        if (Tracker.yrc(FlagBackground))
        {
            data.Format.CopyFrom(Background2());
            data.MarkChanged(RecordColor);
        }
        if (Span2() != -1 && Tracker.yrc(FlagSpan))
        {
            data.SetCharset(Convert.ToByte(Span2()));
        }
        // Bold is written when FlagLocked is flagged or when Locked2 is false, so an unflagged
        // false value is still written to the record as false.
        if (Tracker.yrc(FlagLocked) || !Locked2())
        {
            data.SetBold(Locked2());
        }
        if (Tracker.yrc(FlagTitle))
        {
            data.SetStrikeout(IsModified2());
        }
        if (Tracker.yrc(FlagFormat))
        {
            data.SetScript(Format2());
        }
        if (Tracker.yrc(FlagHidden))
        {
            data.SetVerticalJustify(IsHidden2());
        }
        if (Tracker.yrc(FlagFrozen))
        {
            data.SetNegativeTint(IsFrozen2());
        }
        if (Tracker.yrc(FlagReadOnly))
        {
            data.SetPositiveTint(IsReadOnly2());
        }
        if (Text2() != null && Tracker.yrc(FlagText))
        {
            data.ApplyFontName(Text2());
            string text = Text2();
            if (text != null)
            {
                if (text == RecordTableEnumerator.b("", 10) || text == RecordTableEnumerator.b("", 10))
                {
                    data.SetBold(true);
                }
                else if (text == RecordTableEnumerator.b("", 10) || text == RecordTableEnumerator.b("", 10))
                {
                    data.SetStrikeout(true);
                }
            }
        }
        if (Extent2() != -1 && Tracker.yrc(FlagExtent))
        {
            data.SetRawWidth(Extent2());
        }
        if (Ratio() != -1.0 && Tracker.yrc(FlagRatio))
        {
            data.SetWidthChars(Ratio());
        }
        if (Title2() != null)
        {
            data.SetNormalizedLabel(Title2());
        }
    }

    internal bool HasChanges()
    {
        return !Tracker.yrc(FlagAll);
    }
}
