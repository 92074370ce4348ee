/*
 * Reads a worksheet-related XML part out of a RecordTable, making two passes over the same stream.
 * Each pass walks elements by lowercased local name and hands matches to helpers. These helpers
 * fill the tables' property dictionary, load or extend sheet contexts, and register named
 * AreaReference items on the workbook. All methods share one XmlTextReader field that each helper
 * moves forward past the element it was entered on. The loadCells flag set at construction decides
 * which element kinds are parsed and which are skipped.
 */
using System;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetPartReader
{
    private Workbook3 workbook;
    private ReferenceTables tables;
    /// <summary>
    /// Shared cursor for every method; the constructor leaves it unset, so ReadSheetPart must
    /// assign it before any other reader method runs.
    /// </summary>
    private XmlTextReader reader;
    private bool loadCells;
    /// <summary>
    /// Created lazily in ReadSheetRows and cleared at the end of each pass, so a new pass starts
    /// with a fresh ExtensionReader.
    /// </summary>
    private ExtensionReader extensionReader;
    /// <summary>
    /// Created lazily and, unlike extensionReader, kept across passes.
    /// </summary>
    private WorksheetXmlLoader loader;

    internal WorksheetPartReader(Workbook3 A_0, ReferenceTables A_1, bool A_2)
    {
        this.workbook = A_0;
        this.tables = A_1;
        this.loadCells = A_2;
    }

    /// <summary>
    /// An empty root is skipped whole. Otherwise two Read calls step inward before the loop, which
    /// then visits nodes at that depth while XmlHelper.CheckReader accepts the position.
    /// </summary>
    internal void ReadSpreadsheetBlock()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        if (!XmlHelper.CheckReader(this.reader))
        {
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == RecordTableEnumerator.b("", 19))
            {
                if (!this.loadCells)
                {
                    // A new parser is built for each matching element, always with false as its
                    // second argument.
                    WorksheetXmlParser sheet = new WorksheetXmlParser(this.tables, false);
                    sheet.ReadPropertyNode(this.reader);
                }
                else
                {
                    this.reader.Skip();
                }
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.extensionReader = null;
    }

    /// <summary>
    /// Finds the blob through gna, opens it through gmq and runs a first pass with
    /// ReadSpreadsheetBlock.
    /// </summary>
    internal void ReadSheetPart(RecordTable A_0)
    {
        BlobInfo entry = A_0.gna(RecordTableEnumerator.b("", 7));
        Stream stream = A_0.gmq(entry);
        this.reader = XmlReaderFactory.aqzq(stream);
        this.ReadSpreadsheetBlock();
        // The first pass has consumed the stream, so it is rewound and wrapped in a new reader for
        // the second pass; this needs a seekable stream, since Stream.Seek throws
        // NotSupportedException otherwise.
        stream.Seek(0L, SeekOrigin.Begin);
        this.reader = XmlReaderFactory.aqzq(stream);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        if (!XmlHelper.CheckReader(this.reader))
        {
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            // Branches are tested top to bottom and the first match wins; unmatched elements are
            // skipped whole.
            if (str == RecordTableEnumerator.b("", 7))
            {
                if (!this.loadCells)
                {
                    this.ReadPropertyList();
                }
                else
                {
                    this.reader.Skip();
                }
            }
            else if (str == RecordTableEnumerator.b("", 7))
            {
                if (!this.loadCells)
                {
                    WorksheetXmlParser parser = new WorksheetXmlParser(this.tables, false);
                    parser.ReadCollectionItems(this.reader);
                }
                else
                {
                    this.reader.Skip();
                }
            }
            else if (str == RecordTableEnumerator.b("", 7))
            {
                this.ReadSheetData();
            }
            else
            {
                this.reader.Skip();
            }
        }
        this.extensionReader = null;
    }

    /// <summary>
    /// Walks the children of a property-list element, sending matching children to
    /// ReadPropertyEntry.
    /// </summary>
    private void ReadPropertyList()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            // Unlike the sheet-level loops, this name is not lowercased, so the comparison is
            // case-sensitive.
            string str = this.reader.LocalName;
            if (str == RecordTableEnumerator.b("", 15))
            {
                this.ReadPropertyEntry();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadPropertyEntry()
    {
        string str = null;
        string str2 = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName;
                if (name == RecordTableEnumerator.b("", 15))
                {
                    str = this.reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 15))
                {
                    str2 = this.reader.Value;
                }
            }
            // Returning from the attributes to the element lets the later Skip pass over the whole
            // element.
            this.reader.MoveToElement();
        }
        // The first value seen for a key is kept. For two entries both keyed "A" with values "1"
        // then "2", only "1" is stored. An entry without the key attribute adds nothing, while a
        // missing value is stored as null.
        if (str != null && this.tables.ayse[str] == null)
        {
            this.tables.ayse.Add(str, str2);
        }
        this.reader.Skip();
    }

    private void ReadSheetData()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == RecordTableEnumerator.b("", 3))
            {
                this.ReadSheetRows();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Iterates over the row-level elements and dispatches each one by name. Depending on
    /// loadCells, it extends data through the ExtensionReader, loads sheet contexts, or reads
    /// defined names.
    /// </summary>
    private void ReadSheetRows()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        // Counts loaded elements so that the nth one is paired with tables.Entries[n].
        int num = 0;
        // Runs each time a non-empty element is entered, before any of its children are read.
        this.tables.Fonts[this.tables.aysd] = 15;
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == RecordTableEnumerator.b("", 15))
            {
                if (!this.loadCells)
                {
                    if (this.extensionReader == null)
                    {
                        this.extensionReader = new ExtensionReader(this.tables);
                    }
                    // One ExtensionReader serves every matching element in this pass, so state it
                    // keeps carries from one element to the next.
                    this.extensionReader.anmw(this.reader);
                }
                else
                {
                    if (this.loader == null)
                    {
                        this.loader = new WorksheetXmlLoader(this.tables);
                    }
                    // The post-increment gives the first loaded element Entries[0] and the next
                    // Entries[1], and each entry is cast to SheetContext.
                    this.loader.LoadSheet(this.reader, (SheetContext)this.tables.Entries[num++]);
                }
            }
            else if (str == RecordTableEnumerator.b("", 15))
            {
                if (this.loadCells)
                {
                    this.reader.Skip();
                }
                else
                {
                    this.ReadDefinedNames();
                }
            }
            else if (str == RecordTableEnumerator.b("", 15))
            {
                this.SkipNode();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void SkipNode()
    {
        this.reader.Skip();
    }

    /// <summary>
    /// Accepts either of two child names as a defined name; every other child is skipped.
    /// </summary>
    private void ReadDefinedNames()
    {
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlHelper.CheckReader(this.reader))
        {
            string str = this.reader.LocalName.ToLower();
            if (str == RecordTableEnumerator.b("", 7) || str == RecordTableEnumerator.b("", 7))
            {
                this.ReadDefinedName();
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    private void ReadDefinedName()
    {
        string str = null;
        string str2 = null;
        string str3 = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName;
                if (name == RecordTableEnumerator.b("", 2))
                {
                    str = this.reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 2))
                {
                    str2 = this.reader.Value;
                }
                else if (name == RecordTableEnumerator.b("", 2))
                {
                    str3 = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        // The reader moves past the element before any early return, so the surrounding loop
        // always advances.
        this.reader.Skip();
        // Nothing is registered when the name attribute is absent or begins with the filtered
        // prefix.
        if (str == null || str.StartsWith(RecordTableEnumerator.b("", 2)))
        {
            return;
        }
        // The second attribute takes precedence: when both it and the third are non-empty, only
        // the second is used.
        if (str2 != null && str2 != "")
        {
            AreaReference item = new AreaReference(this.workbook.afnh(), str);
            // References are rewritten by WorksheetXmlLoader.ConvertFormulaReferences with a null
            // second argument before being stored.
            item.aaee(WorksheetXmlLoader.ConvertFormulaReferences(str2, null));
            this.workbook.afnh().tbi().qoy(item, false);
            return;
        }
        if (str3 != null && str3 != "")
        {
            AreaReference local2 = new AreaReference(this.workbook.afnh(), str);
            string charArray = ValueConverter.abwx(str3);
            // The converted text gets a leading '=', so an abwx result of "A1" is stored as "=A1".
            local2.aaee('='.ToString() + charArray);
            this.workbook.afnh().tbi().qoy(local2, false);
        }
    }
}
