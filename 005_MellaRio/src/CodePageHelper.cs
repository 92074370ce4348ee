/*
 * Maps charset numbers to code pages, and detects a text encoding from a leading byte order mark.
 * GetCodePage looks the charset up in a table that the static constructor builds once, and it
 * falls back to the caller's default. DetectEncoding tests the marks against the start of the data
 * in the fixed order of byteOrderMarks. It returns the paired entry of bomEncodings for the first
 * mark that matches.
 */
using System.Collections;
using System.Text;

internal class CodePageHelper
{
    /// <summary>
    /// This value is not a key in charSetToCodePage, so GetCodePage(SymbolCharSet, d) returns d.
    /// </summary>
    public const int SymbolCharSet = 2;
    public const int CodePageDosUs = 437;
    public const int CodePageDosLatin = 850;
    public const int CodePageUnicode = 1200;
    public const int CodePageBigEndianUnicode = 1201;
    public const int CodePageWindowsLatin = 1252;
    public const int CodePageMacRoman = 10000;
    public const int CodePageUtf32 = 12000;
    public const int CodePageUtf32BigEndian = 12001;
    public const int CodePageUtf7 = 65000;
    public const int CodePageUtf8 = 65001;

    private static readonly Hashtable charSetToCodePage;
    private static readonly byte[] utf7Bom;
    private static readonly byte[] utf8Bom;
    private static readonly byte[] utf16LittleEndianBom;
    private static readonly byte[] utf16BigEndianBom;
    private static readonly byte[] utf32LittleEndianBom;
    private static readonly byte[] utf32BigEndianBom;
    /// <summary>
    /// Parallel to bomEncodings: the mark at index i selects the encoding at index i, so both
    /// arrays must keep the same order and length.
    /// </summary>
    private static readonly byte[][] byteOrderMarks;
    private static readonly Encoding[] bomEncodings;

    private CodePageHelper()
    {
    }

    /// <summary>
    /// Example: GetCodePage(0, 437) returns 1252 from the table, while GetCodePage(3, 437) finds no
    /// entry and returns 437.
    /// </summary>
    public static int GetCodePage(int charSet, int defaultCodePage)
    {
        // The Hashtable indexer yields null for an absent key instead of throwing, and that null
        // is how the fallback is detected.
        object codePage = charSetToCodePage[charSet];
        if (codePage == null)
        {
            return defaultCodePage;
        }
        return (int)codePage;
    }

    /// <summary>
    /// Returns null and sets bomLength to 0 when no mark matches. Only the first length bytes of
    /// data are considered, so any mark longer than length is skipped.
    /// </summary>
    public static Encoding DetectEncoding(byte[] data, int length, out int bomLength)
    {
        Encoding encoding = null;
        bomLength = 0;
        for (int i = 0; i < byteOrderMarks.Length; i++)
        {
            // The first match ends the scan, so earlier marks take precedence.
            if (encoding != null)
            {
                break;
            }

            byte[] bom = byteOrderMarks[i];
            int size = bom.Length;
            if (size > length)
            {
                continue;
            }

            bool matches = true;
            for (int j = 0; j < size; j++)
            {
                if (bom[j] != data[j])
                {
                    matches = false;
                    break;
                }
            }

            if (matches)
            {
                encoding = bomEncodings[i];
                bomLength = size;
            }
        }
        return encoding;
    }

    static CodePageHelper()
    {
        utf7Bom = new byte[] { 43, 47, 118, 56, 45 };
        utf8Bom = new byte[] { 239, 187, 191 };
        utf16LittleEndianBom = new byte[] { 255, 254 };
        utf16BigEndianBom = new byte[] { 254, 255 };
        utf32LittleEndianBom = new byte[] { 255, 254, 0, 0 };
        utf32BigEndianBom = new byte[] { 0, 0, 254, 255 };

        // Order matters because the four-byte mark 255,254,0,0 begins with the two-byte mark
        // 255,254, so the longer mark must be tested first. With data 255,254,0,0 and length 4,
        // the result is UTF32 with bomLength 4. With length 3, the four-byte mark is skipped, and
        // Unicode is returned with bomLength 2.
        byteOrderMarks = new byte[][]
        {
            utf8Bom,
            utf7Bom,
            utf32LittleEndianBom,
            utf32BigEndianBom,
            utf16LittleEndianBom,
            utf16BigEndianBom
        };

        bomEncodings = new Encoding[]
        {
            Encoding.UTF8,
            Encoding.UTF7,
            Encoding.UTF32,
            Encoding.GetEncoding(CodePageUtf32BigEndian),
            Encoding.Unicode,
            Encoding.BigEndianUnicode
        };

        charSetToCodePage = new Hashtable();
        charSetToCodePage.Add(0, CodePageWindowsLatin);
        charSetToCodePage.Add(1, CodePageWindowsLatin);
        charSetToCodePage.Add(77, CodePageMacRoman);
        charSetToCodePage.Add(78, 10001);
        charSetToCodePage.Add(79, 10003);
        charSetToCodePage.Add(80, 10008);
        charSetToCodePage.Add(81, 10002);
        charSetToCodePage.Add(83, 10005);
        charSetToCodePage.Add(84, 10004);
        charSetToCodePage.Add(85, 10006);
        charSetToCodePage.Add(86, 10081);
        charSetToCodePage.Add(87, 10021);
        charSetToCodePage.Add(88, 10029);
        charSetToCodePage.Add(89, 10007);
        charSetToCodePage.Add(128, 932);
        charSetToCodePage.Add(129, 949);
        charSetToCodePage.Add(130, 1361);
        charSetToCodePage.Add(134, 936);
        charSetToCodePage.Add(136, 950);
        charSetToCodePage.Add(161, 1253);
        charSetToCodePage.Add(162, 1254);
        charSetToCodePage.Add(163, 1258);
        charSetToCodePage.Add(177, 1255);
        charSetToCodePage.Add(178, 1256);
        charSetToCodePage.Add(186, 1257);
        charSetToCodePage.Add(204, 1251);
        charSetToCodePage.Add(222, 874);
        charSetToCodePage.Add(238, 1250);
        charSetToCodePage.Add(254, CodePageDosUs);
        charSetToCodePage.Add(255, CodePageDosLatin);
    }

    /// <summary>
    /// Returns the same array that detection uses, so callers must not modify its contents.
    /// </summary>
    public static byte[] Utf7Bom
    {
        get
        {
            return utf7Bom;
        }
    }
}
