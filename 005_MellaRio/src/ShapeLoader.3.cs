internal partial class ShapeLoader {
    /// <summary>
    /// Goes through the direct child elements of the element and applies three filters in turn: the
    /// child's local name, the value of one of its attributes, and whether the context's node kind
    /// is Text. Each name and value it compares against comes from RecordTableEnumerator.b with key
    /// 7.
    /// </summary>
    private void ReadConnectorElements(System.Xml.XmlElement element, ShapeContext2 context) {
        System.Xml.XmlElement child=default;
        string localName=default,attributeValue=default;
        System.Xml.XmlNodeList children; int index;
        int stringKey = 7;

        children=element.ChildNodes;
        for(index=0;index<children.Count;++index) {
            // ChildNodes also holds text, whitespace and comment nodes, so anything that is not an
            // XmlElement is skipped before the cast.
            if(!(children[index] is System.Xml.XmlElement)) continue;
            child=(System.Xml.XmlElement)children[index];
            localName=child.LocalName;
            if(localName!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) continue;
            attributeValue=CodeTranslator.GetAttributeValue(child,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            if(attributeValue!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) continue;
            if(context.GetNodeKind()!=NodeKind.Text) continue;
            _=(ArrowShape8)context.Shape;
        }
    }
    /// <summary>
    /// Builds the shape's rich text. An optional properties child is applied first through
    /// ReadTextProperties. Each matching child element is then parsed into its own
    /// RichTextSerializer. Runs that have no colour name get one from the theme palette. The runs
    /// are then written into the shape's AttributeInfo. Only the first matching child is parsed
    /// with isFirst set to true.
    /// </summary>
    private void ReadTextBody(System.Xml.XmlElement element, ShapeContext2 context) {
        bool isFirst=default;
        System.Xml.XmlNodeList children=default;
        int index=default;
        System.Xml.XmlElement child=default;
        string localName=default;
        RichTextSerializer serializer=default;
        WorkbookContext3 resolver=default;
        int runIndex=default;
        RunInfo run=default;
        string colorName=default;
        bool isThemeText=default;
        AttributeInfo attributes; System.Xml.XmlElement propertiesElement;
        System.Xml.XmlTextReader reader;
        int stringKey = 17;

        // The helper is fetched once, before the loop, so every matching child writes its runs
        // into the same AttributeInfo.
        attributes=context.Shape.GetOrCreateHelper();
        propertiesElement=CodeTranslator.FindChildElement(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        if(propertiesElement!=null) {
            // Properties are applied before any text child is read, so the border builder and the
            // shape levels are already set when the runs are written.
            ReadTextProperties(propertiesElement,context);
        }
        isFirst=true;
        children=element.ChildNodes;
        for(index=0;index<children.Count;++index) {
            if(!(children[index] is System.Xml.XmlElement)) continue;
            child=(System.Xml.XmlElement)children[index];
            localName=child.LocalName;
            if(localName!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) continue;
            // A new serializer for each child keeps one child's runs from carrying over into the
            // next child's output.
            serializer=new RichTextSerializer();
            reader=CreateXmlReader(child);
            // WhitespaceHandling.All makes the reader return every whitespace node, so spaces
            // inside text runs reach ReadSeriesCollection instead of being dropped.
            reader.WhitespaceHandling=System.Xml.WhitespaceHandling.All;
            WorksheetReader3.ReadSeriesCollection(reader,serializer,isFirst);
            if(serializer.runs!=null) {
                resolver=colorResolver;
                for(runIndex=0;runIndex<serializer.runs.Count;++runIndex) {
                    run=(RunInfo)serializer.runs[runIndex];
                    // A run is coloured only if it has a format, its colour name is null or empty,
                    // it is not automatic, and the context kind is Text. A run that already names
                    // a colour keeps that colour.
                    if(run.Format==null) continue;
                    if(!string.IsNullOrEmpty(run.Format.GetColorName())) continue;
                    if(run.Format.IsAutomatic()) continue;
                    if(context.GetNodeKind()!=NodeKind.Text) continue;
                    colorName=string.Empty;
                    isThemeText=false;
                    // A null theme name leaves isThemeText false. The flag is true only when the
                    // theme name equals the looked-up string.
                    if(run.Format.GetThemeName()!=null&&run.Format.GetThemeName()==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                        isThemeText=true;
                    }
                    // The palette maps the run's colour index and the theme flag to a name. When
                    // it returns null, a fixed fallback string from RecordTableEnumerator.b is
                    // stored instead, so the run always ends with a non-null colour name.
                    colorName=resolver.Theme.Palette.ResolveColorName(run.Format.GetColorIndex(),isThemeText);
                    if(colorName==null) {
                        colorName=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                    }
                    run.Format.SetColorName(colorName);
                }
            }
            // WriteSheet runs even when serializer.runs is null, with the output context taken
            // from colorResolver.
            serializer.WriteSheet(attributes,colorResolver.GetOutputContext());
            // After the first matching child, later children are parsed with isFirst set to false.
            isFirst=false;
        }
    }
    /// <summary>
    /// Goes through the element's attributes in document order and dispatches each one by its local
    /// name. Because the tests form an if/else chain, each attribute runs at most one branch, the
    /// first that matches. Boolean flags go to the BorderBuilder, levels go to the shape, and value
    /// kind, visibility and lock go to the AttributeInfo. After the loop, the presence of one
    /// particular child element turns shadow on.
    /// </summary>
    private void ReadTextProperties(System.Xml.XmlElement element, ShapeContext2 context) {
        System.Xml.XmlAttribute attribute=default;
        System.Xml.XmlElement child=default;
        AttributeInfo info; BorderBuilder builder; System.Xml.XmlAttributeCollection attributes; int index;
        int stringKey = 13;

        info=context.Shape.GetOrCreateHelper();
        builder=context.Shape.GetBorderBuilder();
        attributes=element.Attributes;
        {
            for(index=0;index<attributes.Count;++index) {
                attribute=attributes[index];
                // Every branch that sets a border flag then calls SetInherited(false), so an
                // explicit flag leaves the builder with its inherited flag cleared.
                if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    builder.SetOutline(CodeTranslator.ParseBoolean(attribute.Value));
                    builder.SetInherited(false);
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    builder.SetStrike(CodeTranslator.ParseBoolean(attribute.Value));
                    builder.SetInherited(false);
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    builder.SetInherited(CodeTranslator.ParseBoolean(attribute.Value));
                    builder.SetInherited(false);
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    builder.SetShadow(CodeTranslator.ParseBoolean(attribute.Value));
                    builder.SetInherited(false);
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    context.Shape.SetVerticalLevel(CodeTranslator.ParseLevel(attribute.Value));
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    context.Shape.SetHorizonmiteTro(CodeTranslator.ParseLevel(attribute.Value));
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    // This branch and the next both write SetValueKind, each with its own parser.
                    // If both attributes are present, the one that comes later in attribute order
                    // wins.
                    info.SetValueKind(CodeTranslator.ParseValueKind(attribute.Value));
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    info.SetValueKind(CodeTranslator.ParseAlternateValueKind(attribute.Value));
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    // Visible becomes false only when the value equals the looked-up string. Any
                    // other value, including an empty one, makes it true.
                    bool isVisible=attribute.Value!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
                    info.Visible=isVisible;
                }
                else if(attribute.LocalName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    info.SetLocked(CodeTranslator.ParseBoolean(attribute.Value));
                }
            }
        }
        // Only the presence of this child matters, not its content. Because it is checked after
        // the attribute loop, it overrides a shadow value of false set by an attribute.
        child=CodeTranslator.FindChildElement(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        if(child!=null) {
            builder.SetShadow(true);
        }
    }
    /// <summary>
    /// Loads the sheet part referenced by context.PartId from avim into a WorkbookContext2 and
    /// makes that context's shape the current shape. It reads the sheet's optional relationships,
    /// then parses the part in two passes, columns first and then the body. It registers the part
    /// path with colorResolver's part registry. If the link ends up with a title, it also loads the
    /// sheet's drawing part.
    /// </summary>
    private void LoadLinkedSheet(ShapeContext2 context) {
        WorkbookContext2 sheetContext=default;
        Worksheet2 rootSheet=default;
        System.Collections.Hashtable relations=default;
        string relationsPath=default;
        PartInfo part; System.Xml.XmlTextReader reader; string partPath; System.Xml.XmlTextReader relationsReader; WorksheetReader3 sheetReader;
        int stringKey = 5;

        part=(PartInfo)avim[context.PartId];
        reader=null;
        partPath=null;
        // A target that starts with the looked-up prefix loses its first character. Any other
        // target is rebuilt as that string plus the target's file name, which drops the target's
        // own directories: a target "x/y/z.xml" becomes the string followed by "z.xml".
        if(part.Target.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey))) {
            partPath=part.Target.Substring(1);
        }
        else {
            partPath=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)+System.IO.Path.GetFileName(part.Target);
        }
        reader=PackageStreams.OpenReader(avit,partPath);
        reader.Close();
        sheetContext=null;
        rootSheet=avir.RootNode;
        // When avin is set, the new context is bound to avis's shape list and its shape is added
        // there. Otherwise a chart root sheet reuses its first context, so Get(0) needs one to
        // exist, and any other root gets a new context that is added to the root's contexts.
        if(avin) {
            sheetContext=new WorkbookContext2(rootSheet,avis.GetShapes());
            avis.GetShapes().Add((DrawingShape)sheetContext.GetShape());
        }
        else {
            if(rootSheet.GetKind()==SheetKind2.Chart) {
                sheetContext=rootSheet.GetContexts().Get(0);
            }
            else {
                sheetContext=new WorkbookContext2(rootSheet);
                rootSheet.GetContexts().Add(sheetContext);
            }
            rootSheet.GetShapes().Add((DrawingShape)sheetContext.GetShape());
        }
        // The cache is cleared and a new SearchableList is assigned on every load, so link state
        // from an earlier load of the same context does not carry over. The prefix holds the
        // resolved part path.
        sheetContext.GetCache().Clear();
        sheetContext.Link=new SearchableList();
        sheetContext.Link.prefix=partPath;
        // context.Shape is replaced before Attach, so Attach and any caller such as
        // ReadEmbeddedSheet work on the linked sheet's shape, not the original one.
        context.Shape=sheetContext.GetShape();
        context.Shape.Anchor=new LinkInfo(true);
        context.Attach();
        relations=null;
        relationsPath=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)+System.IO.Path.GetFileName(partPath)+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        // The relationships part is optional. When it is absent, relations stays null and
        // WorksheetReader3 receives null.
        if(avit.IndexOf(relationsPath,true)!=-1) {
            relationsReader=PackageStreams.OpenReader(avit,relationsPath);
            relations=XmlEntryReader.ReadEntryTable(relationsReader);
            relationsReader.Close();
        }
        sheetReader=new WorksheetReader3(avir.Owner,avir,sheetContext,relations);
        // XmlTextReader is forward-only, so each pass opens a fresh reader. The columns pass
        // completes before the body pass starts.
        reader=PackageStreams.OpenReader(avit,partPath);
        sheetReader.ReadColumnsSection(reader);
        reader.Close();
        reader=PackageStreams.OpenReader(avit,partPath);
        sheetReader.ReadWorksheetBody(reader);
        reader.Close();
        colorResolver.PartRegistry.Register(partPath);
        // If the link has a title after the body is read, that title is used as the relationship
        // id of the sheet's drawing.
        if(sheetContext.Link.title!=null) {
            LoadDrawingPart(sheetContext,partPath);
        }
    }
    /// <summary>
    /// Locates and loads the drawing attached to a sheet. It builds the sheet's relationships path
    /// from the sheet's directory and file name and requires the link title to be a key in it. It
    /// resolves the drawing target relative to the sheet and reads the drawing's optional
    /// relationships. A nested ShapeLoader then processes the drawing XML, and the shapes it
    /// collects are appended to the sheet context.
    /// </summary>
    private void LoadDrawingPart(WorkbookContext2 sheetContext, string sheetPath) {
        string drawingPath=default,drawingRelationsPath=default;
        System.Collections.Hashtable drawingRelations=default;
        ShapeLoader loader=default;
        string fileName; string directory; string relationsPath; System.Xml.XmlTextReader reader; System.Collections.Hashtable relations; string relationId; PartInfo part; string drawingFileName; ArchiveEntry entry; System.IO.Stream stream; System.Xml.XmlDocument document;
        int stringKey = 3;

        fileName=System.IO.Path.GetFileName(sheetPath);
        // Removing the file name's length keeps the trailing separator: "a/b/s.xml" gives the
        // directory "a/b/", and the relationships path is built onto it.
        directory=sheetPath.Substring(0,sheetPath.Length-fileName.Length);
        relationsPath=directory+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)+fileName+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        reader=PackageStreams.OpenReader(avit,relationsPath);
        relations=XmlEntryReader.ReadEntryTable(reader);
        reader.Close();
        relationId=sheetContext.Link.title;
        // Unlike the drawing's own relationships, the sheet's relationships are mandatory. A null
        // or empty table, or a missing id, throws FormulaException with PartNotFound and the path
        // in the message.
        if(relations==null||relations.Count==0) {
            throw new FormulaException(ErrorCode3.PartNotFound,relationsPath+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        if(!relations.ContainsKey(relationId)) {
            throw new FormulaException(ErrorCode3.PartNotFound,relationsPath+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)+relationId);
        }
        part=(PartInfo)relations[relationId];
        drawingPath=CodeTranslator.ResolveTargetPath(sheetPath,part.Target);
        drawingFileName=System.IO.Path.GetFileName(drawingPath);
        directory=drawingPath.Substring(0,drawingPath.Length-drawingFileName.Length);
        drawingRelationsPath=directory+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)+System.IO.Path.GetFileName(drawingPath)+MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey);
        // The resolved drawing path is stored on the link before the drawing is parsed.
        sheetContext.Link.suffix=drawingPath;
        drawingRelations=null;
        if(avit.IndexOf(drawingRelationsPath,true)!=-1) {
            reader=PackageStreams.OpenReader(avit,drawingRelationsPath);
            drawingRelations=XmlEntryReader.ReadEntryTable(reader);
            reader.Close();
        }
        entry=avit.GetEntry(drawingPath);
        stream=avit.OpenStream(entry);
        document=XmlHelper2.LoadDocument(stream);
        stream.Close();
        // The nested loader shares avir and avit, but it gets the sheet context and the drawing's
        // relationships, which may be null. Its avip list is copied only when it holds at least
        // one item.
        loader=new ShapeLoader(avir,sheetContext,document,drawingRelations,avit);
        loader.ProcessDocumentElements();
        if(loader.avip.Count>0) {
            sheetContext.GetEmbeddedShapes().AddRange(loader.avip);
        }
        // Registration happens only after the drawing is processed. An exception thrown earlier
        // leaves the drawing path unregistered.
        colorResolver.PartRegistry.Register(drawingPath);
    }
    /// <summary>
    /// Loads the linked sheet first, which replaces context.Shape, then reads the name and anchor
    /// address from a source element. For an inline context the source is the element itself;
    /// otherwise it is a named child. Matching children of the source go to ReadChildContent.
    /// Non-inline contexts also take their width and right measures from an extent child.
    /// </summary>
    private void ReadEmbeddedSheet(System.Xml.XmlElement element, ShapeContext2 context) {
        System.Xml.XmlNodeList children=default;
        int index=default;
        System.Xml.XmlElement child=default;
        string localName=default;
        System.Xml.XmlElement extentElement=default;
        string firstValue=default,secondValue=default;
        System.Xml.XmlElement source;
        int stringKey = 12;

        LoadLinkedSheet(context);
        source=element;
        if(!context.IsInline) {
            source=CodeTranslator.FindChildElement(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }
        context.Shape.SetName(CodeTranslator.GetAttributeValue(source,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)));
        context.Shape.Anchor.Address=CodeTranslator.GetAttributeValue(source,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        children=source.ChildNodes;
        {
            for(index=0;index<children.Count;++index) {
                if(!(children[index] is System.Xml.XmlElement)) continue;
                child=(System.Xml.XmlElement)children[index];
                localName=child.LocalName;
                if(localName==MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) {
                    ReadChildContent(child,context);
                }
            }
        }
        if(!context.IsInline) {
            extentElement=CodeTranslator.FindChildElement(element,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
            if(extentElement!=null) {
                firstValue=CodeTranslator.GetAttributeValue(extentElement,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                // Each measure is applied only when its attribute is present. A missing attribute
                // leaves the shape's current value unchanged.
                if(firstValue!=null) {
                    context.Shape.SetWidthChecked(CodeTranslator.ParseMeasure(firstValue));
                }
                secondValue=CodeTranslator.GetAttributeValue(extentElement,MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
                if(secondValue!=null) {
                    context.Shape.SetRightPixels(CodeTranslator.ParseMeasure(secondValue));
                }
            }
        }
    }
    /// <summary>
    /// Passes each direct child element whose local name matches the looked-up string to
    /// ReadElementContent, in document order, and skips non-element nodes.
    /// </summary>
    private void ReadChildContent(System.Xml.XmlElement element, ShapeContext2 context) {
        System.Xml.XmlElement child=default;
        string localName=default;
        System.Xml.XmlNodeList children; int index;
        int stringKey = 14;

        children=element.ChildNodes;
        for(index=0;index<children.Count;++index) {
            if(!(children[index] is System.Xml.XmlElement)) continue;
            child=(System.Xml.XmlElement)children[index];
            localName=child.LocalName;
            if(localName!=MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey)) continue;
            ReadElementContent(child,context);
        }
    }
}
