/*
 * Writes a workbook as a zip package onto a caller-supplied stream. Save calls Initialize to open
 * any source archive, build a PackageContext and create the OutputTarget, then writes the parts
 * one by one through that single output. When the workbook was loaded from a package, its parts
 * are copied first through the CopyPart overloads, which either stream raw bytes or, for
 * relationship paths, parse and re-serialize the relations while registering them with the source.
 * Workbook-level parts follow, then the per-sheet parts, which share one AttributeWriter that is
 * itself written only after every sheet has used it.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class PackageSaver
{
    #region init
    private Workbook2 workbook;
    private Stream stream;
    private OutputTarget output;
    private PackageContext context;
    /// <summary>
    /// Set only for Xlsm and Xltm; it gates WriteMacros and is passed into the PackageContext built
    /// by Initialize.
    /// </summary>
    private bool macroEnabled;
    /// <summary>
    /// Taken from the source archive in Initialize and left null when the workbook has no source or
    /// archive, in which case the copy methods write nothing and the package holds only generated
    /// parts.
    /// </summary>
    private SourcePackage sourcePackage;
    private ExportOptions options;
    /// <summary>
    /// Created in Save after the workbook-level parts; each WriteWorksheet call hands the same
    /// instance to its sheet writer, and WriteAttributes serializes it once all sheets are done.
    /// </summary>
    private AttributeWriter attributeWriter;
    /// <summary>
    /// The Xlsx initializer is always replaced by the constructor argument, and this value is what
    /// PackageContext receives.
    /// </summary>
    private FileFormat format = FileFormat.Xlsx;
    internal PackageSaver(Workbook2 workbook, Stream stream, FileFormat type, ExportOptions cache)
    {
        this.workbook = workbook;
        this.stream = stream;
        format = type;
        // Only these two template and workbook types turn macro output on; every other FileFormat
        // leaves macroEnabled false, so WriteMacros returns early.
        if (type == FileFormat.Xlsm || type == FileFormat.Xltm)
        {
            macroEnabled = true;
        }
        // The workbook is prepared with FileFormat.Xlsx whatever type was requested; the requested
        // type reaches the save only through the format field.
        this.workbook.PrepareSave(FileFormat.Xlsx);
        // Kept for WriteWorksheet, which passes it to every WorksheetXmlWriter it creates.
        options = cache;
    }
    #endregion
    #region parts
    /// <summary>
    /// Drives the whole save in a fixed order: source copies, workbook-level parts, the shared
    /// AttributeWriter, per-sheet parts, then the remaining workbook parts, and finally Finish on
    /// the output.
    /// </summary>
    internal void Save()
    {
        // Paired with EndSave below; EndSave is reached only when every write succeeds, while the
        // finally block runs either way.
        workbook.GetContext().GetCache().BeginSave();
        // Runs before the try block and sets context, output and sourcePackage, which every writer
        // below reads; an exception here (such as a workbook with no sheet parts) skips the
        // finally block.
        this.Initialize();

        try
        {
            // Write the necessary initial data that form the document
            this.CopySourceParts();
            // Serializes the content-type list from the context as it stands at this point in the
            // sequence.
            this.WriteContentTypes();
            this.WriteRawXml();
            this.WriteDataConnections();
            this.WritePageSetup();
            this.WriteChartSheets();
            this.WriteConnections();
            this.WritePrinters();
            this.WriteConnectionsPart();
            this.WriteExternalLinks();
            this.WriteTables();
            this.WriteWorkbookPart();
            this.WriteAppProperties();
            this.WriteExternalRefs();
            this.WriteChartLinks();

            // Must exist before WriteSheetParts, because WriteWorksheet assigns it to each sheet
            // writer, and WriteAttributes must follow the sheets so it serializes what they used.
            attributeWriter = new AttributeWriter(workbook, context.Context);

            this.WriteSheetParts();
            this.WriteAttributes();
            this.WriteXmlSheet();
            this.WriteMacros();
            this.WritePrinterSettings();

            // Flush all information into the stream.
            output.Finish();
            workbook.GetContext().GetCache().EndSave();
        }
        finally
        {
            // Closes the archive opened in Initialize whether or not the writes succeeded.
            if (workbook.Source != null && workbook.Source.Archive != null)
            {
                workbook.Source.Archive.Close();
            }
        }
    }

    /// <summary>
    /// Emits the workbook's raw XML text unchanged through WriteRaw, so it is neither escaped nor
    /// checked; null or zero-length text produces no part.
    /// </summary>
    private void WriteRawXml()
    {
        if (context.Workbook.GetRawXml() != null && context.Workbook.GetRawXml().Length > 0)
        {
            string xmlFilePath = RecordTableEnumerator.b("", 2);
            XmlTextWriter tmp = XmlReaderFactory.CreateWriter(xmlFilePath, output);
            tmp.WriteRaw(context.Workbook.GetRawXml());
            tmp.Flush();
        }
    }

    /// <summary>
    /// Three gates in order: the workbook must have macros, the format must be macro-enabled, and
    /// then the source decides whether the original project is copied or the in-memory macro stream
    /// is written.
    /// </summary>
    private void WriteMacros()
    {
        if (!workbook.HasMacros())
        {
            return;
        }
        if (!macroEnabled)
        {
            return;
        }
        // A loaded package that recorded a VBA project path has its original project parts copied
        // as they are, instead of the macro stream being used.
        if (workbook.Source != null && workbook.Source.VbaProjectPath != null)
        {
            CopyVbaProject();
            return;
        }

        // Reads the macro stream into one buffer sized from its Length, which is cast to int, and
        // closes it before the zip entry is opened.
        Stream excelStream = workbook.GetContext().GetMacroStream();
        int len = (int)excelStream.Length;
        byte[] data = new byte[len];
        excelStream.Read(data, 0, len);
        excelStream.Close();

        string macroFilePath = RecordTableEnumerator.b("", 10);
        // Each entry written here gets the current local time as its modification stamp, like the
        // other raw entries in this class.
        ZipEntry entry = output.PutNextEntry(macroFilePath);
        entry.SetLastModified(DateTime.Now);
        output.Write(data, 0, data.Length);
        output.Flush();
    }

    /// <summary>
    /// file streams
    /// </summary>
    private void CopyMedia()
    {
        // Copies every media item of the source by exact name, then its companion path, then each
        // target listed in that companion's relations, so linked files come along with the media.
        if (workbook.Source == null)
        {
            return;
        }
        ArrayList mediaList = workbook.Source.Media.Items;
        // Key passed to RecordTableEnumerator.b for every path built in this method.
        const int Ext_Related_part = 17;
        //media part
        for (int i = 0; i < mediaList.Count; i++)
        {
            CellEntry3 media = (CellEntry3)mediaList[i];
            // Only the file name of the stored path is kept; the directory is rebuilt from the
            // prefix, so the part lands under that prefix whatever folder it had before.
            string name = Path.GetFileName(media.Path);
            string fileName = RecordTableEnumerator.b("", Ext_Related_part) + name;
            this.CopyPart(fileName, fileName, false);

            string path = RecordTableEnumerator.b("", Ext_Related_part) + name + RecordTableEnumerator.b("", Ext_Related_part);
            this.CopyPart(path, path, false);
            // With no source package, the CopyPart calls above already did nothing, and the method
            // stops at the first item.
            if (sourcePackage == null)
            {
                return;
            }
            //get .rels content
            if (sourcePackage.IndexOf(path, true) == -1)
            {
                continue;
            }
            XmlTextReader reader = PartReaderFactory.CreateReader(sourcePackage, path);
            // The reader is closed as soon as the table is built; a null or empty table means
            // there are no linked targets for this item.
            Hashtable imageTable = CollectionHelper.ReadRelationTable(reader);
            reader.Close();
            if (imageTable == null || imageTable.Count <= 0)
            {
                continue;
            }
            // Null relation values are skipped; each remaining target is appended to the prefix
            // and copied by exact name.
            foreach (PartEntry target in imageTable.Values)
            {
                if (target == null)
                {
                    continue;
                }
                string mediaPath = RecordTableEnumerator.b("", Ext_Related_part) + target.Target;
                this.CopyPart(mediaPath, mediaPath, false);
            }
        }
    }

    /// <summary>
    /// Special part streams
    /// </summary>
    private void WriteChartLinks()
    {
        // Media is copied first, so the relation targets written below can point at parts already
        // in the package.
        if (workbook.Source != null && workbook.Source.Media.Items.Count > 0)
        {
            this.CopyMedia();
        }

        // Maps ArrayConstant keys to CellEntry3 values; a null map leaves only the media copy
        // above.
        Hashtable table = context.ChartLinkMap;
        if (table == null)
        {
            return;
        }
        IDictionaryEnumerator enumerator = table.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ArrayConstant specialOffice = (ArrayConstant)enumerator.Key;
            // Shared entries are skipped here and get no parts of their own from this loop.
            if (specialOffice.IsShared)
            {
                continue;
            }
            CellEntry3 image = (CellEntry3)enumerator.Value;
            string relsPath;
            string linkRelsPath;
            string partPath;
            // Three paths are derived per entry: relsPath for the relations writer, linkRelsPath
            // for the single fallback relation, and partPath for the content part, built from
            // image.Name when there is no Location.
            if (image.Location == null)
            {
                relsPath = RecordTableEnumerator.b("", 18) + image.Name + RecordTableEnumerator.b("", 18);
                linkRelsPath = RecordTableEnumerator.b("", 18) + image.Name + RecordTableEnumerator.b("", 18);
                partPath = RecordTableEnumerator.b("", 18) + image.Name + RecordTableEnumerator.b("", 18);
            }
            else
            {
                string imagePath = "";
                // Looks for the marker inside Location; when it is missing the whole Location is
                // used, otherwise only the text before it.
                int index = image.Location.IndexOf(RecordTableEnumerator.b("", 18));
                if (index == -1)
                {
                    relsPath = RecordTableEnumerator.b("", 18) + image.Location;
                    linkRelsPath = RecordTableEnumerator.b("", 18) + image.Location + RecordTableEnumerator.b("", 18);
                    // Substring(20) drops the first twenty characters of Location, so a Location
                    // shorter than that throws ArgumentOutOfRangeException.
                    partPath = RecordTableEnumerator.b("", 18) + image.Location.Substring(20);
                }
                else
                {
                    // Keeps the text before the marker; the same twenty-character cut is then
                    // applied to this shorter value for partPath.
                    imagePath = image.Location.Substring(0, index);
                    relsPath = RecordTableEnumerator.b("", 18) + imagePath + RecordTableEnumerator.b("", 18);
                    linkRelsPath = RecordTableEnumerator.b("", 18) + imagePath + RecordTableEnumerator.b("", 18);
                    partPath = RecordTableEnumerator.b("", 18) + imagePath.Substring(20) + RecordTableEnumerator.b("", 18);
                }
            }

            // The relations writer for the entry always runs, even when the entry has no relations
            // and no content.
            RelationsWriter relpart = new RelationsWriter(specialOffice);
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(relsPath, output);
            relpart.Write(writer);
            writer.Flush();

            // When relations exist, every target is cut at the marker and suffixed with the
            // context separator before being written, and this changes the PartEntry objects held
            // by specialOffice itself.
            if (specialOffice.Relations != null && specialOffice.Relations.Count > 0)
            {
                ArrayList specialParts = new ArrayList();
                foreach (string id in specialOffice.Relations.Keys)
                {
                    PartEntry rel = (PartEntry)specialOffice.Relations[id];
                    int index = rel.Target.IndexOf(RecordTableEnumerator.b("", 18));
                    if (index != -1)
                    {
                        rel.Target = rel.Target.Substring(0, index) + context.Separator;
                    }
                    specialParts.Add(specialOffice.Relations[id]);
                }
                // relsPath is rebuilt from the text after its last marker, so the second relations
                // part is named from the final segment of the first path.
                int lastIndex = relsPath.LastIndexOf(RecordTableEnumerator.b("", 18));
                relsPath = RecordTableEnumerator.b("", 18) + relsPath.Substring(lastIndex + 1) + RecordTableEnumerator.b("", 18);
                writer = XmlReaderFactory.CreateWriter(relsPath, output);
                ListXmlSerializer.WriteRelations(writer, specialParts);
                writer.Flush();
            }
            else
            {
                // Without relations, one relation pointing at the image name is written to
                // linkRelsPath instead.
                string target = RecordTableEnumerator.b("", 18) + image.Name + RecordTableEnumerator.b("", 18);
                this.WriteSingleRelation(linkRelsPath, RecordTableEnumerator.b("", 18), target, null);
            }

            // The content part is optional; entries with no Content end up with relationship parts
            // only.
            if (specialOffice.Content == null)
            {
                continue;
            }
            XmlPartWriter partWriter = new XmlPartWriter(specialOffice);
            writer = XmlReaderFactory.CreateWriter(partPath, output);
            partWriter.Write(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Wraps one relation in a list and writes it as a complete relationship part; the id is always
    /// the same fixed value, and mode may be null.
    /// </summary>
    private void WriteSingleRelation(string path, string type, string target, string mode)
    {
        ArrayList rels = new ArrayList();
        PartEntry rel = new PartEntry(RecordTableEnumerator.b("", 2), type, target, mode);
        rels.Add(rel);

        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        ListXmlSerializer.WriteRelations(writer, rels);
        writer.Flush();
    }

    /// <summary>
    /// Writes one part per usable external link, plus a relationship part for workbook and file
    /// links that have a target.
    /// </summary>
    private void WriteExternalLinks()
    {
        ArgumentParser links = workbook.GetContext().GetExternalLinks();
        // The whole method is gated on the context holding non-empty names; links are fetched
        // first but are unused when this fails.
        if (!context.HasNonEmptyNames())
        {
            return;
        }

        // Counts only links that pass both filters, so part numbers have no gaps: with link 0
        // unnamed, link 1 a Workbook and link 2 a Dde, the parts are numbered 1 and 2.
        int linkIndex = 0;
        for (int i = 0; i < links.Count; i++)
        {
            ExternalLink link = links.Get(i);
            string sheetName = link.SheetName();
            // A null or whitespace-only sheet name means the link is skipped and gets no number.
            if (sheetName == null || sheetName.Trim().Length == 0)
            {
                continue;
            }
            // Only Dde, Workbook and File links are written; every other kind is skipped without
            // consuming a number.
            if (link.Kind() != TokenKind2.Dde && link.Kind() != TokenKind2.Workbook && link.Kind() != TokenKind2.File)
            {
                continue;
            }

            linkIndex++;
            string partPath = RecordTableEnumerator.b("", 15) + linkIndex + RecordTableEnumerator.b("", 15);
            string relsPath = RecordTableEnumerator.b("", 15) + linkIndex + RecordTableEnumerator.b("", 15);

            // Dde links never get a relationship part, only the link XML written below.
            if (link.Kind() == TokenKind2.Workbook || link.Kind() == TokenKind2.File)
            {
                string target = null;
                string relationType = RecordTableEnumerator.b("", 15);
                // Workbook links use BookPath as the target; File links split their definition
                // path, discard the definition and use the second output.
                if (link.Kind() != TokenKind2.File)
                {
                    target = link.BookPath();
                }
                else
                {
                    string definition;
                    link.SplitDefinitionPath(out definition, out target);
                    relationType = RecordTableEnumerator.b("", 15);
                }
                target = target.Replace(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
                // The relation is written only when a target string is present and non-empty.
                if (target != null && target != "")
                {
                    this.WriteSingleRelation(relsPath, relationType, target, RecordTableEnumerator.b("", 15));
                }
            }

            // Every kept link, Dde included, gets its XML part, written by a SheetXmlWriter built
            // from the context and the link.
            XmlTextWriter xmlSheet = XmlReaderFactory.CreateWriter(partPath, output);
            SheetXmlWriter w = new SheetXmlWriter(context, link);
            w.WriteDocument(xmlSheet);
            xmlSheet.Flush();
        }
    }

    /// <summary>
    /// Writes a sheet's registry content, its relationship part when there are entries, and each of
    /// its binary items.
    /// </summary>
    private void WriteRegistry(SheetPartWriter sheet)
    {
        // A registry with null Content produces nothing, not even its items.
        if (sheet.Registry.Content == null)
        {
            return;
        }

        string pathxNew = RecordTableEnumerator.b("", 9) + sheet.Registry.FileName;
        RegistryWriter pthn = new RegistryWriter(sheet);
        // RegistryWriter opens its own entry on output at the prefixed file name.
        pthn.Write(output, pathxNew);

        string comPath = RecordTableEnumerator.b("", 9);
        string relativePath = comPath + sheet.Registry.FileName + RecordTableEnumerator.b("", 9);
        if (sheet.Registry.Entries.Count > 0)
        {
            XmlTextWriter commentFile = XmlReaderFactory.CreateWriter(relativePath, output);
            ListXmlSerializer.WriteRelations(commentFile, sheet.Registry.Entries);
            commentFile.Flush();
        }

        // Each item is written as a raw entry and then registered as a part override in the
        // context.
        int count = sheet.Registry.Items.Count;
        for (int i = 0; i < count; i++)
        {
            BinaryItem comment = (BinaryItem)sheet.Registry.Items[i];
            this.WriteBinaryItem(comment);
            context.AddPartOverride(comment.Name);
        }
    }

    /// <summary>
    /// Writes sheets in context order; each sheet's parts are complete before the next sheet
    /// starts.
    /// </summary>
    private void WriteSheetParts()
    {
        for (int i = 0; i < context.SheetParts.Count; i++)
        {
            SheetPartWriter office = (SheetPartWriter)context.SheetParts[i];
            WriteSheetPart(office);
            // With the release setting on, a sheet's record cache is cleared right after its parts
            // are written, so it is empty for the rest of the save.
            if (workbook.GetSaveSettings().ReleaseAfterSave())
                office.Workbook.GetRecordCache().Clear();
        }
    }

    /// <summary>
    /// The main part is chosen by sheet kind; sheets of any other kind get no main part but still
    /// go through the shared sequence below.
    /// </summary>
    private void WriteSheetPart(SheetPartWriter sheet)
    {
        if (sheet.Workbook.GetKind() == SheetKind.Worksheet)
        {
            this.WriteWorksheet(sheet);
        }
        else if (sheet.Workbook.GetKind() == SheetKind.Chartsheet)
        {
            WriteChartsheet(sheet);
        }

        // Relationships, forms, header, registry, pages, comments, pictures, files, theme, binary
        // parts, targets, mappings and controls follow in this order for every sheet.
        WriteSheetRelations(sheet);
        WriteForms(sheet);
        WriteHeader(sheet);
        WriteRegistry(sheet);

        this.WritePages(sheet.Header.Pages);
        WriteComments(sheet);
        WritePictures(sheet);
        WriteFiles(sheet);
        WriteThemeParts(sheet);
        WriteBinaryParts(sheet);
        WriteTargets(sheet);
        WriteMappings(sheet);
        WriteControls(sheet);
    }

    /// <summary>
    /// Writes one XML part per control, at the path stored on the control; controls with a null
    /// PartPath are skipped.
    /// </summary>
    private void WriteControls(SheetPartWriter sheet)
    {
        SheetContext3 sheetContext = sheet.Workbook;
        ControlCollection ctrlsW = sheetContext.GetControls();
        if (ctrlsW.Count == 0)
            return;
        for (int i = 0; i < ctrlsW.Count; i++)
        {
            DefinedName shape = ctrlsW.Get(i);
            string ctrlPath = shape.PartPath;
            if (ctrlPath == null)
                continue;
            XmlTextWriter ctrlStream = XmlReaderFactory.CreateWriter(ctrlPath, output);
            ControlWriter controlWriter = new ControlWriter(context, shape);
            controlWriter.WriteTo(ctrlStream);
            ctrlStream.Flush();
        }
    }

    /// <summary>
    /// Writes each binary part's bytes as they are, under the prefix plus the part name.
    /// </summary>
    private void WriteBinaryParts(SheetPartWriter sheet)
    {
        int count = sheet.Parts.Count;
        for (int i = 0; i < count; i++)
        {
            BinaryPart commentShape = (BinaryPart)sheet.Parts[i];
            string commentPath = RecordTableEnumerator.b("", 5) + commentShape.Name;
            ZipEntry commentStream = output.PutNextEntry(commentPath);
            commentStream.SetLastModified(DateTime.Now);
            output.Write(commentShape.Data, 0, commentShape.Data.Length);
            output.Flush();
        }
    }

    /// <summary>
    /// Keys are used verbatim as entry paths and values are the bytes to store; a null or empty map
    /// writes nothing.
    /// </summary>
    private void WriteTargets(SheetPartWriter sheet)
    {
        if (sheet.Targets == null || sheet.Targets.Count == 0)
        {
            return;
        }

        foreach (string path in sheet.Targets.Keys)
        {
            ZipEntry olestream = output.PutNextEntry(path);
            olestream.SetLastModified(DateTime.Now);
            byte[] bytearray = (byte[])sheet.Targets[path];

            output.Write(bytearray, 0, bytearray.Length);
            output.Flush();
        }
    }

    /// <summary>
    /// Regenerates drawing parts only when the workbook has a source and the sheet has drawings.
    /// </summary>
    private void WriteThemeParts(SheetPartWriter sheet)
    {
        if (workbook.Source == null)
        {
            return;
        }
        if (sheet.Workbook.Drawings != null)
        {
            int count = sheet.Relationships.Count;
            for (int i = 0; i < count; i++)
            {
                PartEntry frel = (PartEntry)sheet.Relationships[i];
                // Only relationships of this type are considered, and only when their target is a
                // key in Drawings.Items.
                if (frel.Type == RecordTableEnumerator.b("", 13))
                {
                    object imgObj = sheet.Workbook.Drawings.Items[frel.Target];
                    if (imgObj != null)
                    {
                        NameEntry img = (NameEntry)imgObj;
                        ThemePartWriter martian =
                            new ThemePartWriter(sheet, img.Value);
                        string drawingPath = RecordTableEnumerator.b("", 13)
                            + Path.GetFileName(frel.Target);
                        // The regenerated part is placed under the prefix plus the file name of
                        // the relation target, whatever directory the target had.
                        martian.Write(output, drawingPath);

                        string targetPath = RecordTableEnumerator.b("", 13)
                            + Path.GetFileName(frel.Target) + RecordTableEnumerator.b("", 13);
                        // The matching companion path is copied from the source by exact name;
                        // when it ends with the relationship marker, CopyPart re-serializes it
                        // instead of copying bytes.
                        this.CopyPart(targetPath, targetPath);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes the byte content of each drawing file under the prefix plus its Header; files whose
    /// Options are empty are skipped.
    /// </summary>
    private void WriteFiles(SheetPartWriter sheet)
    {
        if (sheet.Files.Count == 0)
        {
            return;
        }
        for (int i = 0; i < sheet.Files.Count; i++)
        {
            DrawingFile vml = (DrawingFile)sheet.Files[i];
            if (vml.Options.IsEmpty())
            {
                continue;
            }
            byte[] content = vml.Options.GetBytes();
            string path = RecordTableEnumerator.b("", 9) + vml.Header;
            ZipEntry drawingStream = output.PutNextEntry(path);
            drawingStream.SetLastModified(DateTime.Now);
            output.Write(content, 0, content.Length);
            output.Flush();
        }
    }

    /// <summary>
    /// For each mapped table, writes its XML part at the target of the relationship named by the
    /// map value, registers it, and writes its own relations when it has any.
    /// </summary>
    private void WriteMappings(SheetPartWriter sheet)
    {
        if (sheet.Mappings.Count == 0)
        {
            return;
        }
        IDictionaryEnumerator IDictionaryEnum = sheet.Mappings.GetEnumerator();
        while (IDictionaryEnum.MoveNext())
        {
            MappedTable address = (MappedTable)IDictionaryEnum.Key;
            string content = (string)IDictionaryEnum.Value;

            PartEntry link = CollectionHelper.FindRelation(sheet.Relationships, content);
            // Substring(2) drops the first two characters of the relation target before the prefix
            // is added.
            string validationPath = RecordTableEnumerator.b("", 9) + link.Target.Substring(2);
            XmlTextWriter www = XmlReaderFactory.CreateWriter(validationPath, output);
            SheetWriter sheetWriter = new SheetWriter(sheet, address);
            sheetWriter.Write(www);
            www.Flush();
            // Every part written here is registered as an external relation in the context, with
            // the prefix added once more in front of validationPath.
            context.AddExternalRelation(RecordTableEnumerator.b("", 9) + validationPath, RecordTableEnumerator.b("", 9));

            if (address.Relations == null || address.Relations.Count <= 0)
            {
                continue;
            }
            ArrayList list = new ArrayList();
            // Relation values are gathered in the key order of the table's Relations collection.
            IEnumerator list2 = address.Relations.Keys.GetEnumerator();
            while (list2.MoveNext())
            {
                string str = (string)list2.Current;
                list.Add(address.Relations[str]);
            }
            // The relationship part name is built from the text after the last marker in the part
            // path.
            int lastIndex = validationPath.LastIndexOf(RecordTableEnumerator.b("", 9));
            validationPath = RecordTableEnumerator.b("", 9) + validationPath.Substring(lastIndex + 1) + RecordTableEnumerator.b("", 9);
            XmlTextWriter relWriter = XmlReaderFactory.CreateWriter(validationPath, output);
            ListXmlSerializer.WriteRelations(relWriter, list);
            relWriter.Flush();
        }
    }

    /// <summary>
    /// Writes one XML part and one single-relation part for each picture, numbered through the
    /// context's ShapeIndex.
    /// </summary>
    private void WritePictures(SheetPartWriter sheet)
    {
        SheetContext pictures = sheet.Workbook.Pictures;
        if (pictures == null || pictures.Count == 0)
        {
            return;
        }
        for (int i = 0; i < pictures.Count; i++)
        {
            PictureShape eleContent = pictures.Get(i);
            // ShapeIndex supplies the number used in both paths below; a picture must be present
            // in it.
            int gCount = (int)context.ShapeIndex[eleContent];
            string comelementPath = RecordTableEnumerator.b("", 0) + gCount + RecordTableEnumerator.b("", 0);
            string comOriPath = RecordTableEnumerator.b("", 0) + gCount + RecordTableEnumerator.b("", 0);
            // A null ImageKey ends the method, so pictures after it in the collection are not
            // written either.
            if (eleContent.ImageKey == null)
            {
                return;
            }

            // The image entry from ChartLinkMap supplies the data for the part and the name used
            // as the relation target.
            CellEntry3 picref = (CellEntry3)context.ChartLinkMap[eleContent.ImageKey];

            XmlTextWriter writer = XmlReaderFactory.CreateWriter(comelementPath, this.output);

            SheetDataWriter tmpCom = new SheetDataWriter(eleContent, picref.Data);
            tmpCom.Write(writer);
            writer.Flush();

            string pathR = RecordTableEnumerator.b("", 0) + picref.Name + RecordTableEnumerator.b("", 0);
            this.WriteSingleRelation(comOriPath, RecordTableEnumerator.b("", 0), pathR, null);
        }
    }

    /// <summary>
    /// Writes a list of pages; WritePageContent calls back into this method with the nested pages,
    /// so nested pages are written depth first.
    /// </summary>
    private void WritePages(ArrayList pages)
    {
        if (pages.Count == 0)
        {
            return;
        }
        for (int i = 0; i < pages.Count; i++)
        {
            PageEntry sharedFile = (PageEntry)pages[i];
            // Paths are numbered by the page's own Index through ValueConverter2.ToIndexString,
            // not by position in the list.
            string path = RecordTableEnumerator.b("", 7) + ValueConverter2.ToIndexString(sharedFile.Index) + RecordTableEnumerator.b("", 7);
            XmlTextWriter xmlSharedstring = XmlReaderFactory.CreateWriter(path, this.output);
            RunWriter runWriter = new RunWriter(sharedFile);
            runWriter.Write(xmlSharedstring);
            xmlSharedstring.Flush();

            // Images are always written; relations only when the list is non-empty, and content
            // only when it is non-null.
            WritePageImages(sharedFile);
            if (sharedFile.Relations.Count != 0)
            {
                WritePageRelations(sharedFile);
            }
            if (sharedFile.Content != null)
            {
                this.WritePageContent(sharedFile);
            }
        }
    }

    /// <summary>
    /// Writes each page image as a raw entry and registers it as a part override.
    /// </summary>
    private void WritePageImages(PageEntry page)
    {
        int length = page.Images.Count;
        for (int i = 0; i < length; i++)
        {
            BinaryItem sharedString = (BinaryItem)page.Images[i];
            this.WriteBinaryItem(sharedString);
            context.AddPartOverride(sharedString.Name);
        }
    }

    /// <summary>
    /// Same pattern as WritePageImages, applied to header images.
    /// </summary>
    private void WriteHeaderImages(RecordWriter5 header)
    {
        int length = header.Images.Count;
        for (int i = 0; i < length; i++)
        {
            BinaryItem share = (BinaryItem)header.Images[i];
            this.WriteBinaryItem(share);
            context.AddPartOverride(share.Name);
        }
    }

    /// <summary>
    /// Shared raw writer for BinaryItem objects: prefix plus Name, with the bytes copied unchanged;
    /// callers register the override themselves.
    /// </summary>
    private void WriteBinaryItem(BinaryItem item)
    {
        string sharedPath = RecordTableEnumerator.b("", 10) + item.Name;
        ZipEntry content = output.PutNextEntry(sharedPath);
        content.SetLastModified(DateTime.Now);
        output.Write(item.Data, 0, item.Data.Length);
        output.Flush();
    }

    /// <summary>
    /// Names the relationship part from the page Index so it pairs with the part written in
    /// WritePages.
    /// </summary>
    private void WritePageRelations(PageEntry page)
    {
        int refd = page.Index;
        string sharedstringRelativePath = RecordTableEnumerator.b("", 17) + ValueConverter2.ToIndexString(refd) + RecordTableEnumerator.b("", 17);
        XmlTextWriter refPath = XmlReaderFactory.CreateWriter(sharedstringRelativePath, output);
        ListXmlSerializer.WriteRelations(refPath, page.Relations);
        refPath.Flush();
    }

    /// <summary>
    /// Writes the page content part, its relations when there are pending entries, registers it,
    /// and then recurses into nested pages.
    /// </summary>
    private void WritePageContent(PageEntry page)
    {
        string path = RecordTableEnumerator.b("", 8) + page.Content.BodyMarkup;
        XmlTextWriter comWriter = XmlReaderFactory.CreateWriter(path, output);
        TextWriterPart com = new TextWriterPart(page.Content);
        com.Write(comWriter);
        comWriter.Flush();

        ArrayList entries = page.Content.PendingEntries;
        if (entries != null && entries.Count > 0)
        {
            string fullpath = RecordTableEnumerator.b("", 8) + page.Content.BodyMarkup + RecordTableEnumerator.b("", 8);
            XmlTextWriter strWriter = XmlReaderFactory.CreateWriter(fullpath, output);
            ListXmlSerializer.WriteRelations(strWriter, entries);
            strWriter.Flush();
        }

        // The registered relation puts the prefix once more in front of the already prefixed path.
        context.AddExternalRelation(RecordTableEnumerator.b("", 8) + path, RecordTableEnumerator.b("", 8));

        // Nested pages are passed back to WritePages, which may reach this method again for deeper
        // levels.
        if (page.Content.Pages.Count == 0)
        {
            return;
        }
        this.WritePages(page.Content.Pages);
    }

    /// <summary>
    /// Writes the comment part and its relationship part; both depend on the relation entries being
    /// present.
    /// </summary>
    private void WriteComments(SheetPartWriter sheet)
    {
        CommentPart cells = sheet.Relations;
        // With null or zero entries nothing is written at all, including the comment part itself.
        if (cells == null || cells.Entries == null || cells.Entries.Count == 0)
        {
            return;
        }

        string cellPath = RecordTableEnumerator.b("", 5) + cells.FileName;
        XmlTextWriter extriter = XmlReaderFactory.CreateWriter(cellPath, output);
        CommentWriter aaa = new CommentWriter(sheet);
        aaa.Write(extriter);
        extriter.Flush();

        if (cells.Entries == null)
        {
            return;
        }
        if (cells.Entries.Count == 0)
        {
            return;
        }

        string xmlFileName = RecordTableEnumerator.b("", 5) + cells.FileName + RecordTableEnumerator.b("", 5);
        XmlTextWriter rangerWriter = XmlReaderFactory.CreateWriter(xmlFileName, output);
        ListXmlSerializer.WriteRelations(rangerWriter, cells.Entries);
        rangerWriter.Flush();
    }

    /// <summary>
    /// Writes the header part, its images and, when there are pending entries, its relationship
    /// part.
    /// </summary>
    private void WriteHeader(SheetPartWriter sheet)
    {
        // Gated on HeadMarkup, while the part paths are built from BodyMarkup.
        if (sheet.Header.HeadMarkup == null)
        {
            return;
        }
        string comFile = RecordTableEnumerator.b("", 18) + sheet.Header.BodyMarkup;
        string comPath = RecordTableEnumerator.b("", 18) + sheet.Header.BodyMarkup + RecordTableEnumerator.b("", 18);
        XmlTextWriter comWriter = XmlReaderFactory.CreateWriter(comFile, output);
        TextWriterPart com = new TextWriterPart(sheet.Header);
        com.Write(comWriter);
        comWriter.Flush();
        // Header images are written even when the relationship part is not.
        this.WriteHeaderImages(sheet.Header);

        if (sheet.Header.PendingEntries == null || sheet.Header.PendingEntries.Count <= 0)
        {
            return;
        }
        // write relationship file
        XmlTextWriter strWriter = XmlReaderFactory.CreateWriter(comPath, output);
        ListXmlSerializer.WriteRelations(strWriter, sheet.Header.PendingEntries);
        strWriter.Flush();
    }

    /// <summary>
    /// A sheet with no items gets no form part; otherwise the part goes under the prefix plus the
    /// sheet's PartPath.
    /// </summary>
    private void WriteForms(SheetPartWriter sheet)
    {
        if (!sheet.HasItems())
        {
            return;
        }
        string refPath = RecordTableEnumerator.b("", 18) + sheet.PartPath;
        XmlTextWriter sheetExpWriter = XmlReaderFactory.CreateWriter(refPath, output);
        WorksheetFormWriter exp = new WorksheetFormWriter(sheet);
        exp.Write(sheetExpWriter);
        sheetExpWriter.Flush();
    }

    /// <summary>
    /// Writes the sheet relationship list under a path numbered from the sheet Revision; an empty
    /// or null list writes nothing.
    /// </summary>
    private void WriteSheetRelations(SheetPartWriter sheet)
    {
        if (sheet.Relationships == null || sheet.Relationships.Count == 0)
        {
            return;
        }
        string relsPath = RecordTableEnumerator.b("", 12) + ValueConverter2.ToIndexString(sheet.Revision) + RecordTableEnumerator.b("", 12);
        // Chartsheets get the path rebuilt by a separate call before the writer is opened.
        if (sheet.Workbook.GetKind() == SheetKind.Chartsheet)
        {
            relsPath = RecordTableEnumerator.b("", 12) + ValueConverter2.ToIndexString(sheet.Revision) + RecordTableEnumerator.b("", 12);
        }
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(relsPath, output);
        ListXmlSerializer.WriteRelations(writer, sheet.Relationships);
        writer.Flush();
    }

    /// <summary>
    /// Chartsheet body written by CoreWriter to a path numbered from the sheet Revision.
    /// </summary>
    private void WriteChartsheet(SheetPartWriter sheet)
    {
        string drawingPath = RecordTableEnumerator.b("", 5) + ValueConverter2.ToIndexString(sheet.Revision) + RecordTableEnumerator.b("", 5);
        XmlTextWriter w = XmlReaderFactory.CreateWriter(drawingPath, output);
        CoreWriter content = new CoreWriter(sheet);
        content.Write(w);
        w.Flush();
    }

    /// <summary>
    /// Worksheet body written by WorksheetXmlWriter, numbered from the sheet Revision and given the
    /// save options.
    /// </summary>
    private void WriteWorksheet(SheetPartWriter sheet)
    {
        string chartPath = RecordTableEnumerator.b("", 14) + ValueConverter2.ToIndexString(sheet.Revision) + RecordTableEnumerator.b("", 14);
        XmlTextWriter crt = XmlReaderFactory.CreateWriter(chartPath, output);
        WorksheetXmlWriter ct = new WorksheetXmlWriter(sheet, context.Context, options);
        // Must be assigned before Write so the sheet uses the single shared AttributeWriter that
        // WriteAttributes serializes later.
        ct.StyleWriter = attributeWriter;
        ct.Write(crt);
        crt.Flush();
    }

    /// <summary>
    /// Serializes the context's ExternalRefs as one relationship part at the point in Save where
    /// this is called.
    /// </summary>
    private void WriteExternalRefs()
    {
        string _tempValues = RecordTableEnumerator.b("", 2);
        XmlTextWriter sst = XmlReaderFactory.CreateWriter(_tempValues, output);
        ListXmlSerializer.WriteRelations(sst, context.ExternalRefs);
        sst.Flush();
    }

    /// <summary>
    /// Writes the workbook part, then, for a loaded workbook, copies the source workbook's
    /// relationship part.
    /// </summary>
    private void WriteWorkbookPart()
    {
        string path = RecordTableEnumerator.b("", 1);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        WorkbookPartWriter partWriter = new WorkbookPartWriter(context);
        partWriter.Write(writer);
        writer.Flush();

        if (workbook.Source == null)
        {
            return;
        }
        // The source relationship path comes from the file name of the source workbook path;
        // CopyRelations also registers those relations with the source.
        string sourceRelsPath = RecordTableEnumerator.b("", 1) + Path.GetFileName(workbook.Source.WorkbookPath) + RecordTableEnumerator.b("", 1);
        string targetRelsPath = RecordTableEnumerator.b("", 1);
        CopyRelations(sourceRelsPath, targetRelsPath);
    }

    /// <summary>
    /// Skipped when the workbook has no AppProperties object.
    /// </summary>
    private void WriteAppProperties()
    {
        if (workbook.AppProperties == null)
        {
            return;
        }
        string path = RecordTableEnumerator.b("", 16);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        AppPropertiesWriter appWriter = new AppPropertiesWriter(context);
        appWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes one part with XmlSheetWriter from the context.
    /// </summary>
    private void WriteXmlSheet()
    {
        string path = RecordTableEnumerator.b("", 5);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        XmlSheetWriter sheetWriter = new XmlSheetWriter(context);
        sheetWriter.WriteWorksheet(writer);
        writer.Flush();
    }

    /// <summary>
    /// Serializes whatever the shared AttributeWriter holds once the sheet writers have run.
    /// </summary>
    private void WriteAttributes()
    {
        string path = RecordTableEnumerator.b("", 12);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        attributeWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Writes one part with WorksheetXmlWriter3 from the context.
    /// </summary>
    private void WriteTables()
    {
        string tableStylePath = RecordTableEnumerator.b("", 18);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(tableStylePath, output);
        WorksheetXmlWriter3 tableStyle = new WorksheetXmlWriter3(context);
        tableStyle.WriteWorksheet(writer);
        writer.Flush();
    }

    /// <summary>
    /// ConnectionsWriter writes to output itself and chooses its own entries.
    /// </summary>
    private void WriteConnectionsPart()
    {
        ConnectionsWriter styleSheetPart = new ConnectionsWriter(context);
        styleSheetPart.Write(output);
    }

    /// <summary>
    /// Builds a fixed XML document element by element; it is called only from WriteConnections.
    /// </summary>
    private void WriteListPart()
    {
        string path = RecordTableEnumerator.b("", 1);
        XmlTextWriter xmlw = XmlReaderFactory.CreateWriter(path, output);
        // The true argument makes the declaration standalone="yes"; the same holds for the other
        // fixed parts below.
        xmlw.WriteStartDocument(true);
        xmlw.WriteStartElement(RecordTableEnumerator.b("", 1));
        xmlw.WriteAttributeString(RecordTableEnumerator.b("", 1), null, RecordTableEnumerator.b("", 1));
        xmlw.WriteElementString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        xmlw.WriteElementString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        xmlw.WriteElementString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        xmlw.WriteEndElement();
        xmlw.WriteEndDocument();
        xmlw.Flush();
    }

    /// <summary>
    /// Fixed document: a root with two attributes, one child, and nine empty elements inside it
    /// with one attribute each.
    /// </summary>
    private void WriteOptionsPart()
    {
        string themePath = RecordTableEnumerator.b("", 10);
        XmlTextWriter thw = XmlReaderFactory.CreateWriter(themePath, output);
        thw.WriteStartDocument(true);
        thw.WriteStartElement(RecordTableEnumerator.b("", 10));
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        // The four-argument overload takes prefix, local name, namespace and value, so this
        // attribute is written with a prefix.
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10), null, RecordTableEnumerator.b("", 10));
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        thw.WriteStartElement(RecordTableEnumerator.b("", 10), null);
        thw.WriteAttributeString(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        thw.WriteEndElement();
        // Closes the child element; the root is closed by WriteEndDocument, which ends any element
        // still open.
        thw.WriteEndElement();

        thw.WriteEndDocument();
        thw.Flush();
    }

    /// <summary>
    /// Fixed document: a root with two attributes, one child, and a single element inside it with
    /// one attribute.
    /// </summary>
    private void WriteSinglePart()
    {
        string separate = RecordTableEnumerator.b("", 13);
        XmlTextWriter _separateWriter = XmlReaderFactory.CreateWriter(separate, output);

        _separateWriter.WriteStartDocument(true);
        _separateWriter.WriteStartElement(RecordTableEnumerator.b("", 13));
        _separateWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), null, RecordTableEnumerator.b("", 13));
        _separateWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, RecordTableEnumerator.b("", 13));

        _separateWriter.WriteStartElement(RecordTableEnumerator.b("", 13), null);

        _separateWriter.WriteStartElement(RecordTableEnumerator.b("", 13), null);
        _separateWriter.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
        _separateWriter.WriteEndElement();

        // Closes the child; the root is closed by WriteEndDocument.
        _separateWriter.WriteEndElement();

        _separateWriter.WriteEndDocument();
        _separateWriter.Flush();
    }

    /// <summary>
    /// Fixed document: a root with two attributes, one child, and twelve empty elements inside it
    /// with one attribute each.
    /// </summary>
    private void WriteSettingsPart()
    {
        string appPath = RecordTableEnumerator.b("", 18);
        XmlTextWriter alw = XmlReaderFactory.CreateWriter(appPath, output);

        alw.WriteStartDocument(true);
        alw.WriteStartElement(RecordTableEnumerator.b("", 18));
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18), null, RecordTableEnumerator.b("", 18));

        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();

        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();

        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();

        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();
        alw.WriteStartElement(RecordTableEnumerator.b("", 18), null);
        alw.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        alw.WriteEndElement();

        // Closes the child; the root is closed by WriteEndDocument.
        alw.WriteEndElement();

        alw.WriteEndDocument();
        alw.Flush();
    }

    /// <summary>
    /// Generates a group of parts and three single-relation parts, unless the source already holds
    /// a matching entry or there is nothing to describe.
    /// </summary>
    private void WriteConnections()
    {
        SourceDocument source = workbook.Source;
        // If any source entry path contains the marker, nothing is generated here; the package
        // keeps the copies made by CopySheetEntries during CopySourceParts.
        if (source != null)
        {
            foreach (ConnectionItem item in source.Entries)
            {
                if (item.Path.IndexOf(RecordTableEnumerator.b("", 2)) != -1)
                {
                    return;
                }
            }
        }

        bool hasName = context.ContainsName(context.ExternalRefs, RecordTableEnumerator.b("", 2));
        ConnectionList connections = context.Workbook.GetConnections();
        // Generation needs at least one connection or a matching name among the context's
        // ExternalRefs.
        if (connections.Count == 0 && !hasName)
        {
            return;
        }

        string selcting = RecordTableEnumerator.b("", 2);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(selcting, output);
        CalcChainWriter selected = new CalcChainWriter(context);
        selected.Write(writer);
        writer.Flush();
        // The generated parts are written in a fixed order, the calculated ones from the context
        // and the fixed ones from the helpers above.
        WriteListPart();

        string selectstring = RecordTableEnumerator.b("", 2);
        XmlTextWriter selectingwriter = XmlReaderFactory.CreateWriter(selectstring, output);
        VbaWriter vbaWriter = new VbaWriter(context);
        vbaWriter.Write(selectingwriter);
        selectingwriter.Flush();
        WriteOptionsPart();
        WriteSinglePart();
        WriteSettingsPart();

        // Three relationship parts follow, each holding one PartEntry whose id, type and target
        // are all fixed values.
        ArrayList exptlist = new ArrayList();
        PartEntry exptpath = new PartEntry();

        exptpath.Id = RecordTableEnumerator.b("", 2);
        exptpath.Type = RecordTableEnumerator.b("", 2);
        exptpath.Target = RecordTableEnumerator.b("", 2);
        exptlist.Add(exptpath);
        string selectpath = RecordTableEnumerator.b("", 2);
        XmlTextWriter stirng = XmlReaderFactory.CreateWriter(selectpath, output);
        ListXmlSerializer.WriteRelations(stirng, exptlist);
        stirng.Flush();

        ArrayList fillList = new ArrayList();
        PartEntry fill = new PartEntry();

        fill.Id = RecordTableEnumerator.b("", 2);
        fill.Type = RecordTableEnumerator.b("", 2);
        fill.Target = RecordTableEnumerator.b("", 2);
        fillList.Add(fill);
        string fillpath = RecordTableEnumerator.b("", 2);
        XmlTextWriter fillwriter = XmlReaderFactory.CreateWriter(fillpath, output);
        ListXmlSerializer.WriteRelations(fillwriter, fillList);
        fillwriter.Flush();

        ArrayList rowockList = new ArrayList();
        PartEntry rowsock = new PartEntry();

        rowsock.Id = RecordTableEnumerator.b("", 2);
        rowsock.Type = RecordTableEnumerator.b("", 2);
        rowsock.Target = RecordTableEnumerator.b("", 2);
        rowockList.Add(rowsock);
        string rowock = RecordTableEnumerator.b("", 2);
        XmlTextWriter rowsockwriter = XmlReaderFactory.CreateWriter(rowock, output);
        ListXmlSerializer.WriteRelations(rowsockwriter, rowockList);
        rowsockwriter.Flush();
    }

    /// <summary>
    /// Only written when the context reports chart sheets.
    /// </summary>
    private void WriteChartSheets()
    {
        if (context.HasChartSheets())
        {
            string path = RecordTableEnumerator.b("", 17);
            XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
            SheetWriter2 comment = new SheetWriter2(context);
            comment.WriteSheet(writer);
            writer.Flush();
        }
    }

    /// <summary>
    /// Written on every save, from the context.
    /// </summary>
    private void WritePageSetup()
    {
        string path = RecordTableEnumerator.b("", 10);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        PageSetupWriter2 content = new PageSetupWriter2(context);
        content.WriteSettings(writer);
        writer.Flush();
    }

    /// <summary>
    /// Written on every save, from the context.
    /// </summary>
    private void WriteDataConnections()
    {
        string path = RecordTableEnumerator.b("", 18);
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(path, output);
        DataConnectionWriter connectionWriter = new DataConnectionWriter(context);
        connectionWriter.Write(writer);
        writer.Flush();
    }

    /// <summary>
    /// Content types are taken from the context by ListXmlSerializer.
    /// </summary>
    private void WriteContentTypes()
    {
        string path = RecordTableEnumerator.b("", 15);
        XmlTextWriter typesWriter = XmlReaderFactory.CreateWriter(path, output);
        ListXmlSerializer.WriteContentTypes(context, typesWriter);
        typesWriter.Flush();
    }

    /// <summary>
    /// Last part written in Save before Finish.
    /// </summary>
    private void WritePrinterSettings()
    {
        string propsPath = RecordTableEnumerator.b("", 1);
        XmlTextWriter coreWriter = XmlReaderFactory.CreateWriter(propsPath, output);
        PrinterSettingsWriter core = new PrinterSettingsWriter(context);
        core.Write(coreWriter);
        coreWriter.Flush();
    }

    /// <summary>
    /// Skipped when the printer settings list is null or empty.
    /// </summary>
    private void WritePrinters()
    {
        PrinterSettingsList pp = context.Workbook.GetContext().GetPrinterSettings();
        if (pp == null || pp.Count == 0) return;
        string path = RecordTableEnumerator.b("", 8);
        XmlTextWriter std = XmlReaderFactory.CreateWriter(path, output);
        PrinterWriter appWriter = new PrinterWriter(context);
        appWriter.Write(std);
        std.Flush();
    }

    /// <summary>
    /// Copies source entries under the prefix whose file name is not one the source already tracks
    /// as a part.
    /// </summary>
    private void CopyPrefixedEntries()
    {
        if (sourcePackage == null)
        {
            return;
        }
        // copy required streams to document
        string locValue = RecordTableEnumerator.b("", 3);
        // sourcePackage is only set when workbook.Source exists, so Source is non-null for the
        // checks inside this loop.
        var itr = sourcePackage.GetEnumerator();
        ZipEntry tempStr;
        while (itr.MoveNext())
        {
            tempStr = (ZipEntry)itr.Current;
            // Matching uses StartsWith on the full entry name but ContainsPart on the file name
            // alone.
            if (tempStr.GetName().StartsWith(locValue) && !(workbook.Source.ContainsPart(System.IO.Path.GetFileName(tempStr.GetName()))))
            {
                this.CopyEntry(tempStr, tempStr.GetName());
            }
        }
    }

    /// <summary>
    /// Copies the original VBA project under a fixed name, then its relationship part, then the
    /// target of the matching source relation.
    /// </summary>
    private void CopyVbaProject()
    {
        string uri;
        uri = workbook.Source.VbaProjectPath;
        this.CopyPart(uri, RecordTableEnumerator.b("", 7));
        this.CopyPart(RecordTableEnumerator.b("", 7) + Path.GetFileName(uri) + RecordTableEnumerator.b("", 7), RecordTableEnumerator.b("", 7));

        RelationEntry relation = workbook.Source.FindRelation(RecordTableEnumerator.b("", 7));
        if (relation == null)
        {
            return;
        }
        uri = relation.Target;
        // Relation targets may be absolute; a leading slash is removed so the name matches zip
        // entry names, for example "/a/b.bin" becomes "a/b.bin".
        if (uri[0] == '/')
        {
            uri = uri.Substring(1);
        }
        this.CopyPart(uri, uri);
    }

    /// <summary>
    /// For a loaded workbook, copies the fixed source parts (mostly by prefix), then prefixed
    /// entries and sheet entries; thumbnail and signature parts are copied only when the workbook
    /// reports them.
    /// </summary>
    private void CopySourceParts()
    {
        if (workbook.Source == null)
        {
            return;
        }

        this.CopyPart(RecordTableEnumerator.b("", 6));
        this.CopyPart(RecordTableEnumerator.b("", 6));
        if (workbook.GetDocumentSettings().HasThumbnail())
        {
            this.CopyPart(RecordTableEnumerator.b("", 6));
        }
        this.CopyPart(RecordTableEnumerator.b("", 6));
        if (workbook.HasSignatures())
        {
            this.CopyPart(RecordTableEnumerator.b("", 6));
        }

        this.CopyPart(RecordTableEnumerator.b("", 6));
        this.CopyPart(RecordTableEnumerator.b("", 6));
        this.CopyPart(RecordTableEnumerator.b("", 6));
        this.CopyPart(RecordTableEnumerator.b("", 6));
        // The only exact-name copy in this group; the others match by prefix and keep the original
        // entry names.
        this.CopyPart(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
        this.CopyPart(RecordTableEnumerator.b("", 6));
        CopyPrefixedEntries();
        CopySheetEntries();
    }

    /// <summary>
    /// Copies each source entry from its Path to its RelsPath, so the part may be renamed, and
    /// moves its relationship part the same way.
    /// </summary>
    private void CopySheetEntries()
    {
        if (workbook.Source == null || workbook.Source.Entries.Count == 0)
        {
            return;
        }
        foreach (ConnectionItem section in workbook.Source.Entries)
        {
            this.CopyPart(section.Path, section.RelsPath);
            // Both relationship paths are derived with ToRelationsPath, so the source and target
            // rels follow the rename of their part.
            string path = ValueConverter2.ToRelationsPath(section.Path);
            string relPath = ValueConverter2.ToRelationsPath(section.RelsPath);
            CopyRelations(path, relPath);
        }
    }

    /// <summary>
    /// Re-serializes a relationship part instead of copying its bytes, and adds its relations to
    /// the source before writing.
    /// </summary>
    private void CopyRelations(string sourcePath, string targetPath)
    {
        // check whether the source package holds the relationship part
        if (sourcePackage == null || sourcePackage.IndexOf(sourcePath, true) == -1)
        {
            return;
        }
        XmlTextReader reader = PartReaderFactory.CreateReader(sourcePackage, sourcePath);
        ArrayList relList = CollectionHelper.ReadRelationList(reader);
        reader.Close();

        // Registering the relations lets later lookups on the source, such as FindRelation, see
        // them.
        workbook.Source.AddRelations(relList);

        // write new link file to document
        XmlTextWriter writer = XmlReaderFactory.CreateWriter(targetPath, output);
        ListXmlSerializer.WriteRelations(writer, relList);
        writer.Flush();
    }

    /// <summary>
    /// One-argument form copies every entry whose name starts with the prefix, keeping the original
    /// names.
    /// </summary>
    private void CopyPart(string prefix)
    {
        this.CopyPart(prefix, prefix, true);
    }

    /// <summary>
    /// Two-argument form copies the entry whose name matches source exactly, writing it under
    /// target.
    /// </summary>
    private void CopyPart(string source, string target)
    {
        this.CopyPart(source, target, false);
    }

    private void CopyPart(string source, string target, bool byPrefix)
    {
        this.CopyPart(source, target, byPrefix, null);
    }

    /// <summary>
    /// Core copy loop: selects entries by exact name or prefix, drops those containing exclude,
    /// skips directories, and routes relationship targets through CopyRelations.
    /// </summary>
    private void CopyPart(string source, string target, bool byPrefix, string exclude)
    {
        if (sourcePackage == null)
        {
            return;
        }
        // Walks every entry in the package, so an exact-name copy still scans the whole archive.
        foreach (ZipEntry part in sourcePackage)
        {
            if (!byPrefix)
            {
                if (part.GetName() != source)
                {
                    continue;
                }
            }
            else if (!part.GetName().StartsWith(source))
            {
                continue;
            }
            if (exclude != null && part.GetName().IndexOf(exclude) != -1)
            {
                continue;
            }
            if (byPrefix)
            {
                // In prefix mode target is replaced by each entry's own name, so the argument only
                // acts as the prefix.
                target = part.GetName();
            }
            // Directory entries carry no data and are never written.
            if (part.IsDirectory())
            {
                continue;
            }

            // Targets ending with this marker are parsed and rewritten as relations; all others
            // are copied byte for byte.
            if (target.EndsWith(RecordTableEnumerator.b("", 14)))
            {
                CopyRelations(part.GetName(), target);
            }
            else
            {
                this.CopyEntry(part, target);
            }
        }
    }

    /// <summary>
    /// Streams one source entry into a new output entry named by name, stamped with the current
    /// time.
    /// </summary>
    private void CopyEntry(ZipEntry source, string name)
    {
        ZipEntry part = output.PutNextEntry(name);
        part.SetLastModified(DateTime.Now);

        byte[] data = new byte[1024];
        int count = 0;

        // Get the stream from package
        Stream sourceStream = sourcePackage.GetStream(source);

        // Copies in 1024-byte chunks until Read returns zero; a 2500-byte part goes as 1024, 1024
        // and 452 bytes, then the zero read ends the loop.
        while (true)
        {
            count = sourceStream.Read(data, 0, data.Length);
            if (count <= 0)
            {
                break;
            }

            output.Write(data, 0, count);
        }
        output.Flush();
    }
    #endregion
    #region core common
    /// <summary>
    /// Sets up per-save state: prepares streams, opens the source archive, builds the context and
    /// creates the output.
    /// </summary>
    private void Initialize()
    {
        // Streams are prepared before the PackageContext is built from the workbook.
        workbook.GetContext().PrepareStreams();
        if (workbook.Source != null && workbook.Source.Archive != null)
        {
            // The archive stays open until the finally block in Save closes it, because every copy
            // method reads through sourcePackage.
            workbook.Source.Archive.Open();
            sourcePackage = workbook.Source.Archive.Package;
        }

        context = new PackageContext(workbook, sourcePackage, macroEnabled, format);
        // A workbook with no sheet parts fails here with InvalidWorkbook, before the output
        // exists, so nothing is written to the stream.
        if (context.SheetParts.Count == 0)
        {
            throw new FormulaException(ErrorCode2.InvalidWorkbook, RecordTableEnumerator.b("", 18));
        }

        // UTF-8 entry names and normal compression are set before any entry is added, so they
        // apply to every entry written.
        output = new OutputTarget(stream);
        output.SetEncoding(EntryEncoding.Utf8);
        output.SetCompressionLevel(CompressionLevel2.Normal);
    }
    #endregion
}
