/*
 * Exposes named, typed values held in a record collection. Each name is first resolved through a
 * case-insensitive alias table. When the base collection lacks the record, it is created on demand
 * from a static catalog of kind, id, name and value-type entries. Every typed accessor goes
 * through the indexer: Read methods convert the resolved record and Write methods hand the value
 * to an mga overload. Both static tables are built once in the static constructor and shared by
 * all instances, and GetName and FindByName scan the catalog in insertion order, so the earliest
 * matching entry wins.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

/// <summary>
/// Storage by name (the base indexer and Add) comes from RecordCollection7; this class only adds
/// name resolution and typed accessors.
/// </summary>
internal class RecordCatalog : RecordCollection7
{
    /// <summary>
    /// Case-insensitive map from an accepted name to the key used against the base collection; each
    /// current entry maps a name to its upper-case self, so "filesize" becomes the key "FILESIZE".
    /// </summary>
    private static Hashtable m_htProperties;
    private static ArrayList s_arrProvider;

    /// <summary>
    /// Empty on purpose; all shared setup happens in the static constructor.
    /// </summary>
    internal RecordCatalog()
    {
    }

    /// <summary>
    /// Resolves a name through the alias table, then the base collection, then the catalog, and
    /// returns null if all three miss.
    /// </summary>
    public override CellRecord6 this[string name]
    {
        get
        {
            ArgumentChecker.amhm(name, "name");
            // Names absent from the alias table fall through unchanged, so only the listed names
            // are case-normalized before the base lookup.
            string key = (string)m_htProperties[name];
            if (key == null)
            {
                key = name;
            }
            // The base lookup uses the normalized key, while the catalog fallback below searches
            // with the caller's original name.
            CellRecord6 record = base[key];
            if (record == null)
            {
                CatalogRecord entry = FindByName(name);
                if (entry != null)
                {
                    // Creates and registers the record from the catalog entry's kind, id and name
                    // and the result of rff().
                    record = Add(entry.rfb, entry.rfc, entry.rfd, entry.rff(), false);
                }
            }
            // Null here means the name is neither stored in the base collection nor present in the
            // catalog.
            return record;
        }
    }

    /// <summary>
    /// Each accessor passes its own method name as the key, so it works on the record stored under
    /// that exact name; text reads use the record's ToString.
    /// </summary>
    public string ReadText18()
    {
        return this["ReadText18"].ToString();
    }

    public void WriteText16(string value)
    {
        this["WriteText16"].mga(value);
    }

    /// <summary>
    /// Integer reads convert through mgj, and every integer accessor follows this same pattern.
    /// </summary>
    public int ReadInt4()
    {
        return this["ReadInt4"].mgj();
    }

    public void WriteInt11(int value)
    {
        this["WriteInt11"].mga(value);
    }

    public int ReadInt19()
    {
        return this["ReadInt19"].mgj();
    }

    public void WriteInt15(int value)
    {
        this["WriteInt15"].mga(value);
    }

    public int ReadInt8()
    {
        return this["ReadInt8"].mgj();
    }

    public void WriteInt1(int value)
    {
        this["WriteInt1"].mga(value);
    }

    public string ReadText12()
    {
        return this["ReadText12"].ToString();
    }

    public void WriteText18(string value)
    {
        this["WriteText18"].mga(value);
    }

    public string ReadText0()
    {
        return this["ReadText0"].ToString();
    }

    public void WriteText8(string value)
    {
        this["WriteText8"].mga(value);
    }

    public string ReadText8()
    {
        return this["ReadText8"].ToString();
    }

    public void WriteText13(string value)
    {
        this["WriteText13"].mga(value);
    }

    public string ReadText0A()
    {
        return this["ReadText0A"].ToString();
    }

    public void WriteText13A(string value)
    {
        this["WriteText13A"].mga(value);
    }

    public string ReadText18A()
    {
        return this["ReadText18A"].ToString();
    }

    public void WriteText11(string value)
    {
        this["WriteText11"].mga(value);
    }

    public string ReadText5()
    {
        return this["ReadText5"].ToString();
    }

    public void WriteText2(string value)
    {
        this["WriteText2"].mga(value);
    }

    /// <summary>
    /// Date reads convert the record to DateTime through mgm.
    /// </summary>
    public DateTime ReadDate15()
    {
        return this["ReadDate15"].mgm();
    }

    /// <summary>
    /// Writes go through the mga overload that matches the value's type: string, int, DateTime or
    /// double.
    /// </summary>
    public void WriteDate3(DateTime value)
    {
        this["WriteDate3"].mga(value);
    }

    public string ReadText7()
    {
        return this["ReadText7"].ToString();
    }

    public void WriteText17(string value)
    {
        this["WriteText17"].mga(value);
    }

    public DateTime ReadDate1()
    {
        return this["ReadDate1"].mgm();
    }

    public void WriteDate19(DateTime value)
    {
        this["WriteDate19"].mga(value);
    }

    public string ReadText9()
    {
        return this["ReadText9"].ToString();
    }

    public void WriteText8A(string value)
    {
        this["WriteText8A"].mga(value);
    }

    public DateTime ReadDate5()
    {
        return this["ReadDate5"].mgm();
    }

    public void WriteDate15(DateTime value)
    {
        this["WriteDate15"].mga(value);
    }

    public int ReadInt17()
    {
        return this["ReadInt17"].mgj();
    }

    public void WriteInt18(int value)
    {
        this["WriteInt18"].mga(value);
    }

    public string ReadText4()
    {
        return this["ReadText4"].ToString();
    }

    public void WriteText5(string value)
    {
        this["WriteText5"].mga(value);
    }

    public string ReadText10()
    {
        return this["ReadText10"].ToString();
    }

    public void WriteText16A(string value)
    {
        this["WriteText16A"].mga(value);
    }

    public int ReadInt2()
    {
        return this["ReadInt2"].mgj();
    }

    public void WriteInt13(int value)
    {
        this["WriteInt13"].mga(value);
    }

    public int ReadInt0()
    {
        return this["ReadInt0"].mgj();
    }

    public void WriteInt11A(int value)
    {
        this["WriteInt11A"].mga(value);
    }

    public int ReadInt1()
    {
        return this["ReadInt1"].mgj();
    }

    public void WriteInt14(int value)
    {
        this["WriteInt14"].mga(value);
    }

    /// <summary>
    /// Unlike its neighbours this pair is internal, so only code in the same assembly can read or
    /// write this value.
    /// </summary>
    internal int ReadInt9()
    {
        return this["ReadInt9"].mgj();
    }

    internal void WriteInt9(int value)
    {
        this["WriteInt9"].mga(value);
    }

    public string ReadText18B()
    {
        return this["ReadText18B"].ToString();
    }

    public void WriteText8B(string value)
    {
        this["WriteText8B"].mga(value);
    }

    public string ReadText6()
    {
        return this["ReadText6"].ToString();
    }

    public void WriteText19(string value)
    {
        this["WriteText19"].mga(value);
    }

    public string ReadText12A()
    {
        return this["ReadText12A"].ToString();
    }

    public void WriteText3(string value)
    {
        this["WriteText3"].mga(value);
    }

    /// <summary>
    /// The only double accessor pair; reads convert through mgl.
    /// </summary>
    public double ReadDouble4()
    {
        return this["ReadDouble4"].mgl();
    }

    public void WriteDouble17(double value)
    {
        this["WriteDouble17"].mga(value);
    }

    public int ReadInt10()
    {
        return this["ReadInt10"].mgj();
    }

    public void WriteInt18A(int value)
    {
        this["WriteInt18A"].mga(value);
    }

    public int ReadInt16()
    {
        return this["ReadInt16"].mgj();
    }

    public void WriteInt15A(int value)
    {
        this["WriteInt15A"].mga(value);
    }

    /// <summary>
    /// Reverse lookup from a numeric id and kind to a catalog name, done by linear scan.
    /// </summary>
    internal static string GetName(int id, RecordKind kind)
    {
        for (int i = 0; i < s_arrProvider.Count; i++)
        {
            CatalogRecord entry = (CatalogRecord)s_arrProvider[i];
            if (entry.rfc == id && entry.rfb == kind)
            {
                return entry.rfd;
            }
        }
        // Null when nothing matches; GetName(17, RecordKind.Summary) returns null, although id 17
        // exists under Extended.
        return null;
    }

    /// <summary>
    /// Returns the first entry whose name matches the given name ignoring case, or null when none
    /// does.
    /// </summary>
    private static CatalogRecord FindByName(string name)
    {
        for (int i = 0; i < s_arrProvider.Count; i++)
        {
            CatalogRecord entry = (CatalogRecord)s_arrProvider[i];
            // The three-argument string.Compare with ignoreCase true compares by the current
            // culture.
            if (string.Compare(entry.rfd, name, true) == 0)
            {
                return entry;
            }
        }
        return null;
    }

    /// <summary>
    /// Runs once before the type is first used; it builds the catalog first and then the alias
    /// table.
    /// </summary>
    static RecordCatalog()
    {
        // The order of these additions decides which entry wins when a name or an id and kind pair
        // repeats.
        s_arrProvider = new ArrayList();
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 2, "7.8.3.1", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 3, "7.8.3.2", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 4, "7.8.3.3", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 5, "7.8.3.4", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 6, "7.8.3.5", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 7, "7.8.3.6", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 8, "7.8.3.7", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 9, "7.8.3.8", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 10, "7.8.3.9", ItemValueType.Time));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 11, "7.8.3.10", ItemValueType.Date));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 12, "7.8.3.11", ItemValueType.Date));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 13, "7.8.3.12", ItemValueType.Date));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 14, "7.8.3.13", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 15, "7.8.3.14", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 16, "7.8.3.15", ItemValueType.Short));
        // Summary ids 19 and 18 are out of numeric order; lookups match by value, so position
        // matters only among equal matches.
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 19, "7.8.3.16", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Summary, 18, "7.8.3.17", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 2, "7.8.3.1", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 2, "7.8.3.1", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 2, "7.8.3.1", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 3, "7.8.3.2", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 4, "7.8.3.3", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 5, "7.8.3.4", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 6, "7.8.3.5", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 7, "7.8.3.6", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 8, "7.8.3.7", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 9, "7.8.3.8", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 10, "7.8.3.9", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 11, "7.8.3.10", ItemValueType.Boolean));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 14, "7.8.3.13", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 15, "7.8.3.14", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 20, "7.8.3.16", ItemValueType.Byte));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 16, "7.8.3.15", ItemValueType.Boolean));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 17, "7.8.3.17", ItemValueType.Short));
        s_arrProvider.Add(new CatalogRecord(RecordKind.Extended, 23, "7.8.3.18", ItemValueType.Short));
        // Hashtable.Add throws on a duplicate key, compared here without regard to case, so
        // listing a name twice in any casing fails the static constructor and makes the type
        // unusable.
        m_htProperties = CollectionsUtil.CreateCaseInsensitiveHashtable();

        m_htProperties.Add("FILESIZE", "FILESIZE");
        m_htProperties.Add("FIXED", "FIXED");
        m_htProperties.Add("FIXEDFILE", "FIXEDFILE");
        m_htProperties.Add("FPY_NUM", "FPY_NUM");
        m_htProperties.Add("HEADERCOUNT", "HEADERCOUNT");
        m_htProperties.Add("LASTLOCALHEADER", "LASTLOCALHEADER");
        m_htProperties.Add("PROCESSEDOFFSET", "PROCESSEDOFFSET");
        m_htProperties.Add("FPYTYPE", "FPYTYPE");
        m_htProperties.Add("LASTERROR", "LASTERROR");
        m_htProperties.Add("POSITION", "POSITION");
        m_htProperties.Add("ENDPOSITION", "ENDPOSITION");
        m_htProperties.Add("ENDBUFFER", "ENDBUFFER");
        m_htProperties.Add("SECTPOSITION", "SECTPOSITION");
    }
}
