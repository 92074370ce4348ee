/*
 * Formats a value by wrapping text produced by a derived class in an optional prefix and suffix.
 * The main override asks the base handler for a part first and builds text only when that part
 * comes back as Deferred. In that case it fills the same part with the WriteBody output and marks
 * it as Text.
 */
using System;
using System.Text;

internal abstract class TextRecordBase : DateHandler
{
    private string prefix;
    private string suffix;

    internal TextRecordBase(FormatContext context, string prefixText, string suffixText)
        : base(context, "")
    {
        prefix = prefixText;
        suffix = suffixText;
    }

    /// <summary>
    /// Writes the formatted content between the prefix and the suffix.
    /// </summary>
    protected abstract void WriteContent(ExportOptions options, DateTime date, double value, StringBuilder builder);

    internal override FormatPart __n5feceb66ffc86f38d952786c(ExportOptions options, DateTime date, double value, bool stringOnly)
    {
        // The base call always gets false for stringOnly, whatever the caller passed.
        FormatPart result = base.__n5feceb66ffc86f38d952786c(options, date, value, false);

        if (result.rni() != PartKind.Deferred)
        {
            return result;
        }

        StringBuilder tempstring = new StringBuilder();
        WriteBody(options, date, value, tempstring);

        result.rnf(PartKind.Text, tempstring.ToString());
        return result;
    }

    protected override void __n5feceb66ffc86f38d952786c(char[] buf, int pos, int len)
    {
    }

    internal string Prefix
    {
        get { return prefix; }
        set { prefix = value; }
    }

    internal string Suffix
    {
        get { return suffix; }
        set { suffix = value; }
    }

    public void WriteBody(ExportOptions options, DateTime date, double value, StringBuilder builder)
    {
        // A null prefix or suffix is skipped; with prefix "(" and suffix ")" around content "12"
        // the result is "(12)".
        if (prefix != null)
        {
            builder.Append(prefix);
        }

        WriteContent(options, date, value, builder);

        if (suffix != null)
        {
            builder.Append(suffix);
        }
    }

    public override void __n5feceb66ffc86f38d952786c(CultureSettings settings)
    {
    }
}
