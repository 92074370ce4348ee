/*
 * Reads XML from two sources: a static pass that opens a stream from a RecordCollection4 and maps
 * one child element's attribute to a BlockKind3 value, and an instance pass over a caller-supplied
 * reader that turns child elements into CustomProperty entries. Both passes call MoveToRootElement
 * first, which leaves the reader on the root start tag or throws. In the instance pass, one
 * element kind goes through SetTarget, which checks its two attributes, records known types via
 * IsKnownType, and may set table.Label and fields on table.Parent.afnv and table.Parent.afoc. The
 * other element kind is added directly as a custom property.
 */
using System;
using System.Xml;

class RecordTableParser
{
    RecordTable6 table;

    /// <summary>
    /// Holds the same ArrayList object as table.Parent.afnv.hvq, so every property added here is
    /// visible through that parent.
    /// </summary>
    System.Collections.ArrayList properties;

    internal RecordTableParser(RecordTable6 table)
    {
        this.table = table;
        // The reference is captured once, so table, table.Parent and table.Parent.afnv must all be
        // non-null when the parser is built.
        this.properties = this.table.Parent.afnv.hvq;
    }

    /// <summary>
    /// Returns the BlockKind3 mapped from the first matching child whose attributes match. It falls
    /// back to Standard when the root is empty, when no child matches, or when the extent value
    /// matches none of the four compared values.
    /// </summary>
    internal static BlockKind3 ReadRecord(RecordCollection4 records)
    {
        string xtypeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12);
        System.Xml.XmlTextReader xmlTextReader = PackageStreams.ayrq(records, xtypeName);
        RecordTableParser.MoveToRootElement(xmlTextReader);
        // A self-closing root has no children and no end tag, so it returns early rather than
        // reading past it.
        if (xmlTextReader.IsEmptyElement)
        {
            return BlockKind3.Standard;
        }
        // Steps from the root start tag to its first child; the loop stops when the reader reaches
        // the root's end tag.
        xmlTextReader.Read();
        while (xmlTextReader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            // Skips comments, processing instructions and whitespace so the element test sees real
            // content.
            xmlTextReader.MoveToContent();
            if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element)
            {
                if (xmlTextReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
                {
                    // This attribute must be present on a matching element, because it is lowered
                    // at once on the next test.
                    string attribute = xmlTextReader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
                    string extentAttribute = xmlTextReader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12));
                    // Only this attribute is compared case-insensitively; extentAttribute is
                    // compared exactly with ==, and the first of the four comparisons that
                    // succeeds decides the result.
                    if (attribute.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12)))
                    {
                        if (extentAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
                        {
                            return BlockKind3.Standard;
                        }
                        if (extentAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
                        {
                            return BlockKind3.Template;
                        }
                        if (extentAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
                        {
                            return BlockKind3.MacroEnabled;
                        }
                        if (extentAttribute == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",12))
                        {
                            return BlockKind3.MacroEnabledTemplate;
                        }
                    }
                }
                // Skip moves past the whole element with its descendants, so only direct children
                // of the root are examined.
                xmlTextReader.Skip();
            }
            else
            {
                xmlTextReader.Skip();
            }
        }
        // Consumes the root end tag before closing the reader.
        xmlTextReader.ReadEndElement();
        xmlTextReader.Close();
        return BlockKind3.Standard;
    }

    /// <summary>
    /// The reader belongs to the caller and is not closed here; only direct children of the root
    /// are visited.
    /// </summary>
    internal void ParseRecord(System.Xml.XmlTextReader reader)
    {
        RecordTableParser.MoveToRootElement(reader);
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5))
            {
                // Both attributes are read before Skip, because once the reader leaves the element
                // GetAttribute can no longer see them.
                string text2 = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5));
                string text3 = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5));
                reader.Skip();
                // SetTarget throws if either attribute is missing or empty.
                this.SetTarget(text2, text3);
            }
            else if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5))
            {
                // This attribute must be present, since ToLower is called on it directly.
                string text = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5)).ToLower();
                string attribute = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5));
                reader.Skip();
                // A missing attribute is null, passes both inequality tests, and so still adds a
                // property with a null type.
                if (attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5)
                    && attribute != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",5))
                {
                    // Stored as custom (isCustom true) with no target, the attribute as type and
                    // the lowered text as name.
                    this.AddProperty(true, null, attribute, text);
                }
            }
            else
            {
                reader.Skip();
            }
        }
    }

    void SetTarget(string target, string type)
    {
        // The checks here guarantee target has at least one character, which the later target[0]
        // tests rely on.
        if (target == null || type == null || target.Length == 0 || type.Length == 0)
        {
            throw new FormulaException(ErrorCode3.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17));
        }
        // Known types are recorded as non-custom properties, and processing continues afterwards
        // whether or not the type is known.
        if (this.IsKnownType(type))
        {
            this.AddProperty(false, target, type, null);
        }
        // Lowered once for the four label branches below; each branch applies the same rule.
        string lowerType = type.ToLower();
        if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17))
        {
            // Label is set only while still null, so the first qualifying target wins; a target
            // ending with the compared suffix is ignored.
            if (this.table.Label == null && !target.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
            {
                this.table.Label = target;
                // One leading slash is removed, for example "/abc" becomes "abc"; "//abc" becomes
                // "/abc".
                if (target[0] == '/')
                {
                    this.table.Label = target.Substring(1);
                }
            }
        }
        else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17))
        {
            if (this.table.Label == null && !target.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
            {
                this.table.Label = target;
                if (target[0] == '/')
                {
                    this.table.Label = target.Substring(1);
                }
            }
        }
        else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17))
        {
            if (this.table.Label == null && !target.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
            {
                this.table.Label = target;
                if (target[0] == '/')
                {
                    this.table.Label = target.Substring(1);
                }
            }
        }
        else if (lowerType == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17))
        {
            if (this.table.Label == null && !target.EndsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
            {
                this.table.Label = target;
                if (target[0] == '/')
                {
                    this.table.Label = target.Substring(1);
                }
            }
        }
        // Both target and type are compared case-insensitively here; a match on both sets afnv.hvr
        // and changes afoc to MacroEnabled.
        if (target.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
        {
            if (type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17).ToLower())
                || type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17).ToLower()))
            {
                this.table.Parent.afnv.hvr = true;
                this.table.Parent.afoc = BlockKind3.MacroEnabled;
            }
        }
        else if (type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
        {
            // Trim runs before index 0 is read, so target must contain a non-whitespace character;
            // " /x " is stored as "x".
            string text2 = target.Trim();
            if (text2[0] == '/')
            {
                text2 = text2.Substring(1);
            }
            this.table.Parent.afnv.hvs = text2;
        }
        // Independent of the chain above, so this flag can be set alongside any of the earlier
        // outcomes.
        if (type.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",17)))
        {
            this.table.Parent.afnv.hwc = true;
        }
    }

    /// <summary>
    /// Creates one CustomProperty per call and appends it to the shared list; duplicates are not
    /// checked.
    /// </summary>
    void AddProperty(bool isCustom, string target, string type, string name)
    {
        CustomProperty item = new CustomProperty();
        item.kre = isCustom;
        item.krg = target;
        item.krf = name;
        item.krh = type;
        this.properties.Add(item);
    }

    /// <summary>
    /// Returns false for null. On first use it builds the lookup into LookupTables.bces, and later
    /// calls reuse it. The Dictionary uses its default case-sensitive comparer, so type is matched
    /// exactly as given, not lowered. Duplicate keys would make Add throw ArgumentException.
    /// </summary>
    bool IsKnownType(string type)
    {
        string a;
        int num;
        if ((a = type) != null)
        {
            if (LookupTables.bces == null)
            {
                // The capacity of 26 matches the 26 keys added below, indexed 0 through 25.
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(26);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 0);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 1);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 2);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 3);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 4);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 5);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 6);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 7);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 8);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 9);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 10);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 11);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 12);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 13);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 14);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 15);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 16);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 17);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 18);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 19);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 20);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 21);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 22);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 23);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 24);
                dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",16), 25);
                LookupTables.bces = dictionary;
            }
            if (LookupTables.bces.TryGetValue(a, out num))
            {
                // Every index 0 through 25 returns true, so any key found in the lookup gives
                // true.
                switch (num)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                        return true;
                }
            }
        }
        return false;
    }

    static void MoveToRootElement(System.Xml.XmlTextReader reader)
    {
        // Significant whitespace handling drops insignificant whitespace nodes, so the loops in
        // both callers see fewer non-element nodes.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        // The first content node must be an element with the expected local name; otherwise a
        // FormulaException with InvalidFormat is thrown. On success the reader is left on the root
        // start tag, which the callers' IsEmptyElement checks depend on.
        if (reader.NodeType != System.Xml.XmlNodeType.Element
            || reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7))
        {
            throw new FormulaException(ErrorCode3.InvalidFormat, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("",7));
        }
    }
}
