/*
 * Turns a double into fraction text for a parsed fraction format, and also builds and collects the
 * sub-sections used while parsing. The rounding override snaps a value to the nearest multiple of
 * one over the denominator. The formatting override splits off the whole part, picks a numerator
 * and a denominator, and writes each one through its sub-section into a single text result. The
 * denominator is the fixed DecimalScale when that is positive; otherwise FindDenominator searches
 * for the best fit. When no fraction remains and a whole-part section exists, FormatWhole writes
 * only the whole number through FallbackSection.
 */
using System;
using System.Linq;
using System.Text;

internal partial class NumberFormatParser
{
  private FormatSection CreateSection(
    bool simple,
    System.Text.StringBuilder text,
    System.Collections.ArrayList positions)
  {
    FormatSection section;
    if (simple)
    {
      section = new ScientificFormatter(Workbook, text.ToString());
    }
    else
    {
      RoundedNumberFormatter formatter = new RoundedNumberFormatter(Workbook, text.ToString());
      AddIndexes(formatter.GetIndexes(), positions);
      section = formatter;
    }
    // Clearing the shared builder lets the parser reuse it for the next part of the format.
    text.Length = 0;
    return section;
  }

  private void AddIndexes(int[] indexes, System.Collections.ArrayList positions)
  {
    // A sub-section without indexes adds nothing, and positions keeps the order in which sections
    // were added.
    if (indexes == null)
      return;
    for (int index = 0; index < indexes.Length; index++)
      positions.Add(indexes[index]);
  }

  protected override double __n5feceb66ffc86f38d952786c(double value)
  {
    if (value == 0d)
      return 0d;
    bool negative = value < 0d;
    if (negative)
      value = -value;
    int denominator;
    if (DecimalScale <= 0)
      denominator = FindDenominator(value - Math.Floor(value));
    else
      denominator = DecimalScale;
    // Rounds half up on the magnitude and then restores the sign. For example, 2.3 with
    // DecimalScale 8 gives floor(18.4 + 0.5) / 8 = 18 / 8 = 2.25.
    value = Math.Floor(value * denominator + 0.5) / denominator;
    return negative ? -value : value;
  }

  internal override void __n5feceb66ffc86f38d952786c(
    ValueContext context,
    double value,
    FormatResult2 result)
  {
    System.Text.StringBuilder text = new System.Text.StringBuilder();
    bool negative = value < 0d;
    if (negative)
      value = -value;
    double whole = Math.Floor(value);
    if (PositiveSection != null)
    {
      // When a whole-part section exists, value now holds only the fraction. Otherwise it keeps
      // the full magnitude, so the numerator is improper: 1.75 over 4 gives 7.
      value -= whole;
      if (value == 0d)
      {
        FormatWhole(context, negative ? -whole : whole, result, text);
        return;
      }
    }

    double numerator;
    int denominator;
    if (DecimalScale > 0)
    {
      numerator = value * DecimalScale;
      if (numerator >= 32767.5)
      {
        // A fixed-denominator numerator of 32767.5 or more is not written as a fraction; the
        // result receives context.aoro() instead.
        result.afvi(context.aoro());
        return;
      }
      if (PositiveSection != null)
      {
        // A fraction that rounds to 0 or to a full denominator is written as a whole number. For
        // example, 0.97 over 16 rounds to 16 and carries one into the whole part.
        int rounded = (int)(numerator + 0.5);
        if (rounded == 0)
        {
          FormatWhole(context, negative ? -whole : whole, result, text);
          return;
        }
        if (rounded == DecimalScale)
        {
          FormatWhole(context, negative ? -whole - 1d : whole + 1d, result, text);
          return;
        }
      }
      denominator = DecimalScale;
    }
    else
    {
      if (value == 0d)
      {
        numerator = 0d;
        denominator = 1;
      }
      else
      {
        denominator = FindDenominator(PositiveSection != null ? value : value - whole);
        numerator = value * denominator;
      }
      int rounded = (int)(numerator + 0.5);
      if (rounded == 0)
      {
        if (PositiveSection != null)
        {
          FormatWhole(context, negative ? -whole : whole, result, text);
          return;
        }
        // Without a whole-part section, a value too small to reach 1 is shown over 1, and a value
        // that rounds up to the denominator becomes 1/1.
        denominator = 1;
      }
      else if (rounded == denominator)
      {
        if (PositiveSection != null)
        {
          FormatWhole(context, negative ? -whole - 1d : whole + 1d, result, text);
          return;
        }
        numerator = 1d;
        denominator = 1;
      }
    }

    int written = 0;
    if (DigitPositions != null)
      result.afvi(DigitPositions);
    if (PositiveSection != null)
    {
      if (negative)
        text.Append('-');
      written = __n5feceb66ffc86f38d952786c(result, ((TokenParserBase)PositiveSection).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, (object)whole), text, 0);
      // The minus sign is written once before the whole part, so the numerator is then unsigned.
      // With no whole part, the numerator carries the sign.
      negative = false;
    }
    written = __n5feceb66ffc86f38d952786c(result, ((TokenParserBase)TextSection).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, (object)(negative ? -numerator : numerator)), text, written);
    text.Append('/');
    if (FractionDenominator != null)
      written = __n5feceb66ffc86f38d952786c(result, FractionDenominator.__n5feceb66ffc86f38d952786c(context, System.TypeCode.Int32, (object)denominator), text, written);
    result.afvi(ValueKind2.Text, text.ToString().ToCharArray());
  }

  private void FormatWhole(ValueContext context, double value, FormatResult2 result, System.Text.StringBuilder text)
  {
    result.afvi(PlaceholderPositions);
    __n5feceb66ffc86f38d952786c(result, ((TokenParserBase)FallbackSection).__n5feceb66ffc86f38d952786c(context, System.TypeCode.Double, (object)value), text, 0);
    result.afvi(ValueKind2.Text, text.ToString().ToCharArray());
  }

  private int FindDenominator(double fraction)
  {
    // DecimalScale is a negative digit count here, so -2 gives limit 100 and candidates 2 to 99.
    // When limit is 2 or less, no candidate is tried and 2 is returned.
    int limit = (int)Math.Pow(10d, (double)(-DecimalScale));
    int best = 2;
    double bestError = 1d;
    for (int candidate = 2; candidate < limit; candidate++)
    {
      double error = fraction * candidate;
      error -= Math.Floor(error);
      // The error is the distance from fraction times candidate to the nearest integer. The strict
      // less-than keeps the smallest candidate on a tie, so 0.5 picks 2 over 4.
      if (!(error < 0.5))
        error = 1d - error;
      if (error < bestError)
      {
        bestError = error;
        best = candidate;
      }
    }
    return best;
  }

  public override void __n5feceb66ffc86f38d952786c(FormatVisitor visitor)
  {
    TextSection.Visit(visitor);
    FractionDenominator.Visit(visitor);
  }
}
