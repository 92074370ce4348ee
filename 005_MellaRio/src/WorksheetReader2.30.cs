/*
 * Loads workbook document metadata from XML into the properties held by asmy. It handles core
 * fields such as title and dates, extended fields such as counts, company and version, and typed
 * custom properties. Each Read method moves the reader to the first element, checks its local name
 * and returns early for an empty element. It then walks the children up to an end element,
 * assigning known names and skipping the rest. ReadCustomProperties hands every
 * CustomDocumentProperty child to ReadCustomProperty, and ReadPropertySet checks for a Properties
 * root and forwards to a core or extended deserializer with the relations collection.
 */
using System;
using System.Text;
using MellaRio;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using System.Xml.Serialization;
using Spire.CompoundFile.XLS;
using System.Xml.Schema;
   partial class WorksheetReader2    
   {
        /// <summary>
        /// Reads a DocumentProperties element into the built-in properties of asmy. The reader may
        /// start on any node before it, such as the XML declaration or whitespace, because the
        /// first loop reads forward to the first element.
        /// </summary>
        public void ReadCoreProperties(XmlReader input)
        {   
            if (input == null)
                throw new ArgumentNullException("input");

            while (input.NodeType != XmlNodeType.Element)
            {
                input.Read();
            }

            if (input.LocalName != "DocumentProperties")
                throw new XmlException("Unexpected element: " + input.LocalName);

            // An empty element has no children and no end tag, so returning here keeps the reader
            // out of the loop below, which runs until it meets an end element.
            if (input.IsEmptyElement)
                return;

            XlsBuiltInDocumentProperties builtInProperties =
                asmy.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
            // Moves from the start tag onto the first child node, so the loop examines the
            // children rather than the container itself.
            input.Read();

            // Child elements are either consumed through ReadElementText or skipped whole, so the
            // first end element met is the closing DocumentProperties tag, and the reader is left
            // on it.
            while (input.NodeType != XmlNodeType.EndElement)
            {
                if (input.NodeType == XmlNodeType.Element)
                {
                    string localName = input.LocalName;
                    if (localName != null)
                    {
                        switch (localName)
                        {
                            case ("Title"):
                                builtInProperties.Title = ReadElementText(input);
                                // continue bypasses the Skip call below, so the position left by
                                // ReadElementText is the next node the loop examines.
                                continue;
                            case ("Subject"):
                                builtInProperties.Subject = ReadElementText(input);
                                continue;
                            case ("Author"):
                                builtInProperties.Author = ReadElementText(input);
                                continue;
                            case ("Keywords"):
                                builtInProperties.Keywords = ReadElementText(input);
                                continue;
                            case ("Comments"):
                                builtInProperties.Comments = ReadElementText(input);
                                continue;
                            case ("Category"):
                                builtInProperties.Category = ReadElementText(input);
                                continue;
                            case ("CreatedTime"):
                                // DateTime.Parse uses the current culture, so 03/04/2020 can mean
                                // March or April depending on the machine, and text it cannot
                                // parse raises FormatException and stops the read.
                                builtInProperties.CreatedTime =
                                    DateTime.Parse(ReadElementText(input));
                                continue;
                            case ("LastSaveTime"):
                                builtInProperties.LastSaveTime =
                                    DateTime.Parse(ReadElementText(input));
                                continue;
                            case ("LastAuthor"):
                                builtInProperties.LastAuthor = ReadElementText(input);
                                continue;
                            case ("LastPrinted"):
                                builtInProperties.LastPrinted = DateTime.Parse(ReadElementText(input));
                                continue;
                        }
                    }
                    // Element names not listed above are skipped together with their whole
                    // subtree.
                    input.Skip();
                }
                else
                {
                    // Text, whitespace and comment nodes between children are passed over one node
                    // at a time.
                    input.Skip();
                }
            }
        }

        /// <summary>
        /// Reads an ExtendedProperties element with the same pattern as ReadCoreProperties, parsing
        /// the numeric fields with XmlConvert.
        /// </summary>
        public void ReadExtendedProperties(XmlReader input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            while (input.NodeType != XmlNodeType.Element)
            {
                input.Read();
            }

            if (input.LocalName != "ExtendedProperties")
                throw new XmlException("Unexpected element: " + input.LocalName);

            if (input.IsEmptyElement)
                return;

            XlsBuiltInDocumentProperties builtInProperties =
                asmy.BuiltInDocumentProperties as XlsBuiltInDocumentProperties;
            input.Read();

            while (input.NodeType != XmlNodeType.EndElement)
            {
                if (input.NodeType == XmlNodeType.Element)
                {
                    string localName = input.LocalName;
                    if (localName != null)
                    {
                        switch (localName)
                        {
                            case ("MultimediaClipCount"):
                                // XmlConvert.ToInt32 accepts only an integer in the invariant XML
                                // format, so "12" works while "12.0" or "1,200" throws
                                // FormatException.
                                builtInProperties.MultimediaClipCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("PresentationTarget"):
                                builtInProperties.PresentationTarget = ReadElementText(input);
                                continue;
                            case ("Characters"):
                                builtInProperties.Characters =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("Company"):
                                builtInProperties.Company = ReadElementText(input);
                                continue;
                            case ("Manager"):
                                builtInProperties.Manager = ReadElementText(input);
                                continue;
                            case ("ParagraphCount"):
                                builtInProperties.ParagraphCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("LineCount"):
                                builtInProperties.LineCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("WordCount"):
                                builtInProperties.WordCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("SlideCount"):
                                builtInProperties.SlideCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("PageCount"):
                                builtInProperties.PageCount =
                                    XmlConvert.ToInt32(ReadElementText(input));
                                continue;
                            case ("ApplicationName"):
                                builtInProperties.ApplicationName = ReadElementText(input);
                                continue;
                            case ("Language"):
                                // Language is stored as a custom property, not a built-in one.
                                // GetOrCreateProperty returns an entry with that name or adds one,
                                // so a second Language element overwrites the first instead of
                                // adding a duplicate.
                                var customDocumentProperties = (DocumentPropertyCollection)asmy.CustomDocumentProperties;
                                var property = (XlsDocumentProperty)customDocumentProperties.GetOrCreateProperty("Language");
                                // The element text with "Language" appended is stored as UTF-16
                                // little-endian bytes in the Blob, so "en" is stored as the bytes
                                // of "enLanguage".
                                property.Blob = Encoding.Unicode.GetBytes(ReadElementText(input) + "Language");
                                continue;
                            case ("Version"):
                                // ReadElementContentAsDouble reads the content and moves past the
                                // element itself, so ReadElementText is not needed here.
                                double version = input.ReadElementContentAsDouble();
                                // Only values above 14 change asmy.Version. For example, 16
                                // selects Version2010, while 14 or 12 leaves the current version
                                // as it was.
                                if (version > 14d)
                                    asmy.Version = ExcelVersion.Version2010;
                                continue;
                            case ("Template"):
                                builtInProperties.Template = ReadElementText(input);
                                continue;
                            case ("EditTime"):
                                 // The content is a count of whole minutes, so 90 becomes a
                                 // TimeSpan of 1 hour 30 minutes.
                                 builtInProperties.EditTime = TimeSpan.FromMinutes(XmlConvert.ToInt32(ReadElementText(input)));
                                continue;
                        }
                    }
                    input.Skip();
                }
                else
                {
                    input.Skip();
                }
            }
        }

        /// <summary>
        /// Reads a CustomDocumentProperties container into asmy.CustomDocumentProperties, handing
        /// each CustomDocumentProperty child to ReadCustomProperty and skipping any other element.
        /// </summary>
        public void ReadCustomProperties(XmlReader input)
        {
            if (input == null)
                throw new ArgumentNullException("input");

            while (input.NodeType != XmlNodeType.Element)
            {
                input.Read();
            }

            if (input.LocalName != "CustomDocumentProperties")
                throw new XmlException("Unexpected element: " + input.LocalName);

            if (input.IsEmptyElement)
                return;

            DocumentPropertyCollection xlsCustomDocumentProperties = (DocumentPropertyCollection)asmy.CustomDocumentProperties;
            input.Read();

            while (input.NodeType != XmlNodeType.EndElement)
            {
                if (input.NodeType == XmlNodeType.Element)
                {
                    string localName = input.LocalName;
                    if (localName != null)
                    {
                        switch (localName)
                        {
                            case ("CustomDocumentProperty"):
                                // ReadCustomProperty advances past the child itself, so continue
                                // goes straight on to the next sibling.
                                ReadCustomProperty(input, xlsCustomDocumentProperties);
                                continue;
                        }
                    }
                    input.Skip();
                }
                else
                {
                    input.Skip();
                }
            }
        }

        /// <summary>
        /// Reads one CustomDocumentProperty element, and the reader must already be on its start
        /// tag. The Name attribute picks the entry in properties, and the name of the child element
        /// sets both the PropertyType and which typed value is assigned.
        /// </summary>
        public void ReadCustomProperty(XmlReader input, DocumentPropertyCollection properties)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            if (properties == null)
                throw new ArgumentNullException("properties");

            if (input.LocalName != "CustomDocumentProperty")
                throw new XmlException("Unexpected element: " + input.LocalName);

            XlsDocumentProperty property = null;
            if (input.MoveToAttribute("Name"))
            {
                // GetOrCreateProperty reuses an entry with the same name, so repeated names update
                // a single property.
                property = (XlsDocumentProperty)properties.GetOrCreateProperty(input.Value);
            }
            // MoveToAttribute leaves the reader on the attribute node, so it must return to the
            // element before IsEmptyElement and Read act on the element.
            input.MoveToElement();

            if (!input.IsEmptyElement)
            {
                input.Read();

                while (input.NodeType != XmlNodeType.EndElement)
                {
                    if (input.NodeType == XmlNodeType.Element)
                    {
                        string localName = input.LocalName;
                        if (localName != null)
                        {
                            switch (localName)
                            {
                                // If several typed children appear, each one overwrites
                                // PropertyType, so the last child decides the final type.
                                case ("String"):
                                    property.PropertyType = PropertyType.String;
                                    property.Text = ReadElementText(input);
                                    continue;
                                case ("AsciiString"):
                                    property.PropertyType = PropertyType.AsciiString;
                                    property.Text = ReadElementText(input);
                                    continue;
                                case ("DateTime"):
                                    property.PropertyType = PropertyType.DateTime;
                                    property.DateTime = DateTime.Parse(ReadElementText(input));
                                    continue;
                                case ("Double"):
                                    property.PropertyType = PropertyType.Double;
                                    property.Double = XmlConvert.ToDouble(ReadElementText(input));
                                    continue;
                                case ("Int32"):
                                    property.PropertyType = PropertyType.Int32;
                                    property.Int32 = XmlConvert.ToInt32(ReadElementText(input));
                                    continue;
                                case ("Int"):
                                    property.PropertyType = PropertyType.Int;
                                    property.Integer = XmlConvert.ToInt32(ReadElementText(input));
                                    continue;
                                case ("Bool"):
                                    property.PropertyType = PropertyType.Bool;
                                    // XmlConvert.ToBoolean accepts true, false, 1 and 0, so "True"
                                    // or "yes" throws FormatException.
                                    property.Boolean = XmlConvert.ToBoolean(ReadElementText(input));
                                    continue;
                            }
                        }
                        input.Skip();
                    }
                    else
                    {
                        // Non-element nodes are read one at a time, which walks the text and
                        // whitespace between typed children.
                        input.Read();
                    }
                }
            }
            // Moves past the end tag, or past the start tag of an empty element, so the caller's
            // loop lands on the next sibling.
            input.Read();
        }
       
        /// <summary>
        /// Entry point for a Properties root. After checking the root name, it reads one node
        /// forward, dispatches on that node's local name and passes relations on to the chosen
        /// deserializer.
        /// </summary>
        internal void ReadPropertySet(XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }

            if (reader.LocalName != "Properties")
                throw new XmlException("Unexpected root element");

            // Dispatch looks only at the node directly after the root start tag, so CoreProperties
            // or ExtendedProperties must come immediately after it.
            reader.Read();

            switch (reader.LocalName)
            {
                case ("CoreProperties"):
                    DeserializeCoreProperties(reader, relations);
                    break;

                case ("ExtendedProperties"):
                    DeserializeExtendedProperties(reader, relations);
                    break;

                default:
                    // Any other node after the root ends the read with an XmlException.
                    throw new XmlException("Unexpected element");
            }
        }

   }
