/*
 * Formats a number with an inner ScientificFormatter, then rebuilds the resulting characters to
 * add pad characters and literal text at positions fixed when the pattern is compiled. Compile
 * splits the pattern into a digit-only pattern for the inner formatter and per-section literals,
 * literal offsets and padding tables, which a DigitBuffer gathers as subclasses parse through
 * ParsePattern and ParseToken. At format time FormatNumber runs the inner formatter. Render then
 * has the subclass mark section boundaries through Arrange, inserts padding section by section,
 * and weaves in the evaluated literals while recording output index mappings. Render depends on
 * the section arrays and inner formatter that Compile creates, and Format pushes a new locale into
 * every part.
 */
using System;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal abstract class NumberFormatRenderer : NumberFormatterBase
{
    /// <summary>
    /// Decimal separator from the current locale's symbols, set by ReadSeparators during Compile
    /// and again on each Format call.
    /// </summary>
    private char decimalSeparator;

    /// <summary>
    /// Group separator from the locale symbols; Render matches it to find where the first digit
    /// group ends and writes it between padded digits.
    /// </summary>
    private char groupSeparator;

    /// <summary>
    /// Per section, the number of digits beside each literal. Compile turns the absolute counts
    /// into gaps between neighbouring literals.
    /// </summary>
    private int[][] literalOffsets;

    /// <summary>
    /// Per section, true when digits fill right to left (padding and literals are placed before the
    /// digits) and false when they fill left to right.
    /// </summary>
    private bool[] integerSections;

    /// <summary>
    /// Per section, the total width of literal text, used to jump to the right end of an integer
    /// section before filling it backwards.
    /// </summary>
    private int[] literalWidths;

    private int[] indexStarts;

    /// <summary>
    /// Index map handed to the result when literals are present; null when the DigitBuffer supplies
    /// none.
    /// </summary>
    private int[] outputIndexes;

    /// <summary>
    /// Per section, the pad slots or null. An entry below zero stands for a space slot whose width
    /// is -entry-1, and any other entry is a zero slot whose width is the entry itself.
    /// </summary>
    private int[][] paddings;

    /// <summary>
    /// Total literal characters, added to the digit length to size the output buffer for the
    /// literal pass.
    /// </summary>
    private int literalLength;

    /// <summary>
    /// Total number of pad slots across all sections, used to size the padding buffer.
    /// </summary>
    private int paddingCount;

    /// <summary>
    /// Section boundaries in the digit array, one more entry than there are sections. Section i
    /// spans from sectionStarts[i] to sectionStarts[i+1].
    /// </summary>
    private int[] sectionStarts;

    /// <summary>
    /// Leading characters to skip at the start of each section when measuring it; Render sets it to
    /// 1 for section 0 when a minus sign is present.
    /// </summary>
    private int[] sectionSkips;

    /// <summary>
    /// Render sets only the first and last entries of starts and skips before this call and reads
    /// every entry afterwards, so an implementation has to fill the inner boundaries and return the
    /// digit array to be padded.
    /// </summary>
    protected abstract char[] Arrange(char[] digits, int[] starts,
        int[] skips);

    /// <summary>
    /// Implemented by subclasses to walk the pattern between start and end and feed digits, decimal
    /// points and literals into the buffer, usually through ParseToken.
    /// </summary>
    protected abstract void ParsePattern(char[] pattern, int start, int end,
        DigitBuffer buffer);

    internal NumberFormatRenderer(ExportOptions options, string pattern)
        : base(options, pattern)
    {
    }

    /// <summary>
    /// Exposes the inner digit formatter that Compile built from the digit-only pattern.
    /// </summary>
    protected ScientificFormatter Section
    {
        get { return digitFormatter; }
    }

    protected char DecimalSeparator
    {
        get { return decimalSeparator; }
    }

    internal override int[] OutputIndexes
    {
        get { return outputIndexes; }
    }

    /// <summary>
    /// When the context label contains the marker string and the value is nonzero, the amount is
    /// written as a string by ExtendedBranch.FormatAmount and no padding or literals are applied.
    /// Zero always takes the normal path.
    /// </summary>
    internal override void FormatNumber(EvalContext context, double value, FormatResult result)
    {
        if (Context.Label.ToLower().Contains(RecordTableEnumerator.b("\uf4b3", 2)) && value != 0.0)
        {
            string text = ExtendedBranch.FormatAmount(value);
            result.SetValue(CellDataType2.String, text);
        }
        else
        {
            // The inner formatter writes plain digits into result, and Render then replaces that
            // value with the padded and decorated text.
            digitFormatter.FormatNumber(context, value, result);
            Render(result.GetChars(), context, result);
        }
    }

    /// <summary>
    /// Works in two passes over the digit characters: first padding, then literals. Each pass
    /// builds a new array and moves sectionStarts to match, so the second pass sees the boundaries
    /// shifted by the first.
    /// </summary>
    internal void Render(char[] digits, EvalContext context, FormatResult result)
    {
        sectionStarts[0] = 0;
        // Under a second label marker, an empty digit run becomes "00" and each ASCII digit is
        // replaced in place by its Chinese uppercase numeral before sections are arranged.
        if (Context.Label.ToLower().Contains(RecordTableEnumerator.b("\uf4b3", 14)))
        {
            if (digits.Length == 0)
            {
                digits = new char[]
                {
                    '0',
                    '0'
                };
            }
            ToFinancialDigits(digits);
        }
        // A leading minus is skipped in section 0, so it does not count towards the digit length
        // that picks the padding.
        if (digits.Length > 0 && digits[0] == '-')
        {
            sectionSkips[0] = 1;
        }
        else
        {
            sectionSkips[0] = 0;
        }
        // The last boundary is always the end of the digits, closing the final section.
        sectionStarts[sectionStarts.Length - 1] = digits.Length;
        sectionSkips[sectionStarts.Length - 1] = 0;
        digits = Arrange(digits, sectionStarts, sectionSkips);
        char[] buffer = null;
        int written = 0;
        int read = 0;
        if (paddingCount > 0)
        {
            int[] starts = null;
            for (int section = 0; section < paddings.Length; section++)
            {
                int[] padding = paddings[section];
                if (padding == null)
                {
                    continue;
                }
                int start = sectionStarts[section] + sectionSkips[section];
                int end = sectionStarts[section + 1];
                int length = end - start;
                if (integerSections[section])
                {
                    // Searches from the end for the highest slot whose width covers the digits
                    // present, and pads slots 0 through last. For example, with slot widths 3,2,1
                    // and a one-digit section, last stops at 2 and three pad characters are
                    // written.
                    int last = padding.Length - 1;
                    while (last > -1)
                    {
                        int width = padding[last];
                        if (width < 0)
                        {
                            width = -width - 1;
                        }
                        if (width >= length)
                        {
                            break;
                        }
                        last--;
                    }
                    if (last <= -1)
                    {
                        continue;
                    }
                    if (buffer == null)
                    {
                        // Extra room for group separators comes from the padding count: for 4 pad
                        // slots it is 4+1+1 = 6 characters.
                        buffer = new char[digits.Length + (PrecisionSettings.HasGrouping() ? (paddingCount + 1 + (paddingCount - 1) / 3) : paddingCount)];
                        Array.Copy(digits, 0, buffer, 0, start);
                        written = start;
                        starts = new int[sectionStarts.Length];
                        Array.Copy(sectionStarts, 0, starts, 0, sectionStarts.Length);
                    }
                    else
                    {
                        Array.Copy(digits, read, buffer, written, start - read);
                        written += start - read;
                    }
                    read = start;
                    int separators = 0;
                    int groupDigits = 0;
                    if (PrecisionSettings.HasGrouping())
                    {
                        // Counts digits before the first existing group separator. Three digits
                        // with no separator means a full group, so one separator is needed between
                        // padding and digits and the count resets.
                        for (int position = read; position < end; position++)
                        {
                            if (digits[position] == groupSeparator)
                            {
                                break;
                            }
                            if (digits[position] >= '0' && digits[position] <= '9')
                            {
                                groupDigits++;
                                if (groupDigits > 2)
                                {
                                    separators = 1;
                                    groupDigits = 0;
                                    break;
                                }
                            }
                        }
                        // For example, with the digits "12" and two pad slots (last = 1),
                        // groupDigits is 2 and separators is (1+2)/3 = 1. The loop below writes
                        // "0", ",", "0", and the result is "0,012".
                        separators += (last + groupDigits) / 3;
                    }
                    for (int next = section + 1; next < sectionStarts.Length; next++)
                    {
                        // Every later section boundary shifts right by the pad and separator
                        // characters added here. The shift is taken before separators is counted
                        // down in the loop below.
                        starts[next] += last + 1 + separators;
                    }
                    for (int k = 0; k <= last; k++)
                    {
                        buffer[written] = ((padding[k] < 0) ? ' ' : '0');
                        written++;
                        if (PrecisionSettings.HasGrouping() && separators > 0 && (last - k + groupDigits) % 3 == 0)
                        {
                            // A space slot gets a space in place of the group separator, so blank
                            // padding stays blank.
                            buffer[written] = ((padding[k] < 0) ? ' ' : groupSeparator);
                            written++;
                            separators--;
                        }
                    }
                    Array.Copy(digits, read, buffer, written, length);
                    read = end;
                    written += length;
                }
                else
                {
                    // Fraction-style sections search from the front for the first slot whose width
                    // covers the digits, and append the slots from there to the end after the
                    // digits.
                    int first = 0;
                    while (first < padding.Length)
                    {
                        int width = padding[first];
                        if (width < 0)
                        {
                            width = -width - 1;
                        }
                        if (width >= length)
                        {
                            break;
                        }
                        first++;
                    }
                    if (first >= padding.Length)
                    {
                        continue;
                    }
                    if (buffer == null)
                    {
                        buffer = new char[digits.Length + paddingCount];
                        Array.Copy(digits, 0, buffer, 0, end);
                        written = end;
                        starts = new int[sectionStarts.Length];
                        Array.Copy(sectionStarts, 0, starts, 0, sectionStarts.Length);
                    }
                    else
                    {
                        length = end - read;
                        Array.Copy(digits, read, buffer, written, length);
                        written += length;
                    }
                    read = end;
                    int added = padding.Length - first;
                    for (int next = section + 1; next < sectionStarts.Length; next++)
                    {
                        starts[next] += added;
                    }
                    for (int k = first; k < padding.Length; k++)
                    {
                        buffer[written] = ((padding[k] < 0) ? ' ' : '0');
                        written++;
                    }
                }
            }
            if (buffer != null)
            {
                // Copies the digits left after the last padded section and trims the buffer to the
                // characters actually written.
                Array.Copy(digits, read, buffer, written, digits.Length - read);
                written += digits.Length - read;
                digits = new char[written];
                Array.Copy(buffer, 0, digits, 0, written);
                sectionStarts = starts;
            }
        }
        // The literal pass runs when there is literal text or an index map to record.
        if (literalLength > 0 || outputIndexes != null)
        {
            buffer = new char[digits.Length + literalLength];
            if (outputIndexes != null)
            {
                result.SetIndexMap(outputIndexes);
            }
            int index = 0;
            written = 0;
            read = 0;
            for (int section = 0; section < literals.Length; section++)
            {
                if (literals[section] == null)
                {
                    continue;
                }
                int start = sectionStarts[section] + sectionSkips[section];
                int end = sectionStarts[section + 1];
                // Digits between the previous section and this section's start are copied across
                // unchanged.
                int length = start - read;
                if (length > 0)
                {
                    Array.Copy(digits, read, buffer, written, length);
                    read = start;
                    written += length;
                }
                if (integerSections[section])
                {
                    // For right-to-left sections the index counter starts at the section's last
                    // mapped index and counts down as literals are emitted from the end.
                    if (indexStarts != null)
                    {
                        index = indexStarts[section] - 1;
                    }
                    // Jumps written to the section's right end in the output, then fills
                    // backwards: digits first, then the literal before them, repeated from the
                    // last literal to the first.
                    written += literalWidths[section] + end - start;
                    read = end;
                    for (int k = literals[section].Length - 1; k > -1; k--)
                    {
                        // Takes at most the gap stored for this literal, so with offsets 3,2 the
                        // last literal gets the two rightmost digits and the previous one gets the
                        // next three.
                        length = Math.Min(read - start, literalOffsets[section][k]);
                        if (length > 0)
                        {
                            written -= length;
                            read -= length;
                            Array.Copy(digits, read, buffer, written, length);
                        }
                        // Each literal is evaluated at format time, and its own index positions
                        // are mapped to where its text ends up in the output.
                        FormatResult literal = literals[section][k].Evaluate(context, TypeCode.Double, 0.0);
                        char[] text = literal.GetChars();
                        if (text != null)
                        {
                            written -= text.Length;
                            Array.Copy(text, 0, buffer, written, text.Length);
                        }
                        length = literal.GetIndexCount();
                        for (int m = length - 1; m > -1; m--)
                        {
                            result.SetIndex(index, written + literal.GetIndex(m));
                            index--;
                        }
                    }
                    // Digits to the left of the first literal are copied last, at the front of the
                    // section.
                    length = read - start;
                    if (length > 0)
                    {
                        written -= length;
                        read -= length;
                        Array.Copy(digits, read, buffer, written, length);
                    }
                    // Moves written and read past the section again, since the backward fill left
                    // them at its start.
                    written += literalWidths[section] + end - start;
                    read = end;
                    if (indexStarts != null)
                    {
                        index = indexStarts[section];
                    }
                }
                else
                {
                    for (int k = 0; k < literals[section].Length; k++)
                    {
                        // Left-to-right sections copy up to the stored gap of digits, then the
                        // literal's index mappings, then its text.
                        length = Math.Min(end - read, literalOffsets[section][k]);
                        if (length > 0)
                        {
                            Array.Copy(digits, read, buffer, written, length);
                            written += length;
                            read += length;
                        }
                        FormatResult literal = literals[section][k].Evaluate(context, TypeCode.Double, 0.0);
                        length = literal.GetIndexCount();
                        for (int m = 0; m < length; m++)
                        {
                            result.SetIndex(index, written + literal.GetIndex(m));
                            index++;
                        }
                        char[] text = literal.GetChars();
                        if (text != null)
                        {
                            Array.Copy(text, 0, buffer, written, text.Length);
                            written += text.Length;
                        }
                    }
                }
            }
            // The tail after the last section with literals is copied unchanged, and the padded
            // buffer becomes the final text.
            Array.Copy(digits, read, buffer, written, digits.Length - read);
            digits = buffer;
        }
        result.SetValue(CellDataType2.String, digits);
    }

    /// <summary>
    /// Replaces each ASCII digit in place with the matching Chinese uppercase numeral. Any other
    /// character, such as a sign or separator, is left as it is.
    /// </summary>
    private void ToFinancialDigits(char[] digits)
    {
        for (int i = 0; i < digits.Length; i++)
        {
            char c = digits[i];
            switch (c)
            {
                case '0':
                    {
                        digits[i] = '零';
                        continue;
                    }
                case '1':
                    {
                        digits[i] = '壹';
                        continue;
                    }
                case '2':
                    {
                        digits[i] = '贰';
                        continue;
                    }
                case '3':
                    {
                        digits[i] = '叁';
                        continue;
                    }
                case '4':
                    {
                        digits[i] = '肆';
                        continue;
                    }
                case '5':
                    {
                        digits[i] = '伍';
                        continue;
                    }
                case '6':
                    {
                        digits[i] = '陆';
                        continue;
                    }
                case '7':
                    {
                        digits[i] = '柒';
                        continue;
                    }
                case '8':
                    {
                        digits[i] = '捌';
                        continue;
                    }
                case '9':
                    {
                        digits[i] = '玖';
                        continue;
                    }
            }
        }
    }

    protected override void Compile(char[] pattern, int start, int end)
    {
        // Separators come from the context's source formatter, so ParseToken can write the right
        // decimal separator into literals.
        ReadSeparators(Context.Source);
        StringBuilder literalText = new StringBuilder(end - start);
        // Preprocess rewrites the pattern range into literalText. The result becomes the new
        // pattern, and the builder is cleared so it can collect literal text.
        Preprocess(pattern, start, end, literalText);
        pattern = literalText.ToString().ToCharArray();
        literalText.Length = 0;
        start = 0;
        end = pattern.Length;
        StringBuilder digitPattern = new StringBuilder(end - start);
        DigitBuffer digitBuffer = new DigitBuffer(Context, literalText, digitPattern);
        ParsePattern(pattern, start, end, digitBuffer);
        // Every section-level table is read only when literals exist; otherwise they stay unset
        // and Render's passes find nothing to do.
        literals = digitBuffer.GetLiterals();
        if (literals != null)
        {
            literalOffsets = digitBuffer.GetLiteralOffsets();
            literalWidths = digitBuffer.GetLiteralWidths();
            literalLength = digitBuffer.GetLiteralLength();
            integerSections = digitBuffer.GetIntegerFlags();
            outputIndexes = digitBuffer.GetOutputIndexes();
            indexStarts = digitBuffer.GetIndexStarts();
            paddings = digitBuffer.GetPaddings();
            for (int section = 0; section < literalOffsets.Length; section++)
            {
                int[] offsets = literalOffsets[section];
                if (offsets == null)
                {
                    continue;
                }
                // Right-to-left sections: for each k in ascending order, entry k is subtracted
                // from entry k-1, so each subtraction still uses an unchanged value. For example,
                // 5,2 becomes 3,2.
                if (integerSections[section])
                {
                    for (int k = 1; k < offsets.Length; k++)
                    {
                        offsets[k - 1] -= offsets[k];
                    }
                }
                else
                {
                    // Left-to-right sections subtract in descending order for the same reason. For
                    // example, 1,4 becomes 1,3.
                    for (int k = offsets.Length - 1; k > 0; k--)
                    {
                        offsets[k] -= offsets[k - 1];
                    }
                }
            }
            if (paddings != null)
            {
                paddingCount = 0;
                for (int i = 0; i < paddings.Length; i++)
                {
                    if (paddings[i] != null)
                    {
                        paddingCount += paddings[i].Length;
                    }
                }
            }
        }
        // With no literals there is a single section, so sectionStarts has only one entry.
        sectionStarts = new int[(literals == null ? 0 : literals.Length) + 1];
        sectionSkips = new int[sectionStarts.Length];
        // The inner formatter sees only digit placeholders, commas and the decimal point gathered
        // in digitPattern.
        digitFormatter = new ScientificFormatter(Context, digitPattern.ToString());
    }

    /// <summary>
    /// Handles one pattern character and returns the index to continue from. Zero and question-mark
    /// placeholders both go into the digit pattern as '#'. The digit buffer records which kind each
    /// one was, and that drives later padding.
    /// </summary>
    protected int ParseToken(char[] pattern, int index, int end, DigitBuffer buffer)
    {
        char current = pattern[index];
        switch (current)
        {
            case '-':
            case '/':
                {
                    return ParseEscaped(pattern, index, end, buffer.GetLiteralBuilder());
                }
            case ',':
                {
                    // A comma becomes a grouping mark only before any decimal point and directly
                    // after a '#' or '0'. In every other place it is literal text.
                    if (PrecisionSettings.DecimalPosition() >= 0 || index <= 0)
                    {
                        buffer.GetLiteralBuilder().Append(',');
                        return index + 1;
                    }
                    char previous = pattern[index - 1];
                    if (previous == '#' || previous == '0')
                    {
                        buffer.GetPatternBuilder().Append(',');
                        return index + 1;
                    }
                    buffer.GetLiteralBuilder().Append(',');
                    return index + 1;
                }
            case '[':
                {
                    return Context.ParseColor(pattern, index, end, buffer.GetLiteralBuilder(), false);
                }
            case '0':
                {
                    buffer.AddDigit(true);
                    buffer.CountDigit();
                    buffer.GetPatternBuilder().Append('#');
                    return index + 1;
                }
            case '#':
                {
                    buffer.CountDigit();
                    buffer.GetPatternBuilder().Append(pattern[index]);
                    return index + 1;
                }
            case '.':
                {
                    // Only the first '.' marks the decimal position; any later one becomes the
                    // locale decimal separator as literal text.
                    if (PrecisionSettings.DecimalPosition() >= 0)
                    {
                        buffer.GetLiteralBuilder().Append(decimalSeparator);
                        return index + 1;
                    }
                    buffer.AddDecimalPoint(true, buffer.GetPatternBuilder().Length);
                    PrecisionSettings.SetDecimalPosition(buffer.GetPatternBuilder().Length);
                    buffer.GetPatternBuilder().Append('.');
                    return index + 1;
                }
            case '?':
                {
                    buffer.AddDigit(false);
                    buffer.CountDigit();
                    buffer.GetPatternBuilder().Append('#');
                    return index + 1;
                }
            default:
                {
                    return ParseEscaped(pattern, index, end, buffer.GetLiteralBuilder());
                }
        }
    }

    protected void ReadSeparators(LocaleFormatter formatter)
    {
        this.decimalSeparator = formatter.GetDateSymbols().DecimalSeparator;
        this.groupSeparator = formatter.GetDateSymbols().GroupSeparator;
    }

    /// <summary>
    /// Applies a new locale by refreshing the separators and passing the formatter to the inner
    /// digit formatter and to every literal in every section.
    /// </summary>
    public override void Format(LocaleFormatter formatter)
    {
        ReadSeparators(formatter);
        this.digitFormatter.Accept(formatter);
        if (this.literals != null)
        {
            for (int i = 0; i < this.literals.Length; i++)
            {
                if (this.literals[i] != null)
                {
                    ExtendedBranch[] array = this.literals[i];
                    for (int j = 0; j < array.Length; j++)
                    {
                        ExtendedBranch literal = array[j];
                        literal.Accept(formatter);
                    }
                }
            }
        }
    }
}
