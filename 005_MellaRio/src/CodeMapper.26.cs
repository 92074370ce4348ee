/*
 * Builds strings for the class: it places an integer between fixed text pieces, resolves a
 * relative path against a base path, and sets shared flags and text fields once before first use.
 */
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CodeMapper
{
    internal static string FormatWrapped(int value)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(RecordTableEnumerator.b("…", 14));
        stringBuilder.Append(value);
        stringBuilder.Append(RecordTableEnumerator.b("…", 14));
        stringBuilder.Append(RecordTableEnumerator.b("…", 14));
        return stringBuilder.ToString();
    }

    internal static string ResolveRelativePath(string basePath, string relativePath)
    {
        // An empty relativePath throws here, since index 0 does not exist.
        char first = relativePath[0];
        if (first == '/' || first == '\\')
        {
            return relativePath;
        }
        if (first != '.')
        {
            return basePath + relativePath;
        }
        int levels = 0;
        int num2 = 0;
        // Counts leading "../" or "..\" groups; a group also needs at least one character after
        // it.
        while (num2 + 3 < relativePath.Length
            && relativePath[num2] == '.'
            && relativePath[num2 + 1] == '.'
            && (relativePath[num2 + 2] == '/' || relativePath[num2 + 2] == '\\'))
        {
            num2 += 3;
            levels++;
        }
        // Each separator found from the end uses up one level, so base "a/b/c/" with "../x" gives
        // "a/b/x".
        for (int num = basePath.Length - 1; num >= 0; num--)
        {
            if (basePath[num] == '/' || basePath[num] == '\\')
            {
                levels--;
                if (levels < 0)
                {
                    return basePath.Substring(0, num + 1) + relativePath.Substring(num2);
                }
            }
        }
        // Reached when the base has too few separators for the levels asked.
        return relativePath;
    }

    static CodeMapper()
    {
        amca = true;
        EnableNormalization = true;
        PrefixText = RecordTableEnumerator.b("Å6ïLCÕ+D£ëGMÇì", 2);
        amcd = RecordTableEnumerator.b("©BùO@Ùû,L", 2);
        amce = RecordTableEnumerator.b("©BùO@Ïë>OMÜ", 2);
        MarkerText = RecordTableEnumerator.b("ÅæïLAÙ", 2);
    }
}
