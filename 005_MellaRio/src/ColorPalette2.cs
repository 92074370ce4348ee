/*
 * Holds a named palette of twelve color entries and answers color lookups by position or by name.
 * The array constructor copies the given colors into fresh entries. The parameterless constructor
 * fills every slot with a default entry through InitializeEntries and CreateDefaultEntry.
 * GetColorByName turns a name into a position with CodeTranslator.IndexOfKeyword and then goes
 * through GetColor, so both lookups share the same range checks. CopyFrom replaces the name and
 * entries with copies taken from another palette.
 */
using System;
using System.Drawing;

internal partial class ColorPalette2
{
    /// <summary>
    /// HasCustomName compares this, ignoring case, with the value the array constructor assigns
    /// before it applies A_0.
    /// </summary>
    internal string Name;

    /// <summary>
    /// Every constructor and CopyFrom allocate exactly twelve slots, and GetColor checks indexes
    /// against this length.
    /// </summary>
    internal ColorEntry[] Entries;

    /// <summary>
    /// Only the constructors create this; CopyFrom leaves it and Groups unchanged.
    /// </summary>
    internal Lookup Index;

    internal CollectionGroup Groups;

    /// <summary>
    /// Name is set from A_0 and Entries is allocated again after Index and Groups, so the loop
    /// fills a new empty array. InitializeEntries is not called here, so when A_1 holds fewer than
    /// twelve colors the remaining slots stay null.
    /// </summary>
    internal ColorPalette2(string A_0, Color[] A_1)
    {
        string a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
        Name = a;

        Entries = new ColorEntry[12];
        Index = new Lookup();
        Groups = new CollectionGroup();
        Name = A_0;

        Entries = new ColorEntry[12];

        ColorEntry entry;
        int num = 0;
        while (true)
        {
            if (num >= A_1.Length)
            {
                break;
            }

            entry = new ColorEntry();

            entry.yts(A_1[num]);
            this.Entries[num] = entry;
            // Each entry's yto comes from its position; the color at position 3 gets
            // CodeTranslator.FormatIndex(3).
            entry.yto = CodeTranslator.FormatIndex(num);

            num++;
        }
    }

    /// <summary>
    /// New ColorEntry objects receive A_0's yto and ytr() values, so the two palettes share no
    /// entry objects. Any slot of this palette beyond A_0.Entries.Length stays null.
    /// </summary>
    internal void CopyFrom(ColorPalette2 A_0)
    {
        Name = A_0.Name;

        Entries = new ColorEntry[12];

        ColorEntry entry;
        int num = 0;
        while (true)
        {
            if (num >= A_0.Entries.Length)
            {
                break;
            }

            entry = new ColorEntry();

            entry.yto = A_0.Entries[num].yto;
            entry.yts(A_0.Entries[num].ytr());
            this.Entries[num] = entry;

            num++;
        }
    }

    /// <summary>
    /// Because the comparison ignores case, a Name that differs from that value only in letter case
    /// still returns false.
    /// </summary>
    internal bool HasCustomName()
    {
        bool result;

        if (string.Compare(Name, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11), true) != 0)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Unlike the array constructor, this one uses a different argument to b for the name and
    /// leaves no slot null.
    /// </summary>
    internal ColorPalette2()
    {
        this.Name = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18);
        Entries = new ColorEntry[12];
        this.Index = new Lookup();
        this.Groups = new CollectionGroup();
        InitializeEntries();
    }

    /// <summary>
    /// Index -1 or 12 gives Color.Empty, while 0 through 11 read the stored entry, which must not
    /// be null.
    /// </summary>
    internal System.Drawing.Color GetColor(int A_0)
    {
        Color result;

        if (A_0 >= 0)
        {
            if (A_0 <= Entries.Length - 1)
            {
                result = Entries[A_0].ytr();
            }
            else
            {
                result = Color.Empty;
            }
        }
        else
        {
            result = Color.Empty;
        }

        return result;
    }

    internal System.Drawing.Color GetColorByName(string A_0)
    {
        Color result;

        // A null name returns Color.Empty without calling CodeTranslator.
        if (A_0 == null)
        {
            result = Color.Empty;
        }
        else
        {
            int num = CodeTranslator.IndexOfKeyword(A_0);
            // Any index IndexOfKeyword returns outside 0 through 11 becomes Color.Empty through
            // GetColor's range checks.
            result = GetColor(num);
        }

        return result;
    }

    /// <summary>
    /// Only null slots are filled, so existing entries are kept and a repeated call changes
    /// nothing.
    /// </summary>
    internal void InitializeEntries()
    {
        int i = 0;
        while (i < 12)
        {
            ColorEntry entry = this.Entries[i];

            if (entry == null)
            {
                this.Entries[i] = this.CreateDefaultEntry(i);
            }

            i++;
        }
    }

    /// <summary>
    /// Positions 0 and 1 are built inline, which also calls yts(true) and sets ytp. Every other
    /// position, including indexes outside 0 through 11 through the default branch, goes through
    /// CreateEntry, which sets only yto and the parsed color.
    /// </summary>
    private ColorEntry CreateDefaultEntry(int A_0)
    {
        ColorEntry result;

        switch (A_0)
        {
            case 0:
                {
                    ColorEntry entry = new ColorEntry();

                    entry.yto = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    entry.yts(CodeTranslator.ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)));
                    entry.yts(true);
                    entry.ytp = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);

                    result = entry;
                    break;
                }

            case 1:
                {
                    ColorEntry entry = new ColorEntry();

                    entry.yto = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
                    entry.yts(CodeTranslator.ParseHexColor(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12)));
                    entry.yts(true);
                    entry.ytp = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);

                    result = entry;
                    break;
                }

            case 2:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 3:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 4:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 5:

                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 6:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 7:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 8:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 9:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 10:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            case 11:

                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
            default:
                result = this.CreateEntry(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
                break;
        }

        return result;
    }
    /// <summary>
    /// A_0 becomes yto as given, and A_1 is passed through CodeTranslator.ParseHexColor to set the
    /// entry's color.
    /// </summary>
    private ColorEntry CreateEntry(string A_0, string A_1)
    {
        ColorEntry entry = new ColorEntry();

        entry.yto = A_0;
        entry.yts(CodeTranslator.ParseHexColor(A_1));

        return entry;
    }
}
