using System;
using System.Collections;

internal class PathValue
{
    private ReferenceKind3 referenceKind;

    /// <summary>
    /// Holds DefinedName objects; FindOrAddEntry hands out 1-based positions into this list.
    /// </summary>
    private ArrayList entryList;

    /// <summary>
    /// Segment names; the node at the same index in nodeList belongs to each name.
    /// </summary>
    private string[] segmentNames;

    /// <summary>
    /// Stays null until EnsureNode or Nodes(ArrayList) sets it, and may contain null slots.
    /// </summary>
    private ArrayList nodeList;

    private string rawValue;

    internal PathValue()
    {
        entryList = new ArrayList();
    }

    internal PathValue(ReferenceKind3 kind)
    {
        referenceKind = kind;
        entryList = new ArrayList();
    }

    internal ReferenceKind3 Kind
    {
        get
        {
            return referenceKind;
        }
        set
        {
            referenceKind = value;
        }
    }

    internal ArrayList Entries
    {
        get
        {
            return entryList;
        }
        set
        {
            entryList = value;
        }
    }

    /// <summary>
    /// Returns the 1-based position of the entry whose name matches, comparing upper-cased text so
    /// that "Sheet" matches "SHEET". If nothing matches, it appends a new DefinedName owned by this
    /// object and returns the new Count, which is that entry's 1-based position; for example, with
    /// two entries the result is 3.
    /// </summary>
    internal int FindOrAddEntry(SheetContext3 context, string name)
    {
        int result = -1;
        bool flag = false;
        for (int i = 0; i < Entries.Count; i++)
        {
            DefinedName entry = (DefinedName)Entries[i];
            if (entry.GetName().ToUpper() == name.ToUpper())
            {
                result = i + 1;
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            DefinedName entry = new DefinedName(this);
            Entries.Add(entry);
            result = Entries.Count;
        }
        return result;
    }

    /// <summary>
    /// Grows the array by one and copies the old names in order, so earlier indexes and their nodes
    /// keep their positions.
    /// </summary>
    internal void AppendSegment(string segment)
    {
        string[] array;
        if (segmentNames == null)
        {
            segmentNames = new string[1] { segment };
            return;
        }
        array = new string[segmentNames.Length + 1];
        for (int i = 0; i < array.Length - 1; i++)
        {
            array[i] = segmentNames[i];
        }
        array[array.Length - 1] = segment;
        segmentNames = array;
    }

    internal string[] Segments
    {
        get
        {
            return segmentNames;
        }
        set
        {
            segmentNames = value;
        }
    }

    /// <summary>
    /// Case-insensitive linear search that returns -1 both when no names exist and when none match.
    /// </summary>
    internal int IndexOfSegment(string segment)
    {
        if (segmentNames == null)
        {
            return -1;
        }
        for (int i = 0; i < segmentNames.Length; i++)
        {
            if (string.Compare(segmentNames[i], segment, ignoreCase: true) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the list itself, not a copy, so changes made by the caller affect this object.
    /// </summary>
    internal ArrayList Nodes()
    {
        return nodeList;
    }

    internal void Nodes(ArrayList nodes)
    {
        nodeList = nodes;
    }

    /// <summary>
    /// Pads the list with nulls up to index, then creates the node if the slot is empty. For
    /// example, EnsureNode(2) on an empty list adds three nulls and fills slot 2, leaving slots 0
    /// and 1 null.
    /// </summary>
    internal EntryCollection2 EnsureNode(int index)
    {
        if (nodeList == null)
        {
            nodeList = new ArrayList();
        }
        while (nodeList.Count < index + 1)
        {
            nodeList.Add(null);
        }
        EntryCollection2 node = (EntryCollection2)nodeList[index];
        if (node == null)
        {
            node = new EntryCollection2();
            nodeList[index] = node;
        }
        return node;
    }

    /// <summary>
    /// Unlike EnsureNode, this never creates anything; it returns null when the list is missing,
    /// the index is past the end, or the slot holds null.
    /// </summary>
    internal EntryCollection2 GetNode(int index)
    {
        if (nodeList != null)
        {
            if (index < nodeList.Count)
            {
                return (EntryCollection2)nodeList[index];
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Maps a segment name to its index with an upper-case comparison and returns the node at that
    /// index, or null.
    /// </summary>
    internal EntryCollection2 FindNode(string segment)
    {
        segment = segment.ToUpper();
        if (segmentNames != null)
        {
            for (int i = 0; i < segmentNames.Length; i++)
            {
                if (segmentNames[i].ToUpper() == segment)
                {
                    return GetNode(i);
                }
            }
            return null;
        }
        return null;
    }

    /// <summary>
    /// Finds the segment the same way as FindNode but creates the node through EnsureNode. It
    /// returns null, without adding a segment, when the name is not present.
    /// </summary>
    internal EntryCollection2 FindOrCreateNode(string segment)
    {
        segment = segment.ToUpper();
        if (segmentNames != null)
        {
            for (int i = 0; i < segmentNames.Length; i++)
            {
                if (segmentNames[i].ToUpper() == segment)
                {
                    return EnsureNode(i);
                }
            }
            return null;
        }
        return null;
    }

    internal bool IsRelative
    {
        get
        {
            return referenceKind == ReferenceKind3.Relative;
        }
        set
        {
            referenceKind = ReferenceKind3.Relative;
        }
    }

    internal bool IsAbsolute
    {
        get
        {
            return referenceKind == ReferenceKind3.Absolute;
        }
    }

    internal bool IsEmpty
    {
        get
        {
            return referenceKind == ReferenceKind3.Empty;
        }
    }

    /// <summary>
    /// Copies the kind, raw value and segment names, and builds new entries and nodes through their
    /// own CopyFrom methods. Copied entries are appended to this object's current entryList rather
    /// than replacing it. When the source has no segments or no node list, this object's existing
    /// ones are kept.
    /// </summary>
    internal void CopyFrom(PathValue source)
    {
        referenceKind = source.referenceKind;
        rawValue = source.rawValue;
        if (source.segmentNames != null)
        {
            segmentNames = new string[source.segmentNames.Length];
            for (int i = 0; i < source.segmentNames.Length; i++)
            {
                segmentNames[i] = source.segmentNames[i];
            }
        }
        if (source.entryList != null && source.entryList.Count > 0)
        {
            for (int k = 0; k < source.entryList.Count; k++)
            {
                DefinedName sourceEntry = (DefinedName)source.entryList[k];
                DefinedName entry = new DefinedName(this);
                entry.CopyFrom(sourceEntry);
                entryList.Add(entry);
            }
        }
        if (source.nodeList != null)
        {
            nodeList = new ArrayList();
            for (int j = 0; j < source.nodeList.Count; j++)
            {
                EntryCollection2 sourceNode = (EntryCollection2)source.nodeList[j];
                // Null slots are copied as null so node indexes stay lined up with segment
                // indexes.
                if (sourceNode != null)
                {
                    EntryCollection2 node = new EntryCollection2();
                    node.CopyFrom(sourceNode);
                    nodeList.Add(node);
                }
                else
                {
                    nodeList.Add(null);
                }
            }
        }
    }

    internal string Value
    {
        get
        {
            return rawValue;
        }
        set
        {
            rawValue = value;
        }
    }

    /// <summary>
    /// Returns null for null or empty input and otherwise the text decoded by EncodeString.
    /// </summary>
    internal string NormalizedValue()
    {
        if (rawValue == null)
        {
            return null;
        }
        if (rawValue == "")
        {
            return null;
        }
        return EncodeString(rawValue);
    }

    internal string EscapeValue(EvaluationContext context)
    {
        if (rawValue == null)
        {
            return null;
        }
        if (rawValue == "")
        {
            return null;
        }
        string text = rawValue;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        char[] array = text.ToCharArray();
        switch (array[0])
        {
            case '\0':
            case '\u0002':
                return "";
            case '\u0001':
                break;
            default:
                if (context.WorkbookPath() != null)
                {
                    stringBuilder.Append(context.WorkbookPath());
                }
                stringBuilder.Append(text);
                return stringBuilder.ToString();
        }
        for (int i = 1; i < array.Length; i++)
        {
            char c = array[i];
            switch (c)
            {
                case '\u0001':
                    if (array[i + 1] != '@')
                    {
                        stringBuilder.Append(array[i + 1]);
                        i++;
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        i++;
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;
                case '\u0002':
                    if (context.WorkbookPath() == null)
                    {
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        stringBuilder.Append(PathHelper.GetRoot(context.WorkbookPath()));
                    }
                    break;
                // Adds the workbook path only when nothing has been written yet; otherwise it adds
                // the RecordTableEnumerator.b string.
                case '\u0003':
                    if (context.WorkbookPath() != null && stringBuilder.Length == 0)
                    {
                        stringBuilder.Append(context.WorkbookPath());
                    }
                    else
                    {
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;
                // Keeps the workbook path up to and including its last backslash. For example,
                // "C:\dir\book" gives "C:\dir\". A path with no backslash, or one ending in a
                // backslash, is used whole.
                case '\u0004':
                    if (context.WorkbookPath() == null)
                    {
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    else
                    {
                        string workbookPath = context.WorkbookPath();
                        int index = workbookPath.LastIndexOf('\\');
                        if (index == -1 || index == workbookPath.Length - 1)
                        {
                            stringBuilder.Append(workbookPath);
                        }
                        else
                        {
                            stringBuilder.Append(workbookPath.Substring(0, index + 1));
                        }
                    }
                    break;
                case '\u0005':
                    if (i == 1)
                    {
                        return rawValue.Substring(i + 2);
                    }
                    stringBuilder.Append(c);
                    break;
                case '\u0006':
                    if (DateConverter.StartupPath() != null)
                    {
                        stringBuilder.Append(DateConverter.StartupPath());
                    }
                    break;
                case '\u0007':
                    if (DateConverter.AltStartupPath() != null)
                    {
                        stringBuilder.Append(DateConverter.AltStartupPath());
                    }
                    break;
                case '\b':
                    if (DateConverter.LibraryPath() != null)
                    {
                        stringBuilder.Append(DateConverter.LibraryPath());
                    }
                    break;
                // A quote is never copied. When another character follows it and that character is
                // not a second quote, the RecordTableEnumerator.b string is appended instead.
                case '\'':
                    if (i + 1 < array.Length && array[i + 1] != '\'')
                    {
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
                    }
                    break;
                default:
                    if (i == 1 && context.WorkbookPath() != null)
                    {
                        stringBuilder.Append(context.WorkbookPath());
                    }
                    stringBuilder.Append(c);
                    break;
            }
        }
        return stringBuilder.ToString();
    }

    internal void SplitValue(out string first, out string second)
    {
        first = (second = "");
        if (referenceKind == ReferenceKind3.Dde || referenceKind == ReferenceKind3.Ole)
        {
            string[] array = rawValue.Split('\u0003');
            first = array[0];
            second = array[1];
        }
    }

    /// <summary>
    /// Reverses SplitValue: SplitValue on the joined value gives the same two parts back.
    /// </summary>
    internal void JoinValue(string first, string second)
    {
        rawValue = first + '\u0003' + second;
    }

    /// <summary>
    /// Splits like SplitValue, then puts the RecordTableEnumerator.b string before the second part
    /// when that part looks like a drive path ("C:...") or a path starting with two backslashes.
    /// </summary>
    internal void SplitPathParts(out string first, out string second)
    {
        second = (first = "");
        string[] array;
        if (referenceKind == ReferenceKind3.Dde || referenceKind == ReferenceKind3.Ole)
        {
            array = rawValue.Split('\u0003');
            first = array[0];
            second = array[1];
        }
        if (second != null && second.Length > 2)
        {
            if (second[1] == ':' || (second[0] == '\\' && second[1] == '\\'))
            {
                second = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) + second;
            }
        }
    }

    internal void SetValueWithPrefix(string first, string second)
    {
        if (second.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)))
        {
            second = second.Substring(8);
        }
        rawValue = first + '\u0003' + second;
    }

    /// <summary>
    /// An empty or null path clears the raw value to null instead of encoding it. The segment array
    /// is stored as the same array the caller passed in.
    /// </summary>
    internal void SetValueAndSegments(string path, string[] segments, EntryFlags flags)
    {
        if (path == "" || path == null)
        {
            rawValue = null;
        }
        else
        {
            rawValue = EncodePath(path, flags);
        }
        segmentNames = segments;
    }

    internal string Primary
    {
        get
        {
            if (referenceKind == ReferenceKind3.Dde || referenceKind == ReferenceKind3.Ole)
            {
                string[] array = rawValue.Split('\u0003');
                return array[0];
            }
            return EncodeString(rawValue);
        }
        set
        {
            string text = value;
            if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)))
            {
                text = text.Substring(8);
            }
            rawValue = EncodePath(text, EntryFlags.None);
        }
    }

    /// <summary>
    /// Works like the Primary getter, but puts the RecordTableEnumerator.b string in front of
    /// results that look like a drive path or start with two backslashes.
    /// </summary>
    internal string QualifiedName
    {
        get
        {
            string text = null;
            if (referenceKind == ReferenceKind3.Dde || referenceKind == ReferenceKind3.Ole)
            {
                string[] array = rawValue.Split('\u0003');
                text = array[0];
            }
            else
            {
                text = EncodeString(rawValue);
            }
            if (text != null && text.Length > 2)
            {
                if (text[1] == ':' || (text[0] == '\\' && text[1] == '\\'))
                {
                    text = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + text;
                }
            }
            return text;
        }
    }

    internal static string EncodePath(string path, EntryFlags flags)
    {
        path = path.Replace('/', '\\');
        if (flags == EntryFlags.None && path.IndexOf('\\') == -1)
        {
            return path;
        }
        char[] array = path.ToCharArray();
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append('\u0001');
        int num = 0;
        bool flag = false;
        if (array.Length >= 2)
        {
            // Two leading backslashes give Volume followed by '@'. A single leading backslash
            // gives SameVolume, and that backslash is not turned into a DownDirectory marker.
            if (array[0] == '\\')
            {
                if (array[1] == '\\')
                {
                    flag = true;
                    stringBuilder.Append(ToChar(EntryFlags.Volume));
                    stringBuilder.Append('@');
                    num = 2;
                }
                else
                {
                    stringBuilder.Append(ToChar(EntryFlags.SameVolume));
                    num = 1;
                }
            }
            else if (array[0] == '.' && array[1] == '.')
            {
                stringBuilder.Append(ToChar(EntryFlags.UpDirectory));
                num = 3;
            }
            else if (array[1] == ':')
            {
                flag = true;
                stringBuilder.Append(ToChar(EntryFlags.Volume));
                stringBuilder.Append(array[0]);
                num = 3;
            }
        }
        if (!flag && (flags == EntryFlags.StartupDirectory || flags == EntryFlags.AltStartupDirectory || flags == EntryFlags.LibraryDirectory))
        {
            if (stringBuilder.Length >= 2)
            {
                stringBuilder.Insert(1, ToChar(flags));
            }
            else
            {
                stringBuilder.Append(ToChar(flags));
            }
        }
        while (num < array.Length)
        {
            char c = array[num];
            if (c == '\\')
            {
                stringBuilder.Append(ToChar(EntryFlags.DownDirectory));
            }
            else
            {
                stringBuilder.Append(c);
            }
            num++;
        }
        return stringBuilder.ToString();
    }

    internal static string EncodeString(string text)
    {
        if (text == "")
        {
            return "";
        }
        if (text == null)
        {
            return "";
        }
        char[] array = text.ToCharArray();
        if (array[0] == '\0' || array[0] == '\u0002')
        {
            return "";
        }
        if (array[0] != '\u0001')
        {
            return text;
        }
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        for (int num = 1; num < array.Length; num++)
        {
            char c = array[num];
            switch (c)
            {
                case '\u0001':
                    if (array[num + 1] != '@')
                    {
                        stringBuilder.Append(array[num + 1]);
                        num++;
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                    }
                    else
                    {
                        num++;
                        stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                    }
                    break;
                case '\u0002':
                case '\u0003':
                case '\u0004':
                    stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18));
                    break;
                // Skips both this marker and the character after it.
                case '\u0005':
                    num++;
                    break;
                // The three directory markers are dropped here because no directory values are
                // looked up in this method.
                case '\u0006':
                case '\u0007':
                case '\b':
                    break;
                default:
                    stringBuilder.Append(c);
                    break;
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Casts the enum's numeric value straight to a char, which is how EncodePath writes flags as
    /// marker characters.
    /// </summary>
    internal static char ToChar(EntryFlags flags)
    {
        return (char)flags;
    }
}
