/*
 * Reads parts of a spreadsheet package's XML into shapes attached to ImageInfo entries.
 * LoadRelatedPart finds the part by the info's Id and creates or reuses a WorkbookContext2. It
 * attaches that context's shape to info, then parses the part twice with SheetXmlParser (styles,
 * then content) and records the path in themeColors.LoadedParts. If parsing leaves a RelationId,
 * LoadPartContent follows it to a target part and hands the loaded document to a nested
 * CellStyleXmlReader, merging that reader's pending items into the context. ReadElementTree calls
 * LoadRelatedPart first, so info.Shape exists before names, child elements and settings are read
 * onto it.
 */
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellStyleXmlReader
{
    /// <summary>
    /// Scans only the direct children of element, never deeper descendants.
    /// </summary>
    private void ReadNamedChildren(XmlElement element, ImageInfo info)
    {
        XmlNodeList children;
        int index;
        XmlElement child;
        string localName, attributeValue;
        children = element.ChildNodes;
        for (index = 0; index < children.Count; index++)
        {
            // The type test skips text, whitespace and comment nodes, so the cast below cannot
            // fail.
            if (children[index] is XmlElement)
            {
                child = (XmlElement)children[index];
                localName = child.LocalName;
                if (localName == RecordTableEnumerator.b("", 12))
                {
                    attributeValue = ValueFormatter.GetAttribute((XmlNode)child, RecordTableEnumerator.b("", 12));
                    if (attributeValue == RecordTableEnumerator.b("", 12))
                    {
                        if (info.GetKind() != ElementKind4.Chart)
                            continue;
                        _ = (RecordNode)info.Shape;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies the matching style child's attributes first, then turns each matching child's text
    /// into paragraphs written into the shape's options object.
    /// </summary>
    private void LoadSheetPart(XmlElement element, ImageInfo info)
    {
        CellValueSource source;
        XmlElement child, styleElement;
        bool isFirst;
        XmlNodeList children;
        int index;
        string localName;
        TextRun2 run;
        string typeface;
        bool useScheme;
        XmlTextReader reader;
        RichTextBuilder builder;
        EvaluationContext context;
        int runIndex;
        source = info.Shape.Options();
        // The style child's attributes are applied before any paragraph is written, so the
        // settings are in place when text is added.
        styleElement = ValueFormatter.FindChild((XmlNode)element, RecordTableEnumerator.b("", 10));
        if (styleElement != null)
        {
            ReadAttributes(styleElement, info);
        }
        // Cleared after the first matching child, so only the first paragraph element is read with
        // isFirst set to true.
        isFirst = true;
        children = element.ChildNodes;
        for (index = 0; index < children.Count; index++)
        {
            if (children[index] is XmlElement)
            {
                child = (XmlElement)children[index];
                localName = child.LocalName;
                if (localName == RecordTableEnumerator.b("", 10))
                {
                    builder = new RichTextBuilder();
                    reader = CreateElementReader(child);
                    // WhitespaceHandling.All keeps whitespace-only text nodes, so spaces between
                    // runs reach the builder instead of being dropped.
                    reader.WhitespaceHandling = WhitespaceHandling.All;
                    SheetXmlParser.ReadCellElements(reader, builder, isFirst);
                    // When the element produced no runs, the typeface fill-in is skipped, but
                    // WriteParagraphs below still runs.
                    if (builder.runs != null)
                    {
                        context = themeColors;
                        for (runIndex = 0; runIndex < builder.runs.Count; runIndex++)
                        {
                            run = (TextRun2)builder.runs[runIndex];
                            // A typeface is filled in only when the run has a font, that font has
                            // no typeface, it is not explicit, and the shape is a chart; failing
                            // any test moves on to the next run.
                            if (run.Font == null)
                                continue;
                            if (!string.IsNullOrEmpty(run.Font.GetTypeface()))
                                continue;
                            if (run.Font.IsExplicit())
                                continue;
                            if (info.GetKind() != ElementKind4.Chart)
                                continue;
                            useScheme = false;
                            // A null scheme leaves useScheme false; only an exact match with the
                            // compared string makes it true.
                            if (run.Font.GetScheme() != null && run.Font.GetScheme() == RecordTableEnumerator.b("", 10))
                                useScheme = true;
                            typeface = context.Theme.FontScheme.Resolve(run.Font.GetThemeKey(), useScheme);
                            // Fallback for a null result from Resolve, so SetTypeface always
                            // receives a non-null value.
                            if (typeface == null)
                                typeface = RecordTableEnumerator.b("", 10);
                            run.Font.SetTypeface(typeface);
                        }
                    }
                    builder.WriteParagraphs(source, themeColors.GetWriteOptions());
                    isFirst = false;
                }
            }
        }
    }

    /// <summary>
    /// The else-if chain handles each attribute in at most one branch. Style-name branches store
    /// the decoded name and then call ApplyDefault(false); header, footer, colour, number,
    /// visibility and style-name branches write to the shape or its options.
    /// </summary>
    private void ReadAttributes(XmlElement element, ImageInfo info)
    {
        XmlAttribute attribute;
        XmlElement child;
        CellValueSource source;
        CellStyleBuilder styleBuilder;
        XmlAttributeCollection attributes;
        int index;

        source = info.Shape.Options();
        styleBuilder = info.Shape.get_Hyperlinks();
        attributes = element.Attributes;
        for (index = 0; index < attributes.Count; index++)
        {
            attribute = attributes[index];
            if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                styleBuilder.SetTableStyle(ValueFormatter.DecodeName(attribute.Value));
                styleBuilder.ApplyDefault(false);
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                styleBuilder.SetPivotStyle(ValueFormatter.DecodeName(attribute.Value));
                styleBuilder.ApplyDefault(false);
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                styleBuilder.ApplyDefault(ValueFormatter.DecodeName(attribute.Value));
                styleBuilder.ApplyDefault(false);
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                styleBuilder.ApplyCustom(ValueFormatter.DecodeName(attribute.Value));
                styleBuilder.ApplyDefault(false);
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                // Header and footer values go through ParseHeaderFooter and are stored on the
                // shape itself, not on the options object.
                info.Shape.SetHeader(ValueFormatter.ParseHeaderFooter(attribute.Value));
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                info.Shape.SetFooter(ValueFormatter.ParseHeaderFooter(attribute.Value));
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                source.SetOption(ValueFormatter.ParseColor(attribute.Value));
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                source.SetOption(ValueFormatter.ParseNumber(attribute.Value));
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                // Visible unless the value equals the compared string exactly; a null value counts
                // as visible.
                source.IsVisible = attribute.Value == null || attribute.Value != RecordTableEnumerator.b("", 6);
            }
            else if (attribute.LocalName == RecordTableEnumerator.b("", 6))
            {
                source.SetStyleName(ValueFormatter.DecodeName(attribute.Value));
            }
        }
        // Runs after the attribute loop: if a matching child is present, ApplyCustom(true) is
        // called whatever that child contains.
        child = ValueFormatter.FindChild((XmlNode)element, RecordTableEnumerator.b("", 6));
        if (child != null)
        {
            styleBuilder.ApplyCustom(true);
        }
    }

    /// <summary>
    /// Requires partsById to hold info.Id; a missing key yields null from the Hashtable, and
    /// reading Target then throws NullReferenceException.
    /// </summary>
    private void LoadRelatedPart(ImageInfo info)
    {
        CellInfo3 entry;
        XmlTextReader reader;
        string partPath;
        WorkbookContext workbook;
        WorkbookContext2 context;
        XmlTextReader relationReader;
        SheetXmlParser parser;
        Hashtable relations;
        string relationPath;

        entry = (CellInfo3)partsById[info.Id];
        // A target that starts with the prefix loses its first character. Any other target keeps
        // only its file name behind the prefix, so any directory segments in it are dropped.
        if (entry.Target.StartsWith(RecordTableEnumerator.b("", 1)))
            partPath = entry.Target.Substring(1);
        else
            partPath = RecordTableEnumerator.b("", 1) + Path.GetFileName(entry.Target);
        reader = PackageFileOpener.OpenReader(importOptions, partPath);
        workbook = LoadContext.RootDirectory;
        // When isLoaded is set, the new context is built on the shared part context's shape
        // collection. Otherwise an embedded workbook reuses its first existing context
        // (GetItem(0)), which must already exist, and every other kind adds a new one.
        if (isLoaded)
        {
            context = new WorkbookContext2(workbook, sharedPartContext.GetShapeCollection());
            sharedPartContext.GetShapeCollection().Add(context.GetShape());
        }
        else
        {
            if (workbook.GetKind() != SheetKind.Embedded)
            {
                context = new WorkbookContext2(workbook);
                workbook.GetWorkbooks().Add(context);
            }
            else
                context = workbook.GetWorkbooks().GetItem(0);
            workbook.GetShapes().Add(context.GetShape());
        }

        // Clearing the drawing and replacing the descriptor keeps a reused context from carrying
        // state from an earlier load into this part.
        context.GetDrawing().Clear();
        context.Descriptor = new PartDescriptor();
        context.Descriptor.SourcePath = partPath;
        // info.Shape is set before Attach and before parsing; ReadElementTree relies on it being
        // set once this method returns.
        info.Shape = context.GetShape();
        info.Shape.OwningWorkbook = new ChangeHost(true);
        info.Attach();
        relations = null;
        relationPath = RecordTableEnumerator.b("", 1) + Path.GetFileName(partPath) + RecordTableEnumerator.b("", 1);
        // The relations file is optional; when the package has none, relations stays null and the
        // parser receives null.
        if (importOptions.IndexOf(relationPath, true) != -1)
        {
            relationReader = PackageFileOpener.OpenReader(importOptions, relationPath);
            relations = PartParser.ReadRelations(relationReader);
            relationReader.Close();
        }
        parser = new SheetXmlParser(LoadContext.Owner, LoadContext, context, relations);
        // Each pass opens a new reader because XmlTextReader reads forward only; styles are parsed
        // before content.
        reader = PackageFileOpener.OpenReader(importOptions, partPath);
        parser.ReadStyles(reader);
        reader.Close();
        reader = PackageFileOpener.OpenReader(importOptions, partPath);
        parser.ReadContent(reader);
        reader.Close();
        themeColors.LoadedParts.Add(partPath);
        // The descriptor was replaced above with a fresh one, so a RelationId here was set after
        // that point. Only then is the linked target part loaded.
        if (context.Descriptor.RelationId != null)
        {
            LoadPartContent(context, partPath);
        }
    }

    /// <summary>
    /// Unlike LoadRelatedPart, the relations file is opened without first checking that it exists.
    /// It must contain the descriptor's RelationId, otherwise a RecordException with
    /// ErrorCode.PartNotFound is thrown.
    /// </summary>
    private void LoadPartContent(WorkbookContext2 context, string partPath)
    {
        XmlTextReader reader;
        string targetPath, targetRelationPath;
        Hashtable relations, targetRelations;
        string fileName, directory, relationPath;
        CellStyleXmlReader partReader;
        PackagePart part;
        Stream stream;
        CellInfo3 entry;
        string relationId;
        string targetFileName;
        XmlDocument document;

        fileName = Path.GetFileName(partPath);
        // Keeps the directory with its trailing separator: for "dir/a.xml" the file name has 5
        // characters, so the first 9 - 5 = 4 characters give "dir/".
        directory = partPath.Substring(0, partPath.Length - fileName.Length);
        relationPath = directory + RecordTableEnumerator.b("", 11) + fileName + RecordTableEnumerator.b("", 11);
        reader = PackageFileOpener.OpenReader(importOptions, relationPath);
        relations = PartParser.ReadRelations(reader);
        reader.Close();
        relationId = context.Descriptor.RelationId;
        // A null or empty relations table and a missing id both throw; only the missing-id message
        // appends relationId.
        if (relations != null && relations.Count > 0)
        {
            if (relations.ContainsKey(relationId))
            {
                entry = (CellInfo3)relations[relationId];
                // The relationship target is resolved against partPath, and its own relations path
                // is built from the resolved directory and file name.
                targetPath = ValueFormatter.ResolvePath(partPath, entry.Target);
                targetFileName = Path.GetFileName(targetPath);
                directory = targetPath.Substring(0, targetPath.Length - targetFileName.Length);
                targetRelationPath = directory + RecordTableEnumerator.b("", 11) + Path.GetFileName(targetPath) + RecordTableEnumerator.b("", 11);
                context.Descriptor.TargetPath = targetPath;
                // Stays null unless the target's relations file is listed in the package; the
                // nested reader then receives null.
                targetRelations = null;
            }
            else
            {
                throw new RecordException(ErrorCode.PartNotFound,
                    relationPath + RecordTableEnumerator.b("", 11) + relationId);
            }
        }
        else
        {
            throw new RecordException(ErrorCode.PartNotFound,
                relationPath + RecordTableEnumerator.b("", 11));
        }

        if (importOptions.IndexOf(targetRelationPath, true) != -1)
        {
            reader = PackageFileOpener.OpenReader(importOptions, targetRelationPath);
            targetRelations = PartParser.ReadRelations(reader);
            reader.Close();
        }

        part = importOptions.GetPart(targetPath);
        stream = importOptions.OpenStream(part);
        // The stream is closed right after Load, since the document is held in memory from then
        // on.
        document = XmlNodeHelper.Load(stream);
        stream.Close();
        partReader = new CellStyleXmlReader(LoadContext, context, document, targetRelations, importOptions);
        // The nested reader shares LoadContext and importOptions but writes into this context; its
        // pending items are appended to the context's own list.
        partReader.ImportDocumentShapes();
        if (partReader.pendingItems.Count > 0)
        {
            context.GetPendingItems().AddRange(partReader.pendingItems);
        }
        // The target path is recorded after the source part's path, which LoadRelatedPart added
        // earlier.
        themeColors.LoadedParts.Add(targetPath);
    }

    /// <summary>
    /// For inline shapes, the name and children are read from element itself. Otherwise they are
    /// read from a matching child, and a missing child leaves root null, which fails when its child
    /// nodes are read.
    /// </summary>
    private void ReadElementTree(XmlElement element, ImageInfo info)
    {
        XmlElement child, settings, root;
        string localName, frozenValue, lockedValue;
        XmlNodeList children;
        int index;
        LoadRelatedPart(info);
        root = element;
        if (!info.IsInline)
        {
            root = ValueFormatter.FindChild((XmlNode)element, RecordTableEnumerator.b("", 18));
        }
        // Two attributes of root are read here: one becomes the shape name, the other the source
        // name on the ChangeHost created in LoadRelatedPart.
        info.Shape.set_Name(ValueFormatter.GetAttribute((XmlNode)root, RecordTableEnumerator.b("", 18)));
        info.Shape.OwningWorkbook.SourceName = ValueFormatter.GetAttribute((XmlNode)root, RecordTableEnumerator.b("", 18));
        children = root.ChildNodes;
        for (index = 0; index < children.Count; index++)
        {
            if (children[index] is XmlElement)
            {
                child = (XmlElement)children[index];
                localName = child.LocalName;
                if (localName == RecordTableEnumerator.b("", 18))
                    ReadChildren(child, info);
            }
        }
        // Settings apply only to non-inline shapes. Frozen and locked are each set only when their
        // attribute is present, and a missing settings child leaves the shape unchanged.
        if (info.IsInline)
            return;
        settings = ValueFormatter.FindChild((XmlNode)element, RecordTableEnumerator.b("", 18));
        if (settings == null)
            return;
        frozenValue = ValueFormatter.GetAttribute((XmlNode)settings, RecordTableEnumerator.b("", 18));
        if (frozenValue != null)
            info.Shape.SetFrozen(ValueFormatter.ParseFlag(frozenValue));
        lockedValue = ValueFormatter.GetAttribute((XmlNode)settings, RecordTableEnumerator.b("", 18));
        if (lockedValue == null)
            return;
        info.Shape.SetLocked(ValueFormatter.ParseFlag(lockedValue));
    }

    /// <summary>
    /// Passes each matching direct child element to ReadNamedAttributes, in document order; other
    /// children are ignored.
    /// </summary>
    private void ReadChildren(XmlElement element, ImageInfo info)
    {
        XmlNodeList children;
        int index;
        XmlElement child;
        string localName;
        children = element.ChildNodes;
        for (index = 0; index < children.Count; index++)
        {
            if (children[index] is XmlElement)
            {
                child = (XmlElement)children[index];
                localName = child.LocalName;
                if (localName == RecordTableEnumerator.b("", 11))
                    ReadNamedAttributes(child, info);
            }
        }
    }
}
