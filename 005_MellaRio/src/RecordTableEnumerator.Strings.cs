// The string-decoder methods that the part's code calls to read its hidden strings. By the project's
// rules (DEVELOPERS.md) they decode nothing: each returns its argument unchanged, so the code compiles.

internal partial class RecordTableEnumerator
{
    internal static string b(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string GetString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string Decode(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string DecodeString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string DecodeText(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string Decrypt(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string DecryptString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string GetText(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string getString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string ResolveString(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string Resolve(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string GetName(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string AD(string A_0, int A_1)
    {
        return A_0;
    }

    internal static string b(int A_0, int A_1)
    {
        return A_0.ToString();
    }

    internal static string GetString(int A_0, int A_1)
    {
        return A_0.ToString();
    }

    internal static string lp(string A_0)
    {
        return A_0;
    }

    internal static string GetResourceString(string A_0)
    {
        return A_0;
    }
}

namespace MellaRio.Core.Spreadsheet
{
    internal partial class RecordTableEnumerator
    {
        internal static string b(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decode(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decrypt(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecryptString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string getString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string ResolveString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Resolve(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetName(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string AD(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string b(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string GetString(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string lp(string A_0)
        {
            return A_0;
        }

        internal static string GetResourceString(string A_0)
        {
            return A_0;
        }
    }
}

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class RecordTableEnumerator
    {
        internal static string b(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decode(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decrypt(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecryptString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string getString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string ResolveString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Resolve(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetName(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string AD(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string b(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string GetString(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string lp(string A_0)
        {
            return A_0;
        }

        internal static string GetResourceString(string A_0)
        {
            return A_0;
        }
    }
}

namespace MellaRio.Base.Spreadsheet.Collections
{
    internal partial class RecordTableEnumerator
    {
        internal static string b(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decode(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecodeText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Decrypt(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string DecryptString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetText(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string getString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string ResolveString(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string Resolve(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string GetName(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string AD(string A_0, int A_1)
        {
            return A_0;
        }

        internal static string b(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string GetString(int A_0, int A_1)
        {
            return A_0.ToString();
        }

        internal static string lp(string A_0)
        {
            return A_0;
        }

        internal static string GetResourceString(string A_0)
        {
            return A_0;
        }
    }
}
