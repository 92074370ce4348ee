/*
 * Reads spreadsheet style and number-format markup from an XmlTextReader and records what it
 * builds in tables held by the shared LoadContext. The three internal entry points store the
 * reader in a field, then pass each child element to private helpers. Each helper reads the
 * attributes, consumes the element and writes its result to context or to the RowCollection.
 * ReadStyleDefinition fills the entry* fields from the common attributes and picks one handler by
 * entryKind, so those fields are shared state that is valid only while that element is read.
 * Number formats are built up from nested elements and handed to context.axjv. Cell formats are
 * added to the row format list, and their index is stored under their id in context.axjg so that
 * later entries can inherit from them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SpreadsheetXmlReader
{
    /// <summary>
    /// Current reader. It is assigned only by the three entry points, and every private helper
    /// reads from it, so a helper must not run before one of those entry points has set it.
    /// </summary>
    private XmlTextReader reader;
    private LoadContext context;
    /// <summary>
    /// Same object that context.axjf.aemy() returns. ReadCellFormat uses it to look up parent
    /// formats through std() and to add new formats.
    /// </summary>
    private RowCollection rows;
    private ColorPalette2 palette;
    /// <summary>
    /// Set by ReadStyleDefinition from the attributes of the element being read. Its value alone
    /// decides which handler runs.
    /// </summary>
    private string entryKind;
    /// <summary>
    /// Key under which every handler registers its result. ReadCellFormat calls ToLower on it, so a
    /// cell-format element with no id attribute throws NullReferenceException there.
    /// </summary>
    private string entryId;
    private string entryValue;
    /// <summary>
    /// Id of the format to inherit from. It is looked up in context.axjg, which maps ids of formats
    /// already read to their row-format index.
    /// </summary>
    private string parentId;
    /// <summary>
    /// Name of a number format. When it is non-empty, ReadCellFormat resolves it through
    /// context.axjv(formatText).
    /// </summary>
    private string formatText;
    /// <summary>
    /// Chosen at construction. It decides whether cell formats keep their own id (true) or are
    /// linked to a parent index and placed through aacm (false).
    /// </summary>
    private bool preserveIndices;
    /// <summary>
    /// Any text segment that matches this pattern is wrapped in double quotes before it is appended
    /// to a number format.
    /// </summary>
    private Regex quotePattern;
    /// <summary>
    /// Cleared at the start of each non-empty ReadNumberFormat and set by AppendNumberPattern when
    /// a decimal-digits attribute appears. It lets a format that is just "0" still be registered
    /// when decimals were given explicitly.
    /// </summary>
    private bool hasDecimalPlaces;
    /// <summary>
    /// Set by ReadCellFormatAttributes and read by ReadColorSettings, which then uses kind 4
    /// instead of 7 for the first fill pattern. ReadCellFormat clears it before and after each
    /// format, so it never carries over into ReadCachedEntry or ReadParseSink.
    /// </summary>
    private bool alternateMode;

    internal SpreadsheetXmlReader(LoadContext context, bool preserveIndices)
    {
        // The pattern is compiled once per reader instance and reused for every text segment in
        // every number format.
        quotePattern = new Regex(RecordTableEnumerator.b("", 19));
        this.context = context;
        // Both palette and rows come from context.axjf.aemy(), so context must already hold that
        // object when this constructor runs.
        palette = context.axjf.aemy().srs();
        this.preserveIndices = preserveIndices;
        rows = context.axjf.aemy();
    }

    internal void ReadRangeElement(XmlTextReader reader)
    {
        // Every helper reads the reader through this field, which is why it is assigned before
        // anything else happens.
        this.reader = reader;
        // An empty element has no children and no end tag, so Skip alone moves past it. Calling
        // Read and looping would step into the following sibling instead.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves from the start tag to the first child. The loop then runs as long as
        // XmlReaderFactory2.mra returns true.
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            // Any child whose lowercased local name equals one of these fixed values is read as a
            // number format. Every other child is skipped whole, so the loop always moves forward.
            if (name == RecordTableEnumerator.b("", 16)
                || name == RecordTableEnumerator.b("", 16)
                || name == RecordTableEnumerator.b("", 16)
                || name == RecordTableEnumerator.b("", 16)
                || name == RecordTableEnumerator.b("", 16)
                || name == RecordTableEnumerator.b("", 16))
            {
                ReadNumberFormat();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    internal void ReadNameElement(XmlTextReader reader)
    {
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // As in ReadRangeElement, each branch consumes exactly one child element before the loop
        // checks again.
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            // Children here are either skipped, read as a style definition, or read as a column
            // mapping. Names are lowercased first, so the match ignores case.
            if (name == RecordTableEnumerator.b("", 5))
            {
                SkipElement();
            }
            else if (name == RecordTableEnumerator.b("", 5))
            {
                ReadStyleDefinition();
            }
            else if (name == RecordTableEnumerator.b("", 5))
            {
                ReadColumnMapping();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    internal void ReadCellElement(XmlTextReader reader)
    {
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // This entry point takes the union of the other two: number formats, style definitions and
        // column mappings, plus one kind of child that is skipped outright.
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 7))
            {
                SkipElement();
            }
            else if (name == RecordTableEnumerator.b("", 7)
                || name == RecordTableEnumerator.b("", 7)
                || name == RecordTableEnumerator.b("", 7)
                || name == RecordTableEnumerator.b("", 7)
                || name == RecordTableEnumerator.b("", 7)
                || name == RecordTableEnumerator.b("", 7))
            {
                ReadNumberFormat();
            }
            else if (name == RecordTableEnumerator.b("", 7))
            {
                ReadStyleDefinition();
            }
            else if (name == RecordTableEnumerator.b("", 7))
            {
                ReadColumnMapping();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Builds a format string from the child elements, in document order, and registers it through
    /// context.axjv together with any key/value items it collected. The attributes give the
    /// format's name and a flag that changes how one literal child is emitted. An empty element is
    /// registered at once with an empty format and a null item list.
    /// </summary>
    private void ReadNumberFormat()
    {
        string formatName = null;
        // Defaults to true when the attribute is absent. It is false only when the attribute's
        // lowercased value differs from the fixed value.
        bool literalAttributes = true;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string attribute = reader.LocalName.ToLower();
                if (attribute == RecordTableEnumerator.b("", 8))
                {
                    formatName = reader.Value;
                }
                else if (attribute == RecordTableEnumerator.b("", 8))
                {
                    literalAttributes = reader.Value.ToLower() == RecordTableEnumerator.b("", 8);
                }
            }
            // Returns from the attributes to the element node, so that IsEmptyElement and Read
            // below act on the element itself.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            // An empty element is still registered, so its name resolves later, but with an empty
            // format and no items.
            context.axjv(formatName, "", (ArrayList)null);
            reader.Skip();
            return;
        }
        StringBuilder format = new StringBuilder();
        // Reset here because AppendNumberPattern sets it only when it sees a decimal attribute.
        // Without the reset, a flag left over from an earlier format would affect the test at the
        // end of this method.
        hasDecimalPlaces = false;
        ArrayList items = new ArrayList();
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 8))
            {
                // ReadElementString takes the element's text and moves past its end tag, so this
                // branch needs no Skip.
                string text = reader.ReadElementString();
                if (text != null)
                {
                    // Text that matches quotePattern is enclosed in double quotes. For example, a
                    // segment T that matches becomes "T" in the output, while one that does not
                    // match is appended unchanged.
                    if (quotePattern.IsMatch(text))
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
            else if (name == RecordTableEnumerator.b("", 8))
            {
                // AppendBracketed appends [v] only when NumberParser.abbh returns a non-null v for
                // the element's attribute. Otherwise it appends nothing.
                AppendBracketed(format);
            }
            else if (name == RecordTableEnumerator.b("", 8)
                || name == RecordTableEnumerator.b("", 8)
                || name == RecordTableEnumerator.b("", 8))
            {
                // Three different element names share the same digit-pattern builder. The
                // builder's attributes decide whether it produces integer, decimal, fraction or
                // exponent parts.
                AppendNumberPattern(format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                format.Append('@');
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                // With the flag true, the literal goes through AppendLiteral, whose attributes can
                // repeat it. With the flag false, the fixed text is appended once and the element
                // is skipped.
                if (literalAttributes)
                {
                    AppendLiteral(RecordTableEnumerator.b("", 8), format);
                }
                else
                {
                    format.Append(RecordTableEnumerator.b("", 8));
                    reader.Skip();
                }
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                AppendLiteral(RecordTableEnumerator.b("", 8), format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                AppendLiteral(RecordTableEnumerator.b("", 8), format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                AppendLiteral(RecordTableEnumerator.b("", 8), format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                AppendLiteral(RecordTableEnumerator.b("", 8), format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                AppendLiteral(RecordTableEnumerator.b("", 8), format);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                format.Append(RecordTableEnumerator.b("", 8));
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                format.Append(RecordTableEnumerator.b("", 8));
                reader.Skip();
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                // A non-empty element contributes its own text in double quotes. An empty one
                // contributes a single '$'.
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
            else if (name == RecordTableEnumerator.b("", 8))
            {
                // Collected items go to context.axjv along with the format. Items that have no
                // first attribute are dropped.
                ReadKeyValueItem(items);
            }
            else
            {
                reader.Skip();
            }
        }
        // A format that is exactly "0" is dropped unless a decimal attribute was seen. Any other
        // format, including an empty one, is registered. Because the test runs after the loop, a
        // dropped format is never passed to context.axjv at all.
        if (format.Length != 1 || format[0] != '0' || hasDecimalPlaces)
        {
            context.axjv(formatName, format.ToString(), items);
        }
    }

    /// <summary>
    /// Reads two attributes into a new KeyValueItem. The item is added only when its uht attribute
    /// was present; uhu may stay null.
    /// </summary>
    private void ReadKeyValueItem(ArrayList items)
    {
        KeyValueItem item = new KeyValueItem();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 8))
                {
                    item.uht = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 8))
                {
                    item.uhu = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        if (item.uht != null)
        {
            items.Add(item);
        }
        // Skip consumes the element whether or not the item was kept, so the caller's loop always
        // moves forward.
        reader.Skip();
    }

    /// <summary>
    /// Appends text once, then possibly more copies depending on attributes. The first attribute
    /// adds one more copy when its lowercased value matches a fixed value. The second adds two
    /// copies whenever it is present, whatever its value. When both apply, the output holds text
    /// four times.
    /// </summary>
    private void AppendLiteral(string text, StringBuilder builder)
    {
        builder.Append(text);
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 2))
                {
                    if (reader.Value.ToLower() == RecordTableEnumerator.b("", 2))
                    {
                        builder.Append(text);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 2))
                {
                    builder.Append(text);
                    builder.Append(text);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Looks only at one attribute and appends its converted value in square brackets. Other
    /// attributes are ignored.
    /// </summary>
    private void AppendBracketed(StringBuilder builder)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 11))
                {
                    // A null result from NumberParser.abbh means the value was not converted, and
                    // then nothing is appended, not even empty brackets.
                    string value = NumberParser.abbh(reader.Value);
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
    /// Turns digit-count attributes into a numeric picture using '0', '#', '?', '.' and '/'. The -1
    /// defaults mean "attribute absent", which differs from an explicit 0. With integer 1 and
    /// decimal 2 and nothing else, the result is "0.00". With only decimal 2, the result is also
    /// "0.00", because the check at the decimal step adds the missing leading '0'.
    /// </summary>
    private void AppendNumberPattern(StringBuilder builder)
    {
        bool grouping = false;
        int integerDigits = -1;
        int decimalDigits = 0;
        int exponentDigits = -1;
        int numeratorDigits = -1;
        int denominatorDigits = -1;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 3))
                {
                    integerDigits = (int)NumberParser.abbl(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    // Marks that decimals were stated explicitly, even when the value is 0, so
                    // that ReadNumberFormat keeps a plain "0" format.
                    hasDecimalPlaces = true;
                    decimalDigits = (int)NumberParser.abbl(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    exponentDigits = (int)NumberParser.abbl(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    numeratorDigits = (int)NumberParser.abbl(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    denominatorDigits = (int)NumberParser.abbl(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    grouping = reader.Value.ToLower() == RecordTableEnumerator.b("", 3);
                }
            }
            reader.MoveToElement();
        }
        // The element is consumed before the pattern is built, since everything needed has already
        // been read from the attributes.
        reader.Skip();
        // With grouping on, a fixed separator text is written, followed by '#' up to three integer
        // places. For integer digits 1 that gives two '#'. If integer digits were absent (-1), the
        // loop runs four times.
        if (grouping)
        {
            builder.Append(RecordTableEnumerator.b("", 3));
            for (int i = 0; i < 3 - integerDigits; i++)
            {
                builder.Append('#');
            }
        }
        // An explicit 0 with no grouping writes a single '#', so the integer part is optional. An
        // absent count (-1) writes nothing here, because the loop runs zero times.
        if (integerDigits != 0)
        {
            for (int i = 0; i < integerDigits; i++)
            {
                builder.Append('0');
            }
        }
        else if (!grouping)
        {
            builder.Append('#');
        }
        if (decimalDigits != 0)
        {
            // Covers the case where integer digits were absent and there is no grouping. Without
            // this '0', the picture would begin with the '.' separator.
            if (!grouping && integerDigits == -1)
            {
                builder.Append('0');
            }
            builder.Append('.');
            for (int i = 0; i < decimalDigits; i++)
            {
                builder.Append('0');
            }
        }
        // A fraction part is written only when both numerator and denominator counts are given.
        // For 1 and 2 it writes "?/??".
        if (numeratorDigits != -1 && denominatorDigits != -1)
        {
            for (int i = 0; i < numeratorDigits; i++)
            {
                builder.Append('?');
            }
            builder.Append('/');
            for (int i = 0; i < denominatorDigits; i++)
            {
                builder.Append('?');
            }
        }
        // An exponent needs only its own count. The fixed marker text is written first, followed
        // by that many '0'.
        if (exponentDigits != -1)
        {
            builder.Append(RecordTableEnumerator.b("", 3));
            for (int i = 0; i < exponentDigits; i++)
            {
                builder.Append('0');
            }
        }
    }

    private void SkipElement()
    {
        reader.Skip();
    }

    /// <summary>
    /// Clears the five shared fields first, so that a missing attribute reads as null and is not
    /// left over from the previous definition. It then fills them from the attributes and runs one
    /// handler chosen by entryKind. Each handler is responsible for consuming the element.
    /// </summary>
    private void ReadStyleDefinition()
    {
        formatText = null;
        parentId = null;
        entryValue = null;
        entryId = null;
        entryKind = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 6))
                {
                    entryId = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    entryKind = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    parentId = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    entryValue = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    formatText = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        // If entryKind is null or matches none of the fixed values, the element is skipped and
        // nothing is registered.
        string kind = entryKind;
        if (kind != null)
        {
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadRowFormat();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadSortFormat();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadStyleEntry();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadCellFormat();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadFont();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadCachedEntry();
                return;
            }
            if (kind == RecordTableEnumerator.b("", 6))
            {
                ReadParseSink();
                return;
            }
        }
        reader.Skip();
    }

    /// <summary>
    /// A mapping's key is set by amiu. Three different attributes all feed amix, one raw and two
    /// through EscapeDecoder, so whichever of them comes last in the attribute order sets the final
    /// value.
    /// </summary>
    private void ReadColumnMapping()
    {
        ColumnMapping mapping = new ColumnMapping();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 7))
                {
                    mapping.amiu(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    mapping.amix(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    mapping.amix(EscapeDecoder.aooi(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", 7))
                {
                    mapping.amix(EscapeDecoder.aooj(reader.Value));
                }
            }
            reader.MoveToElement();
        }
        // The mapping is stored only when it has a key and that key is not yet present. When an id
        // repeats, the first definition read is kept.
        if (mapping.amit() != null && context.axjn[mapping.amit()] == null)
        {
            context.axjn.Add(mapping.amit(), mapping);
        }
        reader.Skip();
    }

    /// <summary>
    /// Registers the entry under entryId before reading its children, and entryValue is applied at
    /// once. Child attributes can then call aopq again, with a bool or a decoded value, on the same
    /// object.
    /// </summary>
    private void ReadStyleEntry()
    {
        StyleEntry entry = new StyleEntry();
        entry.aopp(entryId);
        entry.aopq(entryValue);
        // This Add is not guarded by a presence check, unlike the ones in ReadColumnMapping and
        // ReadParseSink.
        context.axjq.Add(entryId, entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 10))
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attribute = reader.LocalName.ToLower();
                        if (attribute == RecordTableEnumerator.b("", 10))
                        {
                            entry.aopq(reader.Value == RecordTableEnumerator.b("", 10));
                        }
                        else if (attribute == RecordTableEnumerator.b("", 10))
                        {
                            entry.aopq(EscapeDecoder.aooh(reader.Value));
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
    /// Builds a CellFormat7 for entryId, optionally copying a parent format and a named number
    /// format, then reads child elements for alignment, font and fill. At the end it stores the
    /// result in rows and records its index in context.axjg. An id that matches the fixed value
    /// edits the object from stf() in place, rather than creating a new format.
    /// </summary>
    private void ReadCellFormat()
    {
        CellFormat7 format = null;
        int parentIndex = 0;
        // Cleared so that a value left over from a previous format cannot change how
        // ReadColorSettings reads this format's fill.
        alternateMode = false;
        if (entryId.ToLower() == RecordTableEnumerator.b("", 3))
        {
            format = context.axjf.aemy().stf();
            // Remembers which id named this format in context.axjt.
            context.axjt = entryId;
        }
        else
        {
            // A new format starts as a copy of the stf() format taken from the same object.
            format = new CellFormat7(context.axjf.aemy());
            format.anvj(context.axjf.aemy().stf());
            if (preserveIndices)
            {
                format.anvl(entryId);
                format.anvj((byte)0);
                format.anvl(false);
            }
        }
        // The parent must already have been read, because its index comes from context.axjg. The
        // range check against std().Count guards against an index recorded for a list that is now
        // shorter.
        if (parentId != null && context.axjg[parentId] != null)
        {
            parentIndex = (int)context.axjg[parentId];
            if (parentIndex < rows.std().Count)
            {
                CellFormat7 parent = rows.std().aacm(parentIndex);
                format.anvj(parent);
                format.anvj((byte)0);
                // Only when indices are not preserved is the format linked to the parent, through
                // anvl(true) and anvv(parentIndex). That same parentIndex is later passed to aacm.
                if (!preserveIndices)
                {
                    format.anvl(true);
                    format.anvv(parentIndex);
                }
            }
        }
        if (!string.IsNullOrEmpty(formatText))
        {
            // formatText is first resolved through context.axjv, and only the returned string is
            // applied to the format.
            string numberFormat = context.axjv(formatText);
            format.anvs(numberFormat);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
        }
        else
        {
            reader.Read();
            while (XmlReaderFactory2.mra(reader))
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 3))
                {
                    ReadCellFormatAttributes(format);
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    ReadFontInfo(format.anwj());
                }
                else if (name == RecordTableEnumerator.b("", 3))
                {
                    // The fill starts with kind 5, and ReadColorSettings overwrites it only for a
                    // recognized pattern value. An unrecognized value therefore leaves kind 5 in
                    // the format.
                    ColorSettings fill = new ColorSettings();
                    fill.mtj = (ValueKind3)5;
                    ReadColorSettings(fill);
                    format.anvg(fill.mtj);
                    // mtk is copied into the format only when one of the two kinds read back from
                    // the format is 7 or 8.
                    if (format.anwn() == (ValueKind3)7 || format.anwm() == (ValueKind3)8)
                    {
                        format.anvl(fill.mtk);
                    }
                }
                else
                {
                    reader.Skip();
                }
            }
        }
        // Index stays 0 for the special id. Otherwise it comes from aacm (no preserve), from
        // appending at the end of std() (preserve, no id set), or from aacq (preserve, id set).
        // For example, with four formats already present the append branch records index 4.
        int index = 0;
        if (entryId.ToLower() == RecordTableEnumerator.b("", 3))
        {
            rows.sri(format);
        }
        else if (!preserveIndices)
        {
            index = rows.std().aacm(format, parentIndex);
        }
        else if (format.anvl() == null)
        {
            rows.std().aacn(format);
            index = rows.std().Count - 1;
        }
        else
        {
            index = rows.std().aacq(format);
        }
        // Unlike most registrations here, a repeated id replaces the stored index instead of being
        // ignored or added a second time.
        if (context.axjg[entryId] == null)
        {
            context.axjg.Add(entryId, index);
        }
        else
        {
            context.axjg[entryId] = index;
        }
        // Cleared again so that the flag set by this format's attributes does not affect the next
        // element read.
        alternateMode = false;
    }

    private void ReadRowFormat()
    {
        RowFormat rowFormat = new RowFormat();
        // The RowFormat is registered before its children are read, so it stays in the table even
        // if no child sets a value on it.
        context.axjj.Add(entryId, rowFormat);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 5))
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        if (reader.LocalName.ToLower() == RecordTableEnumerator.b("", 5))
                        {
                            // The numeric attribute is parsed with context.axje by
                            // NumberParser.abbf and applied through aebk.
                            rowFormat.aebk(NumberParser.abbf(context.axje, reader.Value));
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

    private void ReadSortFormat()
    {
        CellFormat6 format = new CellFormat6();
        // Like ReadRowFormat, the CellFormat6 is registered first and filled in afterwards from
        // one kind of child element.
        context.axjh.Add(entryId, format);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 14))
            {
                if (reader.HasAttributes)
                {
                    while (reader.MoveToNextAttribute())
                    {
                        string attribute = reader.LocalName.ToLower();
                        if (attribute == RecordTableEnumerator.b("", 14))
                        {
                            format.aqzh(NumberParser.abbf(context.axje, reader.Value));
                        }
                        else if (attribute == RecordTableEnumerator.b("", 14))
                        {
                            format.aqzh(reader.Value == RecordTableEnumerator.b("", 14));
                        }
                        else if (attribute == RecordTableEnumerator.b("", 14))
                        {
                            // Three fixed values select SortOrder 0, 1 and 2. Any other value
                            // leaves the order unchanged.
                            string value = reader.Value;
                            if (value == RecordTableEnumerator.b("", 14))
                            {
                                format.aqzh((SortOrder)0);
                            }
                            else if (value == RecordTableEnumerator.b("", 14))
                            {
                                format.aqzh((SortOrder)1);
                            }
                            else if (value == RecordTableEnumerator.b("", 14))
                            {
                                format.aqzh((SortOrder)2);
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

    private void ReadFont()
    {
        // The FontInfo2 is created for the object from context.axjf.aemy() and registered under
        // entryId before ReadFontInfo fills it.
        FontInfo2 font = new FontInfo2(context.axjf.aemy(), (object)null, false);
        context.axjk.Add(entryId, font);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 7))
            {
                ReadFontInfo(font);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// The ColorSettings object is attached to the entry before reading, so ReadColorSettings fills
    /// it in place. mti is created only when a font child is present, and otherwise keeps its
    /// initial value.
    /// </summary>
    private void ReadCachedEntry()
    {
        ColorSettings colors = new ColorSettings();
        CachedEntry entry = new CachedEntry();
        entry.mth = colors;
        context.axjl.Add(entryId, entry);
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 3))
            {
                entry.mti = new FontInfo2(context.axjf.aemy(), (object)null, false);
                ReadFontInfo(entry.mti);
            }
            else if (name == RecordTableEnumerator.b("", 3))
            {
                ReadColorSettings(colors);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadParseSink()
    {
        StyleInfo style = new StyleInfo();
        ColorSettings colors = new ColorSettings();
        ParseSink sink = new ParseSink();
        sink.uhw = style;
        sink.uhx = colors;
        // With a repeated id the first sink stays registered. The new sink's children are still
        // read into style and colors, but the result is not stored.
        if (context.axjm[entryId] == null)
        {
            context.axjm.Add(entryId, sink);
        }
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlReaderFactory2.mra(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 8))
            {
                ReadStyleInfo(style);
            }
            else if (name == RecordTableEnumerator.b("", 8))
            {
                ReadColorSettings(colors);
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// Copies up to sixteen attributes into the fields of style as raw strings. The one exception
    /// goes through NumberParser.abbi. Attributes that are not recognized are ignored.
    /// </summary>
    private void ReadStyleInfo(StyleInfo style)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aool = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoom = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoon = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aooo = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoop = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aooq = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoor = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoos = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoot = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoou = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoov = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoow = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aoox = NumberParser.abbi(reader.Value);
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aooy = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aooz = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 16))
                {
                    style.aopa = reader.Value;
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Sets the fill kind mtj from a pattern attribute and mtk from a size attribute. Both keep
    /// their previous values when their attribute is absent or, for the pattern, when the value
    /// matches none of the four.
    /// </summary>
    private void ReadColorSettings(ColorSettings settings)
    {
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 10))
                {
                    string pattern = reader.Value;
                    if (pattern == RecordTableEnumerator.b("", 10))
                    {
                        // The same pattern value produces kind 4 or kind 7 depending on
                        // alternateMode. The cell format's attributes element must therefore come
                        // before its fill element for the flag to take effect.
                        settings.mtj = alternateMode ? (ValueKind3)4 : (ValueKind3)7;
                    }
                    else if (pattern == RecordTableEnumerator.b("", 10))
                    {
                        settings.mtj = (ValueKind3)8;
                    }
                    else if (pattern == RecordTableEnumerator.b("", 10))
                    {
                        settings.mtj = (ValueKind3)1;
                    }
                    else if (pattern == RecordTableEnumerator.b("", 10))
                    {
                        settings.mtj = (ValueKind3)6;
                    }
                }
                else if (name == RecordTableEnumerator.b("", 10))
                {
                    // The parsed value is scaled by a fixed factor and truncated toward zero by
                    // the int cast.
                    settings.mtk = (int)(NumberParser.abbf(context.axje, reader.Value) * 2.54 / 25.415999999999997);
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies font attributes to font. Colors, sizes and on/off flags are set directly. Two
    /// values, vertical alignment and position, are gathered across attributes and combined, and a
    /// space-separated value sets one of two flags depending on its sign.
    /// </summary>
    private void ReadFontInfo(FontInfo2 font)
    {
        if (reader.HasAttributes)
        {
            string verticalAlign = null;
            string position = null;
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wua(Color.Empty);
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    // A name found in context.axju is replaced by the mapped string. Otherwise the
                    // raw value is used.
                    if (context.axju[reader.Value] == null)
                    {
                        font.wua(reader.Value);
                    }
                    else
                    {
                        font.wua((string)context.axju[reader.Value]);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wuh(reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wuf(reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wug(reader.Value.ToLower() == RecordTableEnumerator.b("", 19));
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wug(NumberParser.abbf(context.axje, reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    font.wua(NumberParser.abbi(reader.Value));
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    verticalAlign = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    position = reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 19))
                {
                    // The value is split only when it contains a space and differs from the fixed
                    // value. A first token starting with '-' calls wua(true); any other first
                    // token calls wul(true).
                    int space = reader.Value.IndexOf(' ');
                    if (space != -1 && !reader.Value.Equals(RecordTableEnumerator.b("", 19)))
                    {
                        string[] parts = reader.Value.Split(new char[] { ' ' });
                        if (parts.Length >= 2)
                        {
                            if (parts[0][0] == '-')
                            {
                                font.wua(true);
                            }
                            else
                            {
                                font.wul(true);
                            }
                        }
                    }
                }
                // This test runs after every attribute, so TokenKind 1, and 2 when the position
                // also matches, are applied no matter in which order the two attributes appear.
                if (verticalAlign != null && verticalAlign == RecordTableEnumerator.b("", 19))
                {
                    font.wua((TokenKind)1);
                    if (position == RecordTableEnumerator.b("", 19))
                    {
                        font.wua((TokenKind)2);
                    }
                }
            }
            reader.MoveToElement();
        }
        reader.Skip();
    }

    /// <summary>
    /// Applies the alignment and border attributes of one child element to format. Borders go
    /// through ReadBorder. Rotation and vertical-text settings are collected during the loop and
    /// applied once after it, so their order among the attributes does not matter.
    /// </summary>
    private void ReadCellFormatAttributes(CellFormat7 format)
    {
        if (reader.HasAttributes)
        {
            double rotation = 0d;
            bool hasRotation = false;
            bool verticalText = false;
            while (reader.MoveToNextAttribute())
            {
                string name = reader.LocalName.ToLower();
                if (name == RecordTableEnumerator.b("", 6))
                {
                    // The matching value clears all four sides to state 0, but only when
                    // format.anvs() is true. Any other value is read into side 1 and copied to
                    // sides 4, 2 and 8 through azrh.
                    if (reader.Value == RecordTableEnumerator.b("", 6))
                    {
                        if (format.anvs())
                        {
                            format.anvo().aado((FieldId)1).azrg((CellState2)0);
                            format.anvo().aado((FieldId)4).azrg((CellState2)0);
                            format.anvo().aado((FieldId)2).azrg((CellState2)0);
                            format.anvo().aado((FieldId)8).azrg((CellState2)0);
                        }
                    }
                    else
                    {
                        ReadBorder(format.anvo().aado((FieldId)1), reader.Value);
                        format.anvo().aado((FieldId)4).azrh(format.anvo().aado((FieldId)1));
                        format.anvo().aado((FieldId)2).azrh(format.anvo().aado((FieldId)1));
                        format.anvo().aado((FieldId)8).azrh(format.anvo().aado((FieldId)1));
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)1), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)1).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)2), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)2).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)4), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)4).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)8), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)8).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)32), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)32).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value != RecordTableEnumerator.b("", 6))
                    {
                        ReadBorder(format.anvo().aado((FieldId)16), reader.Value);
                    }
                    else if (format.anvs())
                    {
                        format.anvo().aado((FieldId)16).azrg((CellState2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    // Values above 90 are moved into the negative range. For example, 135 becomes
                    // -225 and 270 becomes -90.
                    hasRotation = true;
                    rotation = NumberParser.abbl(reader.Value);
                    if (rotation > 90d)
                    {
                        rotation -= 360d;
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    if (reader.Value == RecordTableEnumerator.b("", 6))
                    {
                        verticalText = true;
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    format.anvv(reader.Value == RecordTableEnumerator.b("", 6));
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    format.anwa(reader.Value == RecordTableEnumerator.b("", 6));
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    string alignment = reader.Value;
                    if (alignment == RecordTableEnumerator.b("", 6))
                    {
                        format.anvj((ValueKind3)9);
                    }
                    else if (alignment == RecordTableEnumerator.b("", 6)
                        || alignment == RecordTableEnumerator.b("", 6))
                    {
                        format.anvj((ValueKind3)0);
                    }
                    else if (alignment == RecordTableEnumerator.b("", 6)
                        || alignment == RecordTableEnumerator.b("", 6)
                        || alignment == RecordTableEnumerator.b("", 6))
                    {
                        format.anvj((ValueKind3)1);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    // This flag is read later by ReadColorSettings for the same format's fill
                    // element, which is why the fill element must come after this one.
                    alternateMode = reader.Value == RecordTableEnumerator.b("", 6);
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    // A value starting with '#' is parsed as a color and marked with CellFlag2 1.
                    // The fixed value selects CellFlag2 0, and any other value changes nothing.
                    if (reader.Value[0] == '#')
                    {
                        format.anvj(NumberParser.abbi(reader.Value));
                        format.anvj((CellFlag2)1);
                    }
                    else if (reader.Value == RecordTableEnumerator.b("", 6))
                    {
                        format.anvj((CellFlag2)0);
                    }
                }
                else if (name == RecordTableEnumerator.b("", 6))
                {
                    string wrap = reader.Value;
                    if (wrap == RecordTableEnumerator.b("", 6)
                        || wrap == RecordTableEnumerator.b("", 6))
                    {
                        format.anwb(true);
                        format.anwl(true);
                    }
                    else if (wrap == RecordTableEnumerator.b("", 6))
                    {
                        format.anwl(false);
                        format.anwb(false);
                    }
                    else if (wrap == RecordTableEnumerator.b("", 6))
                    {
                        format.anwl(false);
                        format.anwb(true);
                    }
                    else if (wrap == RecordTableEnumerator.b("", 6))
                    {
                        format.anwl(true);
                        format.anwb(false);
                    }
                }
            }
            // Vertical text takes priority, and writes the fixed value 255 in place of any
            // rotation that was read.
            if (verticalText)
            {
                format.anvs(255);
            }
            else if (hasRotation)
            {
                format.anvs((int)rotation);
            }
        }
        reader.Skip();
    }

    /// <summary>
    /// Parses a border value into an optional '#'-color, a width token and a style token, then sets
    /// the border state. For example, "0.5 s #c" gives color c, width "0.5" and style "s". If s
    /// matches neither style value, the state first becomes 1, and then width 0.5 falls into the
    /// at-most-1 band, which again gives 1.
    /// </summary>
    private void ReadBorder(FieldHandle border, string value)
    {
        int index = value.IndexOf('#');
        if (index != -1)
        {
            string color = value.Substring(index + 1);
            border.azrh(NumberParser.abbi(color));
            value = value.Substring(0, index).Trim();
        }
        // Splits at the first space. Without a space, lineStyle and value are the same string, so
        // that one token is tested both as a style and as a width.
        index = value.IndexOf(' ');
        string lineStyle = value;
        if (index != -1)
        {
            lineStyle = value.Substring(index + 1).Trim();
            value = value.Substring(0, index);
        }
        // Each of the two style values sets its own state and returns at once, so the width token
        // is not looked at.
        if (lineStyle == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)0);
            return;
        }
        if (lineStyle == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)6);
            return;
        }
        // This is the default state. It stays in place when the width is empty, and also when a
        // parsed width exceeds 4, since no band below matches.
        border.azrg((CellState2)1);
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)1);
            return;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)5);
            return;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)2);
            return;
        }
        if (value == RecordTableEnumerator.b("", 11))
        {
            border.azrg((CellState2)7);
            return;
        }
        // A width that matches none of the fixed values is parsed as a number and mapped by band:
        // at most 0.05 gives 7, at most 1 gives 1, at most 2.5 gives 2, and at most 4 gives 5. For
        // example, 3 gives 5.
        double width = NumberParser.abbf(context.axje, value);
        if (width <= 0.05)
        {
            border.azrg((CellState2)7);
        }
        else if (width <= 1d)
        {
            border.azrg((CellState2)1);
        }
        else if (width <= 2.5)
        {
            border.azrg((CellState2)2);
        }
        else if (width <= 4d)
        {
            border.azrg((CellState2)5);
        }
    }
}
