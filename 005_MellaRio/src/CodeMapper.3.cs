/*
 * Converts between short lowercase keyword strings and the CategoryKind, CriterionOperator and
 * CellFlag2 enums, maps enum values back to text through RecordTableEnumerator.b, and joins slices
 * of CellRange4 tokens into separated text. Every method is static and reads no shared state, so
 * calls can come in any order. The parse and format methods follow one pattern: a value that
 * matches no case falls through the switch and ends in a FormulaException with ErrorCode3.Ite, not
 * a default value.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
    /// <summary>
    /// Maps a one-letter keyword to a CategoryKind, for example "x" gives HexaDecimal and "p" gives
    /// Point.
    /// </summary>
    internal static CategoryKind ParseStyle(string keyword)
    {
        // A C# string switch compares ordinally, so "G" or "g " matches nothing, and a null
        // keyword matches no case either.
        switch (keyword)
        {
            case "g":
                return CategoryKind.Percent;
            case "f":
                return CategoryKind.Fixed;
            case "e":
                return CategoryKind.Scientific;
            case "n":
                return CategoryKind.Number;
            case "d":
                return CategoryKind.Decimal;
            case "x":
                return CategoryKind.HexaDecimal;
            case "c":
                return CategoryKind.Currency;
            case "p":
                return CategoryKind.Point;
        }

        // Reached for any keyword outside the eight letters, including null and the empty string.
        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 11));
    }

    /// <summary>
    /// Accepts the same eight CriterionOperator members that ParseOperand produces.
    /// </summary>
    internal static string FormatOperandLabel(CriterionOperator kind)
    {
        // All eight cases return the result of the same RecordTableEnumerator.b call with the same
        // arguments, so the returned string is the same whichever listed member is passed.
        switch (kind)
        {
            case CriterionOperator.SiUnits:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Elementary:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Fraction:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Scientific:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Economic:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Labeled:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.Unelementary:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
            case CriterionOperator.UnitAlphabet:
                return RecordTableEnumerator.b("シタゑタボホ", 8);
        }

        // Only a value outside the eight listed members gets here, such as an integer cast to
        // CriterionOperator that names no case.
        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 8));
    }

    /// <summary>
    /// Covers the same eight members as FormatOperandLabel, but every case returns the result of
    /// one RecordTableEnumerator.b call with different arguments.
    /// </summary>
    internal static string FormatOperandName(CriterionOperator kind)
    {
        switch (kind)
        {
            case CriterionOperator.SiUnits:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Elementary:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Fraction:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Scientific:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Economic:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Labeled:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.Unelementary:
                return RecordTableEnumerator.b("シノヴ", 6);
            case CriterionOperator.UnitAlphabet:
                return RecordTableEnumerator.b("シノヴ", 6);
        }

        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 6));
    }

    /// <summary>
    /// Reverses the operand keywords: each of the eight lowercase names maps to one
    /// CriterionOperator member, and these are exactly the members the two format methods accept.
    /// </summary>
    internal static CriterionOperator ParseOperand(string keyword)
    {
        // Matching is exact and case-sensitive, so "SIUnits" or "Labeled" with a capital letter
        // throws instead of parsing.
        switch (keyword)
        {
            case "siunits":
                return CriterionOperator.SiUnits;

            case "elementary":
                return CriterionOperator.Elementary;

            case "scientific":
                return CriterionOperator.Scientific;

            case "fraction":
                return CriterionOperator.Fraction;

            case "labeled":
                return CriterionOperator.Labeled;

            case "economic":
                return CriterionOperator.Economic;
            case "unelementary":
                return CriterionOperator.Unelementary;
            case "unitalphabet":
                return CriterionOperator.UnitAlphabet;
        }

        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 11));
    }

    /// <summary>
    /// Builds text from tokens[start] up to but not including tokens[end]. When start is equal to
    /// or greater than end the loop never runs and the result is the empty string.
    /// </summary>
    internal static string JoinFormulaTokens(System.Collections.ArrayList tokens, int start, int end)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        // Example: with start 2 and end 5, tokens 2, 3 and 4 are formatted, and the separator is
        // written twice, before tokens 3 and 4.
        for (int i = start; i < end; i++)
        {
            // Comparing with start rather than 0 keeps a separator from appearing before the first
            // item of a slice that begins mid-list.
            if (i > start)
            {
                builder.Append(RecordTableEnumerator.b("ヌ", 19));
            }
            // Every element in the range must be a CellRange4. Any other element makes the cast
            // throw InvalidCastException, and an index past the list's end makes ArrayList throw
            // ArgumentOutOfRangeException.
            CellRange4 range = (CellRange4)tokens[i];
            builder.Append(FormatAreaReference(range));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Has the same half-open range and separator placement as JoinFormulaTokens. It differs in the
    /// arguments passed to RecordTableEnumerator.b for the separator and in formatting each range
    /// with FormatCellRange rather than FormatAreaReference.
    /// </summary>
    internal static string JoinOperands(System.Collections.ArrayList tokens, int start, int end)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();

        for (int i = start; i < end; i++)
        {
            if (i > start)
            {
                builder.Append(RecordTableEnumerator.b("ソ", 7));
            }
            // This cast has the same precondition: a non-CellRange4 element throws here, partway
            // through the loop.
            CellRange4 range = (CellRange4)tokens[i];
            builder.Append(FormatCellRange(range));
        }

        return builder.ToString();
    }

    /// <summary>
    /// Accepts the nineteen CellFlag2 members that ParseFunction can return. Each one returns the
    /// result of the same RecordTableEnumerator.b call.
    /// </summary>
    internal static string FormatFunctionName(CellFlag2 kind)
    {
        switch (kind)
        {
            case CellFlag2.Text:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.DayMm:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.DayMYyyy:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.DayMYy:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.DayMonthYyyy:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMAmPm:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMAmPm12:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMinutes:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMSsA:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMSsA12:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMSsAmPm:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMSsAmPm12:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.Mmmm:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.MmYyyy:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.DayMmYyyy:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.MmmD:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.MmmDd:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMA:
                return RecordTableEnumerator.b("クヤマエマ", 13);
            case CellFlag2.HourMA12:
                return RecordTableEnumerator.b("クヤマエマ", 13);
        }

        // Any CellFlag2 value outside the nineteen listed cases throws here.
        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 13));
    }

    /// <summary>
    /// Parses snake_case keywords into CellFlag2. Names differ by suffix, for example "hour_m_ss_a"
    /// gives HourMSsA and "hour_m_ss_a_12" gives HourMSsA12, so the whole keyword must match.
    /// </summary>
    internal static CellFlag2 ParseFunction(string keyword)
    {
        // The nineteen keywords here correspond one-to-one to the cases in FormatFunctionName. A
        // keyword added here needs a matching case there, or formatting the parsed value will
        // throw.
        switch (keyword)
        {
            case "text":
                return CellFlag2.Text;

            case "day_mm":
                return CellFlag2.DayMm;

            case "day_m_yy":
                return CellFlag2.DayMYy;

            case "day_m_yyyy":
                return CellFlag2.DayMYyyy;

            case "day_month_yyyy":
                return CellFlag2.DayMonthYyyy;

            case "hour_m_a":
                return CellFlag2.HourMA;

            case "hour_m_a_12":
                return CellFlag2.HourMA12;

            case "hour_m_ampm":
                return CellFlag2.HourMAmPm;

            case "hour_m_ampm_12":
                return CellFlag2.HourMAmPm12;

            case "hour_minutes":
                return CellFlag2.HourMinutes;

            case "hour_m_ss_a":
                return CellFlag2.HourMSsA;

            case "hour_m_ss_a_12":
                return CellFlag2.HourMSsA12;

            case "hour_m_ss_ampm":
                return CellFlag2.HourMSsAmPm;

            case "hour_m_ss_ampm_12":
                return CellFlag2.HourMSsAmPm12;

            case "mmmm":
                return CellFlag2.Mmmm;

            case "mm_yyyy":
                return CellFlag2.MmYyyy;

            case "day_mm_yyyy":
                return CellFlag2.DayMmYyyy;

            case "mmm_d":
                return CellFlag2.MmmD;

            case "mmm_dd":
                return CellFlag2.MmmDd;
        }

        // An unknown, differently cased or null keyword ends here.
        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 4));
    }

    /// <summary>
    /// Handles fourteen CellState2 members, from None to ThinReverseDiagonalStripe. Each returns
    /// the result of the same RecordTableEnumerator.b call.
    /// </summary>
    internal static string FormatPatternName(CellState2 state)
    {
        switch (state)
        {
            case CellState2.None:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.Solid:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.Gray50:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.Gray75:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.Gray25:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.HorizontalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.VerticalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.ReverseDiagonalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.DiagonalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.DiagonalCrosshatch:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.ThickDiagonalCrosshatch:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.ThinHorizontalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.ThinVerticalStripe:
                return RecordTableEnumerator.b("ス", 1);
            case CellState2.ThinReverseDiagonalStripe:
                return RecordTableEnumerator.b("ス", 1);
        }

        // A CellState2 value outside the fourteen listed cases throws here rather than returning a
        // fallback string.
        throw new FormulaException(ErrorCode3.Ite, RecordTableEnumerator.b("クヲヶユ", 1));
    }
}
