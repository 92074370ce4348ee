/*
 * Resolves names to sprᴡ objects and offers typed get/set pairs built on that lookup. Two static
 * tables are built once by the type initializer and shared by every instance: an ordered list of
 * FunctionEntry records and a case-insensitive alias map. The ᜀ(string) override first maps a name
 * through the aliases and asks the base class. Only when the base class returns null does it build
 * a result from a matching FunctionEntry, through a five-argument ᜀ overload. Each accessor passes
 * a key string to that lookup and reads or writes through the object it returns, so all accessors
 * share its null behaviour.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.CompilerServices;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Instances declare no fields of their own; the two lookup tables below are static.
/// </summary>
[DefaultMember("Item")]
internal class FunctionRegistry : RegistryBase
{
    /// <summary>
    /// Case-insensitive map from a requested name to the name given to the base lookup. A name with
    /// no entry here is used unchanged. Only the type initializer fills it.
    /// </summary>
    private static Hashtable aliases;
    /// <summary>
    /// Ordered list of FunctionEntry records that both finders scan linearly from index 0.
    /// </summary>
    private static ArrayList entries;

    // Helper methods
    internal static string FindEntryName(int A_0, sprⱸ A_1)
    {
        // Linear scan that needs both the integer field ᜁ and the sprⱸ field izq of an entry to
        // equal the arguments. Entries are checked in the order they were added and the first
        // match wins, so a later entry with the same pair is never reached.
        for (int i = 0; i < entries.Count; i++)
        {
            FunctionEntry entry = (FunctionEntry)entries[i];
            if (entry.ᜁ == A_0 && entry.izq == A_1)
            {
                return entry.ᜂ;
            }
        }
        // No entry has this pair; the caller gets null rather than an exception.
        return null;
    }

    private static FunctionEntry FindEntry(string A_0)
    {
        for (int i = 0; i < entries.Count; i++)
        {
            FunctionEntry entry = (FunctionEntry)entries[i];
            // string.Compare with ignoreCase true uses the current culture, so "ABC" and "abc"
            // match. Two null strings also compare equal.
            if (string.Compare(entry.ᜂ, A_0, true) == 0)
            {
                return entry;
            }
        }
        // No name matched. The indexer passes this on as a null result.
        return null;
    }

    static FunctionRegistry()
    {
        // The type initializer runs before the first use of any static member or instance, so the
        // finders and the indexer always see filled tables.
        entries = new ArrayList();
        // Add order matters because both finders stop at the first match; inserting an entry
        // earlier can change which entry a lookup returns.
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 2, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 3, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 4, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 5, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 6, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 7, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 8, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 9, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 10, RecordTableEnumerator.b("", 17), ArgumentKind.Boolean2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 11, RecordTableEnumerator.b("", 17), ArgumentKind.DateTime2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 12, RecordTableEnumerator.b("", 17), ArgumentKind.DateTime2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 13, RecordTableEnumerator.b("", 17), ArgumentKind.DateTime2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 14, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 15, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 16, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 19, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜀ, 18, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 2, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 2, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 2, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 3, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 4, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 5, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 6, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 7, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 8, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 9, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 10, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 11, RecordTableEnumerator.b("", 17), ArgumentKind.Text2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 14, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 15, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 20, RecordTableEnumerator.b("", 17), ArgumentKind.Double2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 16, RecordTableEnumerator.b("", 17), ArgumentKind.Text2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 17, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        entries.Add(new FunctionEntry(sprⱸ.ᜁ, 23, RecordTableEnumerator.b("", 17), ArgumentKind.Integer2));
        // CreateCaseInsensitiveHashtable makes key lookup ignore case, so an alias is found
        // whatever casing the caller uses.
        aliases = CollectionsUtil.CreateCaseInsensitiveHashtable();
        // Hashtable.Add throws ArgumentException when the key is already present, compared
        // case-insensitively here. Every alias key added below must therefore differ from the
        // others by more than casing. Otherwise the type initializer fails and later use of the
        // type throws TypeInitializationException.
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
        aliases.Add(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
    }

    /// <summary>
    /// Nothing is set up per instance; all table state is static.
    /// </summary>
    internal FunctionRegistry()
    {
    }

    // Properties
    [SpecialName]
    public override sprᴡ ᜀ(string A_0)
    {
        // The name goes to ParameterGuard.ᜁ before the Hashtable indexer sees it, which matters
        // because that indexer throws on a null key.
        ParameterGuard.ᜁ(A_0, RecordTableEnumerator.b("", 10));
        // The Hashtable indexer returns null for an absent key rather than throwing, which is what
        // lets the fallback below use the requested name as given.
        string name = (string)aliases[A_0];
        if (name == null)
        {
            name = A_0;
        }
        // The base lookup takes precedence over the entry table; only a null from it falls
        // through.
        sprᴡ result = base.ᜀ(name);
        if (result != null)
        {
            return result;
        }
        // The entry search uses the name as the caller gave it, not the alias target. An aliased
        // name therefore reaches the table only if its own spelling is listed there.
        FunctionEntry entry = FindEntry(A_0);
        if (entry == null)
        {
            // result is null here. Callers get null when the name is unknown to the base lookup
            // and the entry table alike.
            return result;
        }
        // Builds the result from the matching entry's izq, ᜁ and ᜂ fields and the value of its ᜀ()
        // method, through the five-argument ᜀ overload, with false as the last argument.
        return this.ᜀ(entry.izq, entry.ᜁ, entry.ᜂ, entry.ᜀ(), false);
    }

    // Methods
    [SpecialName]
    public string GetFormulaText()
    {
        // Every getter below works the same way: it resolves a key through ᜀ(string) and calls a
        // member on the returned object. If that lookup yields null, the call throws
        // NullReferenceException instead of returning a default value.
        return this.ᜀ(RecordTableEnumerator.b("", 12)).ToString();
    }

    [SpecialName]
    public void SetFormulaText(string A_0)
    {
        // Every setter resolves its own key through ᜀ(string) and hands the value to the ᜀ
        // overload that C# picks by the value's type: string, int, DateTime or double. An unknown
        // key gives the same NullReferenceException as in the getters.
        this.ᜀ(RecordTableEnumerator.b("", 6)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetOperandCount()
    {
        // Integer getters return what ᜉ gives on the resolved object.
        return this.ᜀ(RecordTableEnumerator.b("", 0)).ᜉ();
    }

    [SpecialName]
    public void SetOperandCount(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 8)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetResultOffset()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 6)).ᜉ();
    }

    [SpecialName]
    public void SetResultOffset(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 14)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetArgumentIndex()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 4)).ᜉ();
    }

    [SpecialName]
    public void SetArgumentIndex(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 15)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetSheetName()
    {
        // String getters go through ToString on the resolved object, so the text is whatever that
        // object's ToString override produces.
        return this.ᜀ(RecordTableEnumerator.b("", 2)).ToString();
    }

    [SpecialName]
    public void SetSheetName(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 10)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetRangeText()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 10)).ToString();
    }

    [SpecialName]
    public void SetRangeText(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 4)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetCaption()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 13)).ToString();
    }

    [SpecialName]
    public void SetCaption(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 10)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetPrefix()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 10)).ToString();
    }

    [SpecialName]
    public void SetPrefix(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 7)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetSuffix()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 4)).ToString();
    }

    [SpecialName]
    public void SetSuffix(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 11)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetLabelName()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 3)).ToString();
    }

    [SpecialName]
    public void SetLabelName(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 12)).ᜀ(A_0);
    }

    [SpecialName]
    public DateTime GetStartDate()
    {
        // DateTime getters return what ᜄ gives on the resolved object.
        return this.ᜀ(RecordTableEnumerator.b("", 9)).ᜄ();
    }

    [SpecialName]
    public void SetStartDate(DateTime A_0)
    {
        // Passing a DateTime selects the DateTime overload of ᜀ on the resolved object.
        this.ᜀ(RecordTableEnumerator.b("", 11)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetNote()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 16)).ToString();
    }

    [SpecialName]
    public void SetNote(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 16)).ᜀ(A_0);
    }

    [SpecialName]
    public DateTime GetEndDate()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 10)).ᜄ();
    }

    [SpecialName]
    public void SetEndDate(DateTime A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 7)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetTitle()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 12)).ToString();
    }

    [SpecialName]
    public void SetTitle(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 16)).ᜀ(A_0);
    }

    [SpecialName]
    public DateTime GetCreatedDate()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 9)).ᜄ();
    }

    [SpecialName]
    public void SetCreatedDate(DateTime A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 0)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetColumnIndex()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 16)).ᜉ();
    }

    [SpecialName]
    public void SetColumnIndex(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 16)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetHeader()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 7)).ToString();
    }

    [SpecialName]
    public void SetHeader(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 17)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetFooter()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 15)).ToString();
    }

    [SpecialName]
    public void SetFooter(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 7)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetRowIndex()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 17)).ᜉ();
    }

    [SpecialName]
    public void SetRowIndex(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 13)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetLevel()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 8)).ᜉ();
    }

    [SpecialName]
    public void SetLevel(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 11)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetPriority()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 0)).ᜉ();
    }

    [SpecialName]
    public void SetPriority(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 0)).ᜀ(A_0);
    }

    [SpecialName]
    internal int GetFlags()
    {
        // Unlike the other pairs, this pair is internal, so only code in the same assembly can
        // call it.
        return this.ᜀ(RecordTableEnumerator.b("", 5)).ᜉ();
    }

    [SpecialName]
    internal void SetFlags(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 17)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetKeyword()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 3)).ToString();
    }

    [SpecialName]
    public void SetKeyword(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 2)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetDescription()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 16)).ToString();
    }

    [SpecialName]
    public void SetDescription(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 13)).ᜀ(A_0);
    }

    [SpecialName]
    public string GetComment()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 17)).ToString();
    }

    [SpecialName]
    public void SetComment(string A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 9)).ᜀ(A_0);
    }

    [SpecialName]
    public double GetScale()
    {
        // This is the only double getter; it returns what ᜆ gives on the resolved object.
        return this.ᜀ(RecordTableEnumerator.b("", 3)).ᜆ();
    }

    [SpecialName]
    public void SetScale(double A_0)
    {
        // Passing a double selects the double overload of ᜀ on the resolved object.
        this.ᜀ(RecordTableEnumerator.b("", 13)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetWidth()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 19)).ᜉ();
    }

    [SpecialName]
    public void SetWidth(int A_0)
    {
        this.ᜀ(RecordTableEnumerator.b("", 7)).ᜀ(A_0);
    }

    [SpecialName]
    public int GetHeight()
    {
        return this.ᜀ(RecordTableEnumerator.b("", 1)).ᜉ();
    }

    [SpecialName]
    public void SetHeight(int A_0)
    {
        // This class keeps no resolved object between calls, so every get or set repeats the
        // alias, base and entry-table lookup.
        this.ᜀ(RecordTableEnumerator.b("", 1)).ᜀ(A_0);
    }
}
