/*
 * Builds a spreadsheet package on a stream: it creates each part (static parts, the workbook XML,
 * shared strings, the document, images, embedded archives) in the shared `WriteOptions` output and
 * records a `PartEntry` for each in `Parts`. `Save` drives the whole sequence, and every other
 * writer method depends on the `package` it creates. Workbook XML is produced through one
 * `XmlTextWriter` held in `writer`, which `WriteBody`, `WriteSheets` and `WriteDefinedNames`
 * append to in nested order. `CollectParts` walks the shapes of every sheet to add media and
 * linked parts. `WriteRelationships` runs last, turning the accumulated `Parts` list into
 * `/_rels/.rels`.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.Xml;

using System.IO;

class SpreadsheetWriter2
{
    #region Fields
    /// <summary>
    /// Relationship entries collected in creation order during a save; `WriteRelationships` emits
    /// one `Relationship` element per entry, so anything added after it runs is not listed.
    /// </summary>
    internal ArrayList Parts = null;
    /// <summary>
    /// Output package; null until `Save(Stream)` assigns it, so the internal writer methods fail if
    /// called first.
    /// </summary>
    private WriteOptions package = null;
    private EvaluationContext evaluation = null;

    internal ChartModel Context;
    /// <summary>
    /// Writer for `/xl/workbook.xml`, shared by the workbook, sheet and defined-name methods while
    /// that part is open.
    /// </summary>
    private XmlTextWriter writer = null;
    #endregion

    #region .ctor
    public SpreadsheetWriter2(EvaluationContext context)
    {
        // Dereferences `context` before anything is stored, so a null context throws here.
        Prepare(context.GetSheetContext());

        this.evaluation = context;
        // The chart model wraps the same evaluation context, so sheet state advanced through
        // `evaluation` is seen by writers that take `Context`.
        this.Context = new ChartModel(this.evaluation);
        this.Parts = new ArrayList();
    }
    #endregion

    private static void Prepare(SheetContext3 sheetContext)
    {
    }

    #region Public Methods
    internal void Save(System.IO.Stream stream)
    {
        // Every part below is written into this object, which must exist before any `CreatePart`
        // call.
        this.package = new WriteOptions(stream);

        this.package.SetArchiveFlag(ArchiveFlag.Excel);
        this.package.SetArchiveMode(ArchiveMode.Normal);

        // Static parts go first, and their entries lead the `Parts` list.
        this.WriteStaticParts();

        // `BeginSave` and `EndSave` on `Context` bracket the whole write.
        Context.BeginSave();

        PartEntry r = new PartEntry("TopLevelNamespace", "CopyToRelationshipId");
        this.Parts.Add(r);

        this.WriteWorkbook();

        // Shared strings and the document are written after the workbook, so sheets have already
        // been walked by `WriteSheets`.
        SharedStringsWriter wp = new SharedStringsWriter(this.Context);
        wp.Write(this.Parts, this.package);

        XmlSpreadsheetWriter cp = new XmlSpreadsheetWriter(this.Context);
        cp.WriteDocument(this.Parts, this.package);

        this.CollectParts();

        // Must follow `CollectParts` and every other part writer, because it reads the finished
        // `Parts` list.
        this.WriteRelationships();

        // Finishing the package comes after the `.rels` part is flushed, so that part is included.
        this.package.Finish();

        this.Context.EndSave();
    }

    internal void Save(string fileName)
    {
        // `File.Create` overwrites an existing file of the same name.
        FileStream newfs = File.Create(fileName);
        Save(newfs);
        newfs.Close();
    }
    #endregion

    internal void WriteWorkbook()
    {
        //xl/workbook.xml
        PartEntry r = new PartEntry("TopLevelNamespace", "CopyToRelationshipId");
        this.Parts.Add(r);

        // The XML writer targets the part just created, so it must be flushed before another part
        // is created.
        this.writer = CreateXmlPart("/xl/workbook.xml", this.package);
        this.writer.WriteStartDocument();
        this.writer.WriteStartElement("workbook");

        // The default namespace takes a null prefix, and each prefixed declaration uses the
        // `xmlns` prefix with the alias as local name.
        this.writer.WriteAttributeString(null, "xmlns", (string)null, "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
        this.writer.WriteAttributeString("xmlns", "r", (string)null, "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
        this.writer.WriteAttributeString("xmlns", "mc", (string)null, "http://schemas.openxmlformats.org/markup-compatibility/2006");
        this.writer.WriteAttributeString("mc", "Ignorable", (string)null, "x15");
        this.writer.WriteAttributeString("xmlns", "x15", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main");
        this.writer.WriteAttributeString("xmlns", "xr6", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision6");
        this.writer.WriteAttributeString("xmlns", "xr10", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision10");
        this.writer.WriteAttributeString("xmlns", "xr", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2014/revision");
        this.writer.WriteAttributeString("xmlns", "xr2", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2015/revision2");
        this.writer.WriteAttributeString("xmlns", "xr3", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision3");
        this.writer.WriteAttributeString("xmlns", "x14", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");
        this.writer.WriteAttributeString("xmlns", "xr0", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision0");
        this.writer.WriteAttributeString("xmlns", "sbe", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2015/sbe");
        this.writer.WriteAttributeString("xmlns", "xr8", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision8");
        this.writer.WriteAttributeString("xmlns", "xr9", (string)null, "http://schemas.microsoft.com/office/spreadsheetml/2016/revision9");
        this.writer.WriteAttributeString("xmlns", "ext1", (string)null, "urn:schemas-example:ext1");
        this.writer.WriteAttributeString("xmlns", "ext2", (string)null, "urn:schemas-example:ext2");
        this.writer.WriteAttributeString("xmlns", "ext3", (string)null, "urn:schemas-example:ext3");
        this.writer.WriteAttributeString("xmlns", "ext4", (string)null, "urn:schemas-example:ext4");
        this.writer.WriteAttributeString("xmlns", "ext5", (string)null, "urn:schemas-example:ext5");
        this.writer.WriteAttributeString("xmlns", "ext6", (string)null, "urn:schemas-example:ext6");
        this.writer.WriteAttributeString("xmlns", "ext7", (string)null, "urn:schemas-example:ext7");
        this.writer.WriteAttributeString("xmlns", "ext8", (string)null, "urn:schemas-example:ext8");

        SheetWriter2 w = new SheetWriter2(this.Context);
        w.Write(this.writer);

        // Nesting as produced is `workbook` > `definedNames` > `sheets` > worksheet output, then
        // `calcPr` > `definedName` elements.
        WriteBody();

        this.writer.WriteEndElement();
        this.writer.WriteEndDocument();//</workbook>
        // Flushing pushes the buffered XML into the workbook part before later parts are created.
        this.writer.Flush();
    }

    private void WriteBody()
    {
        this.writer.WriteStartElement("definedNames");
        WriteSheets();
        this.writer.WriteEndElement();//definedNames
    }

    private void WriteSheets()
    {
        this.writer.WriteStartElement("sheets");

        for (int i = 0; i < Context.Sheets.Count; i++)
        {
            // Advances the evaluation context once per sheet, keeping it in step with index `i`;
            // the worksheet writer relies on that current sheet.
            this.evaluation.NextSheet();
            RowWriter3 wsp = new RowWriter3((CellData5)Context.Sheets[i]);
            wsp.WriteWorksheet(this.writer);
        }

        this.WriteDefinedNames();
        this.writer.WriteEndElement();
    }

    private void WriteDefinedNames()
    {
        string strRID = null;

        NameTable2 names = this.evaluation.GetSheetContext().GetNames();
        // With no names, no `calcPr` element is written at all.
        if (names.Count == 0)
            return;

        this.writer.WriteStartElement("calcPr");
        Formula3 name;
        for (int i = 0; i < names.Count; i++)
        {
            name = names.GetItem(i);
            this.writer.WriteStartElement("definedName");

            strRID = name.GetName();
            byte kind = name.GetKind();
            switch (kind)
            {
                case 6:
                case 7:
                case 13:
                    // For kinds 6, 7 and 13 the stored name is replaced by the sheet index, e.g.
                    // index 3 gives "rId3".
                    strRID = "rId" + name.GetSheetIndex();
                    break;
            }

            this.writer.WriteAttributeString(null, "name", null, strRID);

            // The sheet index is one-based; a value of 0 or less becomes negative here and takes
            // the fallback path.
            int sheetIndex = name.GetSheetIndex() - 1;
            if (sheetIndex < 0)
            {
                sheetIndex = name.GetDefaultSheetIndex();
                // The fallback is clamped: with 3 sheets, a default index of 5 or -1 becomes 0.
                if (sheetIndex < 0 || sheetIndex >= this.evaluation.GetSheetContext().Count)
                    sheetIndex = 0;
            }

            // The sheet's id is prefixed with "id", e.g. id 2 gives "id2".
            this.writer.WriteAttributeString(null, "r", null, "id" + this.evaluation.GetSheetContext().GetSheet(sheetIndex).GetId());

            string formula = NumberFormatter.Format(this.evaluation.GetSheetContext(), name);
            // Strips one leading '=', so "=Sheet1!A1" becomes "Sheet1!A1"; a null or empty formula
            // is written unchanged.
            if (formula != null && formula != "" && formula[0] == '=')
                formula = formula.Substring(1);

            this.writer.WriteAttributeString(null, "relationshipId", null, formula);
            this.writer.WriteEndElement();
        }

        this.writer.WriteEndElement();
    }

    internal void WriteRelationships()
    {
        XmlTextWriter relsWriter = CreateXmlPart("/_rels/.rels", this.package);
        relsWriter.WriteStartDocument();
        relsWriter.WriteStartElement("Relationships");
        relsWriter.WriteAttributeString(null, "xmlns", null, "http://schemas.openxmlformats.org/package/2006/relationships");

        // Entries are written in list order; duplicates in `Parts` produce duplicate
        // `Relationship` elements.
        for (int i = 0; i < Parts.Count; i++)
        {
            PartEntry r = (PartEntry)Parts[i];

            relsWriter.WriteStartElement("Relationship");
            relsWriter.WriteAttributeString(null, "Type", null, r.GetRelationshipType());
            relsWriter.WriteAttributeString(null, "Target", null, r.GetTarget());
            relsWriter.WriteEndElement();//</Relationship>
        }

        relsWriter.WriteEndElement();//</Relationships>
        relsWriter.WriteEndDocument();
        relsWriter.Formatting = System.Xml.Formatting.Indented;
        relsWriter.Flush();
    }

    internal void CollectParts()
    {
        // Tracks media already written during this call, keyed by picture item index or OLE image
        // name, so each image part is created once.
        Hashtable ht = new Hashtable();

        // A null or empty sheet list ends the method before any shape is visited.
        if (Context.Workbook.GetSheets() == null)
            return;
        if (Context.Workbook.GetSheets().Count <= 0)
            return;

        foreach (WorkbookContext wp in Context.Workbook.GetSheets())
        {
            if (wp.GetShapes() == null)
                continue;
            if (wp.GetShapes().Count <= 0)
                continue;

            foreach (ChartShape ia in wp.GetShapes())
            {
                ElementKind4 v = ia.Dock();

                switch (v)
                {
                    case ElementKind4.Fill:
                        FillFormat3 da = ia.Drawings;

                        // A fill without image data still gets a relationship entry pointing at
                        // its link, but no part is written.
                        if (da.ImageData() == null)
                        {
                            this.Parts.Add(new PartEntry("TopLevelNamespace", da.ImageLink()));

                            break;
                        }

                        this.WritePart(da.ImageLink(), da.ImageData());

                        this.Parts.Add(new PartEntry("TopLevelNamespace", da.ImageLink()));

                        break;

                    case ElementKind4.Hyperlink:
                        CellValue2 cell = (CellValue2)ia;

                        string corer = NumberFormatter.Format(cell);
                        // `corer` is appended straight onto the prefix; the same base path `c`
                        // names the three sub-parts and the entry itself, added before
                        // `HyperlinkWriter2` writes them.
                        string c = "TopLevelNamespace" + corer;

                        this.Parts.Add(new PartEntry("TopLevelNamespace", c + "/styles.xml"));
                        this.Parts.Add(new PartEntry("TopLevelNamespace", c + "/themes/settings.xml"));
                        this.Parts.Add(new PartEntry("TopLevelNamespace", c + "/themes/fontTable.xml"));

                        this.Parts.Add(new PartEntry("TopLevelNamespace", c));

                        HyperlinkWriter2 dp = new HyperlinkWriter2(this.package, cell, corer);
                        dp.Write();

                        break;

                    //Pictures
                    case ElementKind4.Picture:
                        PictureShape sd = (PictureShape)ia;
                        // A repeated item index skips both the part and its entry, e.g. two
                        // pictures with index 2 and format "png" yield one "/xl/media/image2.png".
                        if (ht[sd.ItemIndex()] != null)
                            break;

                        this.WritePart("/xl/media/image" + sd.ItemIndex() + "." + sd.ImageFormat(), sd.ImageData2());
                        this.Parts.Add(new PartEntry("TopLevelNamespace", "/xl/media/image" + sd.ItemIndex() + "." + sd.ImageFormat()));
                        ht.Add(sd.ItemIndex(), true);
                        break;

                    case ElementKind4.OleObject:
                        BinaryImageHolder ea = (BinaryImageHolder)ia;
                        string d = "/xl/externalLinks/externalLink" + NumberFormatter2.ToPartName(ea.GetName());

                        // Tries to unpack the data as an archive into parts under `d`; when that
                        // returns false, the raw bytes are stored as the single part `d`. In both
                        // cases `d` itself gets an entry.
                        if (this.WriteEmbeddedArchive(d, ea.GetPackageData()))
                        {
                            this.Parts.Add(new PartEntry("TopLevelNamespace", d));
                        }
                        else
                        {
                            this.WritePart(d, ea.GetPackageData());
                            this.Parts.Add(new PartEntry("TopLevelNamespace", d));
                        }

                        // The preview image is deduplicated by name, independently of whether the
                        // package data was unpacked.
                        if (ht[ea.GetImageName()] != null)
                            break;

                        this.WritePart("/xl/media/" + ea.GetImageName(), ea.GetImageData());
                        this.Parts.Add(new PartEntry("TopLevelNamespace", "/xl/media/" + ea.GetImageName()));
                        ht.Add(ea.GetImageName(), true);
                        break;
                }
            }
        }
    }

    private bool WriteEmbeddedArchive(string path, byte[] data)
    {
        MemoryStream m = null;
        // A false result tells `CollectParts` to store the data as one part instead.
        if (data == null)
            return false;

        m = new MemoryStream(data);

        // Non-archive data returns false before any part is created, so the fallback write starts
        // from a clean state.
        if (!NameValidator2.IsArchive(m))
            return false;

        PackageArchive zipContainer = PackageArchive.Open(m);
        foreach (PackagePart zipEntry in zipContainer)
        {
            // Directory entries and entries with an empty name are skipped; every other entry
            // becomes a part named path + "/" + entry name.
            if (zipEntry.IsDirectory())
                continue;

            if (zipEntry.GetName() == "")
                continue;

            Stream entryData = zipContainer.OpenEntry(zipEntry);

            // The buffer is sized from the entry's declared size, which is also the byte count
            // requested from the entry stream.
            byte[] buffer = new byte[zipEntry.GetSize()];

            entryData.Read(buffer, 0, (int)zipEntry.GetSize());
            entryData.Close();

            PackagePart part = package.CreatePart(path + "/" + zipEntry.GetName());
            part.SetModifiedTime(DateTime.Now);
            package.Write(buffer, 0, buffer.Length);
            package.Flush();

            // Each unpacked entry gets its own relationship entry, added before the caller adds
            // one for `path`.
            Parts.Add(new PartEntry("TopLevelNamespace", path + "/" + zipEntry.GetName()));
        }

        m.Close();
        zipContainer.Close();

        return true;
    }

    private void WritePart(string partName, byte[] data)
    {
        // Null data writes nothing, but callers such as the fill and picture cases still add an
        // entry for the name.
        if (data == null)
            return;

        PackagePart m_Part = package.CreatePart(partName);
        // The data is written through `package` directly after `CreatePart`, so no other part may
        // be created between these calls.
        m_Part.SetModifiedTime(DateTime.Now);
        package.Write(data, 0, data.Length);
        this.package.Flush();
    }

    internal static XmlTextWriter CreateXmlPart(string partName, WriteOptions target)
    {
        PackagePart part = target.CreatePart(partName);
        part.SetModifiedTime(DateTime.Now);
        // The writer encodes UTF-8 straight into the package stream, whose current part is the one
        // just created.
        XmlTextWriter xtw = new XmlTextWriter(target, Encoding.UTF8);
        return xtw;
    }

    internal void WriteStaticParts()
    {
        // An empty static-part table writes nothing and adds no entries.
        if (evaluation.GetStaticParts().Count <= 0)
            return;

        IDictionaryEnumerator idm = evaluation.GetStaticParts().GetEnumerator();
        while (idm.MoveNext())
        {
            // Each key is a part name and each value its byte content; parts are created in the
            // dictionary's enumeration order.
            var content = (byte[])idm.Value;

            var part = package.CreatePart((string)idm.Key);
            part.SetModifiedTime(DateTime.Now);
            package.Write(content, 0, content.Length);

            PartEntry r = new PartEntry("TopLevelNamespace", (string)idm.Key);
            Parts.Add(r);
        }
    }
}
