/*
 * Parses worksheet-related XML from an XmlTextReader into the lookup tables of a ReferenceTables
 * instance and into the style list of the workbook's sheet context. Three internal entry points
 * (ReadPropertyNode, ReadCollectionItems, ReadStyleList) store the reader in a field, walk the
 * child elements and dispatch each one by its lower-cased local name to a private reader. Each
 * private reader consumes its element's attributes and then either calls reader.Skip or loops over
 * the children, so it returns with the reader past its own element. ReadEntry first fills the
 * shared entry fields (id, type, parent, value, format name), and the type-specific readers it
 * dispatches to, such as ReadCellStyle and ReadRangeEntry, then read those fields. Named entries
 * become format strings through ReadNamedEntry and its Append helpers and are registered with
 * workbook.AddName. Cell styles are layered onto a base or parent style, stored in the context's
 * style list, and their index is recorded in workbook.Fonts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetXmlParser
{
    #region Fields

    /// <summary>
    /// Set by each internal entry point. Every private reader works on this shared reader, so one
    /// of the entry points must run before any of them.
    /// </summary>
    private XmlTextReader reader;

    /// <summary>
    /// Destination tables for everything parsed. The Fonts table maps entry ids to style indexes,
    /// and ReadCellStyle both writes that table and reads it to find parents.
    /// </summary>
    private ReferenceTables workbook;

    /// <summary>
    /// Sheet context taken from book.Workbook.afnh() at construction. Its tdl() list holds the
    /// styles that ReadCellStyle adds to or looks up.
    /// </summary>
    private SheetContext3 context;

    private ColorMapper colorMapper;

    /// <summary>
    /// Type attribute of the current entry. ReadEntry clears it to null and refills it for each
    /// entry, then uses it to pick the type-specific reader.
    /// </summary>
    private string entryType;

    /// <summary>
    /// Id of the current entry. It is used as the key under which each type-specific reader
    /// registers its result.
    /// </summary>
    private string entryId;

    private string entryValue;

    /// <summary>
    /// Parent id of the current entry. ReadCellStyle looks it up in workbook.Fonts to get the
    /// parent style's index.
    /// </summary>
    private string parentId;

    /// <summary>
    /// Format name of the current entry. When it is non-empty, ReadCellStyle resolves it through
    /// workbook.ResolveName and applies the result to the style.
    /// </summary>
    private string formatName;

    /// <summary>
    /// Fixed at construction. In ReadCellStyle it chooses whether the style takes its own id and is
    /// stored by append or aayd, or is linked to its parent index and stored through aaxz.
    /// </summary>
    private bool extended;

    /// <summary>
    /// Built once in the constructor. ReadNamedEntry tests every text run against it to decide
    /// whether the run is quoted.
    /// </summary>
    private Regex parseRegex;

    /// <summary>
    /// Cleared at the start of each named entry and set when AppendNumberPattern sees its decimals
    /// attribute. A format that is exactly "0" is kept only when this flag is set.
    /// </summary>
    private bool decimalsSpecified;

    /// <summary>
    /// Set by one attribute in ReadCellStyleAttributes and read by ReadSettings, where it turns one
    /// alignment value into Distributed instead of Left. ReadCellStyle clears it before and after
    /// each style, so it cannot carry over to the next entry.
    /// </summary>
    private bool alternateAlignment;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores the tables and the mode flag, and caches the sheet context and color mapper taken
    /// from the workbook.
    /// </summary>
    internal WorksheetXmlParser(ReferenceTables book, bool extended)
    {
        int key = 14;
        // The regex is compiled once here instead of once per text run in ReadNamedEntry.
        parseRegex = new Regex(RecordTableEnumerator.b("", key));
        this.workbook = book;
        colorMapper = book.Workbook.afnh().tbx();
        this.extended = extended;
        context = book.Workbook.afnh();
    }

    #endregion

    internal void ReadPropertyNode(XmlTextReader reader)
    {
        int key = 13;
        this.reader = reader;
        // An empty element has no children and no end tag, so it is consumed with Skip and the
        // child loop is never entered.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves onto the first child. The loop then runs for as long as XmlHelper.CheckReader
        // accepts the reader's position.
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            // The local name is lower-cased before each comparison, so element names are matched
            // without regard to case.
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key))
            {
                // Any of the six accepted names goes to ReadNamedEntry, which adds the resulting
                // format to the workbook's names.
                ReadNamedEntry();
                // The continue is required because ReadNamedEntry has already moved past the
                // child. Falling through to Skip would throw away the next sibling.
                continue;
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Walks children the same way ReadPropertyNode does, but has three handlers. One name is
    /// skipped, one is read as a typed entry by ReadEntry, and one is read by ReadNameEntry into
    /// the Alignments table. All other children are skipped whole.
    /// </summary>
    internal void ReadCollectionItems(XmlTextReader reader)
    {
        int key = 13;
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key))
                SkipElement();
            else if (localName == RecordTableEnumerator.b("", key))
                ReadEntry();
            else if (localName == RecordTableEnumerator.b("", key))
                ReadNameEntry();
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Combines both other dispatchers in one loop. It handles the skipped name, the six
    /// named-entry names, typed entries and name entries. Each branch leaves the reader after its
    /// child, so the if-else chain needs no continue.
    /// </summary>
    internal void ReadStyleList(XmlTextReader reader)
    {
        int key = 8;
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key))
            {
                SkipElement();
            }
            else if (localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key))
            {
                ReadNamedEntry();
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                ReadEntry();
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                ReadNameEntry();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds the format string for one named entry. It reads a name and a repeat flag from the
    /// attributes, appends one piece per child element, and registers the result with
    /// workbook.AddName along with any items collected by ReadItem.
    /// </summary>
    private void ReadNamedEntry()
    {
        int key = 9;
        string name = null;
        // When the attribute is absent, repeat stays true. When it is present, repeat is true only
        // if the lower-cased value equals the compared string.
        bool repeat = true;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                    name = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    repeat = reader.Value.ToLower() == RecordTableEnumerator.b("", key);
            }
            // Returns from the attributes to the element, so that IsEmptyElement and Read below
            // test and advance the element itself.
            reader.MoveToElement();
        }
        // An empty named entry is still registered, with an empty format and a null item list.
        if (reader.IsEmptyElement)
        {
            workbook.AddName(name, "", null);
            reader.Skip();
            return;
        }
        StringBuilder builder = new StringBuilder();
        // Cleared here so that only the AppendNumberPattern calls made for this entry decide
        // whether a lone zero is kept at the end.
        decimalsSpecified = false;
        ArrayList items = new ArrayList();
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key))
            {
                string text = reader.ReadElementString();
                if (text != null)
                {
                    // Text that matches parseRegex is written inside double quotes. Any other text
                    // is appended unchanged.
                    if (parseRegex.IsMatch(text))
                    {
                        builder.Append('"');
                        builder.Append(text);
                        builder.Append('"');
                    }
                    else
                    {
                        builder.Append(text);
                    }
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                // Adds the converted attribute value inside square brackets, or adds nothing when
                // the conversion returns null.
                AppendBracketed(builder);
            }
            else if (localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key)
                || localName == RecordTableEnumerator.b("", key))
            {
                // Three different element names all produce a digit pattern through
                // AppendNumberPattern.
                AppendNumberPattern(builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                builder.Append('@');
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                // When repeat is false, this child adds a fixed string once and its attributes are
                // ignored. When repeat is true, AppendRepeated may add the string several times
                // depending on those attributes.
                if (repeat)
                {
                    AppendRepeated(RecordTableEnumerator.b("", key), builder);
                }
                else
                {
                    builder.Append(RecordTableEnumerator.b("", key));
                    reader.Skip();
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                AppendRepeated(RecordTableEnumerator.b("", key), builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                AppendRepeated(RecordTableEnumerator.b("", key), builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                AppendRepeated(RecordTableEnumerator.b("", key), builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                AppendRepeated(RecordTableEnumerator.b("", key), builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                AppendRepeated(RecordTableEnumerator.b("", key), builder);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                builder.Append(RecordTableEnumerator.b("", key));
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                builder.Append(RecordTableEnumerator.b("", key));
                reader.Skip();
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                // A child with content adds its text between double quotes. An empty child adds a
                // single dollar sign instead.
                if (!reader.IsEmptyElement)
                {
                    builder.Append('"');
                    builder.Append(reader.ReadElementString());
                    builder.Append('"');
                }
                else
                {
                    builder.Append('$');
                    reader.Skip();
                }
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                // Items are collected in a list that is passed to AddName with the finished
                // format.
                ReadItem(items);
            }
            else
            {
                reader.Skip();
            }
        }
        // A format that is exactly "0" with no decimals attribute seen is dropped, and the name is
        // not registered. For example, a single number child with one integer digit produces "0"
        // and returns here. The same child with an explicit decimals value of 0 also produces "0",
        // but it is kept.
        if (builder.Length == 1 && builder[0] == '0' && !decimalsSpecified)
            return;
        workbook.AddName(name, builder.ToString(), items);
    }

    /// <summary>
    /// Reads two attributes into a new ItemEntry2 and adds it to the list only when urx was set.
    /// The element is then skipped along with any children.
    /// </summary>
    private void ReadItem(ArrayList items)
    {
        int key = 10;
        ItemEntry2 item = new ItemEntry2();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                    item.urx = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    item.ury = reader.Value;
            }
            reader.MoveToElement();
        }
        if (item.urx != null)
            items.Add(item);
        reader.Skip();
    }

    /// <summary>
    /// Appends text once. It appends it once more when one attribute's lower-cased value matches,
    /// and twice more when a second attribute is present, whatever that attribute's value. With
    /// both attributes present and matching, the text appears four times.
    /// </summary>
    private void AppendRepeated(string text, StringBuilder builder)
    {
        int key = 0;
        builder.Append(text);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value.ToLower() == RecordTableEnumerator.b("", key))
                        builder.Append(text);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    builder.Append(text);
                    builder.Append(text);
                }
            }
            // Returns to the element so that Skip consumes the element and not just an attribute.
            reader.MoveToElement();
        }
        reader.Skip();
    }

    private void AppendBracketed(StringBuilder builder)
    {
        int key = 0;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
                {
                    // ValueConverter.abwy may return null, in which case this attribute adds
                    // nothing to the format.
                    string value = ValueConverter.abwy(reader.Value);
                    if (value != null)
                    {
                        builder.Append('[');
                        builder.Append(value);
                        builder.Append(']');
                    }
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Reads digit counts and a grouping flag from the attributes, then appends a numeric pattern
    /// in this order: an optional grouping prefix padded with #, the integer zeros, a decimal part,
    /// an optional ?/? fraction, and an optional exponent suffix followed by zeros.
    /// </summary>
    private void AppendNumberPattern(StringBuilder builder)
    {
        int key = 18;
        bool grouping = false;
        // A value of -1 marks a count that was not given. decimals defaults to 0 instead, so an
        // absent decimals attribute and a zero one differ only through decimalsSpecified.
        int integerDigits = -1;
        int decimals = 0;
        int exponentDigits = -1;
        int numeratorDigits = -1;
        int denominatorDigits = -1;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    // Each count is converted by ValueConverter.abxc and truncated to int.
                    integerDigits = (int)ValueConverter.abxc(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    decimalsSpecified = true;
                    decimals = (int)ValueConverter.abxc(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    exponentDigits = (int)ValueConverter.abxc(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    numeratorDigits = (int)ValueConverter.abxc(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    denominatorDigits = (int)ValueConverter.abxc(reader.Value);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    grouping = reader.Value.ToLower() == RecordTableEnumerator.b("", key);
                }
            }
            reader.MoveToElement();
        }
        // The element is consumed before the pattern is written. From here on, only the local
        // values matter.
        reader.Skip();
        if (grouping)
        {
            builder.Append(RecordTableEnumerator.b("", key));
            // With grouping on, # characters pad the integer part up to three positions. For
            // example, integerDigits 1 gives the prefix, then ##, then 0. An absent count (-1)
            // gives four # and no zeros.
            if (integerDigits < 3)
            {
                for (int i = 0; i < 3 - integerDigits; i++)
                    builder.Append('#');
            }
        }
        // A count of -1 passes this test, but its loop appends nothing. Only an explicit 0 without
        // grouping produces a single #.
        if (integerDigits != 0)
        {
            for (int i = 0; i < integerDigits; i++)
                builder.Append('0');
        }
        else if (!grouping)
        {
            builder.Append('#');
        }
        if (decimals != 0)
        {
            // When no integer count was given and grouping is off, nothing comes before the point
            // yet, so a 0 is written first. Decimals 2 alone gives 0.00, while integerDigits 0
            // with decimals 2 gives #.00.
            if (!grouping && integerDigits == -1)
                builder.Append('0');
            builder.Append('.');
            for (int i = 0; i < decimals; i++)
                builder.Append('0');
        }
        // The fraction is written only when both counts are given. Counts of 1 and 2 give ?/??.
        if (numeratorDigits != -1 && denominatorDigits != -1)
        {
            for (int i = 0; i < numeratorDigits; i++)
                builder.Append('?');
            builder.Append('/');
            for (int i = 0; i < denominatorDigits; i++)
                builder.Append('?');
        }
        // Writes the suffix string followed by exponentDigits zeros. An exponent count of 0 still
        // writes the suffix on its own.
        if (exponentDigits != -1)
        {
            builder.Append(RecordTableEnumerator.b("", key));
            for (int i = 0; i < exponentDigits; i++)
                builder.Append('0');
        }
    }

    /// <summary>
    /// Discards the current element and everything inside it.
    /// </summary>
    private void SkipElement()
    {
        reader.Skip();
    }

    /// <summary>
    /// Resets the five shared entry fields, fills them from the element's attributes, and
    /// dispatches on entryType to one of seven readers. A missing or unrecognised type skips the
    /// element. Resetting first means an attribute absent from this entry cannot keep the previous
    /// entry's value.
    /// </summary>
    private void ReadEntry()
    {
        int key = 19;
        formatName = null;
        parentId = null;
        entryValue = null;
        entryId = null;
        entryType = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                    entryId = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    entryType = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    parentId = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    entryValue = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    formatName = reader.Value;
            }
            reader.MoveToElement();
        }
        // Each reader starts on the element itself, because MoveToElement ran above, and each one
        // is responsible for consuming that element.
        string type = entryType;
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadCharacterWidths();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadCellLayout();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadRangeEntry();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadCellStyle();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadCellInfo();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadAnchorEntry();
            return;
        }
        if (type == RecordTableEnumerator.b("", key))
        {
            ReadStyleEntry();
            return;
        }
        reader.Skip();
    }

    /// <summary>
    /// Fills a NameEntry from the attributes. Three of the attributes all set the same value
    /// through anmb, two of them after conversion by LabelFormatter, so when several appear the
    /// last one in document order wins.
    /// </summary>
    private void ReadNameEntry()
    {
        int key = 10;
        NameEntry entry = new NameEntry();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                    entry.anlx(reader.Value);
                else if (localName == RecordTableEnumerator.b("", key))
                    entry.anmb(reader.Value);
                else if (localName == RecordTableEnumerator.b("", key))
                    entry.anmb(LabelFormatter.aptt(reader.Value));
                else if (localName == RecordTableEnumerator.b("", key))
                    entry.anmb(LabelFormatter.aptu(reader.Value));
            }
            reader.MoveToElement();
        }
        // The entry is added only when its anlx key is set and not yet in workbook.Alignments, so
        // the first definition of a key is the one kept.
        if (entry.anlx() != null && workbook.Alignments[entry.anlx()] == null)
            workbook.Alignments.Add(entry.anlx(), entry);
        reader.Skip();
    }

    /// <summary>
    /// Registers a RangeEntry under entryId in workbook.aysa before reading any children, so an
    /// empty element still leaves an entry. Each matching child's attributes then update that same
    /// entry, and later children overwrite earlier values.
    /// </summary>
    private void ReadRangeEntry()
    {
        int key = 7;
        RangeEntry entry = new RangeEntry();
        entry.apva(entryId);
        entry.apvb(entryValue);
        workbook.aysa.Add(entryId, entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            if (reader.LocalName.ToLower() != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                continue;
            }
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName = reader.LocalName.ToLower();
                    if (localName == RecordTableEnumerator.b("", key))
                        entry.apvb(reader.Value == RecordTableEnumerator.b("", key));
                    else if (localName == RecordTableEnumerator.b("", key))
                        entry.apvb(LabelFormatter.apts(reader.Value));
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds or fetches a CellStyle4 for entryId and layers the parent style, the number format
    /// and the child settings onto it. It then stores the style in the context's style list and
    /// records the resulting index in workbook.Fonts under entryId.
    /// </summary>
    private void ReadCellStyle()
    {
        int key = 18;
        CellStyle4 style;
        int parentIndex = 0;
        // Cleared before the children are read, so only this style's own attribute child can set
        // the flag.
        alternateAlignment = false;
        // One particular id uses the context's existing style from tdn() instead of creating a new
        // one, and that id is remembered in workbook.aysd.
        if (entryId.ToLower() == RecordTableEnumerator.b("", key))
        {
            style = workbook.Workbook.afnh().tdn();
            workbook.aysd = entryId;
        }
        else
        {
            // Every other id starts as a new style initialised from the same base style. In
            // extended mode it also gets its own id and a reset byte and flag.
            style = new CellStyle4(workbook.Workbook.afnh());
            style.apaw(workbook.Workbook.afnh().tdn());
            if (extended)
            {
                style.apaw(entryId);
                style.apat((byte)0);
                style.apbf(false);
            }
        }
        // The parent is found through the index that an earlier ReadCellStyle call stored in
        // workbook.Fonts. A parent must therefore appear in the document before any style that
        // names it, or it is not found.
        if (parentId != null && workbook.Fonts[parentId] != null)
        {
            parentIndex = (int)workbook.Fonts[parentId];
            // An index at or beyond the list's count is ignored and the style keeps its base.
            // parentIndex still holds that value, and the non-extended branch below passes it on.
            if (parentIndex < context.tdl().Count)
            {
                CellStyle4 parent = context.tdl().aaxz(parentIndex);
                style.apaw(parent);
                style.apat((byte)0);
                // Only the non-extended mode records the link to the parent, through apbf(true)
                // and apbc.
                if (!extended)
                {
                    style.apbf(true);
                    style.apbc(parentIndex);
                }
            }
        }
        // A null or empty format name leaves the style's number format as it came from the base or
        // the parent.
        if (formatName != null && formatName != "")
        {
            string format = workbook.ResolveName(formatName);
            style.apaq(format);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (XmlHelper.CheckReader(reader))
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    ReadCellStyleAttributes(style);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    ReadCellInfoAttributes(style.apbv());
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // The settings start as General, so an alignment child whose attribute does
                    // not match keeps General. The count is applied only when apbz reports Left or
                    // apby reports Right.
                    ReaderSettings settings = new ReaderSettings();
                    settings.Mode = FillKind2.General;
                    ReadSettings(settings);
                    style.apaq(settings.Mode);
                    if (style.apbz() == FillKind2.Left || style.apby() == FillKind2.Right)
                        style.apat(settings.Count);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // The style is stored in one of four ways. The special id replaces the context's base
        // style through tbk and keeps index 0. Non-extended mode goes through aaxz with the parent
        // index. Extended mode with a null apav appends and takes the last index. Otherwise aayd
        // supplies the index.
        int index = 0;
        if (entryId.ToLower() == RecordTableEnumerator.b("", key))
        {
            context.tbk(style);
        }
        else if (!extended)
        {
            index = context.tdl().aaxz(style, parentIndex);
        }
        else if (style.apav() == null)
        {
            context.tdl().aaya(style);
            index = context.tdl().Count - 1;
        }
        else
        {
            index = context.tdl().aayd(style);
        }
        // An existing id is overwritten, so a repeated id points at the most recent style.
        if (workbook.Fonts[entryId] == null)
            workbook.Fonts.Add(entryId, index);
        else
            workbook.Fonts[entryId] = index;
        // Cleared again so the flag that this style's children set cannot affect the next entry's
        // ReadSettings.
        alternateAlignment = false;
    }

    /// <summary>
    /// Adds an empty CharacterWidths under entryId in workbook.ayrt first. Then, for each matching
    /// child, it converts one attribute with ValueConverter.abww and workbook.ayro and passes the
    /// result to afbr. All children act on the same object.
    /// </summary>
    private void ReadCharacterWidths()
    {
        int key = 12;
        CharacterWidths widths = new CharacterWidths();
        workbook.ayrt.Add(entryId, widths);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            if (reader.LocalName.ToLower() != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                continue;
            }
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
                        widths.afbr(ValueConverter.abww(workbook.ayro, reader.Value));
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Adds a CellLayout2 under entryId in workbook.ayrr, then applies three attributes from each
    /// matching child. The third attribute maps three exact strings to FlagKind2 None, Single or
    /// Double, and any other value leaves the layout unchanged.
    /// </summary>
    private void ReadCellLayout()
    {
        int key = 7;
        CellLayout2 layout = new CellLayout2();
        workbook.ayrr.Add(entryId, layout);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            if (reader.LocalName.ToLower() != RecordTableEnumerator.b("", key))
            {
                reader.Skip();
                continue;
            }
            if (reader.HasAttributes)
            {
                while (reader.MoveToNextAttribute())
                {
                    string localName = reader.LocalName.ToLower();
                    if (localName == RecordTableEnumerator.b("", key))
                    {
                        layout.asfz(ValueConverter.abww(workbook.ayro, reader.Value));
                    }
                    else if (localName == RecordTableEnumerator.b("", key))
                    {
                        layout.asfz(reader.Value == RecordTableEnumerator.b("", key));
                    }
                    else if (localName == RecordTableEnumerator.b("", key))
                    {
                        string value = reader.Value;
                        if (value == RecordTableEnumerator.b("", key))
                            layout.asfz(FlagKind2.None);
                        else if (value == RecordTableEnumerator.b("", key))
                            layout.asfz(FlagKind2.Single);
                        else if (value == RecordTableEnumerator.b("", key))
                            layout.asfz(FlagKind2.Double);
                    }
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Registers a new CellInfo3 under entryId in workbook.Styles before reading, so an empty
    /// element still leaves an entry. ReadCellInfoAttributes then fills it from each matching
    /// child.
    /// </summary>
    private void ReadCellInfo()
    {
        int key = 0;
        CellInfo3 info = new CellInfo3(workbook.Workbook.afnh(), (object)null, false);
        workbook.Styles.Add(entryId, info);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", key))
                ReadCellInfoAttributes(info);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Creates an AnchorEntry and registers it in workbook.Colors before reading children. One
    /// child name creates a fresh CellInfo3 for nas each time it appears, replacing any earlier
    /// one. Another child name fills the shared settings.
    /// </summary>
    private void ReadAnchorEntry()
    {
        int key = 5;
        ReaderSettings settings = new ReaderSettings();
        AnchorEntry entry = new AnchorEntry();
        // entry.nar refers to this same settings object, so the ReadSettings calls below update
        // the registered entry directly.
        entry.nar = settings;
        workbook.Colors.Add(entryId, entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key))
            {
                entry.nas = new CellInfo3(workbook.Workbook.afnh(), (object)null, false);
                ReadCellInfoAttributes(entry.nas);
            }
            else if (localName == RecordTableEnumerator.b("", key))
            {
                ReadSettings(settings);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds a CellStyleEntry from a font child and a settings child. The entry is added to
    /// workbook.Fills only when the id is new. For a repeated id the first entry stays registered,
    /// and this element's children fill objects that nothing stores.
    /// </summary>
    private void ReadStyleEntry()
    {
        int key = 14;
        FontEntry font = new FontEntry();
        ReaderSettings settings = new ReaderSettings();
        CellStyleEntry entry = new CellStyleEntry();
        entry.usa = font;
        entry.usb = settings;
        if (workbook.Fills[entryId] == null)
            workbook.Fills.Add(entryId, entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlHelper.CheckReader(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", key))
                ReadFontEntry(font);
            else if (localName == RecordTableEnumerator.b("", key))
                ReadSettings(settings);
            else
                reader.Skip();
        }
    }

    /// <summary>
    /// Copies each recognised attribute onto the FontEntry as a raw string, except one that is
    /// converted by ValueConverter.abwz. Unrecognised attributes are ignored, and the element is
    /// then skipped.
    /// </summary>
    private void ReadFontEntry(FontEntry font)
    {
        int key = 13;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                    font.aptw = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.aptx = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apty = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.aptz = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apua = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apub = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apuc = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apud = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apue = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apuf = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apug = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apuh = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apui = ValueConverter.abwz(reader.Value);
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apuj = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apuk = reader.Value;
                else if (localName == RecordTableEnumerator.b("", key))
                    font.apul = reader.Value;
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Sets settings.Mode from one attribute and settings.Count from another. Four values map to
    /// Left (or Distributed while alternateAlignment is set), Right, Center and Justify. Any other
    /// value leaves Mode unchanged, which callers rely on when they preset General.
    /// </summary>
    private void ReadSettings(ReaderSettings settings)
    {
        int key = 5;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    string value = reader.Value;
                    if (value == RecordTableEnumerator.b("", key))
                    {
                        if (!alternateAlignment)
                            settings.Mode = FillKind2.Left;
                        else
                            settings.Mode = FillKind2.Distributed;
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        settings.Mode = FillKind2.Right;
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        settings.Mode = FillKind2.Center;
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        settings.Mode = FillKind2.Justify;
                    }
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // The length is converted with ValueConverter.abww, multiplied by 2.54,
                    // divided by 25.416 and truncated. A converted value of 100 gives about 9.99,
                    // which is stored as 9.
                    settings.Count = (int)(ValueConverter.abww(workbook.ayro, reader.Value) * 2.54 / 25.415999999999997);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies one child's attributes to a CellInfo3 through its xpf, xpi, xpc, xpa, xpo and xpq
    /// setters. Most attributes map to one setter call each. Two attributes are collected and
    /// combined into a Superscript or Subscript setting.
    /// </summary>
    private void ReadCellInfoAttributes(CellInfo3 info)
    {
        int key = 10;
        if (reader.HasAttributes)
        {
            string verticalAlign = null;
            string position = null;
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    // This attribute passes Color.Empty to xpf whatever its value is.
                    info.xpf(Color.Empty);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // A value found as a key in workbook.ayse is replaced by the mapped string.
                    // Otherwise the raw value is passed through.
                    if (workbook.ayse[reader.Value] == null)
                        info.xpf(reader.Value);
                    else
                        info.xpf((string)workbook.ayse[reader.Value]);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    info.xpi(reader.Value.ToLower() == RecordTableEnumerator.b("", key));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    info.xpc(reader.Value.ToLower() == RecordTableEnumerator.b("", key));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    info.xpa(reader.Value.ToLower() == RecordTableEnumerator.b("", key));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    info.xpf(ValueConverter.abww(workbook.ayro, reader.Value));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    info.xpf(ValueConverter.abwz(reader.Value));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    verticalAlign = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    position = reader.Value;
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // Only values that contain a space and differ from one specific string are
                    // examined. A leading '-' in the first word selects xpq, and any other first
                    // character selects xpo. For example, "-1 2" calls xpq(true).
                    int space = reader.Value.IndexOf(' ');
                    if (space != -1 && !reader.Value.Equals(RecordTableEnumerator.b("", key)))
                    {
                        string value = reader.Value;
                        string[] parts = value.Split(new char[] { ' ' });
                        if (parts.Length >= 2)
                        {
                            if (parts[0][0] == '-')
                                info.xpq(true);
                            else
                                info.xpo(true);
                        }
                    }
                }
                // This check runs after every attribute, but the result does not depend on
                // attribute order. Both values matching ends in Subscript, and only the first
                // matching ends in Superscript.
                if (verticalAlign != null && verticalAlign == RecordTableEnumerator.b("", key))
                {
                    info.xpf(ValueKind4.Superscript);
                    if (position == RecordTableEnumerator.b("", key))
                        info.xpf(ValueKind4.Subscript);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies one child's attributes to a CellStyle4: borders, rotation, several flags, vertical
    /// alignment, fill and a two-flag setting. Rotation is applied after the loop, so the vertical
    /// case wins over any angle, whichever attribute came first.
    /// </summary>
    private void ReadCellStyleAttributes(CellStyle4 style)
    {
        int key = 9;
        if (reader.HasAttributes)
        {
            double rotation = 0d;
            bool hasRotation = false;
            bool vertical = false;
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName.ToLower();
                if (localName == RecordTableEnumerator.b("", key))
                {
                    // One attribute sets all four sides at once. A particular value clears them to
                    // None, but only when apbd() is true. Any other value is parsed into the left
                    // border and then copied to the right, top and bottom.
                    if (reader.Value == RecordTableEnumerator.b("", key))
                    {
                        if (style.apbd())
                        {
                            style.apba().aayy(PropertyKind3.Left).bbas(BorderKind2.None);
                            style.apba().aayy(PropertyKind3.Right).bbas(BorderKind2.None);
                            style.apba().aayy(PropertyKind3.Top).bbas(BorderKind2.None);
                            style.apba().aayy(PropertyKind3.Bottom).bbas(BorderKind2.None);
                        }
                    }
                    else
                    {
                        ApplyBorder(style.apba().aayy(PropertyKind3.Left), reader.Value);
                        style.apba().aayy(PropertyKind3.Right).bbas(style.apba().aayy(PropertyKind3.Left));
                        style.apba().aayy(PropertyKind3.Top).bbas(style.apba().aayy(PropertyKind3.Left));
                        style.apba().aayy(PropertyKind3.Bottom).bbas(style.apba().aayy(PropertyKind3.Left));
                    }
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // Each single-side attribute, including both diagonals, follows the same rule.
                    // The special value clears that side only when apbd() is true, and anything
                    // else goes through ApplyBorder.
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.Left), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.Left).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.Top), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.Top).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.Right), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.Right).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.Bottom), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.Bottom).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.DiagonalUp), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.DiagonalUp).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value != RecordTableEnumerator.b("", key))
                        ApplyBorder(style.apba().aayy(PropertyKind3.DiagonalDown), reader.Value);
                    else if (style.apbd())
                        style.apba().aayy(PropertyKind3.DiagonalDown).bbas(BorderKind2.None);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    hasRotation = true;
                    rotation = ValueConverter.abxc(reader.Value);
                    // Angles above 90 are shifted down by 360, so 270 becomes -90 while 45 stays
                    // 45.
                    if (rotation > 90d)
                        rotation -= 360d;
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    if (reader.Value == RecordTableEnumerator.b("", key))
                        vertical = true;
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    style.apbl(reader.Value == RecordTableEnumerator.b("", key));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    style.apaq(reader.Value == RecordTableEnumerator.b("", key));
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    string value = reader.Value;
                    // Six values map to Bottom, Top or Center through apat. Any other value leaves
                    // the vertical alignment as it was.
                    if (value == RecordTableEnumerator.b("", key))
                    {
                        style.apat(FillKind2.Bottom);
                    }
                    else if (value == RecordTableEnumerator.b("", key)
                        || value == RecordTableEnumerator.b("", key))
                    {
                        style.apat(FillKind2.Top);
                    }
                    else if (value == RecordTableEnumerator.b("", key)
                        || value == RecordTableEnumerator.b("", key)
                        || value == RecordTableEnumerator.b("", key))
                    {
                        style.apat(FillKind2.Center);
                    }
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // Sets the shared flag that ReadSettings reads. In ReadCellStyle the flag
                    // therefore affects the alignment child only if this child comes before it in
                    // the document.
                    alternateAlignment = reader.Value == RecordTableEnumerator.b("", key);
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // A value that starts with # is converted by ValueConverter.abwz and applied
                    // together with Mode.Solid. Otherwise, only one exact value changes the fill,
                    // setting Mode.None.
                    if (reader.Value[0] != '#')
                    {
                        if (reader.Value == RecordTableEnumerator.b("", key))
                            style.apat(Mode.None);
                    }
                    else
                    {
                        style.apaq(ValueConverter.abwz(reader.Value));
                        style.apat(Mode.Solid);
                    }
                }
                else if (localName == RecordTableEnumerator.b("", key))
                {
                    // Five values cover the four true/false combinations of apch and apba. Two of
                    // the values share the case where both are true.
                    string value = reader.Value;
                    if (value == RecordTableEnumerator.b("", key)
                        || value == RecordTableEnumerator.b("", key))
                    {
                        style.apch(true);
                        style.apba(true);
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        style.apba(false);
                        style.apch(false);
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        style.apba(false);
                        style.apch(true);
                    }
                    else if (value == RecordTableEnumerator.b("", key))
                    {
                        style.apba(true);
                        style.apch(false);
                    }
                }
            }
            // For the vertical case, 255 is stored in place of an angle. Without it, a rotation of
            // 270 is stored as -90.
            if (vertical)
                style.apbn(255);
            else if (hasRotation)
                style.apbn((int)rotation);
        }
        reader.Skip();
    }

    /// <summary>
    /// Parses a border value made of a width word, an optional style word and an optional #colour.
    /// The colour goes to bbar, and a matching style word sets None or Double at once. Otherwise
    /// the first word sets the weight, either from a keyword or from a numeric width.
    /// </summary>
    private void ApplyBorder(AttributeValue border, string value)
    {
        int key = 2;
        // Everything after the first # is the colour, which is converted with ValueConverter.abwz.
        // The part before it is trimmed and parsed further.
        int index = value.IndexOf('#');
        if (index != -1)
        {
            string color = value.Substring(index + 1);
            border.bbar(ValueConverter.abwz(color));
            value = value.Substring(0, index).Trim();
        }
        index = value.IndexOf(' ');
        // Without a space, the whole value is also tested as a style word, so a single-word value
        // can select None or Double.
        string lineStyle = value;
        if (index != -1)
        {
            lineStyle = value.Substring(index + 1).Trim();
            value = value.Substring(0, index);
        }
        if (lineStyle != null)
        {
            if (lineStyle == RecordTableEnumerator.b("", key))
            {
                border.bbas(BorderKind2.None);
                return;
            }
            if (lineStyle == RecordTableEnumerator.b("", key))
            {
                border.bbas(BorderKind2.Double);
                return;
            }
        }
        // Thin is set before the weight checks, so an empty width, or a numeric width above 4,
        // leaves the border Thin.
        border.bbas(BorderKind2.Thin);
        if (value == null || value == "")
            return;
        if (value == RecordTableEnumerator.b("", key))
        {
            border.bbas(BorderKind2.Thin);
            return;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            border.bbas(BorderKind2.Thick);
            return;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            border.bbas(BorderKind2.Medium);
            return;
        }
        if (value == RecordTableEnumerator.b("", key))
        {
            border.bbas(BorderKind2.Hair);
            return;
        }
        // Numeric widths are converted using workbook.ayro and placed into bands: up to 0.05 is
        // Hair, up to 1 is Thin, up to 2.5 is Medium, and up to 4 is Thick. For example, 1.5 gives
        // Medium.
        double width = ValueConverter.abww(workbook.ayro, value);
        if (width <= 0.05)
        {
            border.bbas(BorderKind2.Hair);
            return;
        }
        if (width <= 1d)
        {
            border.bbas(BorderKind2.Thin);
            return;
        }
        if (width <= 2.5)
        {
            border.bbas(BorderKind2.Medium);
            return;
        }
        if (width <= 4d)
            border.bbas(BorderKind2.Thick);
    }
}
