/// <summary>
/// Holds the delimiter, quoting mode and text encoding for a delimited-text document handler. The
/// constructors choose a handler kind and fold Legacy into Standard. CreateFormat reuses a parent
/// that is already a CsvFormat or builds a new one, then replaces the delimiter text from the
/// reader if data remains.
/// </summary>
internal class CsvFormat : IDocumentHandler
{
    #region Private Members

    string delimiter;
    QuoteMode quoteMode;
    private System.Text.Encoding textEncoding = System.Text.Encoding.Default;
    /// <summary>
    /// Stays true until TextEncoding is assigned, because the setter clears it; callers can use it
    /// to tell an explicit encoding from Default.
    /// </summary>
    internal bool useDefaultEncoding = true;

    #endregion

    #region  Constructors


    public CsvFormat()
    {
        HandlerKind = FormatKind.Standard;
        delimiter = "";
    }

    public CsvFormat(FormatKind type)
    {
        HandlerKind = type;
        // Kinds not listed in the switch leave delimiter null, which Delimiter reads as a comma
        // and IsSingleCharDelimiter reads as false.
        switch (type)
        {
            case FormatKind.Legacy:
                HandlerKind = FormatKind.Standard;
                delimiter = "";
                break;
            case FormatKind.Standard:
                delimiter = "";
                break;
            case FormatKind.Alternate:
                delimiter = "";
                break;
        }
    }

    internal CsvFormat(FormatKind type, IDocumentHandler parent)
    {
        HandlerKind = type;
        switch (type)
        {
            case FormatKind.Standard:
                delimiter = "";
                break;
            case FormatKind.Legacy:
                HandlerKind = FormatKind.Standard;
                delimiter = "";
                break;
            case FormatKind.Alternate:
                delimiter = "";
                break;
        }
        SetParent(parent);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets list separator
    /// </summary>
    public char Delimiter
    {
        // Only the first character is returned, so a delimiter string "ab" yields 'a', and a null
        // or empty one yields ','.
        get { return (delimiter != null && delimiter.Length > 0) ? delimiter[0] : ','; }
        set { delimiter = value.ToString(); }
    }

    public string DelimiterText
    {
        get { return delimiter; }
        set { delimiter = value; }
    }


    #endregion

    #region Static internal Members

    internal bool IsSingleCharDelimiter()
    {
        if (delimiter != null)
            return delimiter.Length == 1;
        else
            return false;
    }

    internal System.Text.Encoding TextEncoding
    {
        get { return textEncoding; }
        set
        {
            textEncoding = value;
            useDefaultEncoding = false;
        }
    }


    /// <summary>
    /// Parses data from reader
    /// </summary>
    /// <param name="reader">Reader to parse data from</param>
    internal static CsvFormat CreateFormat(EvalContext reader, FormatKind xls97_charType, IDocumentHandler parent)
    {
        CsvFormat str;
        // A parent that is already a CsvFormat is reused and changed in place, and xls97_charType
        // is ignored.
        if (parent is CsvFormat)
            str = (CsvFormat)parent;
        else
            str = new CsvFormat(xls97_charType, parent);
        // Without remaining data, the delimiter set by the constructor or already held by the
        // reused parent is kept.
        if (!reader.IsEndOfData)
        {
            str.DelimiterText = reader.ReadString();
        }

        return str;
    }

    #endregion

    public bool IsQuoted
    {
        get
        {
            return quoteMode == QuoteMode.All;
        }
        set
        {
            // Setting false stores None, so after a write through this property the mode is only
            // ever All or None.
            this.quoteMode = (value ? QuoteMode.All : QuoteMode.None);
        }
    }
    public QuoteMode QuoteMode
    {
        get
        {
            return this.quoteMode;
        }
        set
        {
            this.quoteMode = value;
        }
    }
}
