/*
 * Declares interfaces and a delegate only: a resolver that returns a FormatResult for a value,
 * optionally given its TypeCode, a color lookup by index, a line's color and weight, a range event
 * handler and a disposable builder.
 */
using System;
using System.Drawing;

internal interface FormulaResolver
{
    FormatResult Resolve(FormatContext2 context, object value);

    FormatResult Resolve(FormatContext2 context, TypeCode typeCode, object value);

    ValueKind3 Kind { get; }

    FormatContext Context { get; }

    void Apply(FormatSettings settings);
}

internal partial interface IColorProvider
{
    Color GetColor(int index);
}

internal partial interface ILineFormat
{
    Color Color { get; set; }

    float Weight { get; set; }
}

internal delegate void RangeEventHandler(object sender, RangeEventArgs e);

internal interface BlockBuilder : IDisposable
{
    bool IsEnabled { get; set; }

    Alignment4 Alignment { get; set; }

    IPageCollection Pages { get; }
}
