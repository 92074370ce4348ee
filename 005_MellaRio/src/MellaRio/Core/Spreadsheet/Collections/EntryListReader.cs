/*
 * Reads a list of entries from an XML document into an ArrayList of sprῶ objects. ReadEntries
 * checks the root element and sets up the namespace strings first. It then walks the root's child
 * elements and hands each matching non-empty element to ReadEntry. ReadEntry fills the entry from
 * the element's attributes and from selected child elements, with ReadEntryProperties handling one
 * of those children. ParseBoolean and ParseFraction turn attribute text into values.
 */
using System;
using System.Collections;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
{
    class EntryListReader
    {
        /// <summary>
        /// Set by ReadRootElement to the copy held in the reader's name table, so later checks can
        /// compare by reference.
        /// </summary>
        string entryNamespace;
        string secondaryNamespace;
        string tertiaryNamespace;

        /// <summary>
        /// Returns null when the root element is empty, and a possibly empty list otherwise; stops
        /// at the root's end tag without consuming it.
        /// </summary>
        internal ArrayList ReadEntries(XmlTextReader reader)
        {
            // Must run first: it validates the root and assigns entryNamespace, which the loop's
            // reference comparison relies on.
            this.ReadRootElement(reader);
            if (reader.IsEmptyElement)
            {
                return null;
            }

            ArrayList entries = new ArrayList();
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                // NamespaceURI comes back as the name table's shared string instance, so
                // ReferenceEquals matches only the namespace added in ReadRootElement.
                if (reader.NodeType == XmlNodeType.Element
                    && object.ReferenceEquals(reader.NamespaceURI, entryNamespace)
                    && reader.LocalName == RecordTableEnumerator.b("", 16)
                    && !reader.IsEmptyElement)
                {
                    sprῶ entry = this.ReadEntry(reader);
                    entries.Add(entry);
                }
                else
                {
                    // Skip moves past the whole unmatched node, including any children, so the
                    // loop always advances.
                    reader.Skip();
                }
            }
            return entries;
        }

        /// <summary>
        /// Expects the reader on a non-empty start element, and leaves it just after that element's
        /// end tag.
        /// </summary>
        sprῶ ReadEntry(XmlTextReader reader)
        {
            sprῶ entry = new sprῶ();
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName == RecordTableEnumerator.b("", 6))
                    {
                        entry.ᜀ(reader.Value);
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                    {
                        entry.ᜂ = reader.Value;
                    }
                    else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                    {
                        // ᜄ becomes true for any value except one specific string; a later
                        // properties child can overwrite it.
                        entry.ᜄ = reader.Value != RecordTableEnumerator.b("", 6);
                    }
                }
                // Returns from the attributes to the element so that Read steps into its content.
                reader.MoveToElement();
            }
            reader.Read();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.MoveToContent();
                if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    this.ReadEntryProperties(reader, entry);
                }
                else if (reader.LocalName == RecordTableEnumerator.b("", 6))
                {
                    // The attribute is read before Skip, because Skip moves past the element and
                    // its attributes are no longer available.
                    string flag = reader.GetAttribute(RecordTableEnumerator.b("", 6));
                    reader.Skip();
                    if (flag != null)
                    {
                        entry.ᜅ = ParseBoolean(flag);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
            reader.ReadEndElement();
            return entry;
        }

        /// <summary>
        /// Copies known attributes onto the entry and ignores unknown ones, then skips the element
        /// and its content, leaving the reader on the next sibling.
        /// </summary>
        void ReadEntryProperties(XmlTextReader reader, sprῶ entry)
        {
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string name = reader.LocalName;
                    if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜁ = reader.Value;
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜃ = reader.Value;
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜈ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜉ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜊ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜋ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜍ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜌ = ParseFraction(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜄ = ParseBoolean(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜆ = ParseBoolean(reader.Value);
                    }
                    else if (name == RecordTableEnumerator.b("", 0))
                    {
                        entry.ᜇ = ParseBoolean(reader.Value);
                    }
                }
                reader.MoveToElement();
            }
            reader.Skip();
        }

        /// <summary>
        /// Compares the exact text first, then its lower-case form. Text that matches none of the
        /// accepted spellings throws xl, with the rejected value appended to the message.
        /// </summary>
        internal static bool ParseBoolean(string value)
        {
            if (value == RecordTableEnumerator.b("", 4))
            {
                return false;
            }
            if (value.ToLower() == RecordTableEnumerator.b("", 4))
            {
                return false;
            }
            if (value == RecordTableEnumerator.b("", 4))
            {
                return true;
            }
            if (value.ToLower() == RecordTableEnumerator.b("", 4))
            {
                return true;
            }
            if (value == RecordTableEnumerator.b("", 4))
            {
                return true;
            }
            if (value == RecordTableEnumerator.b("", 4))
            {
                return false;
            }
            throw new xl(bse.ᜆ, RecordTableEnumerator.b("", 4) + value);
        }

        /// <summary>
        /// A suffix marks the kind of value. Fixed-point text divides by 65536, so 32768 gives 0.5;
        /// percentage text multiplies by 0.01, so 50 gives 0.5. Any other text is parsed as it
        /// stands.
        /// </summary>
        internal static double ParseFraction(string value)
        {
            double result = 0d;
            try
            {
                if (value.EndsWith(RecordTableEnumerator.b("", 15)))
                {
                    value = value.Substring(0, value.Length - 1);
                    double fixedPoint = bcr.ᝍ(value);
                    result = fixedPoint / 65536d;
                }
                else if (value.EndsWith(RecordTableEnumerator.b("", 15)))
                {
                    value = value.Substring(0, value.Length - 1);
                    double percent = bcr.ᝍ(value);
                    result = percent * 0.01;
                }
                else
                {
                    result = bcr.ᝍ(value);
                }
            }
            catch
            {
            }
            return result;
        }

        /// <summary>
        /// Leaves the reader on the root element, so ReadEntries can check IsEmptyElement and then
        /// Read into its children.
        /// </summary>
        void ReadRootElement(XmlTextReader reader)
        {
            // Significant mode drops insignificant whitespace, so whitespace-only nodes between
            // elements are not returned.
            reader.WhitespaceHandling = WhitespaceHandling.Significant;
            XmlNameTable nameTable = reader.NameTable;
            entryNamespace = nameTable.Add(RecordTableEnumerator.b("", 19));
            secondaryNamespace = nameTable.Add(RecordTableEnumerator.b("", 19));
            tertiaryNamespace = nameTable.Add(RecordTableEnumerator.b("", 19));
            // Skips the declaration, comments and processing instructions to reach the first
            // content node, which must be the expected root element or xl is thrown.
            reader.MoveToContent();
            if (reader.NodeType != XmlNodeType.Element
                || reader.LocalName != RecordTableEnumerator.b("", 19))
            {
                throw new xl(bse.ᜆ, RecordTableEnumerator.b("", 19));
            }
        }
    }
}
