/*
 * Loads a presentation from a stream into this object. It first scans the container's parts for
 * markers that abort the load with LoadFailedException, and drops two named parts when either is
 * present. It then reads binary records from one part, starting at the header whose offset aczk
 * gives and walking back through older headers so that newer entries win. It builds two brushes,
 * rebuilding a default part when one fails to read, and creates `document` from the collected
 * records. Unless adaa was set it goes on to rebuild picture chunks, slides, linked entries,
 * fonts, note cells and colour references. ReadRecord and ReadRecordBody parse one record: a
 * version, a type and a length, then a body of that length handed to RecordFactory.arxa.
 */
using System;
using System.Collections;
using System.IO;
using Spire.Presentation.Collections;

internal sealed partial class CellLocator
{
    internal void Load(Stream stream)
    {
        PresentationDocument3 source = new PresentationDocument3(stream);
        IEnumerator parts = source.pvj().aslw().GetEnumerator();
        // The three flags are only gathered during the loop and tested after it, so every part is
        // visited before any failure is raised.
        bool markerFound = false;
        bool styleMarkerFound = false;
        bool alternateMarkerFound = false;

        while (parts.MoveNext())
        {
            PresentationPart part = parts.Current as PresentationPart;
            // Only BinaryPart names are compared with the two markers here; ShapeStyleRecord parts
            // are tested on their own below.
            if (part != null && part is BinaryPart)
            {
                string partName = part.ryn();
                if (partName != null)
                {
                    if (partName == TextLineFormatCollection.b("", 12))
                    {
                        markerFound = true;
                    }
                    else if (partName == TextLineFormatCollection.b("", 12))
                    {
                        alternateMarkerFound = true;
                    }
                }
            }
            if (part != null && part is ShapeStyleRecord && part.ryn() == TextLineFormatCollection.b("", 12))
            {
                styleMarkerFound = true;
            }
        }

        // Whenever markerFound is set the load always throws; styleMarkerFound only chooses the
        // message. alternateMarkerFound is reached only when markerFound is false.
        if (markerFound)
        {
            if (!styleMarkerFound)
            {
                throw new LoadFailedException(TextLineFormatCollection.b("", 12));
            }
            throw new LoadFailedException(TextLineFormatCollection.b("", 12));
        }
        if (alternateMarkerFound)
        {
            throw new LoadFailedException(TextLineFormatCollection.b("", 12));
        }

        // If either named part exists, akhf is applied to Colors().asiy() when that is not null,
        // and then each of the two parts is removed, each one only if it is present.
        if (source.pvj().aslw(TextLineFormatCollection.b("", 12)) != null
            || source.pvj().aslw(TextLineFormatCollection.b("", 12)) != null)
        {
            if (Colors().asiy() != null)
            {
                SlideShapeConverter.akhf(Colors().asiy(), new EmptyLayout());
            }
            PresentationPart obsolete = source.pvj().aslw(TextLineFormatCollection.b("", 12));
            if (obsolete != null)
            {
                source.pvj().aslw(obsolete);
            }
            obsolete = source.pvj().aslw(TextLineFormatCollection.b("", 12));
            if (obsolete != null)
            {
                source.pvj().aslw(obsolete);
            }
        }

        // aczk must be assigned before the records are read, because its avtj() gives the offset
        // of the first header.
        aczk = ContextFactory.avti(source, this);
        ArrayList records = new ArrayList();
        GroupRecord rootGroup = null;

        try
        {
            // The whole part is copied into a MemoryStream so Position can jump between offsets.
            // The header at avtj() gives through tjz() the offset of its directory, whose agqs
            // maps record keys to stream offsets.
            Stream data = new MemoryStream(((BinaryPart)source.pvj().aslw(TextLineFormatCollection.b("", 12))).ryx());
            data.Position = aczk.avtj();
            RecordHeader header = (RecordHeader)ReadRecord(data);
            data.Position = header.tjz();
            ObjectRecord directory = (ObjectRecord)ReadRecord(data);

            // When tkc() is non-zero, TryUpdateStream runs with the stream name from
            // Colors().asiz(), or a default when that is null. If Colors().asja() is true, an aczz
            // result of true clears adaa and throws, which surfaces as LoadException; otherwise
            // adaa becomes a FallbackRenderer and the record walk below is skipped.
            if (header.tkc() != 0)
            {
                string streamName = Colors().asiz() != null ? Colors().asiz() : TextLineFormatCollection.b("", 12);
                SummaryStreamWriter.TryUpdateStream(source, header, directory, streamName, Colors().asja(), out aczz);
                if (Colors().asja())
                {
                    if (aczz)
                    {
                        adaa = null;
                        throw new Exception(TextLineFormatCollection.b("", 12));
                    }
                    adaa = new FallbackRenderer(source, true);
                }
            }

            if (adaa == null)
            {
                // loaded is a SortedList keyed by record key, so later passes see records in key
                // order; dif stamps each record with its key.
                SortedList loaded = new SortedList();
                SortedList offsets = directory.agqs;
                IDictionaryEnumerator entries = offsets.GetEnumerator();
                while (entries.MoveNext())
                {
                    data.Position = (int)entries.Value;
                    BlockItem record = ReadRecord(data);
                    record.dif((int)entries.Key);
                    loaded.Add(entries.Key, record);
                }

                // The root is the record whose key equals header.tjy(); if it is not a GroupRecord
                // the cast fails and the load ends in LoadException. used collects the keys to
                // keep: the root key and the key of every ImageInfo found in the frames of the
                // root's ShapeGroup items.
                rootGroup = (GroupRecord)loaded[header.tjy()];
                Hashtable used = new Hashtable();
                used[header.tjy()] = null;
                foreach (BlockItem item in rootGroup.dki)
                {
                    ShapeGroup shapeGroup = item as ShapeGroup;
                    if (shapeGroup == null)
                    {
                        continue;
                    }
                    foreach (TextFrameBuilder frame in shapeGroup.adcl)
                    {
                        ImageInfo image = frame.FindByType(typeof(ImageInfo)) as ImageInfo;
                        if (image != null)
                        {
                            used[image.ayah()] = null;
                        }
                    }
                }

                // Follows the chain of earlier headers through tjx() until it is zero or negative.
                // offsets is the same table as directory.agqs, so a key added from an older
                // directory also hides that key in every directory read after it, and the newest
                // entry always wins.
                RecordHeader current = header;
                while (current.tjx() > 0)
                {
                    data.Position = current.tjx();
                    RecordHeader previous = (RecordHeader)ReadRecord(data);
                    data.Position = previous.tjz();
                    ObjectRecord previousDirectory = (ObjectRecord)ReadRecord(data);
                    IDictionaryEnumerator previousEntries = previousDirectory.agqs.GetEnumerator();
                    while (previousEntries.MoveNext())
                    {
                        if (offsets.ContainsKey(previousEntries.Key))
                        {
                            continue;
                        }
                        data.Position = (int)previousEntries.Value;
                        // The record header is read by hand here so the type can be tested before
                        // the body is read or the key is added.
                        short version = BinaryHelper.apwy(data);
                        short type = BinaryHelper.apwy(data);
                        int length = BinaryHelper.apwz(data);
                        // Records of types 1000, 1006 and 1016 from older directories are kept
                        // only when their key is already in used; records of any other type are
                        // always kept.
                        bool isSlideRecord = type == 1000 || type == 1006 || type == 1016;
                        if (isSlideRecord && !used.ContainsKey(previousEntries.Key))
                        {
                            continue;
                        }
                        offsets.Add(previousEntries.Key, previousEntries.Value);
                        BlockItem record = ReadRecordBody(data, version, type, length);
                        record.dif((int)previousEntries.Key);
                        loaded.Add(previousEntries.Key, record);
                    }
                    // When the older header points to the same offset as the current one, the next
                    // pass would re-read the same header forever, so the walk stops with
                    // NotSupportedSink.
                    if (current.tjx() == previous.tjx())
                    {
                        throw new NotSupportedSink();
                    }
                    current = previous;
                }

                // Every loaded record except GroupRecord, SlideEntry and LinkedEntry is marked as
                // used, so records of those three types survive only if they were marked earlier.
                IDictionaryEnumerator loadedEntries = loaded.GetEnumerator();
                while (loadedEntries.MoveNext())
                {
                    object value = loadedEntries.Value;
                    if (!(value is GroupRecord) && !(value is SlideEntry) && !(value is LinkedEntry))
                    {
                        used[loadedEntries.Key] = null;
                    }
                }

                // Kept records are added in key order, and the directory and then the header go
                // last.
                foreach (DictionaryEntry entry in loaded)
                {
                    if (used.ContainsKey(entry.Key))
                    {
                        records.Add(entry.Value);
                    }
                }
                records.Add(directory);
                records.Add(header);
            }
        }
        catch (BadStructureException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new LoadException(TextLineFormatCollection.b("", 12), ex);
        }

        // If the part cannot be read for any reason, the error is logged, a default brush is built
        // from Brush2.drk, and its drm() bytes are written to a new BinaryPart added to the
        // container, so the part exists afterwards. The foreground block below does the same with
        // Brush2.drl.
        try
        {
            MemoryStream brushData = new MemoryStream(((BinaryPart)source.pvj().aslw(TextLineFormatCollection.b("", 12))).ryx());
            backgroundBrush = new Brush2(brushData);
            brushData.Close();
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
            backgroundBrush = new Brush2(new MemoryStream(Brush2.drn(Brush2.drk)));
            byte[] content = backgroundBrush.drm();
            BinaryPart part = new BinaryPart(TextLineFormatCollection.b("", 12));
            part.ryx(content);
            source.pvj().aslv(part);
        }
        try
        {
            MemoryStream brushData = new MemoryStream(((BinaryPart)source.pvj().aslw(TextLineFormatCollection.b("", 12))).ryx());
            foregroundBrush = new Brush2(brushData);
            brushData.Close();
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
            foregroundBrush = new Brush2(new MemoryStream(Brush2.drn(Brush2.drl)));
            byte[] content = foregroundBrush.drm();
            BinaryPart part = new BinaryPart(TextLineFormatCollection.b("", 12));
            part.ryx(content);
            source.pvj().aslv(part);
        }
        // pen needs both brushes, so it is built only after both blocks have set them.
        pen = new DocumentProperties(foregroundBrush, backgroundBrush);
        document = PresentationDocument2.ajxt(this, records);

        // On the FallbackRenderer path the load ends here, and none of the later structures are
        // built.
        if (adaa != null)
        {
            return;
        }

        // A failed lookup is only logged; picturesPart stays null and the chunk rebuild is
        // skipped.
        BinaryPart picturesPart = null;
        try
        {
            picturesPart = (BinaryPart)source.pvj().aslw(TextLineFormatCollection.b("", 12));
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
        }
        try
        {
            if (picturesPart != null)
            {
                GroupRecord documentRecord = document.ajyd();
                ChunkTable chunkTable = documentRecord.dkl(1035) as ChunkTable;
                if (chunkTable != null && chunkTable.pgb().asls() != null)
                {
                    MemoryStream pictureStream = new MemoryStream(picturesPart.ryx());
                    BinaryReader reader = new BinaryReader(pictureStream);
                    BinaryPartStream chunks = chunkTable.pgb().asls();
                    // offset packs the chunks one after another: each chunk's azny is set to the
                    // running offset, and its aznw is then replaced by the size of the data read.
                    // For example, if the first chunk reads to 10 and the second to 20, their azny
                    // become 0 and 10, and offset ends at 30.
                    int offset = 0;
                    for (int index = 0; index < chunks.puc().Count; index++)
                    {
                        // Each chunk has its own try, so one bad chunk is logged and the loop
                        // moves on to the next.
                        try
                        {
                            ChunkRecord chunk = chunks.puc()[index] as ChunkRecord;
                            if (chunk == null)
                            {
                                continue;
                            }
                            int start = chunk.awip().azny;
                            int size = chunk.awip().aznw;
                            // Chunks with no positive size are skipped and do not advance offset.
                            if (size <= 0)
                            {
                                continue;
                            }
                            chunk.awip().azny = offset;
                            // The read starts at the chunk's old start, which was saved before
                            // azny was overwritten.
                            pictureStream.Seek(start, SeekOrigin.Begin);
                            ChunkData chunkData = BinaryObjectReader.ptz(this, reader) as ChunkData;
                            if (chunkData == null)
                            {
                                continue;
                            }
                            chunkData.pun = offset;
                            ImagePart image = new ImagePart(this, chunkData);
                            colorScheme.rtq(image, 0);
                            // When the id read from the image differs from the one stored in the
                            // chunk's aznu, the stored id is written back into the image data.
                            Guid actual = image.adfa.puo();
                            Guid expected = new Guid(chunk.awip().aznu);
                            if (!object.Equals(actual, expected))
                            {
                                image.adfa.pup(expected);
                            }
                            chunk.awip().aznw = chunkData.__na68b412c4282555f15546cf6();
                            offset += chunk.awip().aznw;
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.aeqe(ex);
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
        }

        // The layout engine is created and gkg() run before the slides and linked entries are
        // built.
        layout2 = new LayoutEngine(this);
        layout2.gkg();

        // Each LinkedEntry becomes a Document added to aczo; when document.ajxt finds a builder
        // for its id, a SlideBindingArgs links the two. SlideEntry items are handled the same way
        // below, going into aczn.
        ArrayList linkedEntries = document.ajyb();
        for (int index = 0; index < linkedEntries.Count; index++)
        {
            Document entryDocument = new Document(this, linkedEntries[index] as LinkedEntry);
            aczo.atlk(entryDocument);
            NotesBuilder builder = document.ajxt(entryDocument.__n6b86b273ff34fce19d6b804e());
            if (builder != null)
            {
                entryDocument.__n5feceb66ffc86f38d952786c(new SlideBindingArgs(entryDocument, builder));
            }
        }

        ArrayList slideEntries = document.ajya();
        for (int index = 0; index < slideEntries.Count; index++)
        {
            GridNode slide = new GridNode(this, slideEntries[index] as SlideEntry);
            aczn.atlk(slide);
            NotesBuilder builder = document.ajxt(slide.__n6b86b273ff34fce19d6b804e());
            if (builder != null)
            {
                slide.__n5feceb66ffc86f38d952786c(new SlideBindingArgs(slide, builder));
            }
        }

        ApplyToParagraphs();
        SyncItems();
        adbv();

        // Only FontRecord items in the font table are registered with fontScheme; other items are
        // skipped.
        FontTable fonts = document.ajyd().agqw().ajzw();
        for (int index = 0; index < fonts.dki.Count; index++)
        {
            if (fonts.dki[index] is FontRecord)
            {
                fontScheme.dvu(new FontReference((FontRecord)fonts.dki[index]));
            }
        }

        NotesList notesList = rootGroup.agqx();
        // notes is the first NotesRecord found in foregroundBrush.drq(); without one the note
        // cells are left alone.
        NotesRecord notes = null;
        if (foregroundBrush.drq() != null)
        {
            foreach (DictionaryEntry entry in foregroundBrush.drq().aexo())
            {
                if (entry.Value is NotesRecord)
                {
                    notes = (NotesRecord)entry.Value;
                    break;
                }
            }
        }

        if (notesList != null && notes != null)
        {
            int noteIndex = 0;
            // noteIndex grows once per Row, filled or not, so the n-th Row pairs with the n-th
            // text record. Cells are searched from index 1, so the item at index 0 is never
            // treated as a cell.
            for (int rowIndex = 0; rowIndex < notesList.dki.Count; rowIndex++)
            {
                Row row = notesList.dki[rowIndex] as Row;
                if (row == null)
                {
                    continue;
                }
                CellValue textCell = null;
                CellValue extraCell = null;
                for (int cellIndex = 1; cellIndex < row.dki.Count; cellIndex++)
                {
                    if (!(row.dki[cellIndex] is CellValue))
                    {
                        continue;
                    }
                    CellValue cell = (CellValue)row.dki[cellIndex];
                    if (cell.dil() == 1)
                    {
                        textCell = cell;
                    }
                    else if (cell.dil() == 3)
                    {
                        extraCell = cell;
                    }
                }
                // Only rows with neither a type 1 nor a type 3 cell are filled. The text is split
                // at its first '#': "Title#More" gives a type 1 cell "Title" and a type 3 cell
                // "More", while text with no '#' gives only a type 1 cell.
                if (notes.asbz().Count > noteIndex && textCell == null && extraCell == null)
                {
                    string text = ((TextRecord)notes.asbz()[noteIndex]).asbx();
                    string extra = null;
                    if (text.IndexOf('#') >= 0)
                    {
                        int separator = text.IndexOf('#');
                        extra = text.Substring(separator + 1);
                        text = text.Substring(0, separator);
                    }
                    row.__n5feceb66ffc86f38d952786c(new CellValue(text, 1));
                    if (extra != null)
                    {
                        row.__n5feceb66ffc86f38d952786c(new CellValue(extra, 3));
                    }
                }
                noteIndex++;
            }
        }

        try
        {
            // Gathers the ids that PictureRecords reference through their type 1036
            // RecordReference, passes the count to azou, and resets to zero any non-zero aznp that
            // no picture uses. Any failure in this block is only logged.
            SortedList usedIds = new SortedList();
            for (int index = 0; index < document.dki.Count; index++)
            {
                PictureRecord picture = document.dki[index] as PictureRecord;
                if (picture == null)
                {
                    continue;
                }
                RecordReference reference = picture.dkl(1036) as RecordReference;
                if (reference == null)
                {
                    continue;
                }
                int id = reference.ayba().puj();
                usedIds[id] = null;
            }
            ColorRecordList colorRecords = document.ajyd().agqz().pgb().aslt();
            colorRecords.azou(usedIds.Count);
            for (int index = 0; index < colorRecords.azor().Count; index++)
            {
                ParagraphEntry entry = colorRecords.azor()[index] as ParagraphEntry;
                if (entry == null || entry.aznp == 0)
                {
                    continue;
                }
                if (!usedIds.ContainsKey(entry.aznp))
                {
                    entry.aznp = 0;
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLogger.aeqe(ex);
        }

        // The last objects are built once everything else is loaded; renderer takes the root's
        // type 1040 record, and adae() runs last.
        font = new ErrorHandler(this);
        layout = new LayoutBox(this);
        renderer = new Renderer((spr3449)rootGroup.dkl(1040));
        adae();
    }

    /// <summary>
    /// Reads a version, a type and a length from the current position, then the body that follows
    /// them.
    /// </summary>
    private BlockItem ReadRecord(Stream data)
    {
        short version = BinaryHelper.apwy(data);
        short type = BinaryHelper.apwy(data);
        int length = BinaryHelper.apwz(data);
        return ReadRecordBody(data, version, type, length);
    }

    private BlockItem ReadRecordBody(Stream data, short version, short type, int length)
    {
        // The length is checked before the buffer is allocated: a negative length, or one larger
        // than the bytes left, throws EndOfStreamException. For example, at position 90 of a
        // 100-byte stream, a length of 20 throws.
        if (length < 0 || length > data.Length - data.Position)
        {
            throw new EndOfStreamException();
        }
        byte[] content = new byte[length];
        data.Read(content, 0, length);
        // The body bytes go to RecordFactory.arxa together with the version, the type, a zero and
        // the length, and arxa returns the record.
        return RecordFactory.arxa(this, version, type, 0, length, content);
    }
}
