/*
 * Turns an integer into Hebrew letter numerals. ToHebrewNumeral peels off the billions, millions
 * and thousands groups and the remainder, and passes each group to AppendGroup, putting a geresh
 * after each higher group. AppendGroup writes letters from the three static tables set by the
 * static constructor. The result then gets a final quotation or apostrophe mark.
 */
using System.Text;
using Spire.Presentation.Collections;

internal class HebrewNumberFormatter : INumberingFormatter
{
    public static readonly HebrewNumberFormatter Instance;
    private static char[] hundreds;
    private static char[] tens;
    private static char[] units;

    private void AppendGroup(StringBuilder builder, int value)
    {
        int num = value / 100;
        // Hundreds above 400 are written as repeated 400 letters. For example, 900 gives ת, then
        // ת, then ק for the remaining 100.
        while (num > 4)
        {
            builder.Append(hundreds[3]);
            num -= 4;
        }
        if (num > 0)
        {
            builder.Append(hundreds[num - 1]);
        }
        value %= 100;
        // Remainders of 15 and 16 are written as a fixed string from TextLineFormatCollection.b
        // instead of a tens and a units letter, and the method returns at once.
        if (value == 15 || value == 16)
        {
            builder.Append((value != 15) ? TextLineFormatCollection.b("", 5) : TextLineFormatCollection.b("", 5));
            return;
        }
        num = value / 10;
        if (num > 0)
        {
            builder.Append(tens[num - 1]);
        }
        num = value % 10;
        if (num > 0)
        {
            builder.Append(units[num - 1]);
        }
    }

    /// <summary>
    /// Forwards the interface's formatting call to ToHebrewNumeral with the same arguments.
    /// </summary>
    string FieldFormatter.__n5feceb66ffc86f38d952786c(string format, int value) { return ToHebrewNumeral(format, value); }

    public string ToHebrewNumeral(string format, int number)
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (number > 1000000000)
        {
            this.AppendGroup(stringBuilder, number / 1000000000);
            stringBuilder.Append('׳');
        }
        number %= 1000000000;
        if (number > 1000000)
        {
            this.AppendGroup(stringBuilder, number / 1000000);
            stringBuilder.Append('׳');
        }
        number %= 1000000;
        if (number > 1000)
        {
            this.AppendGroup(stringBuilder, number / 1000);
            stringBuilder.Append('׳');
        }
        number %= 1000;
        if (number > 0)
        {
            this.AppendGroup(stringBuilder, number);
        }
        // For example, 123 becomes קכ"ג and 5 becomes ה'. Geresh separators count towards this
        // length.
        if (stringBuilder.Length >= 2)
        {
            stringBuilder.Insert(stringBuilder.Length - 1, '"');
        }
        else
        {
            stringBuilder.Append('\'');
        }
        return stringBuilder.ToString();
    }

    public HebrewNumberFormatter()
    {
    }

    /// <summary>
    /// Index i of each table holds the letter for (i+1) hundreds, tens or units.
    /// </summary>
    static HebrewNumberFormatter()
    {
        Instance = new HebrewNumberFormatter();
        hundreds = new char[] { 'ק', 'ר', 'ש', 'ת' };
        tens = new char[] { 'י', 'כ', 'ל', 'מ', 'נ', 'ס', 'ע', 'פ', 'צ' };
        units = new char[] { 'א', 'ב', 'ג', 'ד', 'ה', 'ו', 'ז', 'ח', 'ט' };
    }
}
