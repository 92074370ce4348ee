/*
 * Chooses one of several format rules for a value and hands the output to it. Each rule pairs with
 * the filter at the same index, so the filter array must be at least as long as the rule array.
 * The first matching filter wins, and the fallback rule, which may be null, is used when none
 * matches. Dates are tested by their serial day number, and plain-text strings skip selection.
 * When nothing applies, the shared output writer is cleared and refilled, so a returned writer
 * keeps only the latest such result.
 */
using System;

internal partial class RuleWriter : FormatEvaluator
{
    internal RuleWriter(FormatContext context, Rule[] rules, Filter[] conditions, Rule otherwise) : base(context, "")
    {
        items = rules;
        filters = conditions;
        fallback = otherwise;
    }
    protected override void Parse(char[] chars, int start, int length)
    {
    }

    internal Filter[] Filters() => filters;

    internal Rule[] Items() => items;
    internal Rule Fallback() => fallback;
    /// <summary>
    /// Zero is returned unchanged. With two or more rules, positive values go to the first rule and
    /// negative values to the second, so -5 uses items[1]. Only number, percent and scientific
    /// rules adjust the value.
    /// </summary>
    internal double AdjustValue(double value)
    {
        if (value == 0.0)
        {
            return 0.0;
        }
        if (items.Length >= 2)
        {
            Rule rule = value > 0.0 ? items[0] : items[1];
            switch (rule.GetKind())
            {
                case OutputKind.Number:
                case OutputKind.Percent:
                case OutputKind.Scientific:
                    return ((FormatNode)rule).Adjust(value);
            }
        }
        return value;
    }
    public override FormatWriter Format(FormatSource context, TypeCode typeCode, object value)
    {
        switch (typeCode)
        {
            case TypeCode.Double:
                return FormatDouble(context, (double)value);
            case TypeCode.Int32:
                return FormatDouble(context, (double)(int)value);
            case TypeCode.String:
                // A plain-text string is written as-is without rule selection, while other strings
                // fall through to SelectByValue.
                if (StringHelper2.IsPlainText((string)value))
                {
                    output.Clear();
                    output.Append(OutputKind.Text, value.ToString());
                    return output;
                }
                break;
            case TypeCode.DateTime:
                return FormatDate(context, (DateTime)value);
        }
        Rule rule = SelectByValue(context, typeCode, value);
        if (rule == null)
        {
            return EmptyOutput();
        }
        // With exactly three rules and a fallback, a text rule is formatted through its
        // FormatFraction path with the final flag set; otherwise the rule formats itself.
        if (items.Length == 3 && fallback != null && rule.GetKind() == OutputKind.Text)
        {
            return ((FormatFraction)rule).FormatValue(context, typeCode, value, true);
        }
        return rule.Format(context, typeCode, value);
    }
    internal Rule SelectByDouble(FormatSource context, double value)
    {
        for (int index = 0; index < items.Length; index++)
        {
            if (filters[index].Matches(value))
            {
                return items[index];
            }
        }
        return fallback;
    }
    internal Rule SelectByDate(FormatSource context, DateTime date)
    {
        double serial = base.ToSerialDate(date);
        for (int index = 0; index < items.Length; index++)
        {
            if (filters[index].Matches(serial))
            {
                return items[index];
            }
        }
        return fallback;
    }
    internal Rule SelectByValue(FormatSource context, TypeCode typeCode, object value)
    {
        switch (typeCode)
        {
            case TypeCode.Int32:
                return SelectByDouble(context, (double)(int)value);
            case TypeCode.Double:
                return SelectByDouble(context, (double)value);
            case TypeCode.DateTime:
                return SelectByDate(context, (DateTime)value);
            // Booleans and strings use the fallback when there is one; otherwise every filter is
            // tried with the type-aware match and a fresh buffer from the factory.
            case TypeCode.Boolean:
            case TypeCode.String:
                if (fallback != null)
                {
                    return fallback;
                }
                break;
        }
        for (int index = 0; index < items.Length; index++)
        {
            if (filters[index].Matches(typeCode, value, CharBufferFactory.Instance().Create()))
            {
                return items[index];
            }
        }
        return fallback;
    }
    private FormatWriter FormatWith(Rule rule, FormatSource context, TypeCode typeCode, object value)
    {
        if (rule.GetKind() == OutputKind.Text)
        {
            return ((FormatFraction)rule).FormatValue(context, typeCode, value, true);
        }
        return rule.Format(context, typeCode, value);
    }
    /// <summary>
    /// Selection uses the serial date. A date rule receives both the original DateTime and the
    /// serial, while any other rule formats the serial as a double.
    /// </summary>
    private FormatWriter FormatDate(FormatSource context, DateTime date)
    {
        double serial = base.ToSerialDate(date);
        Rule rule = SelectByDouble(context, serial);
        if (rule == null)
        {
            return EmptyOutput();
        }
        if (rule.GetKind() != OutputKind.Date)
        {
            return FormatWith(rule, context, TypeCode.Double, serial);
        }
        return ((Matcher)rule).FormatDate(context, date, serial, true);
    }
    private FormatWriter FormatDouble(FormatSource context, double value)
    {
        for (int index = 0; index < items.Length; index++)
        {
            if (filters[index].Matches(value))
            {
                Rule rule = items[index];
                FormatSource current = context;
                TypeCode typeCode = TypeCode.Double;
                // A matched rule gets the magnitude, so -3.5 is passed as 3.5, and only the
                // fallback receives the signed value.
                double magnitude = ((!(value >= 0.0)) ? (0.0 - value) : value);
                return FormatWith(rule, current, typeCode, magnitude);
            }
        }
        if (fallback != null)
        {
            return FormatWith(fallback, context, TypeCode.Double, value);
        }
        return EmptyOutput();
    }
    /// <summary>
    /// Clears and reuses the shared output writer, leaving a single empty text item.
    /// </summary>
    private FormatWriter EmptyOutput()
    {
        output.Clear();
        output.Append(OutputKind.Text, "");
        return output;
    }
    public override OutputKind Kind() => OutputKind.Conditional;
    /// <summary>
    /// Passes the options to every rule and to the fallback when one is set.
    /// </summary>
    public override void Accept(FormatOptions options)
    {
        Rule[] array = items;
        foreach (Rule rule in array)
        {
            rule.Apply(options);
        }
        if (fallback != null)
        {
            fallback.Apply(options);
        }
    }
}
