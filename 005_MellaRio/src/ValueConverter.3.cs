/*
 * Chooses one of several format terms for a value by testing paired rules in order, falls back to
 * a default term, and lets the chosen term produce the output. Rules and terms share indices, so
 * rules needs at least as many entries as terms. Numbers, dates and plain strings take dedicated
 * paths, while other types go through culture-aware rule matching. Empty results reuse the
 * inherited output buffer.
 */
using System;

internal class ValueConverter : ConverterBase
{
    private Term[] terms;
    private Rule[] rules;
    private Term defaultTerm;

    internal ValueConverter(FormatContext context, Term[] terms, Rule[] rules, Term defaultTerm) : base(context, "")
    {
        this.terms = terms;
        this.rules = rules;
        this.defaultTerm = defaultTerm;
    }

    protected override void ParseSegments(char[] chars, int start, int length)
    {
    }

    internal Rule[] GetRules()
    {
        return rules;
    }

    internal Term[] GetTerms()
    {
        return terms;
    }

    internal Term GetDefaultTerm()
    {
        return defaultTerm;
    }

    /// <summary>
    /// Zero stays zero, and with fewer than two terms the value is returned unchanged. Otherwise
    /// positive values use the first term and negative values the second, and only the numeric term
    /// kinds recalculate the value.
    /// </summary>
    internal double ComputeValue(double value)
    {
        if (value == 0d)
        {
            return 0d;
        }
        if (terms.Length < 2)
        {
            return value;
        }
        Term term = value > 0d ? terms[0] : terms[1];
        switch (term.GetKind())
        {
            case ValueKind2.Number:
            case ValueKind2.Fraction:
            case ValueKind2.Scientific:
                return ((Calculator)term).Calculate(value);
            default:
                return value;
        }
    }

    public override FormatOutput ConvertValue(FormatContext2 context, TypeCode typeCode, object value)
    {
        switch (typeCode)
        {
            case TypeCode.Int32:
                return ConvertNumber(context, (double)(int)value);
            case TypeCode.Double:
                return ConvertNumber(context, (double)value);
            case TypeCode.DateTime:
                return ConvertDate(context, (DateTime)value);
            case TypeCode.String:
                // Plain-text strings skip term selection and come back as a single Text segment in
                // the shared output buffer, which is cleared first.
                if (Strings.IsPlainText((string)value))
                {
                    output.Clear();
                    output.Append(ValueKind2.Text, value.ToString());
                    return output;
                }
                break;
        }

        Term term = FindTerm(context, typeCode, value);
        if (term == null)
        {
            return CreateEmptyOutput();
        }
        // With exactly three terms and a default term, a Text term is converted through
        // ConvertValueWith with its extra flag set.
        if (terms.Length == 3 && defaultTerm != null && term.GetKind() == ValueKind2.Text)
        {
            return ((SegmentPattern)term).ConvertValueWith(context, typeCode, value, true);
        }
        return term.ConvertValue(context, typeCode, value);
    }

    internal Term FindTerm(FormatContext2 context, double value)
    {
        // The first matching rule wins, so order decides ties; with no match the default is
        // returned, which may be null.
        for (int i = 0; i < terms.Length; i++)
        {
            if (rules[i].Matches(value))
            {
                return terms[i];
            }
        }
        return defaultTerm;
    }

    internal Term FindTerm(FormatContext2 context, DateTime value)
    {
        // Dates are matched by their serial number, the same numeric scale that doubles use.
        double serial = base.ToSerialNumber(value);
        for (int i = 0; i < terms.Length; i++)
        {
            if (rules[i].Matches(serial))
            {
                return terms[i];
            }
        }
        return defaultTerm;
    }

    internal Term FindTerm(FormatContext2 context, TypeCode typeCode, object value)
    {
        switch (typeCode)
        {
            case TypeCode.Boolean:
            case TypeCode.String:
                // Booleans and strings go to the default term when there is one; otherwise they
                // fall through to the rule loop below.
                if (defaultTerm != null)
                {
                    return defaultTerm;
                }
                break;
            case TypeCode.Int32:
                return FindTerm(context, (double)(int)value);
            case TypeCode.Double:
                return FindTerm(context, (double)value);
            case TypeCode.DateTime:
                return FindTerm(context, (DateTime)value);
        }

        for (int i = 0; i < terms.Length; i++)
        {
            // The culture is taken from the current format environment each time a rule is tested.
            if (rules[i].Matches(typeCode, value, FormatEnvironment.GetCurrent().GetCulture()))
            {
                return terms[i];
            }
        }
        return defaultTerm;
    }

    private FormatOutput ConvertWithTerm(Term term, FormatContext2 context, TypeCode typeCode, object value)
    {
        if (term.GetKind() == ValueKind2.Text)
        {
            return ((SegmentPattern)term).ConvertValueWith(context, typeCode, value, true);
        }
        return term.ConvertValue(context, typeCode, value);
    }

    private FormatOutput ConvertDate(FormatContext2 context, DateTime value)
    {
        double serial = base.ToSerialNumber(value);
        Term term = FindTerm(context, serial);
        if (term == null)
        {
            return CreateEmptyOutput();
        }
        // A non-date term formats the serial number as a Double, while a date term gets both the
        // DateTime and its serial.
        if (term.GetKind() != ValueKind2.Date)
        {
            return ConvertWithTerm(term, context, TypeCode.Double, serial);
        }
        return ((FormatSection)term).FormatDate(context, value, serial, true);
    }

    private FormatOutput ConvertNumber(FormatContext2 context, double value)
    {
        for (int i = 0; i < terms.Length; i++)
        {
            if (rules[i].Matches(value))
            {
                // A term matched by a rule receives the magnitude, so -5 is passed as 5, while the
                // default term below keeps the sign.
                return ConvertWithTerm(terms[i], context, TypeCode.Double, value < 0d ? -value : value);
            }
        }
        if (defaultTerm == null)
        {
            return CreateEmptyOutput();
        }
        return ConvertWithTerm(defaultTerm, context, TypeCode.Double, value);
    }

    private FormatOutput CreateEmptyOutput()
    {
        // Returns the shared output holding one empty Text segment.
        output.Clear();
        output.Append(ValueKind2.Text, "");
        return output;
    }

    public override ValueKind2 GetValueKind()
    {
        return ValueKind2.Conditional;
    }

    public override void Accept(Visitor visitor)
    {
        // Visits every term in array order, then the default term if there is one.
        foreach (Term term in terms)
        {
            term.AcceptVisitor(visitor);
        }
        if (defaultTerm != null)
        {
            defaultTerm.AcceptVisitor(visitor);
        }
    }
}
