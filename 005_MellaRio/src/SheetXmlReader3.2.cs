/*
 * Reads an XML part from a package archive in two passes over one stream, pulling workbook-level
 * data into the shared WorkbookContext3. The first pass, ReadSection, hands matching child
 * elements to an ElementReader; the stream is then rewound and read again by ReadPart, which
 * dispatches children to ElementReader, ReadNames or ReadFormatRegions. All methods share the
 * single reader field, so each one starts on the current element and leaves the reader past it.
 * The stylesOnly flag decides which children are skipped and whether colour-scale rules are
 * applied to stored styles or imported, while rule cells become Formula3 updates on the evaluation
 * context.
 */
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader3
{
    private EvaluationContext context;
    private WorkbookContext3 workbook;
    /// <summary>
    /// Single cursor shared by every read method; ReadPart replaces it for each pass, so nested
    /// readers are handed this instance and must leave it positioned after the element they
    /// consumed.
    /// </summary>
    private XmlTextReader reader;
    /// <summary>
    /// When true, names and element data are skipped, and colour-scale rules go to SheetXmlReader
    /// with existing styles instead of being imported.
    /// </summary>
    private bool stylesOnly;
    /// <summary>
    /// Created lazily by ReadFormatRegion and reused across regions; cleared at the end of
    /// ReadSection and ReadPart so a later pass starts with a fresh one.
    /// </summary>
    private SheetXmlImporter importer;
    /// <summary>
    /// Also created lazily by ReadFormatRegion, but never cleared here, so it survives between
    /// passes.
    /// </summary>
    private SheetXmlReader sheetReader;

    /// <summary>
    /// Leaves reader unset; ReadPart must create it before ReadSection or any other read method
    /// runs.
    /// </summary>
    internal SheetXmlReader3(EvaluationContext A_0, WorkbookContext3 A_1, bool A_2)
    {
        context = A_0;
        workbook = A_1;
        stylesOnly = A_2;
    }

    internal void ReadSection()
    {
        // An empty element has no children, so Skip alone moves past it; the Read-then-loop
        // pattern below assumes a start tag with content.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        if (!ReaderHelper.mzb(reader))
        {
            return;
        }

        reader.Read();
        // Every branch consumes the current element, either through Skip or a sub-reader, which is
        // what lets this loop advance instead of repeating on the same node.
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 19))
            {
                if (!stylesOnly)
                {
                    ElementReader elementReader = new ElementReader(workbook, false);
                    elementReader.avks(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else
            {
                reader.Skip();
            }
        }

        importer = null;
    }

    internal void ReadPart(PackageArchive A_0)
    {
        PackagePart part = A_0.gnp(RecordTableEnumerator.b("", 13));
        Stream stream = A_0.gnf(part);
        reader = XmlReaderFactory.arag(stream);
        ReadSection();
        // Rewinding reuses the same stream for the second pass, so the stream returned by gnf must
        // be seekable; the first reader is simply replaced.
        stream.Seek(0L, SeekOrigin.Begin);
        reader = XmlReaderFactory.arag(stream);

        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        if (!ReaderHelper.mzb(reader))
        {
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == RecordTableEnumerator.b("", 13))
            {
                if (!stylesOnly)
                {
                    ReadNames();
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (localName == RecordTableEnumerator.b("", 13))
            {
                if (!stylesOnly)
                {
                    ElementReader elementReader = new ElementReader(workbook, false);
                    elementReader.avkt(reader);
                }
                else
                {
                    reader.Skip();
                }
            }
            else if (localName == RecordTableEnumerator.b("", 13))
            {
                ReadFormatRegions();
            }
            else
            {
                reader.Skip();
            }
        }

        importer = null;
    }

    private void ReadNames()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName;
            if (localName == RecordTableEnumerator.b("", 19))
            {
                ReadName();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadName()
    {
        // Both stay null when their attribute is absent, and value may stay null even when name is
        // found.
        string name = null;
        string value = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "name")
                {
                    name = reader.Value;
                }
                else if (localName == "uniformrangename")
                {
                    value = reader.Value;
                }
            }

            // Returns from the attributes to the element itself so the Skip below moves past the
            // whole element.
            reader.MoveToElement();
        }

        // Duplicates are ignored, so the first entry for a name wins, and an element without a
        // name attribute adds nothing.
        if (name != null && workbook.aysw[name] == null)
        {
            workbook.aysw.Add(name, value);
        }

        reader.Skip();
    }

    private void ReadFormatRegions()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName.ToLower();
            // Matching uses the lower-cased name, so formatRegion also matches, whereas ReadNames
            // compares names case-sensitively.
            if (localName == "formatregion")
            {
                ReadFormatRegion();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadFormatRegion()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        // Counts colour-scale rules within this region so the nth one is paired with entry n of
        // workbook.ayst, cast to CellStyle3; for example the third colorscalerule is read with
        // ayst[2], and the count restarts at 0 for each region.
        int index = 0;
        workbook.aysi[workbook.rootPrefix] = 15;
        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName.ToLower();
            if (localName == "colorscalerule")
            {
                if (stylesOnly)
                {
                    if (sheetReader == null)
                    {
                        sheetReader = new SheetXmlReader(workbook);
                    }

                    sheetReader.ReadSheet(reader, (CellStyle3)workbook.ayst[index++]);
                }
                else
                {
                    if (importer == null)
                    {
                        importer = new SheetXmlImporter(workbook);
                    }

                    importer.ReadDocument(reader);
                }
            }
            else if (localName == "rule")
            {
                if (stylesOnly)
                {
                    reader.Skip();
                }
                else
                {
                    ReadCells();
                }
            }
            else if (localName == "databarcondition")
            {
                // Databarcondition elements are consumed without reading their content.
                SkipElement();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void SkipElement()
    {
        reader.Skip();
    }

    private void ReadCells()
    {
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }

        reader.Read();
        while (ReaderHelper.mzb(reader))
        {
            string localName = reader.LocalName.ToLower();
            // Both element names are handled identically by ReadCell.
            if (localName == "cfvo" || localName == "cconditioncell")
            {
                ReadCell();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    private void ReadCell()
    {
        // Attribute c gives the target address, f a formula and v a literal value; any of them may
        // be missing.
        string address = null;
        string formula = null;
        string value = null;
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                string localName = reader.LocalName;
                if (localName == "c")
                {
                    address = reader.Value;
                }
                else if (localName == "f")
                {
                    formula = reader.Value;
                }
                else if (localName == "v")
                {
                    value = reader.Value;
                }
            }

            reader.MoveToElement();
        }

        // The element is skipped before any update is built, so the reader is already past it on
        // every return path below.
        reader.Skip();

        // No update is made without an address or when the address starts with the prefix returned
        // by RecordTableEnumerator.b.
        if (address == null || address.StartsWith(RecordTableEnumerator.b("", 5)))
        {
            return;
        }

        // A non-empty formula takes precedence, and v is then ignored even if present.
        if (formula != null && formula != "")
        {
            // The formula text is converted by ParseFormulaReference and queued through qpn on the
            // same object from afnx that the Formula3 is built with.
            Formula3 update = new Formula3(context.afnx(), address);
            update.aaet(SheetXmlReader.ParseFormulaReference(formula, null));
            context.afnx().tbx().qpn(update, false);
            return;
        }

        // With f missing or empty, a non-empty v is turned into a formula: the value passes
        // through NumberFormatter.abxm and is prefixed with an equals sign, so if abxm returns 5
        // the queued formula is =5.
        if (value != null && value != "")
        {
            Formula3 update = new Formula3(context.afnx(), address);
            string formatted = NumberFormatter.abxm(value);
            update.aaet("=" + formatted);
            context.afnx().tbx().qpn(update, false);
        }
    }
}
