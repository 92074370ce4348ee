/*
 * Looks up named items in an EntryCollection and creates missing ones on demand from a static
 * table of record descriptors. A lookup first maps the requested name through a case-insensitive
 * alias table, then asks the base collection. On a miss it searches the descriptor list by the
 * name as given, ignoring case, and adds an item built from the first matching descriptor. The
 * Read and Write members are thin wrappers that fetch an item through that indexer and pass values
 * of type string, int, double or DateTime to or from it. Both static tables are filled once by the
 * static constructor, before any instance or static member is used, and all instances share them.
 * GetRecordName reads the same descriptor list the other way round, turning a kind and id into a
 * name.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

internal partial class RecordTable3 : EntryCollection
{
    /// <summary>
    /// Shared by all instances. It maps a name a caller may pass to the indexer onto the name used
    /// for the base collection lookup. Only the static constructor fills it.
    /// </summary>
    private static Hashtable nameAliases;

    /// <summary>
    /// Holds RecordDescriptor entries in list order. The indexer reads it to create missing items,
    /// and GetRecordName reads it to turn a kind and id into a name.
    /// </summary>
    private static ArrayList descriptors;

    /// <summary>
    /// Sets no state of its own. Items come either from the base collection or from the indexer
    /// adding them from a descriptor on first access.
    /// </summary>
    internal RecordTable3()
    {
    }

    /// <summary>
    /// Returns the item for a name, or null when neither the base collection nor the descriptor
    /// list knows it. If the name is in the alias table, its alias is used for the base lookup.
    /// </summary>
    public override NamedItem this[string name]
    {
        get
        {
            // DataUtilities.ThrowIfEmpty checks the name before either table or the base
            // collection is read.
            DataUtilities.ThrowIfEmpty(name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
            // nameAliases ignores case, so "X" and "x" resolve to the same stored name. A missing
            // key yields null from the Hashtable indexer, not an exception, which leads to the
            // fallback below.
            string text = (string)nameAliases[name];
            // With no alias, the requested name itself is passed to the base lookup.
            if (text == null) {
                text = name;
            }
            // A null result from base[text] means the item has not been created yet, so the code
            // falls through to the descriptor search.
            NamedItem item = base[text];
            if (item == null) {
                // The descriptor search uses the original name, not the alias held in text, and
                // matches without regard to case.
                RecordDescriptor descriptor = FindDescriptor(name);
                if (descriptor != null) {
                    // Add receives the descriptor's kind (reg), its numeric id (reh), its name
                    // (rei) and the value of rek(), along with false. Its result becomes the
                    // return value of this lookup.
                    item = Add(descriptor.reg, descriptor.reh, descriptor.rei, descriptor.rek(), false);
                }
            }
            // Null reaches the caller only when the base collection has no item and no descriptor
            // name matches.
            return item;
        }
    }

    /// <summary>
    /// Every accessor goes back through the indexer on every call, so the first access may add an
    /// item and later calls can find it in the base collection. If the indexer yields null, calling
    /// ToString or any other member on it throws NullReferenceException.
    /// </summary>
    public string ReadText() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].ToString();

    /// <summary>
    /// Writers pass their argument straight to mff on the resolved item. Across these wrappers, mff
    /// receives string, int, DateTime and double values.
    /// </summary>
    public void WriteText(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 3)].mff(value);

    /// <summary>
    /// Integer readers take their value from mfo, which returns int. String readers use ToString
    /// instead.
    /// </summary>
    public int ReadNumber() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 8)].mfo();

    public void WriteCount(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16)].mff(value);

    public int ReadIndex() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].mfo();

    public void WriteIndex(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 8)].mff(value);

    public int ReadSize() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 11)].mfo();

    public void WriteSize(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 14)].mff(value);

    public string ReadName() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].ToString();

    public void WriteName(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 14)].mff(value);

    public string ReadCode() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 11)].ToString();

    public void WriteCode(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].mff(value);

    public string ReadKey() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 4)].ToString();

    public void WriteKey(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 1)].mff(value);

    public string ReadTag() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 10)].ToString();

    public void WriteTag(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 12)].mff(value);

    public string ReadAlias() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].ToString();

    public void WriteAlias(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 1)].mff(value);

    public string ReadTitle() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 8)].ToString();

    public void WriteTitle(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 14)].mff(value);

    /// <summary>
    /// DateTime readers use mfr, and ReadRatio uses mfq for a double. Because the accessor's return
    /// type matches the member it calls, changing one means changing the other.
    /// </summary>
    public DateTime ReadDate() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 4)].mfr();

    public void WriteDate(DateTime value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].mff(value);

    public string ReadLocale() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 11)].ToString();

    public void WriteLocale(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 19)].mff(value);

    public DateTime ReadTimestamp() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 0)].mfr();

    public void WriteTimestamp(DateTime value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 1)].mff(value);

    public string ReadNote() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 18)].ToString();

    public void WriteRemark(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 10)].mff(value);

    public DateTime ReadUpdated() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16)].mfr();

    public void WriteUpdated(DateTime value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].mff(value);

    public int ReadOrder() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 10)].mfo();

    public void WriteOrder(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].mff(value);

    public string ReadPrefix() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 12)].ToString();

    public void WritePrefix(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 3)].mff(value);

    public string ReadSuffix() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].ToString();

    public void WriteSuffix(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 3)].mff(value);

    public int ReadRank() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].mfo();

    public void WriteRank(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 5)].mff(value);

    public int ReadLevel() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].mfo();

    public void WriteLevel(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 10)].mff(value);

    public int ReadDepth() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 3)].mfo();

    public void WriteDepth(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 3)].mff(value);

    /// <summary>
    /// ReadSpan and WriteSpan are internal, unlike the public accessors around them, so only code
    /// inside this assembly can reach that item through them.
    /// </summary>
    internal int ReadSpan() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 18)].mfo();

    internal void WriteSpan(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 18)].mff(value);

    public string ReadHint() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 15)].ToString();

    public void WriteHint(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 18)].mff(value);

    public string ReadMemo() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 2)].ToString();

    public void WriteMemo(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 18)].mff(value);

    public string ReadComment() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 15)].ToString();

    public void WriteComment(string value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 11)].mff(value);

    public double ReadRatio() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].mfq();

    public void WriteRatio(double value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 11)].mff(value);

    public int ReadWeight() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 19)].mfo();

    public void WriteWeight(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 10)].mff(value);

    /// <summary>
    /// Each call here, as in every wrapper, costs an alias lookup and a base lookup. On a miss it
    /// also costs a linear scan of descriptors.
    /// </summary>
    public int ReadScale() => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 7)].mfo();

    public void WriteScale(int value) => this[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 0)].mff(value);

    /// <summary>
    /// Maps a kind and numeric id back to a descriptor name by scanning descriptors in insertion
    /// order. The first entry matching both kind and id wins, and null means no match. For example,
    /// kind bbcw with id 20 skips every __nd8d52a4c5e27dfc848939204 entry and the bbcw entries
    /// added before it, then returns the name of the entry added with 20.
    /// </summary>
    internal static string GetRecordName(int id, ItemKind2 kind)
    {
        for (int i = 0; i < descriptors.Count; i++) {
            RecordDescriptor descriptor = (RecordDescriptor)descriptors[i];
            // The kind is checked first, so an entry of the other kind that shares the id is
            // skipped. For instance, id 2 exists under both kinds.
            if (descriptor.reg != kind) {
                continue;
            }
            if (descriptor.reh == id) {
                return descriptor.rei;
            }
        }
        // Reached only after every entry has been checked without a match.
        return null;
    }

    /// <summary>
    /// Runs a linear first-match search by name. Because string.Compare with ignoreCase true
    /// follows the current culture's casing rules, the match can depend on the thread's culture.
    /// </summary>
    private static RecordDescriptor FindDescriptor(string name)
    {
        for (int i = 0; i < descriptors.Count; i++) {
            RecordDescriptor descriptor = (RecordDescriptor)descriptors[i];
            // A result of zero means equal, ignoring case. The first such entry is returned even
            // if later ones also match.
            if (string.Compare(descriptor.rei, name, true) == 0) {
                return descriptor;
            }
        }
        // The indexer treats this null as "cannot create" and returns null itself.
        return null;
    }

    /// <summary>
    /// Runs once, before the first instance is built or a static member is used. Both tables must
    /// be filled here because the indexer and GetRecordName read them without any null check.
    /// </summary>
    static RecordTable3()
    {
        // The order of the Add calls matters. Both GetRecordName and FindDescriptor return the
        // first match, so moving an entry can change which descriptor a lookup returns.
        descriptors = new ArrayList();
        // The first group uses kind __nd8d52a4c5e27dfc848939204 with ids 2 through 16, followed by
        // 19 and then 18. Each entry is paired with the DataType2 value given as its last
        // argument.
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 7, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 9, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbm));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 11, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbn));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 12, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbn));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 13, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbn));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 14, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 15, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 16, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 19, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.__nd8d52a4c5e27dfc848939204, 18, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));

        // The second group uses kind bbcw. Its ids are not in strictly rising order: 20 comes
        // before 16 and 17, and 23 comes last. Lookups therefore follow this list order, not id
        // order.
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 2, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 3, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 4, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 5, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 7, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 8, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 9, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 10, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 11, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbp));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 14, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 15, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 20, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbk));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 16, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbp));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 17, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));
        descriptors.Add(new RecordDescriptor(ItemKind2.bbcw, 23, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("55=8;0", 16), DataType2.bbbl));

        // The alias table compares keys without regard to case, matching the case-insensitive
        // descriptor search, so both paths in the indexer treat names alike.
        nameAliases = CollectionsUtil.CreateCaseInsensitiveHashtable();
        // Each entry maps a name a caller may request to the name the indexer then looks up in the
        // base collection.
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
        nameAliases.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("<84;0", 16));
    }
}
