/*
 * Formats numbers from a pattern that is first rewritten and then copied token by token.
 * ParseFormat runs AnalyzeFormat, which builds a fresh formatInfo from the pattern and writes a
 * rewritten pattern into the builder. It then re-scans that rewritten text through ᜀ into the same
 * builder. When a value is formatted, ᜀ multiplies Int32, Double and DateTime inputs by
 * formatInfo.ᜃ() and passes them to the subclass's WriteValue. formatInfo is assigned only by
 * AnalyzeFormat, so formatting depends on that having run first.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

internal abstract class NumberFormatBase : sprℎ
{
    /// <summary>
    /// Replaced by a new instance at the start of every AnalyzeFormat call, so it reflects only the
    /// most recently analyzed pattern.
    /// </summary>
    protected sprᵖ formatInfo;

    internal NumberFormatBase(sprᢓ owner, string format) : base(owner, format)
    {
    }

    internal double ApplyScaled(double value)
    {
        // Multiplies by formatInfo.ᜃ() before Apply and divides by it afterwards, so Apply sees
        // the scaled number while the result returns on the caller's scale; a zero factor gives
        // NaN or infinity under double arithmetic.
        return (this.Apply(value * this.formatInfo.ᜃ()) / this.formatInfo.ᜃ());
    }

    internal sprᵖ FormatInfo()
    {
        return this.formatInfo;
    }

    protected abstract double Apply(double value);
    /// <summary>
    /// Receives the value already multiplied by formatInfo.ᜃ() and writes it into result.
    /// </summary>
    internal abstract void WriteValue(bfa context, double value, ast result);

    public override ast ᜀ(bfa context, TypeCode typeCode, object value)
    {
        ast item = base.ᜀ(context, typeCode, value);
        // This class writes the value itself only when the base result reports bwp.ᜇ; any other
        // state is returned as the base left it.
        if (item.ᜉ() != bwp.ᜇ)
        {
            return item;
        }
        switch (typeCode)
        {
            case TypeCode.Int32:
                this.WriteValue(context, ((int) value) * this.formatInfo.ᜃ(), item);
                return item;

            case TypeCode.Double:
                this.WriteValue(context, ((double) value) * this.formatInfo.ᜃ(), item);
                return item;

            case TypeCode.DateTime:
                // DateTime is first turned into a double by the base overload, then scaled like
                // the numeric cases.
                this.WriteValue(context, base.ᜀ((DateTime) value) * this.formatInfo.ᜃ(), item);
                return item;
        }
        // Any other type code is handed to the base overload, which fills item.
        base.ᜀ(value, typeCode, item);
        return item;
    }

    /// <summary>
    /// Both passes share one builder: after analysis its content becomes the new input and the
    /// builder is cleared before the copy loop. Each ᜀ call must return an index past the one it
    /// was given, or the loop never ends.
    /// </summary>
    protected void ParseFormat(char[] chars, int index, int end, StringBuilder output)
    {
        this.AnalyzeFormat(chars, index, end, output);
        chars = output.ToString().ToCharArray();
        output.Length = 0;
        index = 0;
        end = chars.Length;
        while (index < end)
        {
            index = this.ᜀ(chars, index, end, output);
        }
    }

    protected void AnalyzeFormat(char[] chars, int index, int end, StringBuilder output)
    {
        string str = "";
        int key = 12;
        this.formatInfo = new sprᵖ();
        int decimals = 0;
        bool percent = false;
        bool afterPoint = false;
        int digitCount = 0;
        // One slot per input character is enough, since each character records at most one
        // position.
        int[] digitPositions = new int[end - index];
        while (index < end)
        {
            char ch = chars[index];
            switch (ch)
            {
                case '#':
                case '?':
                    // While formatInfo.ᜂ() is negative, each placeholder's offset in output is
                    // recorded so that separators or a prefix can later be inserted before it.
                    if (this.formatInfo.ᜂ() < 0)
                    {
                        if (this.formatInfo.ᜃ() < 1.0)
                        {
                            this.formatInfo.ᜁ(true);
                        }
                        digitPositions[digitCount] = output.Length;
                        digitCount++;
                    }
                    else if (afterPoint)
                    {
                        decimals++;
                    }
                    // Every digit placeholder stores 1.0 through ᜀ(double), so commas that only
                    // separate digits, as in "#,##0", leave no lasting 0.001 step.
                    this.formatInfo.ᜀ(1.0);
                    break;

                case '0':
                    if (afterPoint)
                    {
                        decimals++;
                        this.formatInfo.ᜀ(false);
                    }
                    else if (this.formatInfo.ᜂ() < 0)
                    {
                        this.formatInfo.ᜂ(false);
                        if (this.formatInfo.ᜃ() < 1.0)
                        {
                            this.formatInfo.ᜁ(true);
                        }
                        digitPositions[digitCount] = output.Length;
                        digitCount++;
                    }
                    this.formatInfo.ᜀ(1.0);
                    break;

                case ',':
                    // A comma right after '#' or '0' is dropped from output, and it and each comma
                    // directly following it apply one 0.001 step; in "0,," both commas are
                    // consumed this way. A comma after any other character is copied as text.
                    if ((index > 0) && ((chars[index - 1] == '#') || (chars[index - 1] == '0')))
                    {
                        index++;
                        this.formatInfo.ᜀ(this.formatInfo.ᜃ() * 0.001);
                        while ((index < end) && (chars[index] == ','))
                        {
                            this.formatInfo.ᜀ(this.formatInfo.ᜃ() * 0.001);
                            index++;
                        }
                        continue;
                    }
                    break;

                case '.':
                    if (this.formatInfo.ᜂ() < 0)
                    {
                        this.formatInfo.ᜃ(output.Length);
                        afterPoint = true;
                    }
                    break;

                // Both '/' and an exponent marker cancel an earlier '%' and end the decimal
                // section.
                case '/':
                    percent = false;
                    afterPoint = false;
                    break;

                case '%':
                    percent = true;
                    break;

                case 'E':
                case 'e':
                    // Records the exponent marker's offset in output.
                    this.formatInfo.ᜁ(output.Length);
                    percent = false;
                    afterPoint = false;
                    break;

                default:
                    // Other characters go to ᜃ, which appends what it needs and returns the next
                    // index; continue skips the shared append below.
                    index = this.ᜃ(chars, index, end, output);
                    continue;
            }
            output.Append(chars[index]);
            index++;
        }
        // Only a '%' not later cancelled by '/' or 'E' multiplies the factor by 100.
        if (percent)
        {
            this.formatInfo.ᜀ(this.formatInfo.ᜃ() * 100.0);
        }
        this.formatInfo.ᜂ(decimals);
        // The grouping and prefix steps below run only when formatInfo.ᜅ() is true.
        if (!this.formatInfo.ᜅ())
        {
            return;
        }
        if (digitCount >= 4)
        {
            // With four or more recorded placeholders, commas go in every three positions counted
            // from the right, working right to left so lower offsets stay valid; for "#######"
            // insertions at positions 4 then 1 give "#,###,###".
            for (digitCount -= 3; digitCount > 0; digitCount -= 3)
            {
                output.Insert(digitPositions[digitCount], ',');
            }
            return;
        }
        switch (digitCount)
        {
            case 1:
                str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;

            case 2:
                str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;

            default:
                str = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
                break;
        }
        // With fewer than four recorded placeholders, the string chosen above is inserted before
        // the first recorded one.
        output.Insert(digitPositions[0], str);
    }

    public override bwp ᜍ()
    {
        return bwp.ᜂ;
    }

    protected override int ᜀ(char[] chars, int index, int end, StringBuilder output)
    {
        // In the second pass these pattern characters are copied one at a time; anything else is
        // left to the base implementation.
        switch (chars[index])
        {
            case '#':
            case '+':
            case ',':
            case '-':
            case '.':
            case '0':
            case 'E':
            case 'e':
                output.Append(chars[index]);
                index++;
                return index;
        }
        index = base.ᜀ(chars, index, end, output);
        return index;
    }
}
