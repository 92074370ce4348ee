/*
 * Reads workbook document properties from XML into the workbook object. ReadCoreProperties and
 * ReadExtendedProperties walk the children of a root element and copy the values they recognise
 * into workbook.BuiltInDocumentProperties. ReadCustomProperties hands each matching child to
 * ReadCustomProperty, which adds an entry to workbook.CustomDocumentProperties and sets its type
 * and value. Element names are turned into switch indexes through name tables in LookupTables,
 * which are built on first use and reused afterwards. ReadPropertyPart checks a root element and
 * passes the reader to ReadExternalBook or ReadExternalReference, depending on the node that
 * follows the root.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Spire.CompoundFile.XLS;
using MellaRio;

using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{

        /// <summary>
        /// Expects the reader to be before or on the root element. Leading non-element nodes are
        /// read past, and a root with another local name throws XmlException with that name
        /// appended. An empty root leaves the properties unchanged. The loop stops on the root's
        /// end element and leaves it as the current node.
        /// </summary>
        public void ReadCoreProperties(System.Xml.XmlReader _reader)
        {
            XlsBuiltInDocumentProperties props = null;

            if (_reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 12));
            }

            while (_reader.NodeType != XmlNodeType.Element)
            {
                _reader.Read();
            }

            if (_reader.LocalName != RecordTableEnumerator.Decrypt("", 12))
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 12) + _reader.LocalName);
            }

            if (_reader.IsEmptyElement)
            {
                return;
            }

            // The properties object is fetched only after the root is known to have content, so an
            // empty root never touches the workbook.
            props = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
            _reader.Read();

            while (_reader.NodeType != XmlNodeType.EndElement)
            {
                // Text, whitespace and comments between children are passed over here; on a
                // non-element node Skip just advances one node.
                if (_reader.NodeType != XmlNodeType.Element)
                {
                    _reader.Skip();
                    continue;
                }

                string _name = _reader.LocalName;
                int index;

                if (_name == null)
                {
                    _reader.Skip();
                    continue;
                }

                // The name table is built once, when the first child element is seen, and later
                // calls reuse it. Its numbers must stay in step with the case labels below: for
                // example, "Keywords" maps to 4, which writes props.Keywords.
                if (LookupTables.CorePropertyIndexes == null)
                {
                    Dictionary<string, int> propTable = new Dictionary<string, int>(10) {
                        { "Category", 0 },
                        { "Created", 1 },
                        { "Author", 2 },
                        { "Comments", 3 },
                        { "Keywords", 4 },
                        { "LastAuthor", 5 },
                        { "LastPrinted", 6 },
                        { "LastSaved", 7 },
                        { "Subject", 8 },
                        { "Title", 9 }
                    };
                    LookupTables.CorePropertyIndexes = propTable;
                }

                // Unknown names are skipped whole, with any children, so the loop stays on sibling
                // elements of the root.
                if (!LookupTables.CorePropertyIndexes.TryGetValue(_name, out index))
                {
                    _reader.Skip();
                    continue;
                }

                // Each case relies on ReadElementValue to consume the element so the loop can move
                // on. The default branch runs only if the table holds an index that has no case.
                switch (index)
                {
                    case 0:
                        props.Category = ReadElementValue(_reader);
                        break;

                    case 1:
                        // DateTime.Parse uses the current culture and throws FormatException on
                        // text it cannot read, which ends the whole read partway through.
                        props.CreatedTime = DateTime.Parse(ReadElementValue(_reader));
                        break;

                    case 2:
                        props.Author = ReadElementValue(_reader);
                        break;

                    case 3:
                        props.Comments = ReadElementValue(_reader);
                        break;

                    case 4:
                        props.Keywords = ReadElementValue(_reader);
                        break;

                    case 5:
                        props.LastAuthor = ReadElementValue(_reader);
                        break;

                    case 6:
                        props.LastPrinted = DateTime.Parse(ReadElementValue(_reader));
                        break;

                    case 7:
                        props.LastSaveTime = DateTime.Parse(ReadElementValue(_reader));
                        break;

                    case 8:
                        props.Subject = ReadElementValue(_reader);
                        break;

                    case 9:
                        props.Title = ReadElementValue(_reader);
                        break;

                    default:
                        _reader.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Walks the root element the same way ReadCoreProperties does. Counts are parsed with
        /// XmlConvert.ToInt32, so a non-numeric or out-of-range value throws and stops reading,
        /// leaving earlier values already set.
        /// </summary>
        public void ReadExtendedProperties(System.Xml.XmlReader _reader)
        {
            XlsBuiltInDocumentProperties bprops = null;
            if (_reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 0));
            }

            while (_reader.NodeType != XmlNodeType.Element)
            {
                _reader.Read();
            }

            if (_reader.LocalName != RecordTableEnumerator.Decrypt("", 0))
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 0) + _reader.LocalName);
            }

            if (_reader.IsEmptyElement)
            {
                return;
            }

            bprops = workbook.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;

            _reader.Read();
            while (_reader.NodeType != XmlNodeType.EndElement)
            {
                if (_reader.NodeType != XmlNodeType.Element)
                {
                    _reader.Skip();
                    continue;
                }

                string name = _reader.LocalName;
                int index;

                if (name == null)
                {
                    _reader.Skip();
                    continue;
                }

                // Fifteen names map to indexes 0 to 14. Entry 13 uses a name produced by
                // RecordTableEnumerator.Decrypt rather than a literal.
                if (LookupTables.ExtendedPropertyIndexes == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(
                        15) {
                        { "Application", 0 },
                        { "Characters", 1 },
                        { "Company", 2 },
                        { "Lines", 3 },
                        { "Manager", 4 },
                        { "MultimediaClips", 5 },
                        { "Slides", 6 },
                        { "Pages", 7 },
                        { "Paragraphs", 8 },
                        { "PresentationTarget", 9 },
                        { "Template", 10 },
                        { "TotalTime", 11 },
                        { "Words", 12 },
                        { RecordTableEnumerator.Decrypt("", 0), 13 },
                        { "Version", 14 }
                    };
                    LookupTables.ExtendedPropertyIndexes = dictionary;
                }

                if (!LookupTables.ExtendedPropertyIndexes.TryGetValue(name, out index))
                {
                    _reader.Skip();
                    continue;
                }

                switch (index)
                {
                    case 0:
                        bprops.ApplicationName = ReadElementValue(_reader);
                        break;
                    case 1:
                        bprops.Characters = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 2:
                        bprops.Company = ReadElementValue(_reader);
                        break;
                    case 3:
                        bprops.LineCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 4:
                        bprops.Manager = ReadElementValue(_reader);
                        break;
                    case 5:
                        bprops.MultimediaClipCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 6:
                        bprops.SlideCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 7:
                        bprops.PageCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 8:
                        bprops.ParagraphCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 9:
                        bprops.PresentationTarget = ReadElementValue(_reader);
                        break;
                    case 10:
                        bprops.Template = ReadElementValue(_reader);
                        break;
                    case 11:
                        // TotalTime is taken as whole minutes; for example, "90" becomes a
                        // TimeSpan of 1 hour 30 minutes.
                        bprops.EditTime = TimeSpan.FromMinutes(
                            XmlConvert.ToInt32(ReadElementValue(_reader)));
                        break;
                    case 12:
                        bprops.WordCount = XmlConvert.ToInt32(ReadElementValue(_reader));
                        break;
                    case 13:
                        {
                            // Index 13 is not stored as a built-in value. It adds a custom
                            // document property and stores the element text in it as a blob.
                            CustomPropertyCollection customProps = (CustomPropertyCollection)workbook.CustomDocumentProperties;
                            XlsDocumentProperty blobProp = (XlsDocumentProperty)customProps.AddProperty(RecordTableEnumerator.Decrypt("", 0));
                            // The blob holds the UTF-16 little-endian bytes of the element text
                            // followed by a suffix string, at two bytes per character. For
                            // example, the text "ab" gives 4 bytes before the suffix's bytes.
                            blobProp.Blob = Encoding.Unicode.GetBytes(ReadElementValue(_reader) + RecordTableEnumerator.Decrypt("", 0));
                        }
                        break;
                    case 14:
                        {
                            // ReadElementContentAsDouble parses with XML number rules and moves
                            // past the end element itself, so ReadElementValue is not needed here.
                            double version = _reader.ReadElementContentAsDouble();
                            // Only a version above 14, such as 16.0, switches the workbook to
                            // Version2010; a value of 14 or below leaves workbook.Version
                            // unchanged.
                            if (version > 14d)
                            {
                                workbook.Version = ExcelVersion.Version2010;
                            }
                        }
                        break;
                    default:
                        _reader.Skip();
                        break;
                }
            }
        }

        /// <summary>
        /// Collects custom properties. The root is checked as in the other readers; then each child
        /// whose name matches the expected property element is passed to ReadCustomProperty, and
        /// every other child is skipped.
        /// </summary>
        public void ReadCustomProperties(XmlReader _reader)
        {
            CustomPropertyCollection docProperties = null;
            if (_reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 8));
            }

            while (_reader.NodeType != XmlNodeType.Element)
            {
                _reader.Read();
            }

            if (_reader.LocalName != RecordTableEnumerator.Decrypt("", 8))
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 8) + _reader.LocalName);
            }

            if (_reader.IsEmptyElement)
            {
                return;
            }

            docProperties = (CustomPropertyCollection)workbook.CustomDocumentProperties;
            _reader.Read();

            while (_reader.NodeType != XmlNodeType.EndElement)
            {
                if (_reader.NodeType != XmlNodeType.Element)
                {
                    _reader.Skip();
                    continue;
                }

                // ReadCustomProperty must leave the reader past the child it handled; otherwise
                // this loop would meet the same element again.
                if (_reader.LocalName == RecordTableEnumerator.Decrypt("", 8))
                {
                    ReadCustomProperty(_reader, docProperties);
                }
                else
                {
                    _reader.Skip();
                }
            }
        }

        /// <summary>
        /// Builds one custom property from the current element: its name attribute creates the
        /// entry in props, and the recognised typed children set the entry's PropertyType and
        /// value. Both arguments must be non-null, and the reader must already sit on the property
        /// element, because no leading nodes are read past here.
        /// </summary>
        public void ReadCustomProperty(XmlReader reader, CustomPropertyCollection props)
        {
            XlsDocumentProperty textProp = null;

            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 5));
            }

            if (props == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 5));
            }

            if (reader.LocalName != RecordTableEnumerator.Decrypt("", 5))
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 5) + reader.LocalName);
            }

            textProp = null;

            // The property is added only when the attribute exists; reader.Value, the attribute
            // text, becomes the property name.
            if (reader.MoveToAttribute(RecordTableEnumerator.Decrypt("", 5)))
            {
                textProp = (XlsDocumentProperty)props.AddProperty(reader.Value);
            }

            // MoveToElement returns from the attribute to its element, so IsEmptyElement and Read
            // below act on the element and not on the attribute.
            reader.MoveToElement();

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Non-element nodes are stepped over one at a time with Read.
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Read();
                        continue;
                    }

                    string tag = reader.LocalName;
                    int index;

                    if (tag == null)
                    {
                        reader.Skip();
                        continue;
                    }

                    if (LookupTables.CustomPropertyTypeIndexes == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(7) {
                            { "String", 0 },
                            { "AsciiString", 1 },
                            { "DateTime", 2 },
                            { "Double", 3 },
                            { "Int32", 4 },
                            { "Int", 5 },
                            { "Bool", 6 }
                        };
                        LookupTables.CustomPropertyTypeIndexes = dictionary;
                    }

                    if (!LookupTables.CustomPropertyTypeIndexes.TryGetValue(tag, out index))
                    {
                        reader.Skip();
                        continue;
                    }

                    // If several typed children appear, each one sets the type and value again, so
                    // the type from the last one wins.
                    switch (index)
                    {
                        case 0:
                            textProp.PropertyType = PropertyType.String;
                            textProp.Text = ReadElementValue(reader);
                            break;
                        case 1:
                            textProp.PropertyType = PropertyType.AsciiString;
                            textProp.Text = ReadElementValue(reader);
                            break;
                        case 2:
                            textProp.PropertyType = PropertyType.DateTime;
                            textProp.DateTime = DateTime.Parse(ReadElementValue(reader));
                            break;
                        case 3:
                            textProp.PropertyType = PropertyType.Double;
                            textProp.Double = XmlConvert.ToDouble(ReadElementValue(reader));
                            break;
                        case 4:
                            textProp.PropertyType = PropertyType.Int32;
                            textProp.Int32 = XmlConvert.ToInt32(ReadElementValue(reader));
                            break;
                        // Int32 and Int both parse with XmlConvert.ToInt32, but they set different
                        // PropertyType values and write different fields.
                        case 5:
                            textProp.PropertyType = PropertyType.Int;
                            textProp.Integer = XmlConvert.ToInt32(ReadElementValue(reader));
                            break;
                        case 6:
                            textProp.PropertyType = PropertyType.Bool;
                            // bool.Parse accepts "True" or "False" in any letter case, with
                            // surrounding whitespace allowed; XML-style "1" or "0" throws
                            // FormatException.
                            textProp.Boolean = bool.Parse(ReadElementValue(reader));
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
            }

            // This final Read steps past the end element, or past the element itself when it was
            // empty, so the caller's loop sees the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Checks the root element and then reads one node, choosing the next reader by that node's
        /// local name. A name that matches neither branch throws XmlException. rels is passed on
        /// unchanged to whichever reader takes over.
        /// </summary>
        internal void ReadPropertyPart(XmlReader reader, RelationsCollection rels)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.Decrypt("", 8));
            }

            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }

            if (reader.LocalName != RecordTableEnumerator.Decrypt("", 8))
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 8));
            }

            reader.Read();
            // The name is taken from the node immediately after the root start tag; no whitespace
            // or other nodes are read past first.
            string name = reader.LocalName;

            if (name == null)
            {
                throw new XmlException(RecordTableEnumerator.Decrypt("", 8));
            }

            if (name == RecordTableEnumerator.Decrypt("", 8))
            {
                // The method returns straight after dispatch, so further reading and the reader's
                // final position are left to the called method.
                ReadExternalBook(reader, rels);
                return;
            }
            else if (name == RecordTableEnumerator.Decrypt("", 8))
            {
                ReadExternalReference(reader, rels);
                return;
            }

            throw new XmlException(RecordTableEnumerator.Decrypt("", 8));
        }
}
