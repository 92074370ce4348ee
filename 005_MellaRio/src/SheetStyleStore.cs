/*
 * Holds one sheet's style state: index offsets derived from a base index, the style tables, format
 * and name tables, helper objects and many flags. The constructor stores the base indexes, derives
 * the offsets, builds the helpers and, for one kind of book, assigns a kind to each style by
 * position. RemoveUnusedStyles prunes styles that nothing uses from the main table and the
 * per-kind tables, recreates any missing built-in names and then renumbers the main table.
 * SynchronizeEntries rebuilds each style entry's item list against the matching record in the book
 * and keeps the selected item by key. IndexOf and GetGroupIndices turn styles and groups into
 * numbers using the same base offsets.
 */
using System;
using System.Collections;

internal partial class SheetStyleStore
{
    internal aal parent;
    internal sprῩ styleTables;
    internal sprᴒ formatTable;
    internal sprᨷ book;
    internal sprᜡ settings;
    internal bad defaults;
    internal vs currentStyle;
    /// <summary>
    /// Each element is an int[] whose first element is a kind code that GetGroupIndices compares
    /// against.
    /// </summary>
    internal ArrayList indexGroups;
    internal ArrayList pendingItems;
    /// <summary>
    /// The index fields below are filled in by InitializeOffsets from baseIndex and secondaryBase.
    /// </summary>
    internal int baseIndex;
    internal int endIndex;
    internal int secondaryBase;
    internal int secondaryEnd;
    internal int firstIndex;
    internal int groupOffset;
    internal int secondaryFirst;
    internal bool option1;
    internal bool option2;
    internal bool option3;
    internal bool option4;
    internal bool option5;
    internal bool option6;
    internal int counter;
    internal bool option7;
    internal int value1;
    internal int selectedIndex;
    internal string caption;
    internal bool option8;
    internal bool option9;
    internal bool option10;
    internal bool option11;
    internal bool option12;
    internal bool option13;
    internal bool option14;
    internal bool option15;
    internal bool option16;
    internal bool option17;
    internal bool option18;
    internal bool option19;
    internal string text1;
    internal string text2;
    internal string defaultName;
    internal string text3;
    internal int value2;
    internal ArrayList extraEntries;
    internal sprᴩ nameTable;
    internal int value3;
    internal MellaRio.Core.Spreadsheet.Collections.util.cb cellHelper;
    internal MellaRio.Core.Spreadsheet.Collections.bff[,] gridA;
    internal MellaRio.Core.Spreadsheet.Collections.bff[,] gridB;
    internal bool option20;
    internal sprᣌ shapes;
    internal bool option21;
    internal aok autoFilters;
    internal bip parser;
    internal vs lastStyle;

    private object syncRoot;
    private bool option22;
    private bool option23;
    private string text4;
    private string text5;
    internal int cachedIndex;
    internal bool option24;
    private byte version;

    internal void RunConverter()
    {
        // A new converter is built over this store on every call, so no converter state carries
        // over between runs.
        bmz converter = new bmz(this);
        converter.ᜩ();
    }

    internal bool HasExtraEntries
    {
        get { return extraEntries != null; }
    }

    private void InitializeOffsets()
    {
        // With baseIndex 10 and secondaryBase 5, this gives endIndex 23, firstIndex and
        // groupOffset 11, secondaryEnd 11 and secondaryFirst 6.
        endIndex = baseIndex + 13;
        // The short cast truncates any result that does not fit in 16 bits before it is stored in
        // the int field.
        secondaryEnd = (short)(secondaryBase + 6);
        firstIndex = groupOffset = baseIndex + 1;
        secondaryFirst = secondaryBase + 1;
    }

    internal void RemoveUnusedStyles(apx context)
    {
        // The loop works on a copy so that removing styles from the live table does not shift the
        // indexes it is walking.
        ArrayList styles = (ArrayList)styleTables.gyq.tet.Clone();
        int count = styles.Count;
        bir builtIn = new bir(this, book);
        ArrayList missing = new ArrayList();

        // Starts with every built-in name; a name is crossed off when some existing style matches
        // it, and whatever is left is recreated at the end.
        for (int k = 0; k < builtIn.ᜀ(); k++)
        {
            missing.Add(builtIn.ᜂ(k).ᜅ());
        }

        for (int k = 0; k < count; k++)
        {
            bool used = false;
            for (int l = 0; l < builtIn.ᜀ(); l++)
            {
                if (builtIn.ᜂ(l).ᜅ().Equals(((vs)styles[k]).ᜅ()))
                {
                    used = true;
                    missing.Remove(builtIn.ᜂ(l).ᜅ());
                    break;
                }
            }

            vs style = (vs)styles[k];
            // A style with no built-in match is still kept when iru() is true or irs() has at
            // least one element.
            if (style.iru() || (style.irs() != null && style.irs().ᜃ.Count > 0))
            {
                used = true;
            }

            if (used)
            {
                continue;
            }

            // An unused style leaves the main table and also the per-kind table chosen by its irh
            // value.
            styleTables.gyq.tet.Remove(style);
            switch (style.irh)
            {
                case sprᤔ.ᜁ:
                    styleTables.ᜃ.tet.Remove(style);
                    break;
                case sprᤔ.ᜂ:
                    styleTables.ᜄ.tet.Remove(style);
                    break;
                case sprᤔ.ᜃ:
                    styleTables.ᜅ.tet.Remove(style);
                    break;
                case sprᤔ.ᜄ:
                    styleTables.ᜂ.tet.Remove(style);
                    break;
                default:
                    if (style.ᜎ())
                    {
                        // For other kinds, entries in the ᜂ table whose irf equals the removed
                        // style are dropped as well.
                        for (int r = 0; r < styleTables.ᜂ.tet.Count; r++)
                        {
                            if (((vs)styleTables.ᜂ.tet[r]).irf.Equals(style))
                            {
                                styleTables.ᜂ.tet.RemoveAt(r);
                            }
                        }
                    }
                    break;
            }
        }

        if (missing.Count > 0)
        {
            foreach (string name in missing)
            {
                vs created = builtIn.ᜀ(name);
                // ArrayList.Insert puts each recreated style at its own iro position and throws if
                // that position is past the end of the list.
                styleTables.gyq.tet.Insert(created.iro, created);
            }
        }

        // Renumbering after removals and inserts makes each style's stored number equal its
        // current position.
        for (int k = 0; k < styleTables.gyq.tet.Count; k++)
        {
            vs style = (vs)styleTables.gyq.tet[k];
            style.ᜁ(k);
        }
    }

    internal void SynchronizeEntries()
    {
        if (book == null)
        {
            return;
        }

        // Entry a from ᝐ() is paired with record a of book.ᜍ, so both lists must be in the same
        // order.
        for (int a = 0; a < book.ᜍ.Count; a++)
        {
            object selectedKey = null;
            bool hasSelection = false;
            vs entry = ᝐ().ᜂ(a);
            if (entry.iru() || entry.irs() != null)
            {
                continue;
            }

            int selection = 0;
            int nullIndex = -1;
            bool inserted = false;
            // For kind ᜃ the key of the selected item is saved before the list is rebuilt, so the
            // selection can be found again by key.
            if (entry.irh == sprᤔ.ᜃ)
            {
                selection = entry.ᜤ();
                if (selection >= 0 && selection < entry.irr().ᜁ())
                {
                    selectedKey = entry.irr().ᜀ(selection).ᜊ();
                    hasSelection = true;
                }
            }

            entry.ᜯ();
            // The copy of the old items lets the recreated items take their hvp values back by
            // matching keys.
            ArrayList originalItems = (ArrayList)entry.irr().iqv.Clone();
            entry.irc = (spr⃭)book.ᜍ[a];
            if (entry.iqz == null || entry.iqz.ᜁ() <= 0)
            {
                continue;
            }

            // names maps each non-null column key to its column index, and nullIndex keeps the
            // last column whose key is null. Hashtable.Add throws if two columns share a key.
            Hashtable names = new Hashtable();
            if (entry.irc.tcq == null)
            {
                continue;
            }

            int columnCount = entry.irc.tcq.Count;
            for (int r = 0; r < entry.irc.tcq.Count; r++)
            {
                object key = ((lu)entry.irc.tcq[r]).ᜀ;
                if (key == null)
                {
                    nullIndex = r;
                }
                else
                {
                    names.Add(key, r);
                }
            }

            ArrayList moved = new ArrayList();
            // Each removal steps x back so that the next item is not skipped. Items where ᜋ() is
            // true are set aside and their key is taken out of names so they are not recreated.
            // Other items survive only when irc.ᜇ() is true, hvw is null and ᜃ() is at least
            // columnCount.
            for (int x = 0; x < entry.iqz.ᜁ(); x++)
            {
                rr item = entry.iqz.ᜀ(x);
                if (item.ᜋ())
                {
                    entry.iqz.ᜁ(x--);
                    names.Remove(item.hvw);
                    moved.Add(item);
                }
                else if (item.hvw != null)
                {
                    entry.iqz.ᜁ(x--);
                }
                else if (!entry.irc.ᜇ() || item.ᜃ() < columnCount)
                {
                    entry.iqz.ᜁ(x--);
                }
            }

            if (names.Count > 0)
            {
                // Sorting the column positions makes new items come in column order. Each position
                // belongs to exactly one key, so the inner scan stops at the first match.
                ArrayList positions = new ArrayList(names.Values);
                positions.Sort();
                foreach (int position in positions)
                {
                    IDictionaryEnumerator enumerator = names.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        if ((int)enumerator.Value != position)
                        {
                            continue;
                        }

                        // Items are added only while the list is shorter than the column count.
                        if (entry.iqz.ᜁ() < columnCount)
                        {
                            rr added = new rr(entry.iqz);
                            entry.iqz.ᜀ(added);
                            if (nullIndex == -1)
                            {
                                added.ᜂ(entry.iqz.ᜁ() - 1);
                            }
                            else if (entry.iqz.ᜁ() == nullIndex + 1)
                            {
                                added.ᜂ(nullIndex);
                                rr next = new rr(entry.iqz);
                                entry.iqz.ᜀ(next);
                                next.ᜂ(entry.iqz.ᜁ() - 1);
                                inserted = true;
                            }
                            else
                            {
                                added.ᜂ(entry.iqz.ᜁ() - 1);
                            }

                            // When several old items match, the last match supplies hvp.
                            foreach (rr source in originalItems)
                            {
                                if (source.ᜊ() == added.ᜊ())
                                {
                                    added.hvp = source.hvp;
                                }
                            }
                        }

                        break;
                    }
                }
            }

            // When no item was made for the null column, one is added here with nullIndex and
            // takes hvp from an old item whose key is null. If there is no null column, nullIndex
            // is -1, which passes this check.
            if (entry.irc.ᜇ() && !inserted && nullIndex < columnCount)
            {
                rr extra = new rr(entry.iqz);
                entry.iqz.ᜀ(extra);
                extra.ᜂ(nullIndex);
                foreach (rr source in originalItems)
                {
                    if (source.ᜊ() == null)
                    {
                        extra.hvp = source.hvp;
                    }
                }
            }

            // Items set aside earlier are added back at the end, in their original order.
            if (moved.Count > 0)
            {
                foreach (rr item in moved)
                {
                    entry.iqz.ᜀ(item);
                }
            }

            if (hasSelection)
            {
                for (int k = 0; k < entry.iqz.ᜁ(); k++)
                {
                    rr item = entry.iqz.ᜀ(k);
                    // The first item whose key equals the saved key becomes the selection again.
                    // If no item matches, ᜀ is not called.
                    if (selectedKey.Equals(item.ᜊ()))
                    {
                        entry.ᜀ((short)k);
                        break;
                    }
                }
            }
        }
    }

    internal SheetStyleStore(aal parent, sprᨷ book, int baseIndex, short secondaryBase, string name)
    {
        int seed = 1;
        selectedIndex = -1;
        option10 = true;
        option11 = true;
        option12 = true;
        option13 = true;
        defaultName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", seed);
        option20 = true;
        option22 = true;
        option23 = true;
        cachedIndex = -1;
        version = 19;
        this.parent = parent;
        this.baseIndex = baseIndex;
        this.secondaryBase = secondaryBase;
        // This must run after baseIndex and secondaryBase are assigned, because every derived
        // offset is computed from them.
        InitializeOffsets();
        option2 = true;
        option8 = true;
        option9 = true;
        defaults = new bad(this);
        this.book = book;
        // Every store built over the same book increments this counter on it.
        book.ᜌ++;
        styleTables = new sprῩ(this, name);
        formatTable = new sprᴒ(this);
        nameTable = new sprᴩ(name);
        cellHelper = new MellaRio.Core.Spreadsheet.Collections.util.cb();
        cellHelper.ᜀ(this);
        shapes = new sprᣌ(this);
        autoFilters = new aok(this);

        // For this book kind, positions 0, 1 and 2 get kinds ᜁ, ᜂ and ᜄ, and every later position
        // gets ᜃ.
        if (book.rnk == vr.ᜂ)
        {
            ᜀ(sprᤔ.ᜁ, 0);
            ᜀ(sprᤔ.ᜂ, 1);
            ᜀ(sprᤔ.ᜄ, 2);

            for (int j = 3; j < ᝐ().ᜀ(); j++)
            {
                ᜀ(sprᤔ.ᜃ, j);
            }
        }
    }

    internal ArrayList GetGroupIndices(int kind)
    {
        ArrayList result = new ArrayList();
        for (int i = 0; i < indexGroups.Count; i++)
        {
            int[] ints = (int[])indexGroups[i];
            if (ints[0] != kind)
            {
                continue;
            }

            // Group i is reported as i plus groupOffset. With groupOffset 11 and matches at groups
            // 0 and 2, the result is 11 and 13.
            result.Add(i + groupOffset);
        }

        return result;
    }

    internal int IndexOf(vs style)
    {
        if (style.irh == sprᤔ.ᜂ)
        {
            for (int i = 0; i < ᜈ().ᜀ(); i++)
            {
                vs candidate = ᜈ().ᜂ(i);
                if (candidate.Equals(style))
                {
                    // Kind ᜂ styles are numbered from baseIndex plus 1, the same numbering as
                    // groups. With baseIndex 10, the first one returns 11.
                    return i + baseIndex + 1;
                }
            }
        }
        else if (style.irh == sprᤔ.ᜁ)
        {
            for (int i = 0; i < esp().ᜀ(); i++)
            {
                vs candidate = esp().ᜂ(i);
                if (candidate.Equals(style))
                {
                    // Kind ᜁ styles return their plain position in esp(), with no offset added.
                    return i;
                }
            }
        }
        else
        {
            for (int i = 0; i < ᝎ().ᜀ(); i++)
            {
                vs candidate = ᝎ().ᜂ(i);
                if (candidate.Equals(style))
                {
                    return i;
                }
            }
        }

        // -1 means the style was not found by Equals in the table chosen for its kind.
        return -1;
    }
}
