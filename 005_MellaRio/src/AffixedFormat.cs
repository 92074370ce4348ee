/*
 * Wraps a formatted value in an optional prefix and suffix. Format runs the base formatting first,
 * and only a numeric result goes on to AppendAffixed. That method writes the prefix, has the
 * subclass append the value through AppendValue, then writes the suffix. Both affixes can be
 * replaced through the properties between calls, and section parsing and preparation do nothing
 * here.
 */
using System;
using System.Text;

internal abstract class AffixedFormat : ConditionalPart
{
    // Fields
    private string prefix;
    private string suffix;

    // Methods
    internal AffixedFormat(FormatBase format, string prefix, string suffix) : base(format, "")
    {
        this.prefix = prefix;
        this.suffix = suffix;
    }

    protected abstract void AppendValue(FormatContext2 context, DateTime date, double number, StringBuilder builder);

    internal override FormatResult Format(FormatContext2 context, DateTime date, double number, bool flag)
    {
        // The base result decides whether affixing applies, and false is passed in place of the
        // caller's flag.
        FormatResult result = base.Format(context, date, number, false);
        // Any non-numeric result is returned untouched, without prefix or suffix.
        if (result.GetKind() != CellValueKind.Numeric)
        {
            return result;
        }
        StringBuilder builder = new StringBuilder();
        this.AppendAffixed(context, date, number, builder);
        // The result's kind changes from Numeric to Text, so callers receive the affixed string.
        result.SetValue(CellValueKind.Text, builder.ToString());
        return result;
    }

    protected override void ParseSection(char[] chars, int start, int length)
    {
    }

    internal string Prefix
    {
        get
        {
            return this.prefix;
        }
        set
        {
            this.prefix = value;
        }
    }

    internal string Suffix
    {
        get
        {
            return this.suffix;
        }
        set
        {
            this.suffix = value;
        }
    }

    public void AppendAffixed(FormatContext2 context, DateTime date, double number, StringBuilder builder)
    {
        // A null prefix or suffix is skipped, so either affix can be left out.
        if (this.prefix != null)
        {
            builder.Append(this.prefix);
        }
        this.AppendValue(context, date, number, builder);
        if (this.suffix != null)
        {
            builder.Append(this.suffix);
        }
    }

    public override void Prepare(FormatContext context)
    {
    }
}
