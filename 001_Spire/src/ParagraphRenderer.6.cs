using System;
using System.Text;
using System.Collections;

using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class ParagraphRenderer {
    /// <summary>
    /// Produces one bullet string per piece of each paragraph's text after splitting on
    /// SeparatorChars, so the result can be longer than the input. Null entries are kept for empty
    /// pieces and for pieces without a symbol or numbered bullet. Depth indexes arrays of size 10,
    /// so every Depth must be 0 through 9.
    /// </summary>
    internal static String[] BuildBulletTexts(TextParagraph[] A_0){
        var w = new ArrayList(A_0.Length);
        // Running number per depth. It persists across paragraphs so numbering continues until a
        // restart condition is met.
        var num = new int[10];
        // Last paragraph seen at each depth. It is set in the same step as paragraph, so whenever
        // an entry here is non-null, paragraph is non-null too.
        var textParagraph = new TextParagraph[10];
        TextParagraph paragraph = null;
        for (var index = 0; index < A_0.Length; index++) {
            var paragraph2 = A_0[index];
            var paragraphProperties = paragraph2.ParagraphProperties;
            var strArray = paragraph2.TextInternal.Split(SeparatorChars);
            for (var num3 = 0; num3 < strArray.Length; num3++) {
                if (strArray[num3].Length == 0) {
                    w.Add(null);
                    continue;
                }
                switch (paragraphProperties.TextTextBulletType) {
                    case TextBulletType.Symbol:
                        w.Add(new string(((char) paragraphProperties.ckc), 1));
                        break;
                    case TextBulletType.Numbered:
                        var paragraph3 = textParagraph[(int) paragraph2.Depth];
                        // The null test on paragraph3 short-circuits before paragraph.Depth is
                        // read. The count restarts at ckg when the piece goes deeper than the
                        // previous piece, or when the prior paragraph at this depth lacks a
                        // bullet, has cjz other than Numbered, or has a different ckh or ckg. For
                        // example, three Numbered depth-0 paragraphs with ckg 1 give 1, 2, 3;
                        // moving from depth 0 to depth 1 restarts depth 1.
                        if ((paragraph3 == null) || (paragraph2.Depth > paragraph.Depth) || !paragraph3.HasBullet || (paragraph3.ParagraphProperties.cjz != TextBulletType.Numbered) || (paragraphProperties.ckh != paragraph3.ParagraphProperties.ckh) || (paragraphProperties.ckg != paragraph3.ParagraphProperties.ckg)) {
                            num[(int) paragraph2.Depth] = paragraphProperties.ckg;
                        } else {
                            num[(int) paragraph2.Depth]++;
                        }
                        var builder = new StringBuilder();
                        var formatter = DefaultBulletStyle;
                        // The cast to sbyte turns values above 127 negative, so they fail both
                        // range checks and fall back to DefaultBulletStyle with no format.
                        int id = (sbyte) paragraphProperties.ckh;
                        if ((id >= 0) && (id < BulletFormatters.Length)) {
                            formatter = BulletFormatters[id];
                        }
                        if ((id >= 0) && (id < FontNameAliases.Length)) {
                            // FontNameAliases[id] serves as the format string, and the formatted
                            // number fills its placeholder.
                            builder.AppendFormat(FontNameAliases[id], formatter.Invoke(num[(int) paragraph2.Depth]));
                        } else {
                            builder.Append(formatter.Invoke(num[(int) paragraph2.Depth]));
                        }
                        w.Add(builder.ToString());
                        break;
                    default:
                        w.Add(null);
                        break;
                }
                // Only non-empty pieces reach here, because empty ones continue above. Pieces of
                // any bullet type update the history, which is what the next Numbered piece
                // compares against.
                textParagraph[(int) paragraph2.Depth] = paragraph = paragraph2;
            }
        }
        // The typed array keeps the null entries in their positions.
        return (string[]) w.ToArray(typeof(String));
    }
    
    /// <summary>
    /// Maps 1..26 to a..z, then repeats the letter. For example, 27 gives A_0 = 26, index 0 and
    /// count 2, which is "aa"; 28 gives "bb".
    /// </summary>
    private static String ToLowerLetters(int A_0) {
        A_0--;
        char ch = (char) (0x61 + (A_0 % 0x1a));
        A_0 = (A_0 / 0x1a) + 1;
        return new String(ch, A_0);
    }

    /// <summary>
    /// Values 1 to 10 map to the single character at 0x245f plus the value, 0x2460 through 0x2469.
    /// Values above 10 fall back to decimal, and zero or negative values throw.
    /// </summary>
    private static String ToCircledNumber(int A_0) {
        if ((A_0 > 0) && (A_0 <= 10)) {
            return ((char) (A_0 + 0x245f)).ToString();
        }
        if (A_0 <= 10) {
            throw new ArgumentException(TextLineFormatCollection.b("⳸եᫀ჎뇠ﯢ灤\ud878\ud9fc", 7));
        }
        return ToDecimalString(A_0);
    }

    private static String ToUpperLetters(int A_0) {
        A_0--;
        char ch = (char) (0x41 + (A_0 % 0x1a));
        A_0 = (A_0 / 0x1a) + 1;
        return new String(ch, A_0);
    }

    private static String ToDecimalString(int A_0) {
        return A_0.ToString();
    }

    /// <summary>
    /// Greedy conversion from the largest unit down. Repeatable units (m, c, x, i) are appended by
    /// count, and the subtractive steps at 900, 400, 90, 40, 9 and 4 append fetched strings. Zero
    /// yields an empty string.
    /// </summary>
    private static String ToLowerRoman(int A_0) {
        if (A_0 < 0) {
            throw new ArgumentException(TextLineFormatCollection.b("ൺីᄖл萘쬚\ud865\udf12槰撼", 11));
        }
        var builder = new StringBuilder();
        if (A_0 >= 0x3e8) {
            builder.Append('m', A_0 / 0x3e8);
            A_0 %= 0x3e8;
        }
        if (A_0 >= 900) {
            builder.Append(TextLineFormatCollection.b("琺", 11));
            A_0 -= 900;
        }
        if (A_0 >= 500) {
            builder.Append('d');
            A_0 -= 500;
        }
        if (A_0 >= 400) {
            builder.Append(TextLineFormatCollection.b("⌺㩼毾Ȁ", 11));
            A_0 -= 400;
        }
        if (A_0 >= 100) {
            builder.Append('c', A_0 / 100);
            A_0 %= 100;
        }
        if (A_0 >= 90) {
            builder.Append(TextLineFormatCollection.b("㣺毠翂ꃄ\u0002", 11));
            A_0 -= 90;
        }
        if (A_0 >= 50) {
            builder.Append('l');
            A_0 -= 50;
        }
        if (A_0 >= 40) {
            builder.Append(TextLineFormatCollection.b("麺摠杂䡄\u0003", 11));
            A_0 -= 40;
        }
        if (A_0 >= 10) {
            builder.Append('x', A_0 / 10);
            A_0 %= 10;
        }
        if (A_0 >= 9) {
            builder.Append(TextLineFormatCollection.b("", 11));
            A_0 -= 9;
        }
        if (A_0 >= 5) {
            builder.Append('v');
            A_0 -= 5;
        }
        if (A_0 >= 4) {
            builder.Append(TextLineFormatCollection.b("", 11));
            A_0 -= 4;
        }
        if (A_0 >= 1) {
            builder.Append('i', A_0);
        }
        return builder.ToString();
    }

    /// <summary>
    /// Same steps as ToLowerRoman with capitals. For example, 2768 becomes MM, then D (268 left),
    /// CC (68), L (18), X (8), V (3), III, giving "MMDCCLXVIII".
    /// </summary>
    private static String ToUpperRoman(int A_0) {
        if (A_0 < 0) {
            throw new ArgumentException(TextLineFormatCollection.b("଱ᄍ딳韛\ud855\udc9d\ud947\udd2fػ崉", 1));
        }
        var builder = new StringBuilder();
        if (A_0 >= 0x3e8) {
            builder.Append('M', A_0 / 0x3e8);
            A_0 %= 0x3e8;
        }
        if (A_0 >= 900) {
            builder.Append(TextLineFormatCollection.b("ɿ", 1));
            A_0 -= 900;
        }
        if (A_0 >= 500) {
            builder.Append('D');
            A_0 -= 500;
        }
        if (A_0 >= 400) {
            builder.Append(TextLineFormatCollection.b(" ", 1));
            A_0 -= 400;
        }
        if (A_0 >= 100) {
            builder.Append('C', A_0 / 100);
            A_0 %= 100;
        }
        if (A_0 >= 90) {
            builder.Append(TextLineFormatCollection.b("Z", 1));
            A_0 -= 90;
        }
        if (A_0 >= 50) {
            builder.Append('L');
            A_0 -= 50;
        }
        if (A_0 >= 40) {
            builder.Append(TextLineFormatCollection.b("l", 1));
            A_0 -= 40;
        }
        if (A_0 >= 10) {
            builder.Append('X', A_0 / 10);
            A_0 %= 10;
        }
        if (A_0 >= 9) {
            builder.Append(TextLineFormatCollection.b("", 1));
            A_0 -= 9;
        }
        if (A_0 >= 5) {
            builder.Append('V');
            A_0 -= 5;
        }
        if (A_0 >= 4) {
            builder.Append(TextLineFormatCollection.b("", 1));
            A_0 -= 4;
        }
        if (A_0 >= 1) {
            builder.Append('I', A_0);
        }
        return builder.ToString();
    }

    /// <summary>
    /// DigitSymbols needs at least 11 entries: 0 to 9 for digits and 10 for the tens marker. From
    /// 100 up, each decimal digit is mapped on its own. Below 100, for example, 23 gives
    /// DigitSymbols[2], DigitSymbols[10], DigitSymbols[3]; 10 gives only DigitSymbols[10]; and 0
    /// gives "".
    /// </summary>
    private static String ToDigitSymbols(int A_0) {
        String str;
        if (A_0 >= 100) {
            str = ToDecimalString(A_0);
            Char[] chArray = str.ToCharArray();
            for (var index = 0; index < chArray.Length; index++) {
                chArray[index] = DigitSymbols[chArray[index] - '0'];
            }
            return new String(chArray);
        }
        var num2 = A_0 / 10;
        if (num2 > 1) {
            str = DigitSymbols[num2].ToString() + DigitSymbols[10];
        } else if (num2 == 1) {
            str = DigitSymbols[10].ToString();
        } else {
            str = "";
        }
        A_0 %= 10;
        if (A_0 > 0) {
            str = str + DigitSymbols[A_0];
        }
        return str;
    }
    
    /// <summary>
    /// A negative A_0 is returned as its magnitude without scaling. Otherwise A_0 is read as a
    /// percentage: 150 with A_1 = 0.2 gives 1.3, which is passed to aeqe with bounds 0 and positive
    /// infinity and then multiplied by A_2.
    /// </summary>
    private static float ComputeScaledValue(float A_0, float A_1, float A_2, int A_3) {
        if (A_0 < 0f) {
            return -A_0;
        }
        var num3 = ErrorLogger.aeqe((A_0 / 100f) - A_1, 0f, float.PositiveInfinity);
        return (A_2 * num3);
    }

    /// <summary>
    /// A range with a Click or MouseOver action is always drawn with a single underline, whatever
    /// its own TextUnderlineType says.
    /// </summary>
    private static TextUnderlineType GetUnderlineType(DefaultTextRangeProperties A_0) {
        if (A_0.Click != null) {
            return TextUnderlineType.Single;
        }
        if (A_0.MouseOver != null) {
            return TextUnderlineType.Single;
        }
        return A_0.TextUnderlineType;
    }
}
