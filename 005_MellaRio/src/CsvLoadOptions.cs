/*
 * Holds the settings for loading delimited text: a delimiter string, a quoting mode and an
 * encoding, on top of a BaseOptions base whose mode is kept in kul. The constructors store the
 * mode, turn mode 0 into mode 1, and give modes 0, 1 and 11 a comma delimiter; any other mode
 * leaves the delimiter null. Create returns the passed options object itself when it is already a
 * CsvLoadOptions, or else builds one and hands the options to kux. In both cases it then replaces
 * the encoding with the context's value unless context.zpd is set.
 */
using System.Text;

class CsvLoadOptions : BaseOptions
{
    private string delimiter;
    private QuotingMode quoting;

    private Encoding encoding = Encoding.Default;
    /// <summary>
    /// This turns false once the Encoding setter runs, so it stays true while only the initial
    /// Encoding.Default is in place.
    /// </summary>
    internal bool usesDefaultEncoding = true;

    public CsvLoadOptions()
    {
        kul = (ConnectionMode) 1;
        delimiter = new string(',', 1);
    }

    public CsvLoadOptions(ConnectionMode mode)
    {
        kul = mode;
        // A mode other than 0, 1 or 11 leaves delimiter null, so Delimiter then reads ',' and
        // HasSingleCharDelimiter reads false.
        switch (mode)
        {
            case (ConnectionMode) 0:
                kul = (ConnectionMode) 1;
                delimiter = new string(',', 1);
                break;
            case (ConnectionMode) 1:
            case (ConnectionMode) 11:
                delimiter = new string(',', 1);
                break;
        }
    }

    internal CsvLoadOptions(ConnectionMode mode, BaseOptions options)
    {
        kul = mode;
        switch (mode)
        {
            case (ConnectionMode) 0:
                kul = (ConnectionMode) 1;
                delimiter = new string(',', 1);
                break;
            case (ConnectionMode) 1:
            case (ConnectionMode) 11:
                delimiter = new string(',', 1);
                break;
        }
        kux(options);
    }

    public char Delimiter
    {
        // A null or empty delimiter reads as ','. A longer text such as "||" returns only its
        // first character.
        get { return delimiter != null && delimiter.Length >= 1 ? delimiter[0] : ','; }
        set { delimiter = new string(value, 1); }
    }

    public string DelimiterText
    {
        get { return delimiter; }
        // No check is made here, so null or multi-character text is stored as is and only
        // HasSingleCharDelimiter tells the cases apart.
        set { delimiter = value; }
    }

    internal bool HasSingleCharDelimiter
    {
        get { return delimiter != null && delimiter.Length == 1; }
    }

    internal Encoding Encoding
    {
        get { return encoding; }
        set
        {
            encoding = value;
            usesDefaultEncoding = false;
        }
    }

    internal static CsvLoadOptions Create(CalendarContext context, ConnectionMode mode, BaseOptions options)
    {
        CsvLoadOptions result;
        // An existing instance is returned as the same object and the mode argument is ignored, so
        // the encoding change below alters the caller's object.
        if (options is CsvLoadOptions)
            result = (CsvLoadOptions) options;
        else
            result = new CsvLoadOptions(mode, options);
        // Going through the Encoding setter here also clears usesDefaultEncoding.
        if (!context.zpd)
            result.Encoding = context.zrn();
        return result;
    }

    public bool Quoted
    {
        // Only QuotingMode 1 reads as true. Setting false always writes mode 0, even if the
        // previous mode was some other non-1 value.
        get { return quoting == (QuotingMode) 1; }
        set { this.quoting = value ? (QuotingMode) 1 : (QuotingMode) 0; }
    }

    public QuotingMode Quoting
    {
        get { return quoting; }
        set { quoting = value; }
    }
}
