/*
 * Presents all the formatting runs of one rich-text value as a single font object. The constructor
 * finds the owning RichTextRuns through the parent chain and keeps it, so every property reads or
 * writes the per-run fonts through it. Each getter reports a value only when all runs agree, and
 * otherwise returns a fixed fallback such as false, None, Transparent, an empty string or null.
 * Each setter writes the same value to every run in index order.
 */
using System;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Acts as an aggregate view over the runs rather than holding font data of its own, so changes
/// made through it land in the individual run fonts.
/// </summary>
internal class RichTextFont : XlsObject, IFont
{
    /// <summary>
    /// Set once in Init and used by the indexer and Count; every property below depends on it being
    /// non-null.
    /// </summary>
    private RichTextRuns runs;

    internal RichTextFont(Handle a_parent, object a_application)
        : base(a_parent, a_application)
    {
        // Runs during construction, so an instance without a RichTextRuns ancestor can never be
        // created.
        Init();
    }

    /// <summary>
    /// Initializes class
    /// </summary>
    private void Init()
    {
        // The 'as' cast turns a missing ancestor, or one of another type, into null, which the
        // next check rejects.
        runs = FindParent(typeof(RichTextRuns)) as RichTextRuns;
        // Fails construction with ArgumentOutOfRangeException instead of leaving a font whose
        // properties would throw NullReferenceException later.
        if (runs == null)
            throw new ArgumentOutOfRangeException(
                RecordTableEnumerator.b("꣰꤀", 5), RecordTableEnumerator.b("饂饄饆饈饊饌饎", 5));
    }

    /// <summary>
    /// Gets the font by specified index.
    /// </summary>
    public IFont this[int index]
    {
        get
        {
            // The index is passed straight to the runs collection, so range checking is left to
            // that collection.
            return runs[index].Font;
        }
    }

    public int Count
    {
        get
        {
            // Zero runs makes every getter below return its starting value and makes every setter
            // do nothing.
            return runs.Count;
        }
    }

    #region IFont Members

    bool IFont.IsBold
    {
        get
        {
            bool bValue = false;
            // Count is read once into nCount, so the loop uses the run count taken when it starts.
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                // Run 0 sets the candidate value, and the first later run that differs ends the
                // loop with the fallback. For example, runs that are bold, bold and not bold give
                // false, while two bold runs give true.
                if (i == 0)
                    bValue = this[i].IsBold;
                else if (bValue != this[i].IsBold)
                    return false;
            }
            return bValue;
        }
        set
        {
            // Writes to each run in turn, so after the set the getter returns the same value for
            // all runs.
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].IsBold = value;
        }
    }

    ExcelColors IFont.KnownColor
    {
        get
        {
            ExcelColors ec = ExcelColors.None;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    ec = this[i].KnownColor;
                else if (ec != this[i].KnownColor)
                    return ExcelColors.None;
            }
            return ec;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].KnownColor = value;
        }
    }

    Color IFont.Color
    {
        get
        {
            // Transparent is both the result for no runs and the result when run colors differ, so
            // it cannot be told apart from a real transparent color on every run.
            Color c = ColorConstants.Transparent;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    c = this[i].Color;
                else if (c != this[i].Color)
                    return ColorConstants.Transparent;
            }
            return c;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].Color = value;
        }
    }

    bool IFont.IsItalic
    {
        get
        {
            bool bValue = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    bValue = this[i].IsItalic;
                else if (bValue != this[i].IsItalic)
                    return false;
            }
            return bValue;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].IsItalic = value;
        }
    }

    public bool MacOSOutlineFont
    {
        get
        {
            bool value = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                // The run font is cast to XlsFont because this flag is not part of IFont; a run
                // font of any other type raises InvalidCastException.
                if (i == 0)
                    value = ((XlsFont)this[i]).MacOSOutlineFont;
                else if (value != ((XlsFont)this[i]).MacOSOutlineFont)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                ((XlsFont)this[i]).MacOSOutlineFont = value;
        }
    }

    public bool MacOSShadow
    {
        get
        {
            bool value = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = ((XlsFont)this[i]).MacOSShadow;
                else if (value != ((XlsFont)this[i]).MacOSShadow)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                ((XlsFont)this[i]).MacOSShadow = value;
        }
    }

    double IFont.Size
    {
        get
        {
            // The start value applies only when there are no runs, because run 0 replaces it as
            // soon as any run exists.
            double size = int.MinValue;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    size = this[i].Size;
                else if (size != this[i].Size)
                    return double.MinValue;
            }
            return size;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].Size = value;
        }
    }

    bool IFont.IsStrikethrough
    {
        get
        {
            bool value = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].IsStrikethrough;
                else if (value != this[i].IsStrikethrough)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].IsStrikethrough = value;
        }
    }

    string IFont.StrikethroughType
    {
        get
        {
            // Mixed strikethrough types give an empty string, which matches the result for no
            // runs.
            string value = string.Empty;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].StrikethroughType;
                else if (value != this[i].StrikethroughType)
                    return string.Empty;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].StrikethroughType = value;
        }
    }

    bool IFont.IsSubscript
    {
        get
        {
            bool value = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].IsSubscript;
                else if (value != this[i].IsSubscript)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].IsSubscript = value;
        }
    }

    bool IFont.IsSuperscript
    {
        get
        {
            bool value = false;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].IsSuperscript;
                else if (value != this[i].IsSuperscript)
                    return false;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].IsSuperscript = value;
        }
    }

    FontUnderlineType IFont.Underline
    {
        get
        {
            FontUnderlineType fut = FontUnderlineType.None;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    fut = this[i].Underline;
                else if (fut != this[i].Underline)
                    return FontUnderlineType.None;
            }
            return fut;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].Underline = value;
        }
    }

    string IFont.FontName
    {
        get
        {
            // Null is the result both for no runs and for runs with different font names, so
            // callers should treat null as unknown rather than as a name.
            string value = null;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].FontName;
                else if (value != this[i].FontName)
                    return null;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].FontName = value;
        }
    }

    FontVertialAlignmentType IFont.VerticalAlignment
    {
        get
        {
            // Baseline is the fallback here, so mixed alignments are reported the same as an
            // all-baseline text.
            FontVertialAlignmentType value = FontVertialAlignmentType.Baseline;
            for (int i = 0, nCount = Count; i < nCount; i++)
            {
                if (i == 0)
                    value = this[i].VerticalAlignment;
                else if (value != this[i].VerticalAlignment)
                    return FontVertialAlignmentType.Baseline;
            }
            return value;
        }
        set
        {
            for (int i = 0, nCount = Count; i < nCount; i++)
                this[i].VerticalAlignment = value;
        }
    }

    bool IFont.IsAutoColor
    {
        // Always reports false whatever the run fonts hold, and the property has no setter.
        get { return false; }
    }

    #endregion

    public System.Drawing.Font GenerateNativeFont()
    {
        throw new NotSupportedException();
    }

    public void BeginUpdate()
    {
        
    }

    public void EndUpdate()
    {
        
    }
}
