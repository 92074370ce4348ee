/*
 * Reads style definitions from an XmlTextReader and registers what it finds in the sprᩞ passed to
 * the constructor: number-format codes, font faces, and styles that ReadStyle sends to one of
 * seven family-specific methods. Each internal entry method stores the reader in a field and walks
 * the children of the current element. It dispatches each child by its lower-cased local name to a
 * private reader and skips any child it does not recognise. Number styles become a format string
 * built piece by piece, in document order, from their child elements. Cell styles become bff
 * objects added to the collection from book.ᝃ(), and their indexes are recorded by name in rec.ᜂ
 * so that later styles can name them as parents. The fields family through dataStyleName carry the
 * current style element's attributes from ReadStyle to the method it calls, and fixedAlignment
 * carries one cell-property value into the paragraph properties that follow it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace MellaRio.Core.Spreadsheet.Collections
    {
    /// <summary>
    /// All private methods read and write the shared fields below, including the reader position,
    /// so calls on one instance must not overlap.
    /// </summary>
    class RecordReader
        {
        /// <summary>
        /// Set by each entry method; every private method reads from this field, so they work only
        /// after ReadNumberStyles, ReadStyles or ReadAllStyles has stored a reader.
        /// </summary>
        XmlTextReader reader;
        /// <summary>
        /// Receives all registrations: formats through rec.ᜀ, font faces in rec.ᜉ, the per-family
        /// style tables, and the name-to-index map rec.ᜂ used to resolve cell-style parents.
        /// </summary>
        sprᩞ rec;
        /// <summary>
        /// Same object as rec.ᜁ.ola(); its ᝃ() collection holds the cell styles and supplies the
        /// indexes stored in rec.ᜂ.
        /// </summary>
        zz book;
        sprΎ workbook;
        /// <summary>
        /// family through dataStyleName are filled by ReadStyle from the current style element's
        /// attributes and read by the family-specific method it dispatches to; ReadStyle clears
        /// them first so a missing attribute never keeps a previous element's value.
        /// </summary>
        string family;
        string styleName;
        string linkedName;
        string parentName;
        string dataStyleName;
        /// <summary>
        /// Chooses how ReadCellStyle initialises a new bff and which collection call registers it;
        /// it is fixed for the lifetime of the instance.
        /// </summary>
        bool isNamedStyles;
        /// <summary>
        /// Built once in the constructor and used by ReadNumberStyle to decide whether a piece of
        /// literal text looks like a decimal number and must be wrapped in quotes.
        /// </summary>
        Regex decimalReg;
        /// <summary>
        /// Reset at the start of each number style and set by AppendNumber when a decimal-places
        /// attribute appears; ReadNumberStyle reads it to tell a bare "0" format from one whose
        /// decimal count was given explicitly.
        /// </summary>
        bool hasDecimalPlaces;
        /// <summary>
        /// Set by ReadCellProperties from one attribute and consulted by ReadParagraphProperties
        /// when mapping one value; ReadCellStyle clears it before and after each cell style so it
        /// never reaches paragraph or graphic styles.
        /// </summary>
        bool fixedAlignment;

        /// <summary>
        /// Keeps rec and the object from rec.ᜁ.ola() for later registrations; no XML is read until
        /// an entry method is called.
        /// </summary>
        internal RecordReader(sprᩞ rec, bool isNamedStyles)
            {
            // The pattern has three alternatives. The first is anchored at the start (optional
            // minus, 0, dot, digit), the middle one is unanchored and matches anywhere (a number
            // led by a nonzero digit with a dot, or "0." followed by a nonzero digit), and the
            // last is anchored at the end. For example "12.5" and "0.25" match, while "abc" or "-"
            // do not.
            decimalReg = new Regex(@"^(-?0\.\d)|([1-9]\d*\.\d*|0\.\d*[1-9]\d*)|(^-?\d*\.0*([1-9]\d*[1-9]|[1-9]\d*|[1-9]))$");
            this.rec = rec;
            workbook = rec.ᜁ.ola().juq();
            this.isNamedStyles = isNamedStyles;
            book = rec.ᜁ.ola();
            }

        /// <summary>
        /// Entry point for a container of number styles: it stores the reader, passes each child
        /// whose lower-cased name equals one of the six compared strings to ReadNumberStyle, and
        /// skips every other child.
        /// </summary>
        internal void ReadNumberStyles(XmlTextReader reader)
            {
            this.reader = reader;
            // An empty container has no children; calling Read on it would step onto the following
            // sibling, and the loop would treat that sibling as content, so the whole element is
            // skipped instead.
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            // Moves from the container's start tag to its first child. The loop then runs while
            // pa.ᜀ(reader) returns true, and every branch consumes the current child so that the
            // next pass sees the next node.
            reader.Read();
            while (pa.ᜀ(reader))
                {
                // Lower-casing makes the element-name comparisons case-insensitive; attribute
                // names are lower-cased the same way throughout.
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 14)
                    || localName == RecordTableEnumerator.b("", 14)
                    || localName == RecordTableEnumerator.b("", 14)
                    || localName == RecordTableEnumerator.b("", 14)
                    || localName == RecordTableEnumerator.b("", 14)
                    || localName == RecordTableEnumerator.b("", 14))
                    {
                    ReadNumberStyle();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Entry point for a container of styles and font faces: one name is consumed whole by
        /// SkipElement, one goes to ReadStyle and one to ReadFontFace, and any other child is
        /// skipped. It has no branch that calls ReadNumberStyle.
        /// </summary>
        internal void ReadStyles(XmlTextReader reader)
            {
            this.reader = reader;
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 10))
                    {
                    SkipElement();
                    }
                else if (localName == RecordTableEnumerator.b("", 10))
                    {
                    ReadStyle();
                    }
                else if (localName == RecordTableEnumerator.b("", 10))
                    {
                    ReadFontFace();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Combines the dispatch of ReadNumberStyles and ReadStyles in one pass, so number styles,
        /// styles and font faces can appear mixed in a single container; the first branch whose
        /// test matches handles the child.
        /// </summary>
        internal void ReadAllStyles(XmlTextReader reader)
            {
            this.reader = reader;
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 5))
                    {
                    SkipElement();
                    }
                else if (localName == RecordTableEnumerator.b("", 5)
                    || localName == RecordTableEnumerator.b("", 5)
                    || localName == RecordTableEnumerator.b("", 5)
                    || localName == RecordTableEnumerator.b("", 5)
                    || localName == RecordTableEnumerator.b("", 5)
                    || localName == RecordTableEnumerator.b("", 5))
                    {
                    ReadNumberStyle();
                    }
                else if (localName == RecordTableEnumerator.b("", 5))
                    {
                    ReadStyle();
                    }
                else if (localName == RecordTableEnumerator.b("", 5))
                    {
                    ReadFontFace();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Builds one format string from the children of a number-style element and hands it to
        /// rec.ᜀ under the element's name, together with any map entries collected by ReadStyleMap.
        /// Each child appends its piece in document order, so the order of the child elements is
        /// the order of the format string.
        /// </summary>
        void ReadNumberStyle()
            {
            string name = null;
            // Stays true when the attribute is absent; otherwise it is true only when the
            // lower-cased value equals the compared string. It decides how one date part is
            // written below.
            bool longForm = true;
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 1))
                        {
                        name = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 1))
                        {
                        longForm = reader.Value.ToLower() == RecordTableEnumerator.b("", 1);
                        }
                    }
                // Returns from the last attribute to the element; IsEmptyElement and Skip need the
                // reader on the element node, since IsEmptyElement is false on an attribute.
                reader.MoveToElement();
                }
            // An element without children is still registered, with an empty format and a null map
            // list.
            if (reader.IsEmptyElement)
                {
                rec.ᜀ(name, "", (ArrayList)null);
                reader.Skip();
                return;
                }
            StringBuilder format = new StringBuilder();
            // Cleared here because AppendNumber sets this field and the check after the loop must
            // see only this element's number children.
            hasDecimalPlaces = false;
            ArrayList maps = new ArrayList();
            reader.Read();
            while (pa.ᜀ(reader))
                {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // ReadElementString returns the text and moves past the end tag. Text that
                    // matches decimalReg is wrapped in double quotes so that its digits and dot
                    // are kept as literal characters; for example 12.5 is written as "12.5" with
                    // the quotes, while other text is appended as it is.
                    string text = reader.ReadElementString();
                    if (text != null)
                        {
                        if (decimalReg.IsMatch(text))
                            {
                            format.Append('"');
                            format.Append(text);
                            format.Append('"');
                            }
                        else
                            {
                            format.Append(text);
                            }
                        }
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // Colour-like values are added only through AppendColor, which may append
                    // nothing.
                    AppendColor(format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1)
                    || localName == RecordTableEnumerator.b("", 1))
                    {
                    // Two element names go to AppendNumber here and a third goes there below; all
                    // three share the same attribute handling and all may set hasDecimalPlaces.
                    AppendNumber(format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    AppendNumber(format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // '@' is appended for this element, and the element is skipped without its
                    // content being read.
                    format.Append('@');
                    reader.Skip();
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // With longForm the part is written through AppendDatePart, which may repeat
                    // it; without longForm a fixed string is written instead and the element's
                    // attributes are ignored.
                    if (longForm)
                        {
                        AppendDatePart(RecordTableEnumerator.b("", 1), format);
                        }
                    else
                        {
                        format.Append(RecordTableEnumerator.b("", 1));
                        reader.Skip();
                        }
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // Each of the remaining parts passes its own string to AppendDatePart, which
                    // appends it and repeats it according to the element's attributes.
                    AppendDatePart(RecordTableEnumerator.b("", 1), format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    AppendDatePart(RecordTableEnumerator.b("", 1), format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    AppendDatePart(RecordTableEnumerator.b("", 1), format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    AppendDatePart(RecordTableEnumerator.b("", 1), format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    AppendDatePart(RecordTableEnumerator.b("", 1), format);
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // These two elements each append a fixed string and ignore their attributes
                    // and content.
                    format.Append(RecordTableEnumerator.b("", 1));
                    reader.Skip();
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    format.Append(RecordTableEnumerator.b("", 1));
                    reader.Skip();
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // Non-empty content is quoted, so every character in it is kept as literal
                    // text; an empty element appends '$' instead.
                    if (!reader.IsEmptyElement)
                        {
                        format.Append('"');
                        format.Append(reader.ReadElementString());
                        format.Append('"');
                        }
                    else
                        {
                        format.Append('$');
                        reader.Skip();
                        }
                    }
                else if (localName == RecordTableEnumerator.b("", 1))
                    {
                    // Map entries are only collected here; they reach rec.ᜀ together with the
                    // finished format.
                    ReadStyleMap(maps);
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            // A format that is exactly "0", when no decimal-places attribute was seen, is dropped:
            // the method returns without calling rec.ᜀ. For example, a single number child with
            // one integer digit and no other attributes yields "0" and registers nothing, while
            // the same child with a decimal-places value of 0 also yields "0" but sets
            // hasDecimalPlaces and is registered.
            if (format.Length == 1 && format[0] == '0' && !hasDecimalPlaces)
                {
                return;
                }
            rec.ᜀ(name, format.ToString(), maps);
            }

        /// <summary>
        /// Reads two attributes of a map element into a new sprẍ and appends it to maps only when
        /// map.ᜀ was set, so a map without that attribute is dropped; the element is then skipped,
        /// which discards any children.
        /// </summary>
        void ReadStyleMap(ArrayList maps)
            {
            sprẍ map = new sprẍ();
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 6))
                        {
                        map.ᜀ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 6))
                        {
                        map.ᜁ = reader.Value;
                        }
                    }
                reader.MoveToElement();
                }
            if (map.ᜀ != null)
                {
                maps.Add(map);
                }
            reader.Skip();
            }

        /// <summary>
        /// Appends part once, then once more when the first compared attribute has the compared
        /// value, and twice more when the second attribute is present with any value. Attributes
        /// are handled in document order and both can apply, so part ends up written one to four
        /// times; for example, with only the second attribute a one-character part becomes three
        /// characters.
        /// </summary>
        void AppendDatePart(string part, StringBuilder format)
            {
            format.Append(part);
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 7))
                        {
                        if (reader.Value.ToLower() == RecordTableEnumerator.b("", 7))
                            {
                            format.Append(part);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 7))
                        {
                        format.Append(part);
                        format.Append(part);
                        }
                    }
                reader.MoveToElement();
                }
            // Skip moves past the element; its content is never read.
            reader.Skip();
            }

        /// <summary>
        /// Looks for one attribute, converts its value with amu.ᜍ and, when the result is not null,
        /// appends it in square brackets at the current position in the format; a null result
        /// appends nothing.
        /// </summary>
        void AppendColor(StringBuilder format)
            {
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 10))
                        {
                        string color = amu.ᜍ(reader.Value);
                        if (color != null)
                            {
                            format.Append('[');
                            format.Append(color);
                            format.Append(']');
                            }
                        }
                    }
                reader.MoveToElement();
                }
            reader.Skip();
            }

        /// <summary>
        /// Translates the digit attributes of one number element into format characters. The
        /// initial -1 values mark an attribute as absent, which the code below treats differently
        /// from an explicit 0; all attributes are read and the element is skipped before any output
        /// is written.
        /// </summary>
        void AppendNumber(StringBuilder format)
            {
            bool grouping = false;
            int integerDigits = -1;
            int decimalPlaces = 0;
            int exponentDigits = -1;
            int numeratorDigits = -1;
            int denominatorDigits = -1;
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        // The converted value is cast to int; the same cast is used for each digit
                        // count.
                        integerDigits = (int)amu.ᜋ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        // Recorded even when the value is 0, which is what lets ReadNumberStyle
                        // keep an explicit "0" format.
                        hasDecimalPlaces = true;
                        decimalPlaces = (int)amu.ᜋ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        exponentDigits = (int)amu.ᜋ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        numeratorDigits = (int)amu.ᜋ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        denominatorDigits = (int)amu.ᜋ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 0))
                        {
                        grouping = reader.Value.ToLower() == RecordTableEnumerator.b("", 0);
                        }
                    }
                reader.MoveToElement();
                }
            reader.Skip();
            // With grouping, a fixed string is written first, and then '#' characters pad the
            // integer part up to three positions. For example, one integer digit gives two '#'
            // followed by one '0'; when the integer attribute is absent (-1), the loop writes four
            // '#' and no '0'.
            if (grouping)
                {
                format.Append(RecordTableEnumerator.b("", 0));
                if (integerDigits < 3)
                    {
                    for (int i = 0; i < 3 - integerDigits; i++)
                        {
                        format.Append('#');
                        }
                    }
                }
            // Writes one '0' per integer digit, and -1 writes none here. An explicit 0 without
            // grouping writes a single '#', so the integer part is not left empty in that case.
            if (integerDigits != 0)
                {
                for (int i = 0; i < integerDigits; i++)
                    {
                    format.Append('0');
                    }
                }
            else if (!grouping)
                {
                format.Append('#');
                }
            if (decimalPlaces != 0)
                {
                // When no integer attribute was given and there is no grouping, a leading '0' is
                // added before the point. Traces: 2 decimals with no integer attribute give
                // "0.00", an integer count of 0 gives "#.00", and an integer count of 2 gives
                // "00.00".
                if (!grouping && integerDigits == -1)
                    {
                    format.Append('0');
                    }
                format.Append('.');
                for (int i = 0; i < decimalPlaces; i++)
                    {
                    format.Append('0');
                    }
                }
            // Fraction placeholders are written only when both the numerator and denominator
            // counts are present; for example, 1 and 2 give "?/??". One count without the other
            // writes nothing.
            if (numeratorDigits != -1 && denominatorDigits != -1)
                {
                for (int i = 0; i < numeratorDigits; i++)
                    {
                    format.Append('?');
                    }
                format.Append('/');
                for (int i = 0; i < denominatorDigits; i++)
                    {
                    format.Append('?');
                    }
                }
            // An exponent count, including 0, writes a fixed string followed by that many '0'
            // characters.
            if (exponentDigits != -1)
                {
                format.Append(RecordTableEnumerator.b("", 0));
                for (int i = 0; i < exponentDigits; i++)
                    {
                    format.Append('0');
                    }
                }
            }

        /// <summary>
        /// Consumes the current element and all of its children without reading them.
        /// </summary>
        void SkipElement()
            {
            reader.Skip();
            }

        /// <summary>
        /// Collects the style element's attributes into the shared fields and hands the element to
        /// the method for its family. Each of those methods consumes the element itself, which is
        /// why each branch returns. With no family attribute, or a family that none of the seven
        /// tests match, the element is skipped and nothing is registered.
        /// </summary>
        void ReadStyle()
            {
            // Cleared first because these fields outlive the call; without this, a style lacking a
            // parent attribute would inherit the previous style's parent.
            dataStyleName = null;
            parentName = null;
            linkedName = null;
            styleName = null;
            family = null;
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        styleName = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        family = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        parentName = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        linkedName = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        dataStyleName = reader.Value;
                        }
                    }
                reader.MoveToElement();
                }
            if (family != null)
                {
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadColumnStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadRowStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadTableStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadCellStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadTextStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadParagraphStyle();
                    return;
                    }
                if (family == RecordTableEnumerator.b("", 14))
                    {
                    ReadGraphicStyle();
                    return;
                    }
                }
            reader.Skip();
            }

        /// <summary>
        /// Fills a new bcz from up to four attributes, two of them converted by bhh.ᜃ and bhh.ᜂ,
        /// and stores it in rec.ᜉ keyed by fontFace.ᜃ(). A face whose key is null is not stored,
        /// and when rec.ᜉ already holds a non-null entry for that key the earlier entry is kept, so
        /// the first definition of a name wins.
        /// </summary>
        void ReadFontFace()
            {
            bcz fontFace = new bcz();
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        fontFace.ᜁ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        fontFace.ᜀ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        fontFace.ᜀ(bhh.ᜃ(reader.Value));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        fontFace.ᜀ(bhh.ᜂ(reader.Value));
                        }
                    }
                reader.MoveToElement();
                }
            if (fontFace.ᜃ() != null && rec.ᜉ[(object)fontFace.ᜃ()] == null)
                {
                rec.ᜉ.Add((object)fontFace.ᜃ(), (object)fontFace);
                }
            reader.Skip();
            }

        /// <summary>
        /// Registers a new sprἇ in rec.ᜌ under styleName, carrying styleName and linkedName from
        /// ReadStyle, before reading any children. Only children with the compared name are
        /// examined; from their attributes, a boolean (whether the value equals a compared string)
        /// and a value converted by bhh.ᜄ are passed to tableStyle.ᜀ.
        /// </summary>
        void ReadTableStyle()
            {
            sprἇ tableStyle = new sprἇ();
            tableStyle.ᜁ(styleName);
            tableStyle.ᜀ(linkedName);
            rec.ᜌ.Add((object)styleName, (object)tableStyle);
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 8))
                    {
                    if (reader.HasAttributes)
                        {
                        while (reader.MoveToNextAttribute())
                            {
                            string attributeName = reader.LocalName.ToLower();
                            if (attributeName == RecordTableEnumerator.b("", 8))
                                {
                                tableStyle.ᜀ(reader.Value == RecordTableEnumerator.b("", 8));
                                }
                            else if (attributeName == RecordTableEnumerator.b("", 8))
                                {
                                tableStyle.ᜀ(bhh.ᜄ(reader.Value));
                                }
                            }
                        }
                    reader.Skip();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Builds one cell style and records its index by name in rec.ᜂ. It relies on ReadStyle
        /// having set styleName, which is lower-cased twice. A parent named by parentName is
        /// applied only if that parent was read earlier and its recorded index is below
        /// book.ᝃ().Count; otherwise the parent is ignored, so parent styles must appear before the
        /// styles that use them.
        /// </summary>
        void ReadCellStyle()
            {
            bff style = null;
            int parentIndex = 0;
            fixedAlignment = false;
            // One compared name selects the jvh() object itself instead of a new bff and also
            // stores the name in rec.ᜏ; the same name is checked again at the end to choose how
            // the style is registered.
            if (styleName.ToLower() == RecordTableEnumerator.b("", 13))
                {
                style = rec.ᜁ.ola().jvh();
                rec.ᜏ = styleName;
                }
            else
                {
                // Any other name gets a new bff passed the jvh() object through style.ᜀ; for named
                // styles, the name is also set and two further values are set to 0 and false.
                style = new bff(rec.ᜁ.ola());
                style.ᜀ(rec.ᜁ.ola().jvh());
                if (isNamedStyles)
                    {
                    style.ᜂ(styleName);
                    style.ᜀ((byte)0);
                    style.ᜂ(false);
                    }
                }
            // rec.ᜂ holds boxed int indexes written at the end of this method, so the cast unboxes
            // an index stored by an earlier cell style.
            if (parentName != null && rec.ᜂ[(object)parentName] != null)
                {
                parentIndex = (int)rec.ᜂ[(object)parentName];
                if (parentIndex < book.ᝃ().Count)
                    {
                    bff parent = book.ᝃ().ᜀ(parentIndex);
                    style.ᜀ(parent);
                    style.ᜀ((byte)0);
                    // Only non-named styles record the parent index through style.ᜈ and mark it
                    // with style.ᜂ(true); named styles are only passed the parent through
                    // style.ᜀ(parent).
                    if (!isNamedStyles)
                        {
                        style.ᜂ(true);
                        style.ᜈ(parentIndex);
                        }
                    }
                }
            // A non-empty data-style name is resolved through rec.ᜀ to a string, and that string
            // is passed to style.ᜃ.
            if (dataStyleName != null && dataStyleName != "")
                {
                string format = rec.ᜀ(dataStyleName);
                style.ᜃ(format);
                }
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                }
            else
                {
                reader.Read();
                while (pa.ᜀ(reader))
                    {
                    string localName = reader.LocalName.ToLower();
                    if (localName == RecordTableEnumerator.b("", 13))
                        {
                        ReadCellProperties(style);
                        }
                    else if (localName == RecordTableEnumerator.b("", 13))
                        {
                        ReadTextProperties(style.sqa());
                        }
                    else if (localName == RecordTableEnumerator.b("", 13))
                        {
                        // Each paragraph-properties child gets a fresh sprᾀ whose ᜀ starts at
                        // bwj.ᜅ, so an unmatched value leaves that default. fixedAlignment, if a
                        // cell-properties child earlier in the same element set it, changes how
                        // ReadParagraphProperties maps one value.
                        sprᾀ paragraph = new sprᾀ();
                        paragraph.ᜀ = bwj.ᜅ;
                        ReadParagraphProperties(paragraph);
                        style.ᜁ(paragraph.ᜀ);
                        // paragraph.ᜁ is copied only when style.ᜟ() is bwj.ᜇ or style.ᜬ() is
                        // bwj.ᜈ; otherwise it is dropped.
                        if (style.ᜟ() == bwj.ᜇ || style.ᜬ() == bwj.ᜈ)
                            {
                            style.ᜂ(paragraph.ᜁ);
                            }
                        }
                    else
                        {
                        reader.Skip();
                        }
                    }
                }
            // For the special name, registration goes through book.ᜁ and the index stays 0.
            // Non-named styles go through book.ᝃ().ᜀ with the parent index, which returns the new
            // index. Named styles without a ᜂ() value are appended and take the last position, for
            // example index 4 when the collection then holds 5. The rest use the index returned by
            // book.ᝃ().ᜂ.
            int index = 0;
            if (styleName.ToLower() == RecordTableEnumerator.b("", 13))
                {
                book.ᜁ(style);
                }
            else if (!isNamedStyles)
                {
                index = book.ᝃ().ᜀ(style, parentIndex);
                }
            else if (style.ᜂ() == null)
                {
                book.ᝃ().ᜃ(style);
                index = book.ᝃ().Count - 1;
                }
            else
                {
                index = book.ᝃ().ᜂ(style);
                }
            // Adds or overwrites, so a later style with the same name replaces the index that
            // child styles resolve from then on.
            if (rec.ᜂ[(object)styleName] == null)
                {
                rec.ᜂ.Add((object)styleName, (object)index);
                }
            else
                {
                rec.ᜂ[(object)styleName] = (object)index;
                }
            // Cleared so the value cannot reach paragraph properties read by the next style.
            fixedAlignment = false;
            }

        /// <summary>
        /// Registers a new sprᮎ in rec.ᜅ under styleName, then, for each child with the compared
        /// name, passes one attribute converted by amu.ᜀ with rec.wkd to columnStyle.ᜀ; other
        /// children and attributes are skipped.
        /// </summary>
        void ReadColumnStyle()
            {
            sprᮎ columnStyle = new sprᮎ();
            rec.ᜅ.Add((object)styleName, (object)columnStyle);
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 18))
                    {
                    if (reader.HasAttributes)
                        {
                        while (reader.MoveToNextAttribute())
                            {
                            if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 18))
                                {
                                columnStyle.ᜀ(amu.ᜀ(rec.wkd, reader.Value));
                                }
                            }
                        }
                    reader.Skip();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Registers a new blh in rec.ᜃ and reads up to three attributes of each matching child: a
        /// value converted by amu.ᜀ with rec.wkd, a boolean from comparing against a compared
        /// string, and a value mapped onto aia.ᜀ, aia.ᜁ or aia.ᜂ.
        /// </summary>
        void ReadRowStyle()
            {
            blh rowStyle = new blh();
            rec.ᜃ.Add((object)styleName, (object)rowStyle);
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 12))
                    {
                    if (reader.HasAttributes)
                        {
                        while (reader.MoveToNextAttribute())
                            {
                            string attributeName = reader.LocalName.ToLower();
                            if (attributeName == RecordTableEnumerator.b("", 12))
                                {
                                rowStyle.ᜀ(amu.ᜀ(rec.wkd, reader.Value));
                                }
                            else if (attributeName == RecordTableEnumerator.b("", 12))
                                {
                                rowStyle.ᜀ(reader.Value == RecordTableEnumerator.b("", 12));
                                }
                            else if (attributeName == RecordTableEnumerator.b("", 12))
                                {
                                // A value matching none of the three strings leaves rowStyle
                                // unchanged for this attribute.
                                string value = reader.Value;
                                if (value == RecordTableEnumerator.b("", 12))
                                    {
                                    rowStyle.ᜀ(aia.ᜀ);
                                    }
                                else if (value == RecordTableEnumerator.b("", 12))
                                    {
                                    rowStyle.ᜀ(aia.ᜁ);
                                    }
                                else if (value == RecordTableEnumerator.b("", 12))
                                    {
                                    rowStyle.ᜀ(aia.ᜂ);
                                    }
                                }
                            }
                        }
                    reader.Skip();
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Registers a new sprⅭ, built from the ola() object with null and false arguments, in
        /// rec.ᜆ, and reads every matching child into that same object through ReadTextProperties.
        /// </summary>
        void ReadTextStyle()
            {
            sprⅭ font = new sprⅭ(rec.ᜁ.ola(), (object)null, false);
            rec.ᜆ.Add((object)styleName, (object)font);
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 5))
                    {
                    ReadTextProperties(font);
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Registers a ph in rec.ᜇ whose ᜀ is the sprᾀ filled by paragraph-properties children. Its
        /// ᜁ is assigned a new sprⅭ only when a text-properties child appears, and each such child
        /// replaces the previous one, so only the last is kept.
        /// </summary>
        void ReadParagraphStyle()
            {
            sprᾀ paragraph = new sprᾀ();
            ph paragraphStyle = new ph();
            paragraphStyle.ᜀ = paragraph;
            rec.ᜇ.Add((object)styleName, (object)paragraphStyle);
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 5))
                    {
                    paragraphStyle.ᜁ = new sprⅭ(rec.ᜁ.ola(), (object)null, false);
                    ReadTextProperties(paragraphStyle.ᜁ);
                    }
                else if (localName == RecordTableEnumerator.b("", 5))
                    {
                    ReadParagraphProperties(paragraph);
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Pairs a new sprᾕ and sprᾀ in an adc and registers it in rec.ᜈ only if the name has no
        /// non-null entry yet. When the name is already taken, the children are still read so that
        /// the reader moves past them, but the results stay in the unregistered objects and the
        /// first definition remains.
        /// </summary>
        void ReadGraphicStyle()
            {
            sprᾕ graphic = new sprᾕ();
            sprᾀ paragraph = new sprᾀ();
            adc graphicStyle = new adc();
            graphicStyle.ᜀ = graphic;
            graphicStyle.ᜁ = paragraph;
            if (rec.ᜈ[(object)styleName] == null)
                {
                rec.ᜈ.Add((object)styleName, (object)graphicStyle);
                }
            if (reader.IsEmptyElement)
                {
                reader.Skip();
                return;
                }
            reader.Read();
            while (pa.ᜀ(reader))
                {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", 9))
                    {
                    ReadGraphicProperties(graphic);
                    }
                else if (localName == RecordTableEnumerator.b("", 9))
                    {
                    ReadParagraphProperties(paragraph);
                    }
                else
                    {
                    reader.Skip();
                    }
                }
            }

        /// <summary>
        /// Copies sixteen recognised attributes onto the fields ᜀ to ᜏ of graphic, fifteen as raw
        /// strings and one converted by amu.ᜌ; any other attribute is ignored, and a field whose
        /// attribute is absent keeps its previous value.
        /// </summary>
        void ReadGraphicProperties(sprᾕ graphic)
            {
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜀ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜁ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜂ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜃ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜄ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜅ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜆ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜇ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜈ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜉ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜊ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜋ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜌ = amu.ᜌ(reader.Value);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜍ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜎ = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 14))
                        {
                        graphic.ᜏ = reader.Value;
                        }
                    }
                reader.MoveToElement();
                }
            reader.Skip();
            }

        /// <summary>
        /// Reads two attributes into paragraph: one value mapped onto a bwj member, and one
        /// converted number stored as an int. It is shared by cell, paragraph and graphic styles,
        /// and fixedAlignment can be true here only while a cell style is being read.
        /// </summary>
        void ReadParagraphProperties(sprᾀ paragraph)
            {
            if (reader.HasAttributes)
                {
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 5))
                        {
                        string value = reader.Value;
                        if (value == RecordTableEnumerator.b("", 5))
                            {
                            // The first value maps to bwj.ᜇ normally but to bwj.ᜄ when
                            // fixedAlignment was set; values matching none of the four strings
                            // leave paragraph.ᜀ as it was.
                            if (!fixedAlignment)
                                {
                                paragraph.ᜀ = bwj.ᜇ;
                                }
                            else
                                {
                                paragraph.ᜀ = bwj.ᜄ;
                                }
                            }
                        else if (value == RecordTableEnumerator.b("", 5))
                            {
                            paragraph.ᜀ = bwj.ᜈ;
                            }
                        else if (value == RecordTableEnumerator.b("", 5))
                            {
                            paragraph.ᜀ = bwj.ᜁ;
                            }
                        else if (value == RecordTableEnumerator.b("", 5))
                            {
                            paragraph.ᜀ = bwj.ᜆ;
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 5))
                        {
                        // The amu.ᜀ result is multiplied by 2.54, divided by about 25.416 and
                        // truncated toward zero by the cast; for example, a result of 100 gives
                        // about 9.994, which is stored as 9.
                        paragraph.ᜁ = (int)(amu.ᜀ(rec.wkd, reader.Value) * 2.54 / 25.415999999999997);
                        }
                    }
                reader.MoveToElement();
                }
            reader.Skip();
            }

        /// <summary>
        /// Applies the recognised attributes to font in document order; the two underline values
        /// are collected in locals and applied as they accumulate.
        /// </summary>
        void ReadTextProperties(sprⅭ font)
            {
            if (reader.HasAttributes)
                {
                string underlineStyle = null;
                string underlineType = null;
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        // The presence of this attribute alone sets Color.Empty; its value is not
                        // read.
                        font.ᜀ(Color.Empty);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        // rec.ᜐ maps a value to a replacement name; when it has no entry for the
                        // value, the value itself is used.
                        if (rec.ᜐ[(object)reader.Value] == null)
                            {
                            font.ᜀ(reader.Value);
                            }
                        else
                            {
                            font.ᜀ((string)rec.ᜐ[(object)reader.Value]);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜄ(reader.Value.ToLower() == RecordTableEnumerator.b("", 4));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜃ(reader.Value.ToLower() == RecordTableEnumerator.b("", 4));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜁ(reader.Value.ToLower() == RecordTableEnumerator.b("", 4));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜁ(amu.ᜀ(rec.wkd, reader.Value));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜀ(amu.ᜌ(reader.Value));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        underlineStyle = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        underlineType = reader.Value;
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 4))
                        {
                        // Only values that contain a space and do not equal the compared string
                        // are handled. The first space-separated part chooses font.ᜀ(true) when it
                        // starts with '-' and font.ᜇ(true) otherwise; for example, "-1 2" gives
                        // the first and "1 2" the second, while a value without a space sets
                        // neither.
                        int space = reader.Value.IndexOf(' ');
                        if (space != -1 && !reader.Value.Equals(RecordTableEnumerator.b("", 4)))
                            {
                            string[] parts = reader.Value.Split(new char[] { ' ' });
                            if (parts.Length >= 2)
                                {
                                if (parts[0][0] == '-')
                                    {
                                    font.ᜀ(true);
                                    }
                                else
                                    {
                                    font.ᜇ(true);
                                    }
                                }
                            }
                        }
                    // This check sits inside the attribute loop, so it runs again after every
                    // attribute and both attribute orders end the same way: once the style value
                    // matches, ate.ᜁ is set, and ate.ᜂ is set over it as soon as the type value
                    // also matches.
                    if (underlineStyle != null && underlineStyle == RecordTableEnumerator.b("", 4))
                        {
                        font.ᜀ(ate.ᜁ);
                        if (underlineType == RecordTableEnumerator.b("", 4))
                            {
                            font.ᜀ(ate.ᜂ);
                            }
                        }
                    }
                reader.MoveToElement();
                }
            reader.Skip();
            }

        /// <summary>
        /// Applies the cell-property attributes to style: borders through ReadBorder on the side
        /// objects from style.ᜑ(), rotation, several flags, a value mapped onto bwj, a value that
        /// may start with '#', and a pair of booleans. Rotation is only collected during the loop
        /// and is written once after it.
        /// </summary>
        void ReadCellProperties(bff style)
            {
            if (reader.HasAttributes)
                {
                double rotation = 0d;
                bool hasRotation = false;
                bool vertical = false;
                while (reader.MoveToNextAttribute())
                    {
                    string attributeName = reader.LocalName.ToLower();
                    if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        // A combined attribute sets four sides at once. A matching value sets them
                        // to sprᦱ.ᜉ, but only when style.ᜃ() is true; otherwise the first side is
                        // parsed and copied onto the other three. The sides reached this way are
                        // ᜃ, ᜅ, ᜄ and ᜀ, while ᜂ and ᜁ are set only by their own attributes.
                        if (reader.Value == RecordTableEnumerator.b("", 17))
                            {
                            if (style.ᜃ())
                                {
                                style.ᜑ().ᜀ(sprᡁ.ᜃ).ᜁ(sprᦱ.ᜉ);
                                style.ᜑ().ᜀ(sprᡁ.ᜅ).ᜁ(sprᦱ.ᜉ);
                                style.ᜑ().ᜀ(sprᡁ.ᜄ).ᜁ(sprᦱ.ᜉ);
                                style.ᜑ().ᜀ(sprᡁ.ᜀ).ᜁ(sprᦱ.ᜉ);
                                }
                            }
                        else
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜃ), reader.Value);
                            style.ᜑ().ᜀ(sprᡁ.ᜅ).ᜀ(style.ᜑ().ᜀ(sprᡁ.ᜃ));
                            style.ᜑ().ᜀ(sprᡁ.ᜄ).ᜀ(style.ᜑ().ᜀ(sprᡁ.ᜃ));
                            style.ᜑ().ᜀ(sprᡁ.ᜀ).ᜀ(style.ᜑ().ᜀ(sprᡁ.ᜃ));
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        // Each per-side attribute follows the same rule for its single side;
                        // because attributes are taken in document order, a per-side attribute
                        // after the combined one can change that side again.
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜃ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜃ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜄ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜄ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜅ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜅ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜀ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜀ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜂ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜂ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value != RecordTableEnumerator.b("", 17))
                            {
                            ReadBorder(style.ᜑ().ᜀ(sprᡁ.ᜁ), reader.Value);
                            }
                        else if (style.ᜃ())
                            {
                            style.ᜑ().ᜀ(sprᡁ.ᜁ).ᜁ(sprᦱ.ᜉ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        // Angles above 90 are shifted down by 360, so 270 becomes -90 and 90 stays
                        // 90; the value is held until the loop ends.
                        hasRotation = true;
                        rotation = amu.ᜋ(reader.Value);
                        if (rotation > 90d)
                            {
                            rotation -= 360d;
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        if (reader.Value == RecordTableEnumerator.b("", 17))
                            {
                            vertical = true;
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        style.ᜈ(reader.Value == RecordTableEnumerator.b("", 17));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        style.ᜌ(reader.Value == RecordTableEnumerator.b("", 17));
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        string value = reader.Value;
                        if (value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜀ(bwj.ᜉ);
                            }
                        else if (value == RecordTableEnumerator.b("", 17)
                            || value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜀ(bwj.ᜀ);
                            }
                        else if (value == RecordTableEnumerator.b("", 17)
                            || value == RecordTableEnumerator.b("", 17)
                            || value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜀ(bwj.ᜁ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        // Stored in the field rather than on style, so that
                        // ReadParagraphProperties sees it for a later child of the same cell
                        // style.
                        fixedAlignment = reader.Value == RecordTableEnumerator.b("", 17);
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        // A value starting with '#' is converted by amu.ᜌ and paired with cw.ᜊ;
                        // one other fixed value selects cw.ᜈ, and anything else changes nothing.
                        if (reader.Value[0] == '#')
                            {
                            style.ᜀ(amu.ᜌ(reader.Value));
                            style.ᜀ(cw.ᜊ);
                            }
                        else if (reader.Value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜀ(cw.ᜈ);
                            }
                        }
                    else if (attributeName == RecordTableEnumerator.b("", 17))
                        {
                        string value = reader.Value;
                        // The four recognised values set the ᜊ and ᜍ flags to each of the four
                        // true/false combinations.
                        if (value == RecordTableEnumerator.b("", 17)
                            || value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜊ(true);
                            style.ᜍ(true);
                            }
                        else if (value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜍ(false);
                            style.ᜊ(false);
                            }
                        else if (value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜍ(false);
                            style.ᜊ(true);
                            }
                        else if (value == RecordTableEnumerator.b("", 17))
                            {
                            style.ᜍ(true);
                            style.ᜊ(false);
                            }
                        }
                    }
                // vertical takes precedence and writes 255 even when a rotation attribute was also
                // present; otherwise the rotation is truncated to int, so 45.7 becomes 45 and
                // -90.5 becomes -90.
                if (vertical)
                    {
                    style.ᜃ(255);
                    }
                else if (hasRotation)
                    {
                    style.ᜃ((int)rotation);
                    }
                }
            reader.Skip();
            }

        /// <summary>
        /// Parses one border value into border. The text after the first '#' is converted by amu.ᜌ
        /// and passed to border.ᜀ, and what precedes it splits at its first space into a leading
        /// token and a line-style text. With no space, both are the same string, so a single token
        /// is tested first as a line style and then as a width.
        /// </summary>
        void ReadBorder(sprẰ border, string value)
            {
            int index = value.IndexOf('#');
            if (index != -1)
                {
                string color = value.Substring(index + 1);
                border.ᜀ(amu.ᜌ(color));
                value = value.Substring(0, index).Trim();
                }
            // Example: "w a b" gives value "w" and lineStyle "a b", so the line-style tests
            // compare the whole remainder.
            index = value.IndexOf(' ');
            string lineStyle = value;
            if (index != -1)
                {
                lineStyle = value.Substring(index + 1).Trim();
                value = value.Substring(0, index);
                }
            if (lineStyle == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜉ);
                return;
                }
            if (lineStyle == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜄ);
                return;
                }
            // From here the default is sprᦱ.ᜍ; it stays when the token is empty or when it
            // converts to a number greater than 4.
            border.ᜁ(sprᦱ.ᜍ);
            if (value == null || value == "")
                {
                return;
                }
            if (value == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜍ);
                return;
                }
            if (value == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜌ);
                return;
                }
            if (value == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜊ);
                return;
                }
            if (value == RecordTableEnumerator.b("", 16))
                {
                border.ᜁ(sprᦱ.ᜅ);
                return;
                }
            // Tokens that are not one of the four compared strings are converted with amu.ᜀ and
            // rec.wkd and then bucketed: up to 0.05 gives ᜅ, up to 1 gives ᜍ, up to 2.5 gives ᜊ,
            // and up to 4 gives ᜌ. For example, 1.8 gives ᜊ, and 5 keeps the ᜍ set above.
            double width = amu.ᜀ(rec.wkd, value);
            if (width <= 0.05)
                {
                border.ᜁ(sprᦱ.ᜅ);
                return;
                }
            if (width <= 1d)
                {
                border.ᜁ(sprᦱ.ᜍ);
                return;
                }
            if (width <= 2.5)
                {
                border.ᜁ(sprᦱ.ᜊ);
                return;
                }
            if (width <= 4d)
                {
                border.ᜁ(sprᦱ.ᜌ);
                }
            }
        }
    }
