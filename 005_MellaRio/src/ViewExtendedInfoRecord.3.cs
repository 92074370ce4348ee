/*
 * Holds an extended sheet view record, made of a fixed 24-byte header of twelve 16-bit fields
 * followed by up to six strings. Deserialize reads the header at even offsets 0 through 22, takes
 * the flag words at 14 and 16 both whole and position by position, then reads the strings in
 * sequence. Serialize writes the same offsets in the same order and appends the strings, growing
 * m_iLength as it goes. Each string's length field is kept in step by its property setter, and a
 * length of zero or less means that string is neither read nor written.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// Extended sheet view information record.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.ViewExtendedInfo)]
internal class ViewExtendedInfoRecord : BiffRecord2
{
    #region Fields
    /// <summary>
    /// Fields follow the header slots in offset order: recordOptions at 0, three string lengths at
    /// 2, 4 and 6, the rows and column at 8 to 12, optionFlags at 14, viewFlags at 16, and the
    /// other three lengths at 18 to 22.
    /// </summary>
    private ushort recordOptions;
    private short titleLength;
    private short headerLength;
    private short prefixLength;
    private ushort firstRow;
    private ushort firstColumn;
    private ushort lastRow;
    private ushort optionFlags;
    private bool isDisplayed;
    private bool isPanesFrozen;
    private bool isActive;
    private ushort viewFlags;
    private bool showGridlines;
    private bool showHeadings;
    private bool showFormulas;
    private bool showZeros;
    private bool showOutline;
    private bool showPageBreaks;
    private bool showRuler;
    private bool showComments;
    private short formulaLength;
    private short descriptionLength;
    private short tagLength;
    private string title;
    private string label;
    private string comment;
    private string formula;
    private string description;
    private string tag;
    #endregion

    #region Constructors
    public ViewExtendedInfoRecord()
    {
    }

    public ViewExtendedInfoRecord(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public ViewExtendedInfoRecord(int iReserve)
        : base(iReserve)
    {
    }
    #endregion

    #region Properties
    public ushort RecordOptions
    {
        get { return recordOptions; }
        set { recordOptions = value; }
    }

    /// <summary>
    /// Read-only; it is changed only by the Title setter or by Deserialize, and a value of zero or
    /// less leaves Title unread and unwritten.
    /// </summary>
    public short TitleLength
    {
        get { return titleLength; }
    }

    /// <summary>
    /// Tracks Label, not a separate header string: the Label setter updates it.
    /// </summary>
    public short HeaderLength
    {
        get { return headerLength; }
    }

    /// <summary>
    /// Tracks Comment: the Comment setter updates it.
    /// </summary>
    public short PrefixLength
    {
        get { return prefixLength; }
    }

    public ushort FirstRow
    {
        get { return firstRow; }
        set { firstRow = value; }
    }

    public ushort FirstColumn
    {
        get { return firstColumn; }
        set { firstColumn = value; }
    }

    public ushort LastRow
    {
        get { return lastRow; }
        set { lastRow = value; }
    }

    /// <summary>
    /// Read-only, yet the ViewScale setter changes it, and it is what Serialize writes at offset 14
    /// before applying the IsDisplayed, IsPanesFrozen and IsActive calls to that same offset.
    /// </summary>
    public ushort OptionFlags
    {
        get { return optionFlags; }
    }

    public bool IsDisplayed
    {
        get { return isDisplayed; }
        set { isDisplayed = value; }
    }

    public bool IsPanesFrozen
    {
        get { return isPanesFrozen; }
        set { isPanesFrozen = value; }
    }

    public bool IsActive
    {
        get { return isActive; }
        set { isActive = value; }
    }

    /// <summary>
    /// Works on optionFlags through BiffRecordRaw.fbp with 30 and a one-bit shift: setting 5 passes
    /// 10 to fbp, and the getter shifts fbp's result right by one to undo it.
    /// </summary>
    public ushort ViewScale
    {
        get { return (ushort)(BiffRecordRaw.fbp(optionFlags, (ushort)30) >> 1); }
        set { BiffRecordRaw.fbp(ref optionFlags, (ushort)30, (ushort)(value << 1)); }
    }

    /// <summary>
    /// Serialize writes this word at offset 16 before the eight Show* calls on that offset, so
    /// those calls come last.
    /// </summary>
    public ushort ViewFlags
    {
        get { return viewFlags; }
        set { viewFlags = value; }
    }

    public bool ShowGridlines
    {
        get { return showGridlines; }
        set { showGridlines = value; }
    }

    public bool ShowHeadings
    {
        get { return showHeadings; }
        set { showHeadings = value; }
    }

    public bool ShowFormulas
    {
        get { return showFormulas; }
        set { showFormulas = value; }
    }

    public bool ShowZeros
    {
        get { return showZeros; }
        set { showZeros = value; }
    }

    public bool ShowOutline
    {
        get { return showOutline; }
        set { showOutline = value; }
    }

    public bool ShowPageBreaks
    {
        get { return showPageBreaks; }
        set { showPageBreaks = value; }
    }

    public bool ShowRuler
    {
        get { return showRuler; }
        set { showRuler = value; }
    }

    public bool ShowComments
    {
        get { return showComments; }
        set { showComments = value; }
    }

    public short FormulaLength
    {
        get { return formulaLength; }
    }

    public short DescriptionLength
    {
        get { return descriptionLength; }
    }

    public short TagLength
    {
        get { return tagLength; }
    }

    /// <summary>
    /// Null is rejected; an empty string sets TitleLength to 0, so Serialize then writes no title
    /// text.
    /// </summary>
    public string Title
    {
        get { return title; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            title = value;
            titleLength = (short)value.Length;
        }
    }

    /// <summary>
    /// Setting Label updates HeaderLength; keep that pairing when changing how lengths are stored.
    /// </summary>
    public string Label
    {
        get { return label; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            label = value;
            headerLength = (short)value.Length;
        }
    }

    /// <summary>
    /// Setting Comment updates PrefixLength.
    /// </summary>
    public string Comment
    {
        get { return comment; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            comment = value;
            prefixLength = (short)value.Length;
        }
    }

    /// <summary>
    /// This setter and the next two each update their own length field, which Deserialize reads at
    /// offsets 18, 20 and 22.
    /// </summary>
    public string Formula
    {
        get { return formula; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            formula = value;
            formulaLength = (short)value.Length;
        }
    }

    public string Description
    {
        get { return description; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            description = value;
            descriptionLength = (short)value.Length;
        }
    }

    public string Tag
    {
        get { return tag; }
        set
        {
            if (value == null)
                throw new ArgumentNullException("value");
            tag = value;
            tagLength = (short)value.Length;
        }
    }
    #endregion

    #region Methods
    public override void Deserialize()
    {
        // Offsets here must match those in Serialize. Values going to ushort fields use
        // __n6b51d431df5d7f141cbececc, and those going to short length fields use fdx.
        recordOptions = __n6b51d431df5d7f141cbececc(0);
        titleLength = fdx(2);
        headerLength = fdx(4);
        prefixLength = fdx(6);
        firstRow = __n6b51d431df5d7f141cbececc(8);
        firstColumn = __n6b51d431df5d7f141cbececc(10);
        lastRow = __n6b51d431df5d7f141cbececc(12);
        optionFlags = __n6b51d431df5d7f141cbececc(14);
        // Offset 14 is read twice, first whole into optionFlags and then by position for these
        // three bools, so both views start from the same data.
        isDisplayed = __n6b86b273ff34fce19d6b804e(14, 0);
        isPanesFrozen = __n6b86b273ff34fce19d6b804e(14, 5);
        isActive = __n6b86b273ff34fce19d6b804e(14, 6);
        viewFlags = __n6b51d431df5d7f141cbececc(16);
        // Same scheme as offset 14: the word goes to viewFlags, then positions 0 through 7 fill
        // the eight Show* flags.
        showGridlines = __n6b86b273ff34fce19d6b804e(16, 0);
        showHeadings = __n6b86b273ff34fce19d6b804e(16, 1);
        showFormulas = __n6b86b273ff34fce19d6b804e(16, 2);
        showZeros = __n6b86b273ff34fce19d6b804e(16, 3);
        showOutline = __n6b86b273ff34fce19d6b804e(16, 4);
        showPageBreaks = __n6b86b273ff34fce19d6b804e(16, 5);
        showRuler = __n6b86b273ff34fce19d6b804e(16, 6);
        showComments = __n6b86b273ff34fce19d6b804e(16, 7);
        formulaLength = fdx(18);
        descriptionLength = fdx(20);
        tagLength = fdx(22);

        // Strings are read only when the data is longer than the 24-byte header; otherwise all six
        // keep their previous values, even if their length fields are positive.
        if (m_iLength > 24)
        {
            // offset advances past each string read, so the order title, label, comment, formula,
            // description, tag must match Serialize's write order.
            int offset = 24;

            if (titleLength > 0)
                title = __n5feceb66ffc86f38d952786c(ref offset, titleLength);

            if (headerLength > 0)
                label = __n5feceb66ffc86f38d952786c(ref offset, headerLength);

            if (prefixLength > 0)
                comment = __n5feceb66ffc86f38d952786c(ref offset, prefixLength);

            if (formulaLength > 0)
                formula = __n5feceb66ffc86f38d952786c(ref offset, formulaLength);

            if (descriptionLength > 0)
                description = __n5feceb66ffc86f38d952786c(ref offset, descriptionLength);

            if (tagLength > 0)
                tag = __n5feceb66ffc86f38d952786c(ref offset, tagLength);
        }
    }

    public override void Serialize(ExcelVersion version)
    {
        // A 24-byte buffer is made only when none exists; an existing buffer is reused.
        if (fds == null)
            fds = new byte[24];

        __n5feceb66ffc86f38d952786c(0, recordOptions);
        __n5feceb66ffc86f38d952786c(2, titleLength);
        __n5feceb66ffc86f38d952786c(4, headerLength);
        __n5feceb66ffc86f38d952786c(6, prefixLength);
        __n5feceb66ffc86f38d952786c(8, firstRow);
        __n5feceb66ffc86f38d952786c(10, firstColumn);
        __n5feceb66ffc86f38d952786c(12, lastRow);
        __n5feceb66ffc86f38d952786c(14, optionFlags);
        // These follow the optionFlags write at the same offset, so whatever they store is applied
        // after it.
        __n5feceb66ffc86f38d952786c(14, isDisplayed, 0);
        __n5feceb66ffc86f38d952786c(14, isPanesFrozen, 5);
        __n5feceb66ffc86f38d952786c(14, isActive, 6);
        __n5feceb66ffc86f38d952786c(16, viewFlags);
        __n5feceb66ffc86f38d952786c(16, showGridlines, 0);
        __n5feceb66ffc86f38d952786c(16, showHeadings, 1);
        __n5feceb66ffc86f38d952786c(16, showFormulas, 2);
        __n5feceb66ffc86f38d952786c(16, showZeros, 3);
        __n5feceb66ffc86f38d952786c(16, showOutline, 4);
        __n5feceb66ffc86f38d952786c(16, showPageBreaks, 5);
        __n5feceb66ffc86f38d952786c(16, showRuler, 6);
        __n5feceb66ffc86f38d952786c(16, showComments, 7);
        __n5feceb66ffc86f38d952786c(18, formulaLength);
        __n5feceb66ffc86f38d952786c(20, descriptionLength);
        __n5feceb66ffc86f38d952786c(22, tagLength);

        // Reset to the header size, then each string write adds its returned count; for instance,
        // if only Title is written and that call returns 10, m_iLength ends at 34.
        m_iLength = 24;
        // Set before the first write past the 24-byte header.
        AutoGrowData = true;

        // Same order in which Deserialize reads them; a length of zero or less skips the string.
        if (titleLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, title);

        if (headerLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, label);

        if (prefixLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, comment);

        if (formulaLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, formula);

        if (descriptionLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, description);

        if (tagLength > 0)
            m_iLength += __n6b86b273ff34fce19d6b804e(m_iLength, tag);
    }
    #endregion
}
