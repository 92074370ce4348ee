/*
 * Renders a date-format part as text by wrapping whatever the subclass hook appends between an
 * optional prefix and suffix. Render defers to the base render first and only builds text when
 * that leaves the part kind Unset.
 */
using System;
using System.Text;

internal abstract class AffixNode : DateFormatBase
{
    private string prefix;
    private string suffix;

    internal AffixNode(Container container, string prefix, string suffix) : base(container, "")
    {
        this.prefix = prefix;
        this.suffix = suffix;
    }

    internal override FormatResult4 Render(FormatArgs args, DateTime date, double value, bool flag)
    {
        FormatResult4 result = base.Render(args, date, value, false);
        // A kind already set by the base render wins and is returned untouched.
        if (result.method_6() != FormatPartKind.Unset)
        {
            return result;
        }
        StringBuilder builder = new StringBuilder();
        AppendTo(args, date, value, builder);
        // The assembled text is stored tagged as Text2.
        result.method_1(FormatPartKind.Text2, builder.ToString());
        return result;
    }

    protected override void WriteChars(char[] chars, int start, int length)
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

    public void AppendTo(FormatArgs args, DateTime date, double value, StringBuilder builder)
    {
        // A null prefix or suffix is skipped, so prefix "(" with a null suffix yields "(" followed
        // by the hook's output.
        if (prefix != null)
        {
            builder.Append(prefix);
        }
        // Subclasses append their own text here, between the prefix and the suffix.
        vmethod_7(args, date, value, builder);
        if (suffix != null)
        {
            builder.Append(suffix);
        }
    }

    public override void Visit(FormatSettings2 settings)
    {
    }
}
