using System;
using System.Text;

internal class ScientificFormatter : NumberFormatBase
{
    /// <summary>
    /// Loads settings from class938_0 so the culture and the inserted character are set before any
    /// value is written.
    /// </summary>
    internal ScientificFormatter(Container container, string format) : base(container, format)
    {
        ApplySettings(class938_0.method_2());
    }

    protected override void ParseText(char[] chars, int start, int end)
    {
        // Resets the E/decimal marker so each parse starts with nothing seen.
        int_0 = -1;
        StringBuilder stringBuilder = new StringBuilder(end - start + 1);
        method_7(chars, start, end, stringBuilder);
        string_0 = stringBuilder.ToString();
        // When the marker ends above 1, a second pattern is built: "#" plus the tail of string_0
        // from its '.' or its 'E'.
        if (int_0 > 1)
        {
            if (class953_0.method_4() > -1)
            {
                string_1 = "#" + string_0.Substring(string_0.IndexOf('.'));
            }
            else
            {
                string_1 = "#" + string_0.Substring(string_0.IndexOf('E'));
            }
        }
    }

    /// <summary>
    /// Tracks the first 'E' and any '.' before it in int_0, encoding a '.' position as -position-2
    /// until an 'E' arrives.
    /// </summary>
    protected override int ConsumeCharacter(char[] chars, int start, int end, StringBuilder builder)
    {
        switch (chars[start])
        {
            case 'E':
            case 'e':
                if (int_0 >= 0)
                {
                    return base.ConsumeCharacter(chars, start, end, builder);
                }

                if (int_0 == -1)
                {
                    int_0 = builder.Length;
                }
                else
                {
                    // A '.' came first, so this decodes its position back; for "0.00E+00", '.' at
                    // 1 gives -3, then 'E' turns it into 1.
                    int_0 = -int_0 - 2;
                }

                builder.Append('E');
                // Steps past the 'E' itself and returns the next index to read.
                start++;
                break;
            case '.':
                if (int_0 == -1)
                {
                    int_0 = -builder.Length - 2;
                }

                return base.ConsumeCharacter(chars, start, end, builder);
            default:
                return base.ConsumeCharacter(chars, start, end, builder);
        }

        return start;
    }

    protected override double RoundToPrecision(double value)
    {
        // Zero is returned unchanged without reaching the rounder.
        if (value == 0.0)
        {
            return 0.0;
        }

        return NumberRounder.smethod_1(value, class953_0.method_2());
    }

    internal override void WriteValue(FormatArgs args, double value, FormatResult4 result)
    {
        string text = null;
        // For 1234, (int)Log10 is 3, so string_1 is used when int_0 is at least 3.
        if (int_0 > 1 && value != 0.0 && Math.Abs((int)Math.Log10(Math.Abs(value))) <= int_0)
        {
            text = value.ToString(string_1, cultureInfo_0);
        }

        if (text == null)
        {
            text = value.ToString(string_0, cultureInfo_0);
        }

        // Adds char_0 once, when it is missing: before the 'E' if an 'E' marker was stored,
        // otherwise at the end.
        if (class953_0.method_4() > -1 && text.IndexOf(char_0) < 0)
        {
            if (int_0 > -1)
            {
                int num = text.IndexOf('E');
                text = text.Substring(0, num) + char_0.ToString() + text.Substring(num);
            }
            else
            {
                text += char_0.ToString();
            }
        }

        result.method_1(FormatPartKind.Scaled, text);
    }

    private void ApplySettings(FormatSettings2 settings)
    {
        cultureInfo_0 = settings.method_2();
        char_0 = settings.method_11().method_3();
    }

    public override void Configure(FormatSettings2 settings)
    {
        ApplySettings(settings);
    }
}
