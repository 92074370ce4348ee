/*
 * Resolves spreadsheet function names to shared CachedItem instances, each pairing a name with its
 * FormatInfo. Built-in functions are found through the codesByName table and built lazily per code
 * into the cache array, while user-registered functions live in customByName under uppercase keys.
 * FindByName tries the exact name against both tables first, then retries with a normalized form.
 * The instance methods classify the item by looking its name up again in codesByName on every
 * call.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System.Collections;
internal partial class CachedItem
{
    /// <summary>
    /// Maps names to boxed FunctionCode values, which are cast back to the enum or to an int index.
    /// </summary>
    private static Hashtable codesByName;
    /// <summary>
    /// Maps uppercase names to prebuilt CachedItem instances added by Register.
    /// </summary>
    private static Hashtable customByName;
    /// <summary>
    /// Indexed by FunctionCode value and filled on demand by GetByIndex.
    /// </summary>
    private static CachedItem[] cache;
    private string name;
    private FormatInfo info;
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        return name;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FunctionCode LookupCode()
    {
        // Hashtable yields null for a missing key, so unregistered names fall through to Unknown.
        object code = codesByName[name];
        if (code == null)
        {
            return FunctionCode.Unknown;
        }
        return (FunctionCode)code;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public FormatInfo Info()
    {
        return info;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsValid()
    {
        FunctionCode code = LookupCode();
        if (code == FunctionCode.Unknown)
        {
            return false;
        }

        // For example, code 379 is valid and 380 is not.
        return (int)code < 380;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsSupported()
    {
        switch (LookupCode())
        {
            case FunctionCode.Cell:
            case FunctionCode.Indirect:
            case FunctionCode.Rand:
            case FunctionCode.Now:
            case FunctionCode.Today:
            case FunctionCode.Offset:
                {
                    return true;
                }
        }

        return false;
    }

    public string ToDisplayString(EvalContext context)
    {
        switch (LookupCode())
        {
            case FunctionCode.Dbcs:
                {
                    // Only for Dbcs does the display text depend on the token kind; every other
                    // case returns the stored name.
                    switch (context.GetTokenKind())
                    {
                        case TokenKind2.Reference:
                        case TokenKind2.Area:
                        case TokenKind2.Reference3D:
                        case TokenKind2.Area3D:
                        case TokenKind2.Name:
                        case TokenKind2.NameX:
                            {
                                return RecordTableEnumerator.b("", 9);
                            }
                    }

                    break;
                }
        }

        return name;
    }

    public static CachedItem GetByIndex(int index)
    {
        // Indexes at or beyond the array length return null rather than throwing.
        if (index < cache.Length)
        {
            if (cache[index] == null)
            {
                // Double-checked locking: the second null test stops two threads that both saw an
                // empty slot from each building an instance.
                lock (cache)
                {
                    if (cache[index] == null)
                    {
                        cache[index] = FromCode((FunctionCode)index);
                    }
                }
            }

            return cache[index];
        }

        return null;
    }

    public static CachedItem FindByName(string functionName)
    {
        object found = codesByName[functionName];
        if (found != null)
        {
            return GetByIndex((int)found);
        }

        found = customByName[functionName];
        if (found != null)
        {
            return (CachedItem)found;
        }

        // For example, "myFunc" registered as "MYFUNC" misses both exact lookups and is found here
        // after uppercasing.
        string upper = functionName.ToUpper();
        if (upper.StartsWith(RecordTableEnumerator.b("", 12)))
        {
            // Drops the first six characters once the uppercased name begins with the fixed
            // prefix.
            upper = upper.Substring(6);
        }

        // An unchanged name would only repeat the failed lookups above.
        if (upper == functionName)
        {
            return null;
        }

        functionName = upper;
        found = codesByName[functionName];
        if (found != null)
        {
            return GetByIndex((int)found);
        }

        found = customByName[functionName];
        if (found != null)
        {
            return (CachedItem)found;
        }

        return null;
    }

    public static CachedItem Create(string functionName)
    {
        return new CachedItem(functionName, RecordFactory.ParseInfo(RecordTableEnumerator.b("", 14)));
    }

    public static CachedItem CreateDetailed(string functionName, int minArgs, int maxArgs, CellFormat8 returnFormat, CellFormat8[] argFormats)
    {
        // With no arguments, only the return format is wrapped and no argument list is built.
        if (minArgs == 0 && maxArgs == 0)
        {
            return new CachedItem(functionName, new OptionWrapper(returnFormat));
        }

        // The same argFormats array is passed for both array parameters.
        return new CachedItem(functionName, RecordFactory.BuildInfo(minArgs, maxArgs, returnFormat, argFormats, argFormats));
    }

    public static void Register(string functionName, int minArgs, int maxArgs, CellFormat8 returnFormat, CellFormat8[] argFormats)
    {
        string key = functionName.ToUpper();
        // The first registration under a key wins; later ones with the same uppercase name are
        // ignored.
        if (customByName[key] == null)
        {
            customByName.Add(key, CreateDetailed(functionName, minArgs, maxArgs, returnFormat, argFormats));
        }
    }

    private CachedItem(string functionName, FormatInfo functionInfo)
    {
        name = functionName;
        info = functionInfo;
    }


    private CachedItem(string functionName, string infoText)
    {
        name = functionName;
        // The info text is parsed once here, and Info returns the stored result.
        info = RecordFactory.ParseInfo(infoText);
    }
}
