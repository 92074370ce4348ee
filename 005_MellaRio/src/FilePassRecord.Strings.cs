// The string-decoder methods that the part's code calls to read its hidden strings. By the project's
// rules (DEVELOPERS.md) they decode nothing: each returns its argument unchanged, so the code compiles.

internal partial class FilePassRecord
{
    internal static string b(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string GetString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string DecodeString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string DecryptString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string ResolveString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string GetString(int A_0, int A_1)
    {
        return A_0.ToString();
    }
}
