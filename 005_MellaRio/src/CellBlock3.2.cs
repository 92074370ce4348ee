using System;
using System.Collections;
using System.Text;

internal partial class CellBlock3
{
    private BlockKind kind;
    /// <summary>
    /// Created by both constructors, so Entries is never null unless a caller assigns null through
    /// the setter.
    /// </summary>
    private ArrayList entries;
    /// <summary>
    /// Starts null and grows one name at a time through AppendPathPart; index i here pairs with
    /// index i in subItems.
    /// </summary>
    private string[] pathParts;
    /// <summary>
    /// Starts null and is created on first use by GetOrCreateSubItem; may hold null slots so
    /// positions stay aligned with pathParts.
    /// </summary>
    private ArrayList subItems;
    private string address;

    internal CellBlock3()
    {
        entries = new ArrayList();
    }

    internal CellBlock3(BlockKind type)
    {
        this.kind = type;
        entries = new ArrayList();
    }

    internal BlockKind Kind
    {
        get { return this.kind; }
        set { this.kind = value; }
    }

    internal ArrayList Entries
    {
        get { return entries; }
        set { this.entries = value; }
    }

    /// <summary>
    /// Returns a 1-based position: a match at list index 0 gives 1, and when nothing matches a new
    /// DefinedName is appended and the new Count is returned. The rows argument is not read.
    /// </summary>
    internal int EnsureEntryIndex(RowCollection rows, string name)
    {
        int index = -1;

        bool found = false;

        for (int i = 0; i < Entries.Count; i++)
        {
            DefinedName entry = (DefinedName)Entries[i];

            // Both sides are upper-cased, so the match ignores case; the first match wins.
            if (entry.awle().ToUpper() == name.ToUpper())
            {
                index = i + 1;

                found = true;

                break;
            }
        }

        if (!found)
        {
            DefinedName created = new DefinedName(this);

            Entries.Add(created);

            index = Entries.Count;
        }

        return index;
    }

    /// <summary>
    /// Builds a new array one slot longer and copies the old names into it, so null becomes ["A"]
    /// and ["A"] plus "B" becomes ["A","B"]; references to the previous array keep their old
    /// contents.
    /// </summary>
    internal void AppendPathPart(string part)
    {
        string[] names;

        if (this.pathParts == null)
        {
            names = new string[1];
        }
        else
        {
            names = new string[pathParts.Length + 1];

            for (int i = 0; i < pathParts.Length; i++)
            {
                names[i] = pathParts[i];
            }
        }

        names[names.Length - 1] = part;

        this.pathParts = names;
    }

    internal string[] PathParts
    {
        get { return this.pathParts; }
        set { this.pathParts = value; }
    }

    /// <summary>
    /// Returns the 0-based position of the first case-insensitive match, or -1 when there are no
    /// parts or no match.
    /// </summary>
    internal int IndexOfPathPart(string part)
    {
        if (pathParts == null)
        {
            return -1;
        }

        for (int i = 0; i < pathParts.Length; i++)
        {
            if (string.Compare(pathParts[i], part, true) == 0)
            {
                return i;
            }
        }

        return -1;
    }

    internal ArrayList SubItems
    {
        get { return subItems; }
        set { this.subItems = value; }
    }

    /// <summary>
    /// Pads the list with null slots up to the requested index, then fills that slot if it is
    /// empty; with Count 2 and index 4, three nulls are added giving Count 5, and a new CellEntry2
    /// is placed at 4. A negative index makes ArrayList throw.
    /// </summary>
    internal CellEntry2 GetOrCreateSubItem(int index)
    {
        if (subItems == null)
        {
            subItems = new ArrayList();
        }

        if (index >= subItems.Count)
        {
            for (int i = subItems.Count; i < index + 1; i++)
            {
                subItems.Add(null);
            }
        }

        CellEntry2 item = (CellEntry2)subItems[index];

        if (item == null)
        {
            item = new CellEntry2();
            this.subItems[index] = item;
        }

        return item;
    }

    /// <summary>
    /// Never creates anything: returns null when the list is missing, the index is past the end, or
    /// the slot holds null.
    /// </summary>
    internal CellEntry2 GetSubItem(int index)
    {
        if (subItems == null)
        {
            return null;
        }

        if (index >= subItems.Count)
        {
            return null;
        }
        else
        {
            return (CellEntry2)subItems[index];
        }
    }

    /// <summary>
    /// Finds the name's position in pathParts, ignoring case, and returns the sub-item at that same
    /// position; null when no part matches or that slot is empty.
    /// </summary>
    internal CellEntry2 FindSubItemByName(string name)
    {
        name = name.ToUpper();

        if (pathParts == null)
        {
            return null;
        }

        for (int i = 0; i < pathParts.Length; i++)
        {
            if (pathParts[i].ToUpper() == name)
            {
                return GetSubItem(i);
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as FindSubItemByName, but creates the sub-item slot when it is missing; a name
    /// that is not in pathParts still yields null.
    /// </summary>
    internal CellEntry2 GetOrCreateSubItemByName(string name)
    {
        name = name.ToUpper();

        if (pathParts == null)
        {
            return null;
        }

        for (int i = 0; i < pathParts.Length; i++)
        {
            if (pathParts[i].ToUpper() == name)
            {
                return GetOrCreateSubItem(i);
            }
        }
        return null;
    }

    internal bool IsFile
    {
        get { return kind == BlockKind.File; }
        // Assigning any value, true or false, sets the kind to File.
        set { kind = BlockKind.File; }
    }

    internal bool IsUrl
    {
        get { return kind == BlockKind.Url; }
    }

    internal bool IsEmpty
    {
        get { return kind == BlockKind.None; }
    }

    /// <summary>
    /// Copies kind and address, gives this block its own copy of the path part array, and builds a
    /// new sub-item list in which null slots are kept so positions still match the copied names.
    /// Copied DefinedName objects are appended to this block's existing entries and are created
    /// with this block as their owner.
    /// </summary>
    internal void CopyFrom(CellBlock3 expr)
    {
        kind = expr.kind;
        address = expr.address;

        if (expr.pathParts != null)
        {
            pathParts = new string[expr.pathParts.Length];

            for (int i = 0; i < expr.pathParts.Length; i++)
            {
                pathParts[i] = expr.pathParts[i];
            }
        }

        if (expr.entries != null)
        {
            if (expr.entries.Count > 0)
            {
                for (int i = 0; i < expr.entries.Count; i++)
                {
                    DefinedName item = (DefinedName)expr.entries[i];

                    DefinedName newitem = new DefinedName(this);
                    newitem.awky(item);

                    entries.Add(newitem);
                }
            }
        }

        if (expr.subItems != null)
        {
            subItems = new ArrayList();

            for (int i = 0; i < expr.subItems.Count; i++)
            {
                CellEntry2 entry = (CellEntry2)expr.subItems[i];

                if (entry != null)
                {
                    CellEntry2 copy = new CellEntry2();

                    copy.acth(entry);

                    this.subItems.Add(copy);
                }
                else
                {
                    subItems.Add(null);
                }
            }
        }
    }

    internal string Address
    {
        get { return address; }
        set { address = value; }
    }

    /// <summary>
    /// Returns null for a null or empty address; otherwise EscapePathSegments decodes an encoded
    /// address or returns plain text unchanged.
    /// </summary>
    internal string GetFormattedAddress()
    {
        if (address != null)
        {
            if (address == "")
            {
                return null;
            }

            return EscapePathSegments(address);
        }
        else
        {
            return null;
        }
    }

    internal string FormatReference(WorkbookContext context)
    {
        if (address == null)
        {
            return null;
        }
        if (address == "")
        {
            return null;
        }

        string text = address;

        StringBuilder builder = new StringBuilder();

        char[] chars = text.ToCharArray();

        int first = chars[0];

        if (first == 0 || first == 2)
        {
            return "";
        }

        if (first != 1)
        {
            if (context.aenq() != null)
            {
                builder.Append(context.aenq());
            }
            builder.Append(text);
            return builder.ToString();
        }

        for (int index = 1; index < chars.Length; index++)
        {
            switch (chars[index])
            {
                case '\u0001':
                    // Code 1 always reads one more character: when it is '@' only the fixed string
                    // is appended, otherwise that character, for example a drive letter, is
                    // appended before it.
                    if (chars[index + 1] == '@')
                    {
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        builder.Append(chars[index + 1]);
                        index++;
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;

                case '\u0002':
                    if (context.aenq() != null)
                    {
                        builder.Append(PathHelper.GetRoot(context.aenq()));
                    }
                    else
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;

                case '\u0003':
                    // The context text is used only when nothing has been written yet; later
                    // occurrences of this code append the fixed string.
                    if (context.aenq() != null && builder.Length == 0)
                    {
                        builder.Append(context.aenq());
                    }
                    else
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;

                case '\u0004':
                    // Appends the context text up to and including its last backslash, so
                    // "C:\dir\book" gives "C:\dir\"; with no backslash, or one at the very end,
                    // the whole text is appended.
                    if (context.aenq() == null)
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        int last = context.aenq().LastIndexOf('\\');

                        if (last == -1 || last == context.aenq().Length - 1)
                        {
                            builder.Append(context.aenq());
                        }
                        else
                        {
                            builder.Append(context.aenq().Substring(0, last + 1));
                        }
                    }
                    break;

                case '\u0005':
                    if (index == 1)
                    {
                        return address.Substring(index + 2);
                    }
                    builder.Append(chars[index]);
                    break;

                case '\u0006':
                    if (DateConverter3.atxs() != null)
                    {
                        builder.Append(DateConverter3.atxs());
                    }
                    break;

                case '\u0007':
                    if (DateConverter3.atxt() != null)
                    {
                        builder.Append(DateConverter3.atxt());
                    }
                    break;

                case '\u0008':
                    if (DateConverter3.atxu() != null)
                    {
                        builder.Append(DateConverter3.atxu());
                    }
                    break;

                // The apostrophe itself is never copied; it appends the fixed string only when the
                // following character is present and is not another apostrophe.
                case '\'':
                    if (index + 1 < chars.Length && chars[index + 1] != '\'')
                    {
                        builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;

                default:
                    // Only the character in position 1 gets the context text in front of it, so
                    // plain characters later in the address are copied as they are.
                    if (index == 1 && context.aenq() != null)
                    {
                        builder.Append(context.aenq());
                    }
                    builder.Append(chars[index]);
                    break;
            }
        }

        return builder.ToString();
    }

    internal void SplitAddress(out string section, out string sheet)
    {
        section = sheet = "";

        if (kind == BlockKind.Dde || kind == BlockKind.Ole)
        {
            string[] names = address.Split('\u0003');

            section = names[0];
            sheet = names[1];
        }
    }

    /// <summary>
    /// Builds the joined form that SplitAddress and SplitFilePath take apart again.
    /// </summary>
    internal void SetAddressParts(string section, string sheet)
    {
        address = section + '\u0003' + sheet;
    }

    /// <summary>
    /// The outputs are in the other order from SplitAddress: the first piece goes to sheet and the
    /// second to section.
    /// </summary>
    internal void SplitFilePath(out string sheet, out string section)
    {
        section = sheet = "";

        if (kind == BlockKind.Dde ||
            kind == BlockKind.Ole)
        {
            string[] names = address.Split('\u0003');

            sheet = names[0];
            section = names[1];
        }
        else
        {
            return;
        }

        // A second piece longer than two characters that starts with a drive such as "C:\x" or
        // with a double backslash is prefixed with spr2340.aaml4.
        if (section == null || section.Length <= 2)
        {
            return;
        }
        if (section[1] == ':')
        {
            section = spr2340.aaml4 + section;
            return;
        }
        if (section[0] == '\\' && section[1] == '\\')
        {
            section = spr2340.aaml4 + section;
        }
    }

    internal void SetFileAddress(string name, string text1)
    {
        if (text1.StartsWith(spr2340.aaml6))
        {
            text1 = text1.Substring(8);
        }

        address = name + '\u0003' + text1;
    }

    /// <summary>
    /// A null or empty name clears the address instead of encoding it; the names array is stored as
    /// given, not copied.
    /// </summary>
    internal void SetPathAndParts(string name, string[] names, ParseOption options)
    {
        if (name == null || name == "")
        {
            address = null;
        }
        else
        {
            address = NormalizePath(name, options);
        }

        this.pathParts = names;
    }

    internal string FirstPart
    {
        get
        {
            if (kind == BlockKind.Dde || kind == BlockKind.Ole)
            {
                string[] names = address.Split('\u0003');

                return names[0];
            }
            return EscapePathSegments(address);
        }
    }

    /// <summary>
    /// The getter takes the same text as FirstPart and prefixes spr2340.aaml6 to drive paths and
    /// double-backslash paths longer than two characters. The setter strips eight characters when
    /// that prefix is present and encodes the rest with ParseOption.None, so the two directions
    /// undo each other.
    /// </summary>
    internal string Target
    {
        get
        {
            string section;

            if (kind == BlockKind.Dde || kind == BlockKind.Ole)
            {
                string[] names = address.Split('\u0003');

                section = names[0];
            }
            else
            {
                section = EscapePathSegments(address);
            }

            if (section != null)
            {
                if (section.Length > 2)
                {
                    if (section[1] == ':')
                    {
                        section = spr2340.aaml6 + section;
                    }
                    else if (section[0] == '\\' && section[1] == '\\')
                    {
                        section = spr2340.aaml6 + section;
                    }
                }
            }

            return section;
        }
        set
        {
            string ash = value;

            if (ash.StartsWith(spr2340.aaml6))
            {
                ash = ash.Substring(8);
            }

            address = CellBlock3.NormalizePath(ash, ParseOption.None);
        }
    }

    internal static string NormalizePath(string txt, ParseOption options)
    {
        txt = txt.Replace('/', '\\');

        if (options == ParseOption.None && txt.IndexOf('\\') == -1)
        {
            return txt;
        }

        char[] ch = txt.ToCharArray();

        StringBuilder str = new StringBuilder();

        str.Append('\u0001');

        int index = 0;
        bool flag = false;

        if (ch.Length >= 2)
        {
            // A leading double backslash becomes the Volume code plus '@' and skips two
            // characters; a single leading backslash becomes the SameVolume code and skips one.
            if (ch[0] == '\\')
            {
                if (ch[1] == '\\')
                {
                    flag = true;
                    str.Append(ToPathChar(ParseOption.Volume));
                    str.Append('@');

                    index = 2;
                }
                else
                {
                    str.Append(ToPathChar(ParseOption.SameVolume));

                    index = 1;
                }
            }
            else if (ch[0] == '.' && ch[1] == '.')
            {
                str.Append(ToPathChar(ParseOption.UpDirectory));

                index = 3;
            }
            else if (ch[1] == ':')
            {
                flag = true;
                str.Append(ToPathChar(ParseOption.Volume));
                str.Append(ch[0]);

                index = 3;
            }
        }

        // A startup or library directory option is added only to paths without a volume; it is
        // placed right after the marker, in front of any SameVolume or UpDirectory code.
        if (flag == false)
        {
            if (options == ParseOption.StartupDirectory ||
                options == ParseOption.AltStartupDirectory ||
                options == ParseOption.LibraryDirectory)
            {
                if (str.Length >= 2)
                {
                    str.Insert(1, ToPathChar(options));
                }
                else
                {
                    str.Append(ToPathChar(options));
                }
            }
        }

        while (index < ch.Length)
        {
            if (ch[index] == '\\')
            {
                str.Append(ToPathChar(ParseOption.DownDirectory));
            }
            else
            {
                str.Append(ch[index]);
            }

            index++;
        }

        return str.ToString();
    }

    internal static string EscapePathSegments(string txt)
    {
        if (txt == null)
        {
            return "";
        }
        if (txt == "")
        {
            return "";
        }

        StringBuilder result = new StringBuilder();

        char[] chars = txt.ToCharArray();

        int index = 0;

        char wch = chars[0];

        if (wch == '\u0000' || wch == '\u0002')
        {
            return "";
        }
        if (wch != '\u0001')
        {
            return txt;
        }

        index = 1;

        while (index < chars.Length)
        {
            switch (chars[index])
            {
                case '\u0001':
                    if (chars[index + 1] == '@')
                    {
                        index++;
                        result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                    }
                    else
                    {
                        result.Append(chars[index + 1]);
                        index++;
                        result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                    }
                    break;

                case '\u0002':
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                    break;

                case '\u0003':
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                    break;

                case '\u0004':
                    result.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
                    break;

                case '\u0005':
                    index++;
                    break;

                case '\u0006':
                case '\u0007':
                case '\u0008':
                    break;

                default:
                    result.Append(chars[index]);
                    break;
            }

            index++;
        }
        return result.ToString();
    }

    /// <summary>
    /// Casts the option's underlying value to a char, which is how NormalizePath writes each option
    /// into the encoded path.
    /// </summary>
    internal static char ToPathChar(ParseOption seperator)
    {
        return (char)seperator;
    }
}
