/*
 * Reads a nested XML element tree into ObjectBinder records and flattens marked-up text into plain
 * strings with inline codes. ReadDocument walks the top-level children and hands each matching one
 * to ReadHeaderFooter. That method creates a record, stores it in _context.axjp and fills up to
 * four three-slot string arrays through ReadSections. ReadSections, ReadSection and the recursive
 * ReadFormattedText append text and fixed codes to a StringBuilder. AppendFontCodes writes codes
 * for the difference between the previous run's font and the next one, using _lastFont as state
 * shared across these calls. ReadDocument must run first because it is the only place _reader is
 * set.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlReader4
{
    /// <summary>
    /// Supplies the record table (axjp), the font lookup (axjs.amiz) and the reference font (axjf)
    /// that AppendFontCodes compares against.
    /// </summary>
    private LoadContext _context;

    /// <summary>
    /// Stays null until ReadDocument assigns it, so every other method depends on ReadDocument
    /// having been called.
    /// </summary>
    private XmlTextReader _reader;

    /// <summary>
    /// The font of the last run written into the current text, or null when none has been written
    /// since the last reset; AppendFontCodes diffs against it so that only changes produce codes.
    /// </summary>
    private FontInfo2 _lastFont;


    internal SheetXmlReader4(LoadContext context)
    {
        _context = context;
    }

    internal void ReadDocument(XmlTextReader reader)
    {
        _reader = reader;
        // An empty element has no children or end tag, so Skip consumes it entirely; calling Read
        // here would step outside the element.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves from the start tag onto the first child node.
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            if (reader.LocalName == RecordTableEnumerator.b("", 8))
            {
                ReadHeaderFooter();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadHeaderFooter()
    {
        if (_reader.IsEmptyElement)
        {
            _reader.Skip();
            return;
        }
        // A fresh record is made for each element; two attribute names are matched and copied into
        // uhy and uhz, and unmatched attributes are ignored.
        ObjectBinder binder = new ObjectBinder();
        if (_reader.HasAttributes)
        {
            while (_reader.MoveToNextAttribute())
            {
                string attributeName = _reader.LocalName;
                if (attributeName == RecordTableEnumerator.b("", 8))
                {
                    binder.uhy = _reader.Value;
                }
                else if (attributeName == RecordTableEnumerator.b("", 8))
                {
                    binder.uhz = _reader.Value;
                }
            }
            // Returns from the last attribute to the element node, so that the Read below advances
            // into the children and not across attributes.
            _reader.MoveToElement();
        }
        // The record is keyed by the uhy attribute, and that key stays null when the attribute is
        // absent. It is added before the children are read.
        _context.axjp.Add(binder.uhy, binder);
        _reader.Read();
        while (XmlReaderFactory2.mra(_reader))
        {
            // Clearing the font for each child stops font codes from one group being diffed
            // against a run from a different group.
            _lastFont = null;
            string elementName = _reader.LocalName;
            if (elementName == RecordTableEnumerator.b("", 8))
            {
                if (binder.uic == null)
                {
                    // The array is created only on first use, so a repeated element writes into
                    // the same array. A later element replaces only the slots for which it
                    // produces non-empty text.
                    binder.uic = new string[3];
                }
                ReadSections(binder.uic);
            }
            else if (elementName == RecordTableEnumerator.b("", 8))
            {
                if (binder.uie == null)
                {
                    binder.uie = new string[3];
                }
                // Unlike uic and uid, these two arrays also record the flag from ReadSections. uia
                // becomes true only when the element is non-empty and its attribute did not parse
                // to false.
                if (ReadSections(binder.uie))
                {
                    binder.uia = true;
                }
            }
            else if (elementName == RecordTableEnumerator.b("", 8))
            {
                if (binder.uid == null)
                {
                    binder.uid = new string[3];
                }
                ReadSections(binder.uid);
            }
            else if (elementName == RecordTableEnumerator.b("", 8))
            {
                if (binder.uif == null)
                {
                    binder.uif = new string[3];
                }
                if (ReadSections(binder.uif))
                {
                    binder.uib = true;
                }
            }
        }
    }

    private bool ReadSections(string[] sections)
    {
        // Defaults to true when the attribute is missing. An empty element returns false before
        // the attribute is examined.
        bool display = true;
        if (_reader.IsEmptyElement)
        {
            _reader.Skip();
            return false;
        }
        if (_reader.HasAttributes)
        {
            while (_reader.MoveToNextAttribute())
            {
                if (_reader.LocalName == RecordTableEnumerator.b("", 5))
                {
                    // bool.Parse accepts only "true" or "false" (ignoring case and surrounding
                    // whitespace) and throws FormatException on any other value.
                    display = bool.Parse(_reader.Value);
                }
            }
            _reader.MoveToElement();
        }
        // Collects text from the two loose-text child kinds. Each keyed child kind instead writes
        // its own slot through ReadSection.
        StringBuilder text = new StringBuilder();
        _lastFont = null;
        _reader.Read();
        while (XmlReaderFactory2.mra(_reader))
        {
            string elementName = _reader.LocalName;
            if (elementName == null)
            {
                continue;
            }
            if (elementName == RecordTableEnumerator.b("", 5))
            {
                if (_reader.HasAttributes)
                {
                    while (_reader.MoveToNextAttribute())
                    {
                        if (_reader.LocalName == RecordTableEnumerator.b("", 5))
                        {
                            _ = _reader.Value;
                        }
                    }
                    _reader.MoveToElement();
                }
                ReadFormattedText(text);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                ReadFormattedText(text);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                // The three section kinds map to slots 0, 2 and 1 in that order of checks, not in
                // document order.
                ReadSection(sections, 0);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                ReadSection(sections, 2);
            }
            else if (elementName == RecordTableEnumerator.b("", 5))
            {
                ReadSection(sections, 1);
            }
        }
        // Loose text is written to slot 1 after all children have been read, so it replaces
        // whatever a slot-1 section stored. For example, section text "A" followed by loose text
        // "B" leaves slot 1 as "B".
        if (text.Length != 0)
        {
            sections[1] = text.ToString();
        }
        return display;
    }

    private void ReadSection(string[] sections, int index)
    {
        if (_reader.IsEmptyElement)
        {
            _reader.Skip();
            return;
        }
        // Each slot starts with no current font, so its first run with a font emits that font's
        // full set of codes from AppendFontCodes.
        StringBuilder text = new StringBuilder();
        _lastFont = null;
        _reader.Read();
        while (XmlReaderFactory2.mra(_reader))
        {
            string elementName = _reader.LocalName;
            if (elementName == null)
            {
                continue;
            }
            if (elementName == RecordTableEnumerator.b("", 2))
            {
                string fontKey = null;
                if (_reader.HasAttributes)
                {
                    while (_reader.MoveToNextAttribute())
                    {
                        if (_reader.LocalName == RecordTableEnumerator.b("", 2))
                        {
                            fontKey = _reader.Value;
                        }
                    }
                    _reader.MoveToElement();
                }
                FontInfo2 font = null;
                if (fontKey != null)
                {
                    // The font is looked up by the attribute value and cast to FontInfo2. Without
                    // the attribute, font stays null, and moving from a styled run to this one
                    // emits only the codes that end the previous run's flags.
                    font = (FontInfo2)_context.axjs.amiz[fontKey];
                }
                AppendFontCodes(_lastFont, font, text);
                // Updated after the codes are written, so the next run is diffed against this one.
                _lastFont = font;
                ReadFormattedText(text);
            }
            else if (elementName == RecordTableEnumerator.b("", 2))
            {
                // The newline goes between paragraphs only, never before the first one, because it
                // is added only when text already exists.
                if (text.Length != 0)
                {
                    text.Append('\n');
                }
                ReadFormattedText(text);
            }
        }
        // An empty result leaves the slot's existing value untouched.
        if (text.Length != 0)
        {
            sections[index] = text.ToString();
        }
    }

    /// <summary>
    /// Appends the content of the current element and consumes its end tag. The method recurses for
    /// nested paragraph and font elements, so the loop ends at the EndElement that closes this
    /// element.
    /// </summary>
    private void ReadFormattedText(StringBuilder text)
    {
        if (_reader.IsEmptyElement)
        {
            _reader.Skip();
            return;
        }
        _reader.Read();
        while (_reader.NodeType != XmlNodeType.EndElement)
        {
            // A whole whitespace node becomes a single space, however many characters it contains.
            if (_reader.NodeType == XmlNodeType.Whitespace)
            {
                text.Append(' ');
                _reader.Skip();
                continue;
            }
            // Steps past comments and processing instructions, so the reader sits on an element or
            // a text-like node.
            _reader.MoveToContent();
            if (_reader.NodeType == XmlNodeType.Element)
            {
                string elementName = _reader.LocalName;
                if (elementName == null)
                {
                    _reader.Skip();
                    continue;
                }
                // The name-to-kind table is built once into the static LookupTables.bato and
                // reused by every later call and instance.
                if (LookupTables.bato == null)
                {
                    Dictionary<string, int> kinds = new Dictionary<string, int>(8);
                    kinds.Add(RecordTableEnumerator.b("", 18), 0);
                    kinds.Add(RecordTableEnumerator.b("", 18), 1);
                    kinds.Add(RecordTableEnumerator.b("", 18), 2);
                    kinds.Add(RecordTableEnumerator.b("", 18), 3);
                    kinds.Add(RecordTableEnumerator.b("", 18), 4);
                    kinds.Add(RecordTableEnumerator.b("", 18), 5);
                    kinds.Add(RecordTableEnumerator.b("", 18), 6);
                    kinds.Add(RecordTableEnumerator.b("", 18), 7);
                    LookupTables.bato = kinds;
                }
                int kind;
                if (!LookupTables.bato.TryGetValue(elementName, out kind))
                {
                    // An element with an unknown name is skipped with its whole subtree, so none
                    // of its text is appended.
                    _reader.Skip();
                    continue;
                }
                switch (kind)
                {
                    // Kind 0 starts a new line only after existing text and then reads its content
                    // recursively into the same builder.
                    case 0:
                        if (text.Length != 0)
                        {
                            text.Append('\n');
                        }
                        ReadFormattedText(text);
                        break;
                    case 1:
                        // Kinds 1 through 5 each append one fixed string in place of the element
                        // and then skip the element along with any content.
                        text.Append(RecordTableEnumerator.b("", 18));
                        _reader.Skip();
                        break;
                    case 2:
                        text.Append(RecordTableEnumerator.b("", 18));
                        _reader.Skip();
                        break;
                    case 3:
                        text.Append(RecordTableEnumerator.b("", 18));
                        _reader.Skip();
                        break;
                    case 4:
                        text.Append(RecordTableEnumerator.b("", 18));
                        _reader.Skip();
                        break;
                    case 5:
                        text.Append(RecordTableEnumerator.b("", 18));
                        _reader.Skip();
                        break;
                    case 6:
                        {
                            // Kind 6 appends one of two fixed strings. The second string is chosen
                            // only when the matched attribute equals the compared value, so a
                            // missing attribute selects the first.
                            bool enabled = false;
                            if (_reader.HasAttributes)
                            {
                                while (_reader.MoveToNextAttribute())
                                {
                                    if (_reader.LocalName == RecordTableEnumerator.b("", 18))
                                    {
                                        enabled = _reader.Value == RecordTableEnumerator.b("", 18);
                                    }
                                }
                                _reader.MoveToElement();
                            }
                            if (!enabled)
                            {
                                text.Append(RecordTableEnumerator.b("", 18));
                            }
                            else
                            {
                                text.Append(RecordTableEnumerator.b("", 18));
                            }
                            _reader.Skip();
                            break;
                        }
                    case 7:
                        {
                            // Kind 7 handles a nested font run the same way ReadSection does and
                            // shares _lastFont with it, so codes continue from the surrounding
                            // run.
                            string fontKey = null;
                            if (_reader.HasAttributes)
                            {
                                while (_reader.MoveToNextAttribute())
                                {
                                    if (_reader.LocalName == RecordTableEnumerator.b("", 18))
                                    {
                                        fontKey = _reader.Value;
                                    }
                                }
                                _reader.MoveToElement();
                            }
                            FontInfo2 font = null;
                            if (fontKey != null)
                            {
                                font = (FontInfo2)_context.axjs.amiz[fontKey];
                            }
                            AppendFontCodes(_lastFont, font, text);
                            _lastFont = font;
                            ReadFormattedText(text);
                            break;
                        }
                    default:
                        _reader.Skip();
                        break;
                }
            }
            else
            {
                string value = _reader.Value.Replace(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
                // When a text node starts with a digit and has at least two characters, the code
                // scans back over trailing digits. If that scan reaches '&', a space is inserted
                // so the new digits stay apart from the digits already after '&'. For example,
                // "x&12" plus "34" gives "x&12 34", and "&" plus "12" gives "& 12". A single-digit
                // value such as "5" never gets the space.
                if (value.Length > 1 && value[0] >= '0' && value[0] <= '9')
                {
                    bool followsCode = false;
                    for (int position = text.Length - 1; position >= 0; position--)
                    {
                        if (text[position] == '&')
                        {
                            followsCode = true;
                            break;
                        }
                        if (text[position] < '0' || text[position] > '9')
                        {
                            break;
                        }
                    }
                    if (followsCode)
                    {
                        text.Append(' ');
                    }
                }
                text.Append(value);
                // On a text node Skip simply advances to the next sibling node.
                _reader.Skip();
            }
        }
        _reader.ReadEndElement();
    }

    private void AppendFontCodes(FontInfo2 previous, FontInfo2 current, StringBuilder text)
    {
        // Works in three cases: there is no font on either side, a font starts after none, or a
        // font ends or changes. Only the last case emits a code for the wua(ColorFlag.Color) flag.
        if (previous == null && current == null)
        {
            return;
        }
        if (previous == null)
        {
            // The font name from wuf() is written only when it differs from the name of the font
            // reached through _context.axjf, so runs in that font carry no name code.
            if (current.wuf() != _context.axjf.aemy().stl().wuf())
            {
                text.Append(RecordTableEnumerator.b("", 0));
                text.Append(current.wuf());
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (current.wua(ColorFlag.FontSize))
            {
                text.Append(RecordTableEnumerator.b("", 0));
                text.Append(current.wuu());
            }
            if (current.wug())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (current.wue())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            // Single and SingleAccounting share one code, and Double and DoubleAccounting share
            // another; any other wuq() value adds nothing.
            switch (current.wuq())
            {
                case TokenKind.Single:
                case TokenKind.SingleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
                case TokenKind.Double:
                case TokenKind.DoubleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
            }
            if (current.wuk())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (current.wuo())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (current.wuh())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            return;
        }
        if (current == null)
        {
            // When a run ends with no following font, a code is appended for each set flag of the
            // previous font. Name and size codes are not appended here.
            if (previous.wug())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (previous.wue())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            switch (previous.wuq())
            {
                case TokenKind.Single:
                case TokenKind.SingleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
                case TokenKind.Double:
                case TokenKind.DoubleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
            }
            if (previous.wuk())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (previous.wuo())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            if (previous.wuh())
            {
                text.Append(RecordTableEnumerator.b("", 0));
            }
            return;
        }
        // When this overload of wug returns true for the two fonts, nothing is appended.
        if (previous.wug(current))
        {
            return;
        }
        // The codes for flags that the new font drops are written first, then the name and size
        // changes, then the codes for flags it newly sets. For example, dropping wug while growing
        // the size appends the wug code and then the size code followed by current.wuu().
        if (previous.wuo() && !current.wuo())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (previous.wuh() && !current.wuh())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (previous.wuk() && !current.wuk())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (previous.wuq() != current.wuq())
        {
            switch (previous.wuq())
            {
                case TokenKind.Single:
                case TokenKind.SingleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
                case TokenKind.Double:
                case TokenKind.DoubleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
            }
        }
        if (previous.wue() && !current.wue())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (previous.wug() && !current.wug())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        // The name is written whenever the two fonts' names differ, even when the new name matches
        // the reference font's name.
        if (previous.wuf() != current.wuf())
        {
            text.Append(RecordTableEnumerator.b("", 0));
            text.Append(current.wuf());
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (previous.wuu() != current.wuu())
        {
            text.Append(RecordTableEnumerator.b("", 0));
            text.Append(current.wuu());
        }
        if (current.wue() && !previous.wue())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (current.wug() && !previous.wug())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        // When wuq() changes, the previous kind's code is already written above, and here the new
        // kind's code follows. Moving from Single to Double appends both codes.
        if (current.wuq() != previous.wuq())
        {
            switch (current.wuq())
            {
                case TokenKind.Single:
                case TokenKind.SingleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
                case TokenKind.Double:
                case TokenKind.DoubleAccounting:
                    text.Append(RecordTableEnumerator.b("", 0));
                    break;
            }
        }
        if (current.wuk() && !previous.wuk())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (current.wuo() && !previous.wuo())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        if (current.wuh() && !previous.wuh())
        {
            text.Append(RecordTableEnumerator.b("", 0));
        }
        // The colour code is appended whenever the flag is set on the new font, even if the
        // previous font had the same colour, and it is followed by the text abbe returns for
        // wux().
        if (current.wua(ColorFlag.Color))
        {
            text.Append(RecordTableEnumerator.b("", 0));
            text.Append(NumberParser.abbe(current.wux()));
        }
    }
}
