using System;
using System.Collections;
using System.Text;

internal class FilePath {
    private ValueKind6 mode;

    /// <summary>
    /// ExternalName objects created with this instance as owner. Both constructors set it, so
    /// FindOrAddEntry and CopyFrom can use it without a null check.
    /// </summary>
    private ArrayList entries;

    private string[] segments;

    /// <summary>
    /// Stays null until GetOrCreateNode or CopyFrom fills it. It may hold null slots for segments
    /// that have no entry list yet.
    /// </summary>
    private ArrayList nodes;

    private string path;

    internal FilePath() {
        entries = new ArrayList();
    }

    internal FilePath(ValueKind6 value) {
        mode = value;
        entries = new ArrayList();
    }

    internal ValueKind6 Mode() {
        return mode;
    }

    internal void Mode(ValueKind6 value) {
        mode = value;
    }

    internal ArrayList Entries() {
        return entries;
    }

    internal void Entries(ArrayList value) {
        entries = value;
    }

    /// <summary>
    /// Compares names case-insensitively and returns a 1-based position. With three entries and a
    /// match at list index 1, the result is 2. With no match, a new ExternalName is appended and
    /// the result is the new count, 4.
    /// </summary>
    internal int FindOrAddEntry(Workbook2 workbook, string name) {
        ExternalName entry = null;
        int result = -1;
        bool found = false;
        int index = 0;
        while (index < Entries().Count) {
            entry = (ExternalName)Entries()[index];
            if (entry.Name().ToUpper() == name.ToUpper()) {
                result = index + 1;
                found = true;
                break;
            }

            index++;
        }

        if (!found) {
            ExternalName item = new ExternalName(this);
            Entries().Add(item);
            result = Entries().Count;
        }

        return result;
    }

    /// <summary>
    /// Grows the array by copying it into one a slot longer on every call, so appends cost time in
    /// proportion to the current length.
    /// </summary>
    internal void AddSegment(string value) {
        if (segments != null) {
            string[] array = new string[segments.Length + 1];
            for (int i = 0; i < segments.Length; i++) {
                array[i] = segments[i];
            }

            array[array.Length - 1] = value;
            segments = array;
        } else {
            segments = new string[1] { value };
        }
    }

    internal string[] Segments() {
        return segments;
    }

    internal void Segments(string[] value) {
        segments = value;
    }

    /// <summary>
    /// Case-insensitive and 0-based. Returns -1 when segments is null, empty, or holds no match.
    /// </summary>
    internal int IndexOfSegment(string name) {
        if (segments != null && segments.Length != 0) {
            for (int i = 0; i < segments.Length; i++) {
                if (string.Compare(segments[i], name, ignoreCase: true) == 0) {
                    return i;
                }
            }

            return -1;
        }

        return -1;
    }

    internal ArrayList Nodes() {
        return nodes;
    }

    internal void Nodes(ArrayList value) {
        nodes = value;
    }

    /// <summary>
    /// Pads nodes with nulls up to index first. For example, with 2 nodes and index 4, it adds
    /// three nulls (slots 2, 3, 4), then fills slot 4 with a new list. A negative index is not
    /// handled.
    /// </summary>
    internal OrderedEntryList GetOrCreateNode(int index) {
        if (nodes == null) {
            nodes = new ArrayList();
        }

        if (index >= nodes.Count) {
            for (int i = nodes.Count; i < index + 1; i++) {
                nodes.Add(null);
            }
        }

        OrderedEntryList node = (OrderedEntryList)nodes[index];
        if (node == null) {
            node = new OrderedEntryList();
            nodes[index] = node;
        }

        return node;
    }

    /// <summary>
    /// Unlike GetOrCreateNode, this never allocates. It returns null for an unset slot, an index
    /// past the end, or a null nodes list.
    /// </summary>
    internal OrderedEntryList GetNode(int index) {
        if (nodes != null && index < nodes.Count) {
            return (OrderedEntryList)nodes[index];
        }

        return null;
    }

    /// <summary>
    /// Maps a segment name, compared case-insensitively, to the node at the same position. Only the
    /// first matching segment is used.
    /// </summary>
    internal OrderedEntryList FindNodeByName(string name) {
        name = name.ToUpper();
        if (segments != null) {
            for (int i = 0; i < segments.Length; i++) {
                if (!(segments[i].ToUpper() == name)) {
                    continue;
                }

                return GetNode(i);
            }

            return null;
        }

        return null;
    }

    /// <summary>
    /// Creates the node only for a name already present in segments. Otherwise it returns null
    /// without adding anything.
    /// </summary>
    internal OrderedEntryList GetOrCreateNodeByName(string name) {
        name = name.ToUpper();
        if (segments != null) {
            for (int i = 0; i < segments.Length; i++) {
                if (!(segments[i].ToUpper() == name)) {
                    continue;
                }

                return GetOrCreateNode(i);
            }
        }

        return null;
    }

    internal bool IsRelative() {
        return mode == ValueKind6.Relative;
    }

    internal void IsRelative(bool value) {
        mode = ValueKind6.Relative;
    }

    internal bool IsAbsolute() {
        return mode == ValueKind6.Absolute;
    }

    internal bool IsEmpty() {
        return mode == ValueKind6.Empty;
    }

    /// <summary>
    /// Copies segments and nodes into new arrays and lists. Null node slots stay at their
    /// positions, so the node indexes still match segment indexes.
    /// </summary>
    internal void CopyFrom(FilePath source) {
        mode = source.mode;
        path = source.path;

        if (source.segments != null) {
            segments = new string[source.segments.Length];
            for (int k = 0; k < source.segments.Length; k++) {
                segments[k] = source.segments[k];
            }
        }

        // Each copied name is a new ExternalName owned by this instance. The copies are appended
        // to the current entries instead of replacing them.
        if (source.entries != null) {
            for (int j = 0; j < source.entries.Count; j++) {
                ExternalName sourceEntry = (ExternalName)source.entries[j];
                ExternalName item = new ExternalName(this);
                item.CopyFrom(sourceEntry);
                entries.Add(item);
            }
        }

        if (source.nodes != null) {
            nodes = new ArrayList();
            for (int l = 0; l < source.nodes.Count; l++) {
                OrderedEntryList sourceNode = (OrderedEntryList)source.nodes[l];
                if (sourceNode != null) {
                    OrderedEntryList node = new OrderedEntryList();
                    node.CopyFrom(sourceNode);
                    nodes.Add(node);
                } else {
                    nodes.Add(null);
                }
            }
        }
    }

    internal string Path() {
        return path;
    }

    internal void Path(string value) {
        path = value;
    }

    /// <summary>
    /// Returns null for a null or empty path. Any other path is decoded by EscapePath.
    /// </summary>
    internal string GetFormattedPath() {
        if (path != null) {
            if (path == "") {
                return null;
            }

            return EscapePath(path);
        }

        return null;
    }

    /// <summary>
    /// Like EscapePath, but it fills placeholders from context.FileName() and the DateConverter
    /// folders. Non-encoded text (first char not 0, 1 or 2) is returned with the file name
    /// prepended.
    /// </summary>
    internal string FormatPath(WorkbookContext3 context) {
        if (path != null) {
            if (path == "") {
                return null;
            }

            string text = path;
            StringBuilder stringBuilder = new StringBuilder();
            char[] chars = text.ToCharArray();
            // The first character picks the format. Values 0 and 2 give "", and 1 marks the
            // encoded form decoded by the loop below.
            int first = chars[0];
            switch (first) {
                case 0:
                case 2:
                    return "";
                case 1:
                    break;
                default:
                    if (context.FileName() != null) {
                        stringBuilder.Append(context.FileName());
                    }

                    stringBuilder.Append(text);
                    return stringBuilder.ToString();
            }

            for (int i = 1; i < chars.Length; i++) {
                int current = chars[i];
                switch (current) {
                    case 1:
                        if (chars[i + 1] != '@') {
                            stringBuilder.Append(chars[i + 1]);
                            i++;
                            stringBuilder.Append("");
                        } else {
                            i++;
                            stringBuilder.Append("");
                        }

                        break;
                    case 2:
                        if (context.FileName() != null) {
                            // Code 2 becomes the root of the context file name, as computed by
                            // PathUtil.GetRoot.
                            stringBuilder.Append(PathUtil.GetRoot(context.FileName()));
                        } else {
                            stringBuilder.Append("");
                        }

                        break;
                    case 3:
                        // Code 3 adds the context file name only when nothing has been written
                        // yet.
                        if (context.FileName() != null && stringBuilder.Length == 0) {
                            stringBuilder.Append(context.FileName());
                        } else {
                            stringBuilder.Append("");
                        }

                        break;
                    case 4:
                        if (context.FileName() != null) {
                            // Code 4 becomes the context file name's folder, including its last
                            // backslash. For "C:\a\b.xls" that gives "C:\a\". If there is no
                            // backslash, or the name ends in one, the whole name is used.
                            int separator = context.FileName().LastIndexOf('\\');
                            if (separator == -1 || separator == context.FileName().Length - 1) {
                                stringBuilder.Append(context.FileName());
                            } else {
                                stringBuilder.Append(context.FileName().Substring(0, separator + 1));
                            }
                        } else {
                            stringBuilder.Append("");
                        }

                        break;
                    case 5:
                        // When code 5 comes right after the marker, the result is the raw path
                        // from index 3 on, with no further decoding.
                        if (i == 1) {
                            return path.Substring(i + 2);
                        }

                        stringBuilder.Append(chars[i]);
                        break;
                    case 6:
                        if (DateConverter.GetStartupPath() != null) {
                            stringBuilder.Append(DateConverter.GetStartupPath());
                        }

                        break;
                    case 7:
                        if (DateConverter.GetAltStartupPath() != null) {
                            stringBuilder.Append(DateConverter.GetAltStartupPath());
                        }

                        break;
                    case 8:
                        if (DateConverter.GetLibraryPath() != null) {
                            stringBuilder.Append(DateConverter.GetLibraryPath());
                        }

                        break;
                    case 39:
                        if (i + 1 < chars.Length && chars[i + 1] != '\'') {
                            stringBuilder.Append("");
                        }

                        break;
                    default:
                        // A plain character straight after the marker is preceded by the context
                        // file name.
                        if (i == 1 && context.FileName() != null) {
                            stringBuilder.Append(context.FileName());
                        }

                        stringBuilder.Append(chars[i]);
                        break;
                }
            }

            return stringBuilder.ToString();
        }

        return null;
    }

    internal void SplitPath(out string prefix, out string name) {
        prefix = "";
        name = "";
        if (mode == ValueKind6.Dde || mode == ValueKind6.Ole) {
            string[] parts = path.Split('\u0003');
            prefix = parts[0];
            name = parts[1];
        }
    }

    internal void JoinPathParts(string prefix, string name) {
        path = prefix + '\u0003' + name;
    }

    internal void SplitDrivePath(out string prefix, out string name) {
        name = "";
        prefix = "";
        if (mode == ValueKind6.Dde || mode == ValueKind6.Ole) {
            string[] parts = path.Split('\u0003');
            prefix = parts[0];
            name = parts[1];
            // Names longer than two characters that start with a drive letter ("C:\x") or a UNC
            // prefix ("\\srv") get one more leading backslash, so "C:\x" becomes "\C:\x".
            if (name != null && name.Length > 2) {
                if (name[1] == ':') {
                    name = "\\" + name;
                } else if (name[0] == '\\' && name[1] == '\\') {
                    name = "\\" + name;
                }
            }
        }
    }

    internal void JoinStrippingPrefix(string prefix, string name) {
        // The literal "\\.\pipe\" is nine characters, and Substring(8) keeps its final backslash.
        // So "\\.\pipe\C:\a" is stored as "\C:\a".
        if (name.StartsWith("\\\\.\\pipe\\")) {
            name = name.Substring(8);
        }

        path = prefix + '\u0003' + name;
    }

    /// <summary>
    /// Segments are replaced in both branches. An empty value clears path to null instead of
    /// encoding it.
    /// </summary>
    internal void AssignPathAndSegments(string value, string[] names, AttributeFlags2 flags) {
        if (value == null || value == "") {
            path = null;
            segments = names;
        } else {
            path = NormalizePath(value, flags);
            segments = names;
        }
    }

    internal string Prefix() {
        if (mode == ValueKind6.Dde || mode == ValueKind6.Ole) {
            string[] parts = path.Split('\u0003');
            return parts[0];
        }

        return EscapePath(path);
    }

    internal string Root() {
        string text = null;
        if (mode == ValueKind6.Dde || mode == ValueKind6.Ole) {
            string[] parts = path.Split('\u0003');
            text = parts[0];
        } else {
            text = EscapePath(path);
        }

        // Adds the pipe prefix to drive-letter and UNC forms. "C:\a" becomes "\\.\pipe\C:\a", and
        // "\\srv" becomes "\\.\pipe\\srv".
        if (text != null && text.Length > 2) {
            if (text[1] == ':') {
                text = "\\\\.\\pipe\\" + text;
            } else if (text[0] == '\\' && text[1] == '\\') {
                text = "\\\\.\\pipe" + text;
            }
        }

        return text;
    }

    internal void AssignNormalizedPath(string value) {
        string text = value;
        // Strips all but the trailing backslash of the pipe prefix before encoding.
        // "\\.\pipe\C:\a" becomes "\C:\a", which then starts with a single backslash and takes the
        // SameVolume branch.
        if (text.StartsWith("\\\\.\\pipe\\")) {
            text = text.Substring(8);
        }

        path = NormalizePath(text, AttributeFlags2.None);
    }

    internal static string NormalizePath(string value, AttributeFlags2 flags) {
        value = value.Replace('/', '\\');
        if (flags == AttributeFlags2.None && value.IndexOf('\\') == -1) {
            return value;
        }

        char[] chars = value.ToCharArray();
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append('\u0001');
        int index = 0;
        bool isVolume = false;
        if (chars.Length >= 2) {
            if (chars[0] == '\\') {
                if (chars[1] == '\\') {
                    isVolume = true;
                    stringBuilder.Append(ToChar(AttributeFlags2.Volume));
                    stringBuilder.Append('@');
                    index = 2;
                } else {
                    stringBuilder.Append(ToChar(AttributeFlags2.SameVolume));
                    index = 1;
                }
            } else if (chars[0] == '.' && chars[1] == '.') {
                stringBuilder.Append(ToChar(AttributeFlags2.UpDirectory));
                index = 3;
            } else if (chars[1] == ':') {
                isVolume = true;
                stringBuilder.Append(ToChar(AttributeFlags2.Volume));
                stringBuilder.Append(chars[0]);
                index = 3;
            }
        }

        if (!isVolume) {
            switch (flags) {
                case AttributeFlags2.StartupDirectory:
                case AttributeFlags2.AltStartupDirectory:
                case AttributeFlags2.LibraryDirectory:
                    if (stringBuilder.Length >= 2) {
                        stringBuilder.Insert(1, ToChar(flags));
                    } else {
                        stringBuilder.Append(ToChar(flags));
                    }

                    break;
            }
        }

        for (; index < chars.Length; index++) {
            char c = chars[index];
            if (c == '\\') {
                stringBuilder.Append(ToChar(AttributeFlags2.DownDirectory));
            } else {
                stringBuilder.Append(chars[index]);
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Decodes the encoded form into display text. Text whose first char is not 0, 1 or 2 is
    /// returned unchanged, so plain names pass through.
    /// </summary>
    internal static string EscapePath(string value) {
        if (value == "") {
            return "";
        }

        if (value == null) {
            return "";
        }

        StringBuilder stringBuilder = new StringBuilder();
        char[] chars = value.ToCharArray();
        int first = chars[0];
        switch (first) {
            case 0:
            case 2:
                return "";
            case 1:
                break;
            default:
                return value;
        }

        for (int i = 1; i < chars.Length; i++) {
            switch (chars[i]) {
                case '\u0001':
                    if (chars[i + 1] != '@') {
                        stringBuilder.Append(chars[i + 1]);
                        i++;
                        stringBuilder.Append("@");
                    } else {
                        i++;
                        stringBuilder.Append("@");
                    }

                    break;
                case '\u0002':
                    stringBuilder.Append("\\");
                    break;
                case '\u0003':
                    stringBuilder.Append(":");
                    break;
                case '\u0004':
                    stringBuilder.Append("@");
                    break;
                case '\u0005':
                    i++;
                    break;
                case '\u0006':
                // Folder placeholders 6 to 8 are dropped here. FormatPath expands them instead.
                case '\u0007':
                case '\u0008':
                    break;
                default:
                    stringBuilder.Append(chars[i]);
                    break;
            }
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Embeds the enum's numeric value as a single character. This is why NormalizePath, EscapePath
    /// and FormatPath compare path characters against small integer codes.
    /// </summary>
    internal static char ToChar(AttributeFlags2 flag) {
        return (char)flag;
    }
}
