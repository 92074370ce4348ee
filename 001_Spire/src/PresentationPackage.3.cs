/*
 * Holds the parts of an Open XML presentation package and loads them. The static constructor reads
 * the embedded resource archive once, compiles the schema collections from it and loads one
 * resource entry. FindEmbeddedData later serves single resources from the same archive through a
 * cache. Opening a package runs Load, which indexes every archive entry in partsByName, assigns
 * content types, reads relationship parts, then parses each part into a document object chosen by
 * its content type before loading the main part. Later methods find, add, remove and name parts in
 * partsByName.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Represents the package that holds the parts of a presentation.
/// </summary>
internal partial class PresentationPackage
{
    /// <summary>
    /// Content type strings from the Open XML packaging format, used to recognize and label parts.
    /// </summary>
    internal const string PresentationContentType = "application/vnd.openxmlformats-officedocument.presentationml.presentation.main+xml";
    internal const string SlideMasterContentType = "application/vnd.openxmlformats-officedocument.presentationml.slideMaster+xml";
    internal const string SlideLayoutContentType = "application/vnd.openxmlformats-officedocument.presentationml.slideLayout+xml";
    internal const string NotesSlideContentType = "application/vnd.openxmlformats-officedocument.presentationml.notesSlide+xml";
    internal const string SlideContentType = "application/vnd.openxmlformats-officedocument.presentationml.slide+xml";
    internal const string RelationshipsContentType = "application/vnd.openxmlformats-package.relationships+xml";
    internal const string HandoutMasterContentType = "application/vnd.openxmlformats-officedocument.presentationml.handoutMaster+xml";
    internal const string NotesMasterContentType = "application/vnd.openxmlformats-officedocument.presentationml.notesMaster+xml";
    internal const string TableStylesContentType = "application/vnd.openxmlformats-officedocument.presentationml.tableStyles+xml";
    internal const string ThemeContentType = "application/vnd.openxmlformats-officedocument.theme+xml";
    internal const string ThemeOverrideContentType = "application/vnd.openxmlformats-officedocument.themeOverride+xml";
    internal const string CorePropertiesContentType = "application/vnd.openxmlformats-package.core-properties+xml";
    internal const string PresentationPropsContentType = "application/vnd.openxmlformats-officedocument.presentationml.presProps+xml";
    internal const string ExtendedPropertiesContentType = "application/vnd.openxmlformats-officedocument.extended-properties+xml";
    internal const string CustomPropertiesContentType = "application/vnd.openxmlformats-officedocument.custom-properties+xml";
    internal const string CommentAuthorsContentType = "application/vnd.openxmlformats-officedocument.presentationml.commentAuthors+xml";
    internal const string CommentsContentType = "application/vnd.openxmlformats-officedocument.presentationml.comments+xml";
    internal const string VmlDrawingContentType = "application/vnd.openxmlformats-officedocument.vmlDrawing";
    internal const string ChartContentType = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
    internal const string OleObjectContentType = "application/vnd.openxmlformats-officedocument.oleObject";

    internal const string TagsContentType =
        "application/vnd.openxmlformats-officedocument.presentationml.tags+xml";

    /// <summary>
    /// Media types for image and audio parts.
    /// </summary>
    internal const string JpegImageType = "image/jpeg";
    internal const string PngImageType = "image/png";
    internal const string GifImageType = "image/gif";
    internal const string TiffImageType = "image/tiff";
    internal const string EmfImageType = "image/x-emf";
    internal const string WmfImageType = "image/x-wmf";
    internal const string WavAudioType = "audio/wav";

    internal const string SpreadsheetContentType =
        "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

    internal const string ExcelContentType = "application/vnd.ms-excel";

    internal const string WordDocumentContentType =
        "application/vnd.openxmlformats-officedocument.wordprocessingml.document";

    internal const string WordContentType = "application/msword";

    internal const string PowerPointContentType = "application/vnd.ms-powerpoint";

    internal const string PresentationLegacyContentType =
        "application/vnd.openxmlformats-officedocument.presentationml.presentation";

    internal const string SlideLegacyContentType = "application/vnd.openxmlformats-officedocument.presentationml.slide";

    internal const string DiagramLayoutContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramLayout+xml";
    internal const string DiagramColorsContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramColors+xml";
    internal const string DiagramDataContentType = "application/vnd.openxmlformats-officedocument.drawingml.diagramData+xml";

    internal const string ActiveXContentType = "application/vnd.ms-office.activeX+xml";

    internal const string DiagramStyleContentType =
        "application/vnd.openxmlformats-officedocument.drawingml.diagramStyle+xml";

    internal const string DiagramDrawingContentType =
        "application/vnd.ms-office.drawingml.diagramDrawing+xml";

    internal const string ChartShapesContentType = "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml";

    /// <summary>
    /// Package name of the content types part, with the leading slash that part names use.
    /// </summary>
    internal const string ContentTypesPartName = @"/[Content_Types].xml";

    #region Schemas

    /// <summary>
    /// Prefix ComposeSchema puts in front of resource names that contain no colon before looking
    /// them up.
    /// </summary>
    internal static string s_resourceNamespace = "res/";

    /// <summary>
    /// Holds the resource name ComposeSchema handled last, so after a failure it names the schema
    /// being read.
    /// </summary>
    private static string s_contentTypeStreamName = "";
    /// <summary>
    /// Bytes of one resource entry read by the static constructor; LoadDefaultDocument parses them.
    /// </summary>
    internal static byte[] presentationPartData;

    /// <summary>
    /// A null collection makes CreateReader skip validation. That is the case for the fields the
    /// static constructor sets to null and for any collection ComposeSchema failed to build.
    /// </summary>
    private static XmlSchemaCollection mainDocumentSchema;
    private static XmlSchemaCollection partSchema;
    private static XmlSchemaCollection contentTypesSchema;
    private static XmlSchemaCollection relationshipsSchema;
    private static XmlSchemaCollection effectListSchema;
    private static XmlSchemaCollection effectListSchema2;
    private static XmlSchemaCollection effectListSchema3 = null;
    private static XmlSchemaCollection corePropertiesSchema;
    private static XmlSchemaCollection cellTextSchema;
    private static XmlSchemaCollection valueWriterSchema;
    private static XmlSchemaCollection extensionSchema;
    private static XmlSchemaCollection effectRegistrySchema;
    private static XmlSchemaCollection customSchema;
    private static XmlSchemaCollection sharedRecordSchema;
    private static XmlSchemaCollection elementFactorySchema = null;
    private static XmlSchemaCollection presetSchema = null;
    private static XmlSchemaCollection effectCollectionSchema = null;
    private static XmlSchemaCollection elementBridgeSchema = null;
    private static XmlSchemaCollection registrySchema = null;

    /// <summary>
    /// Embedded resources by name, case-insensitive; only found resources are stored, so a missing
    /// name reopens the resource archive on each lookup.
    /// </summary>
    private static readonly Hashtable embeddedCache = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// Part name to content type map of the resource archive, built on first use by
    /// FindEmbeddedData.
    /// </summary>
    internal static IDictionary externalRelations = null;
    private static Dictionary<string, int> contentTypeIndexes;

    /// <summary>
    /// Runs once before first use. Every file in the resource archive is read fully into a byte
    /// array and stored under a prefixed key. The schema collections are compiled from these
    /// arrays, with SchemaResolver resolving schema references from the same set.
    /// </summary>
    static PresentationPackage()
    {
        jp = new EffectListRecord2(null);

        SortedList resources = new SortedList();
        using (Stream resourceStream = LicenseHelper.OpenResourceStream())
        {
            using (Archive archive = Archive.Open(resourceStream))
            {
                IEnumerator entries = archive.GetEntries();
                while (entries.MoveNext())
                {
                    IResourceSource entry = (IResourceSource)entries.Current;
                    if (entry.IsDirectory())
                        continue;

                    using (Stream input = entry.OpenStream())
                    {
                        // The array is sized from the entry's reported size and filled in a loop,
                        // since Read may return fewer bytes than asked; if the stream ends early
                        // the rest stays zero.
                        byte[] data = new byte[entry.GetSize()];
                        int offset = 0;
                        while (offset < data.Length)
                        {
                            int read = input.Read(data, offset, data.Length - offset);
                            if (read == 0)
                                break;
                            offset += read;
                        }

                        // Names with this prefix lose their first five characters before the key
                        // prefix is added; other names keep their full text. SortedList.Add throws
                        // if two entries produce the same key.
                        if (entry.GetName().StartsWith(AnimationEffectCollection.b("", 6)))
                        {
                            resources.Add(AnimationEffectCollection.b("", 6) + entry.GetName().Substring(5), data);
                        }
                        else
                        {
                            resources.Add(AnimationEffectCollection.b("", 6) + entry.GetName(), data);
                        }
                    }
                }
            }
        }

        ValidationEventHandler handler = new ValidationEventHandler(ErrorHandler);
        SchemaResolver resolver = new SchemaResolver(resources);
        // These collections are set to null, so parts that use them are parsed without validation.
        corePropertiesSchema = null;
        valueWriterSchema = null;
        cellTextSchema = null;
        extensionSchema = null;
        effectRegistrySchema = null;
        contentTypesSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        relationshipsSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        mainDocumentSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        string[] partSchemaNames = { AnimationEffectCollection.b("", 6) };
        // The array overload compiles each listed name into the same collection.
        partSchema = ComposeSchema(partSchemaNames, resources, resolver, handler);
        effectListSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        effectListSchema2 = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        customSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);
        sharedRecordSchema = ComposeSchema(AnimationEffectCollection.b("", 6), resources, resolver, handler);

        // The archive is opened again to load one entry and keep its raw bytes in
        // presentationPartData.
        Stream templateStream = LicenseHelper.OpenResourceStream();
        using (Archive templateArchive = Archive.Open(templateStream))
        {
            using (Stream input = templateArchive.GetEntry(AnimationEffectCollection.b("", 6)).OpenStream())
            {
                jp.Load(input);
                presentationPartData = CachedResource.ReadSource(templateArchive, templateArchive.GetEntry(AnimationEffectCollection.b("", 6)));
            }
        }
    }

    /// <summary>
    /// Wraps a single resource name in an array for the overload below.
    /// </summary>
    private static XmlSchemaCollection ComposeSchema(string s, IDictionary h, XmlResolver resolver, ValidationEventHandler handler)
    {
        string[] embeddedName = { s };
        return ComposeSchema(embeddedName, h, resolver, handler);
    }

    /// <summary>
    /// Reads each named resource as a schema and adds it to one collection, resolving includes
    /// through resolver. Any failure is logged and null is returned, so one bad name discards the
    /// whole collection. A name with no bytes in h fails this way, because the MemoryStream
    /// constructor throws on a null array.
    /// </summary>
    private static XmlSchemaCollection ComposeSchema(string[] embeddedNameArr, IDictionary h, XmlResolver resolver, ValidationEventHandler handler)
    {
        string resource;
        XmlSchemaCollection xReturn = null;
        XmlSchemaCollection g = new XmlSchemaCollection();

        try
        {
            for (int k = 0; k < embeddedNameArr.Length; k++)
            {
                resource = embeddedNameArr[k];
                s_contentTypeStreamName = resource;

                // Names with a colon are used as given; others get the prefix, so "x.xsd" becomes
                // "res/x.xsd".
                if (resource.IndexOf(':') < 0)
                {
                    resource = s_resourceNamespace + resource;
                }

                byte[] bArr = (byte[])h[resource];
                XmlSchema schema = XmlSchema.Read(new XmlTextReader(resource, new MemoryStream(bArr, false)),
                    handler);
                g.Add(schema, resolver);
            }

            xReturn = g;
        }
        catch (Exception t)
        {
            GraphicsUtils.LogException(t);
            xReturn = null;
        }

        return xReturn;
    }

    #endregion

    /// <summary>
    /// Source of NextId; starts at 0 and only grows.
    /// </summary>
    private int counter;
    internal Archive packageContainer;
    /// <summary>
    /// All parts keyed by name, compared case-insensitively and kept sorted, so enumeration runs in
    /// name order.
    /// </summary>
    internal SortedList partsByName;
    /// <summary>
    /// Names collected during Load and removed from partsByName at its end, after which the list is
    /// set to null.
    /// </summary>
    private ArrayList removedParts;
    internal ArrayList slideLayoutItems;
    internal ArrayList slideMasterItems;
    internal ArrayList themeItems;
    internal ArrayList notesItems;
    internal ArrayList handoutItems;
    internal ArrayList chartItems;
    internal ArrayList shapeEntries;
    internal ArrayList extensionEntries;
    internal ArrayList customEntries;
    internal XmlEntryCollection presentationRelations;
    internal SchemaDocument contentTypes;
    /// <summary>
    /// Parallel arrays filled by Load: each default extension suffix and the content type at the
    /// same index.
    /// </summary>
    internal string[] partNames;
    internal string[] partUris;

    /// <summary>
    /// Initializes a new instance of the <see cref="PresentationPackage"/> class.
    /// </summary>
    public PresentationPackage()
    {
        partsByName = new SortedList(CaseInsensitiveComparer.DefaultInvariant);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PresentationPackage"/> class.
    /// </summary>
    /// <param name="toRead">The stream.</param>
    /// <param name="keep">if set to <c>true</c> the stream is read directly instead of being copied first.</param>
    public PresentationPackage(Stream toRead, bool keep)
    {
        // When keep is false the input, from its current position, is copied into a memory stream
        // that is rewound and used instead, so the archive reads only the copy.
        if (!keep)
        {
            byte[] b = new byte[4096];
            long streamLength = 0;
            if (toRead.CanSeek)
            {
                streamLength = toRead.Length - toRead.Position;
            }
            // The length only sets the initial capacity. Lengths above 32767, negative lengths and
            // non-seekable input (length 0) start from the default capacity and grow as data is
            // written.
            if (streamLength > Int16.MaxValue || streamLength < 0) streamLength = 0;

            MemoryStream copiedStream = new MemoryStream((int)streamLength);

            while (true)
            {
                int i = toRead.Read(b, 0, b.Length);
                if (i == 0)
                {
                    copiedStream.Seek(0, SeekOrigin.Begin);
                    toRead = copiedStream;
                    break;
                }
                copiedStream.Write(b, 0, i);
            }
        }

        // Both handlers wrap the error the same way, so any failure while opening or loading
        // surfaces as DocumentUnkownFormatException.
        try
        {
            this.packageContainer = Archive.Open(toRead);
            Load();
        }
        catch (UnknownFormatException e)
        {
            throw new DocumentUnkownFormatException(AnimationEffectCollection.b("", 4), e);
        }
        catch (Exception e)
        {
            throw new DocumentUnkownFormatException(AnimationEffectCollection.b("", 4), e);
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PresentationPackage"/> class.
    /// </summary>
    /// <param name="path">The path.</param>
    public PresentationPackage(string path)
    {
        // Unlike the stream constructor, failures here are not wrapped.
        packageContainer = new Archive(path);
        Load();
    }

    /// <summary>
    /// Maps each of 31 content type strings to a case number for the switch in Load. It is built on
    /// the first call and reused. Dictionary.Add throws if two strings are equal, so the keys must
    /// stay distinct.
    /// </summary>
    private static Dictionary<string, int> GetContentTypeIndexes()
    {
        if (contentTypeIndexes == null)
        {
            Dictionary<string, int> indexes = new Dictionary<string, int>(31);
            indexes.Add(AnimationEffectCollection.b("", 1), 0);
            indexes.Add(AnimationEffectCollection.b("", 1), 1);
            indexes.Add(AnimationEffectCollection.b("", 1), 2);
            indexes.Add(AnimationEffectCollection.b("", 1), 3);
            indexes.Add(AnimationEffectCollection.b("", 1), 4);
            indexes.Add(AnimationEffectCollection.b("", 1), 5);
            indexes.Add(AnimationEffectCollection.b("", 1), 6);
            indexes.Add(AnimationEffectCollection.b("", 1), 7);
            indexes.Add(AnimationEffectCollection.b("", 1), 8);
            indexes.Add(AnimationEffectCollection.b("", 1), 9);
            indexes.Add(AnimationEffectCollection.b("", 1), 10);
            indexes.Add(AnimationEffectCollection.b("", 1), 11);
            indexes.Add(AnimationEffectCollection.b("", 1), 12);
            indexes.Add(AnimationEffectCollection.b("", 1), 13);
            indexes.Add(AnimationEffectCollection.b("", 1), 14);
            indexes.Add(AnimationEffectCollection.b("", 1), 15);
            indexes.Add(AnimationEffectCollection.b("", 1), 16);
            indexes.Add(AnimationEffectCollection.b("", 1), 17);
            indexes.Add(AnimationEffectCollection.b("", 1), 18);
            indexes.Add(AnimationEffectCollection.b("", 1), 19);
            indexes.Add(AnimationEffectCollection.b("", 1), 20);
            indexes.Add(AnimationEffectCollection.b("", 1), 21);
            indexes.Add(AnimationEffectCollection.b("", 1), 22);
            indexes.Add(AnimationEffectCollection.b("", 1), 23);
            indexes.Add(AnimationEffectCollection.b("", 1), 24);
            indexes.Add(AnimationEffectCollection.b("", 1), 25);
            indexes.Add(AnimationEffectCollection.b("", 1), 26);
            indexes.Add(AnimationEffectCollection.b("", 1), 27);
            indexes.Add(AnimationEffectCollection.b("", 1), 28);
            indexes.Add(AnimationEffectCollection.b("", 1), 29);
            indexes.Add(AnimationEffectCollection.b("", 1), 30);
            contentTypeIndexes = indexes;
        }
        return contentTypeIndexes;
    }

    /// <summary>
    /// Fills partsByName, applies content types, reads relationship parts, and only then parses the
    /// typed parts. The order matters because LoadXmlPart calls GetRelations, which returns the
    /// Metadata of a part's rels entry, and that is set only in the relationship step.
    /// </summary>
    private void Load()
    {
        partsByName = new SortedList(CaseInsensitiveComparer.DefaultInvariant);
        removedParts = new ArrayList();
        foreach (IResourceSource entry in (IEnumerable)packageContainer)
        {
            if (entry.IsDirectory())
                continue;

            // SortedList.Add throws on a duplicate name, and names that differ only in case count
            // as duplicates here.
            CachedResource e = new CachedResource(entry);
            partsByName.Add(e.Source, e);
        }

        contentTypes = new SchemaDocument();
        // The content types part is parsed against its own schema and supplies the Location of
        // every other part.
        LoadXmlPart((XmlDocument)contentTypes, AnimationEffectCollection.b("", 1), contentTypesSchema);
        TaggedElement root = contentTypes.GetRoot();
        ArrayList lstFileSuffix = new ArrayList();
        ArrayList lstContentType = new ArrayList();
        foreach (XmlNode node in root)
        {
            MediaElement defaultType = node as MediaElement;
            if (defaultType == null)
                continue;

            // A default entry applies to every part whose name ends with the suffix built from its
            // extension; a later matching default overwrites an earlier one.
            string suffix = AnimationEffectCollection.b("", 1) + defaultType.GetExtension();
            lstFileSuffix.Add(suffix);
            string contentType = defaultType.GetContentType();
            lstContentType.Add(contentType);
            foreach (CachedResource item in partsByName.Values)
            {
                if (item.Source.EndsWith(suffix))
                {
                    item.Location = contentType;
                }
            }
        }
        partNames = (string[])lstFileSuffix.ToArray(typeof(string));
        partUris = (string[])lstContentType.ToArray(typeof(string));

        // Overrides run after all defaults, so a part's own override wins over its extension. The
        // override's part name must be in partsByName, since the looked-up item is used without a
        // null check.
        foreach (XmlNode node in root)
        {
            AttributeElement3 overrideType = node as AttributeElement3;
            if (overrideType == null)
                continue;

            CachedResource item = (CachedResource)partsByName[overrideType.Caption()];
            item.Location = overrideType.Description();
        }

        // This name is removed from partsByName once loading ends.
        removedParts.Add(AnimationEffectCollection.b("", 1));
        // Parts of this content type are parsed as relationship lists into Metadata.
        foreach (CachedResource item in partsByName.Values)
        {
            if (item.Location == AnimationEffectCollection.b("", 1))
            {
                item.Metadata = ReadRelations(item.Source);
            }
        }

        slideLayoutItems = new ArrayList();
        slideMasterItems = new ArrayList();
        themeItems = new ArrayList();
        notesItems = new ArrayList();
        handoutItems = new ArrayList();
        chartItems = new ArrayList();
        shapeEntries = new ArrayList();
        extensionEntries = new ArrayList();
        customEntries = new ArrayList();

        // Parts load in case-insensitive name order. A content type found in the index map picks a
        // document class and schema; matched parts continue to the next item, and only unmatched
        // ones reach the null check below.
        foreach (CachedResource item in partsByName.Values)
        {
            // A type in cases 0 to 5 that matches none of the five tests below keeps this default
            // list.
            ArrayList target = slideLayoutItems;
            string contentType = item.Location;
            int index;
            if (contentType != null && GetContentTypeIndexes().TryGetValue(contentType, out index))
            {
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                        if (contentType == AnimationEffectCollection.b("", 1))
                            target = themeItems;
                        else if (contentType == AnimationEffectCollection.b("", 1))
                            target = slideMasterItems;
                        else if (contentType == AnimationEffectCollection.b("", 1))
                            target = notesItems;
                        else if (contentType == AnimationEffectCollection.b("", 1))
                            target = handoutItems;
                        else if (contentType == AnimationEffectCollection.b("", 1))
                            target = chartItems;

                        // All six types share RegistryPart and partSchema and differ only in the
                        // list the loaded part joins.
                        RegistryPart registryPart = new RegistryPart(this);
                        LoadXmlPart((XmlDocument)registryPart, item.Source, partSchema);
                        target.Add(registryPart);
                        item.Info = registryPart;
                        continue;

                    case 6:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, effectListSchema);
                        continue;

                    case 7:
                        item.Info = new EffectListRecord2(this);
                        // Loaded with a null schema, so without validation.
                        LoadXmlPart((XmlDocument)item.Info, item.Source, null);
                        continue;

                    case 8:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, effectListSchema2);
                        continue;

                    case 9:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, effectListSchema3);
                        continue;

                    case 10:
                        kf = new CorePropertiesDocument(this);
                        item.Info = kf;
                        LoadXmlPart((XmlDocument)item.Info, item.Source, corePropertiesSchema);
                        continue;

                    case 11:
                        item.Info = new CorePropertiesDocument(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, null);
                        continue;

                    case 12:
                        kg = new CellTextPart(this);
                        item.Info = kg;
                        LoadXmlPart((XmlDocument)item.Info, item.Source, cellTextSchema);
                        continue;

                    case 13:
                        kh = new XmlValueWriter(this);
                        item.Info = kh;
                        LoadXmlPart((XmlDocument)item.Info, item.Source, valueWriterSchema);
                        continue;

                    // Only this case prepares the stream and reads layouts and masters. A failure
                    // is logged, Info is cleared and the part stays out of extensionEntries, so
                    // one bad part does not stop the package from loading.
                    case 14:
                        try
                        {
                            item.Info = new EffectListRecord2(this);
                            LoadXmlPartWithOptions((XmlDocument)item.Info, item.Source, extensionSchema, false, true, true);
                            extensionEntries.Add(item.Info);
                        }
                        catch (Exception e)
                        {
                            GraphicsUtils.LogException(e);
                            item.Info = null;
                        }
                        continue;

                    case 15:
                        item.Info = new EffectRegistryRecord(this);
                        // This case passes the content flag. While effectRegistrySchema is null,
                        // as the static constructor sets it, the loader also removes two root
                        // attributes.
                        LoadXmlPartWithOptions((XmlDocument)item.Info, item.Source, effectRegistrySchema, true, false, false);
                        continue;

                    case 16:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, customSchema);
                        customEntries.Add(item.Info);
                        continue;

                    case 17:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, sharedRecordSchema);
                        continue;

                    case 18:
                        item.Info = new EffectListRecord2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, sharedRecordSchema);
                        continue;

                    case 19:
                        item.Info = new ElementFactory2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, elementFactorySchema);
                        continue;

                    case 20:
                        item.Info = new PresetRegistry(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, presetSchema);
                        continue;

                    case 21:
                        item.Info = new EffectCollection2(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, effectCollectionSchema);
                        continue;

                    case 22:
                        item.Info = new ElementBridge(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, elementBridgeSchema);
                        continue;

                    case 23:
                        item.Info = new RecordRegistry(this);
                        LoadXmlPartWithOptions((XmlDocument)item.Info, item.Source, registrySchema, true, false, false);
                        continue;

                    case 24:
                        item.Info = new TypeRegistryPart(this);
                        LoadXmlPart((XmlDocument)item.Info, item.Source, registrySchema);
                        continue;

                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                        // Image types are not parsed; each is wrapped in a BitmapImageData with
                        // this package and collected in shapeEntries.
                        shapeEntries.Add(new BitmapImageData(item, this));
                        continue;

                    default:
                        break;
                }
            }

            // Parts that got a type from neither a default nor an override receive a fallback
            // content type.
            if (item.Location == null)
            {
                item.Location = AnimationEffectCollection.b("", 1);
            }
        }

        // GetRelations returns an empty collection when no rels part exists, so null here means
        // the rels part was found but has no Metadata.
        presentationRelations = GetRelations(AnimationEffectCollection.b("", 1));
        if (presentationRelations == null)
        {
            throw new DocumentReadException(string.Format(AnimationEffectCollection.b("", 1),
                GetRelsPartName(AnimationEffectCollection.b("", 1))));
        }

        // The main part is the target of the first relationship of this type; if there is none,
        // indexing [0] throws.
        string mainPartName = presentationRelations.FindAll(AnimationEffectCollection.b("", 1))[0].GetTarget();
        jv = new XmlPresetRegistry(this);
        LoadXmlPart((XmlDocument)jv, mainPartName, mainDocumentSchema);

        // Removal waits until here because partsByName is enumerated in the loops above.
        foreach (string name in removedParts)
        {
            partsByName.Remove(name);
        }
        removedParts = null;
    }

    #region Parse&&load

    /// <summary>
    /// Ignores validation messages, so schema mismatches never stop a load.
    /// </summary>
    private static void ErrorHandler(object sender, ValidationEventArgs e)
    {
    }

    /// <summary>
    /// Builds a part name to content type map for an archive without creating parts, applying
    /// defaults by suffix first and then overrides. Keys are "/" plus the entry name and compare
    /// case-insensitively. An archive with no content types entry yields an empty map.
    /// </summary>
    internal static IDictionary ReadPackageEntries(Archive archive)
    {
        Hashtable entries = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        IResourceSource typesEntry = archive.GetEntry(AnimationEffectCollection.b("", 1));
        if (typesEntry == null)
        {
            return entries;
        }

        SchemaDocument document = new SchemaDocument();
        Stream stream = typesEntry.OpenStream();
        try
        {
            document.Load(new XmlTextReader(stream));
        }
        finally
        {
            if (stream != null)
            {
                stream.Dispose();
            }
        }

        TaggedElement root = document.GetRoot();
        foreach (XmlNode node in root)
        {
            MediaElement defaultType = node as MediaElement;
            if (defaultType == null)
                continue;

            string suffix = AnimationEffectCollection.b("", 1) + defaultType.GetExtension();
            string contentType = defaultType.GetContentType();
            foreach (IResourceSource entry in (IEnumerable)archive)
            {
                if (entry.IsDirectory())
                    continue;

                if (entry.GetName().EndsWith(suffix))
                {
                    entries["/" + entry.GetName()] = contentType;
                }
            }
        }

        foreach (XmlNode node in root)
        {
            AttributeElement3 overrideType = node as AttributeElement3;
            if (overrideType != null)
            {
                entries[overrideType.Caption()] = overrideType.Description();
            }
        }

        return entries;
    }

    /// <summary>
    /// Returns the relationships parsed for partName's rels part, or a new empty collection if no
    /// such part exists.
    /// </summary>
    private XmlEntryCollection GetRelations(string partName)
    {
        string relsName = GetRelsPartName(partName);
        CachedResource relsPart = FindPart(relsName);
        if (relsPart == null)
        {
            return new XmlEntryCollection();
        }
        return relsPart.Metadata;
    }

    /// <summary>
    /// Parses a relationships part into entries whose targets are relative to basePath. It returns
    /// null if the archive has no such entry and wraps parse errors in DocumentReadException.
    /// </summary>
    private XmlEntryCollection ReadRelations(string partName)
    {
        Stream stream = OpenPartStream(partName);
        int index = partName.LastIndexOf('/');
        string basePath = "";
        if (index >= 0)
        {
            // Drops the last slash and the six characters before it, so
            // "/ppt/_rels/presentation.xml.rels" gives "/ppt"; the last slash must be at index 6
            // or later.
            basePath = partName.Substring(0, index - 6);
        }

        if (stream == null)
        {
            return null;
        }

        try
        {
            XmlReader reader = CreateReader(new StreamReader(stream, true), relationshipsSchema);
            XmlEntryCollection relations = new XmlEntryCollection();
            relations.ReadEntries(reader, basePath);
            return relations;
        }
        catch (Exception e)
        {
            throw new DocumentReadException(AnimationEffectCollection.b("", 19) + partName + AnimationEffectCollection.b("", 19), e);
        }
    }

    /// <summary>
    /// Gets the part.
    /// </summary>
    /// <param name="A_0">The path.</param>
    /// <returns></returns>
    internal CachedResource FindPart(string A_0)
    {
        // Returns null when no part has this name; matching ignores case.
        return (CachedResource)partsByName[A_0];
    }

    /// <summary>
    /// Adds a part.
    /// </summary>
    /// <param name="part">The part.</param>
    internal void AddPart(CachedResource part)
    {
        // Throws if a part with the same name, in any case, is already present.
        partsByName.Add(part.Source, part);
    }

    /// <summary>
    /// Deletes a part.
    /// </summary>
    /// <param name="A_0">The key.</param>
    internal void RemovePart(object A_0)
    {
        // Removing a missing key does nothing.
        if (partsByName.ContainsKey(A_0))
        {
            partsByName.Remove(A_0);
        }
    }

    /// <summary>
    /// Keeps the folder with its trailing slash and puts fixed text before and after the file name.
    /// "/ppt/slides/slide1.xml" splits into "/ppt/slides/" and "slide1.xml", and a name without a
    /// slash has an empty folder.
    /// </summary>
    internal static string GetRelsPartName(string partName)
    {
        int index = partName.LastIndexOf('/');
        string folder = "";
        string fileName = partName;
        if (index >= 0)
        {
            folder = partName.Substring(0, index + 1);
            fileName = partName.Substring(index + 1);
        }
        return folder + AnimationEffectCollection.b("", 15) + fileName + AnimationEffectCollection.b("", 15);
    }

    /// <summary>
    /// Returns a rewound copy of the archive entry in memory, or null if there is none. Archive
    /// entry names carry no leading slash, so one is stripped. Each call copies the entry again,
    /// which lets callers reopen a part after consuming a stream.
    /// </summary>
    private Stream OpenPartStream(string partName)
    {
        if (partName[0] == '/')
        {
            partName = partName.Substring(1);
        }

        IResourceSource entry = packageContainer.GetEntry(partName);
        if (entry == null)
        {
            return null;
        }

        MemoryStream stream = new MemoryStream();
        entry.CopyTo(stream);
        stream.Seek(0, SeekOrigin.Begin);
        return stream;
    }

    /// <summary>
    /// Returns a read-only stream over the cached bytes, or null if no resource has this name.
    /// </summary>
    internal static Stream GetEmbeddedStream(string A_0)
    {
        PartData x = FindEmbeddedData(A_0);
        if (x != null)
        {
            return new MemoryStream(x.Bytes, false);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns the cached array itself rather than a copy, or null.
    /// </summary>
    internal static byte[] GetEmbeddedBytes(string A_0)
    {
        PartData x = FindEmbeddedData(A_0);
        if (x != null)
        {
            return x.Bytes;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Looks the name up in embeddedCache first, and on a miss opens the resource archive and reads
    /// the entry. The content type comes from externalRelations under "/" plus the name and is null
    /// when the archive lists none.
    /// </summary>
    static private PartData FindEmbeddedData(string A_0)
    {
        PartData result = (PartData)embeddedCache[A_0];
        if (result != null)
        {
            return result;
        }

        Stream resourceStream = LicenseHelper.OpenResourceStream();
        using (Archive archive = Archive.Open(resourceStream))
        {
            IResourceSource entry = archive.GetEntry(A_0);
            if (entry != null)
            {
                if (externalRelations == null)
                {
                    externalRelations = ReadPackageEntries(archive);
                }
                result = new PartData(CachedResource.ReadSource(archive, entry), (string)externalRelations["/" + A_0]);
            }
        }

        if (result != null)
        {
            embeddedCache[A_0] = result;
        }

        return result;
    }

    #endregion

    #region properties Parts

    /// <summary>
    /// Gets the next counter value.
    /// </summary>
    /// <returns></returns>
    internal int NextId()
    {
        // The lock gives concurrent callers distinct values; the value before the increment is
        // returned, so the first call gives 0.
        int px9;
        lock (this)
        {
            px9 = counter++;
        }

        return px9;
    }

    /// <summary>
    /// Gets a new part name that is not used yet.
    /// </summary>
    /// <param name="A_0">The prefix.</param>
    /// <param name="A_1">The suffix.</param>
    /// <returns></returns>
    internal string GenerateUniquePartName(string A_0, string A_1)
    {
        string a;
        // Joins prefix, the next id, a separator and the suffix, retrying while FindPart finds
        // that name. If the counter is at 5 and that name exists, the next try uses 6. The name is
        // not reserved, so it stays free only until some part takes it.
        do
        {
            a = A_0 + NextId() + AnimationEffectCollection.b("", 14) + A_1;
        }
        while (FindPart(a) != null);
        return a;
    }

    /// <summary>
    /// Creates and adds a new part with a unique name.
    /// </summary>
    /// <param name="contentType">The content type.</param>
    /// <param name="prefix">The prefix.</param>
    /// <param name="suffix">The suffix.</param>
    /// <returns></returns>
    internal CachedResource AddNewPart(string contentType, string prefix, string suffix)
    {
        // Same search as GenerateUniquePartName with its own separator text, but here the part is
        // created, given contentType and added to partsByName.
        CachedResource part = null;
        while (part == null)
        {
            string name = prefix + NextId() + AnimationEffectCollection.b("", 2) + suffix;
            if (FindPart(name) == null)
            {
                part = new CachedResource(name);
            }
        }

        part.Location = contentType;
        AddPart(part);
        return part;
    }

    /// <summary>
    /// Adds a part taken from the embedded resources.
    /// </summary>
    /// <param name="parentUri">The folder of the embedded part.</param>
    /// <param name="path">The name of the embedded part.</param>
    /// <param name="partName">The name of the new part.</param>
    /// <returns></returns>
    internal CachedResource ResolvePart(string parentUri, string path, string partName)
    {
        // Copies an embedded resource into the package as partName, or path when partName is null.
        // Its embedded rels resource, if any, is copied too and parsed into Metadata so
        // GetRelations works for the new part. A missing resource raises AppException, and AddPart
        // throws if the name is taken.
        if (partName == null)
        {
            partName = path;
        }

        string dictKey = parentUri + path;
        PartData data = FindEmbeddedData(dictKey);
        if (data == null)
        {
            throw new AppException(string.Format(AnimationEffectCollection.b("", 4), dictKey));
        }

        CachedResource foundPart = new CachedResource(partName);
        foundPart.Data = data.Bytes;
        foundPart.Location = data.ContentType;
        AddPart(foundPart);

        PartData relsData = FindEmbeddedData(GetRelsPartName(dictKey));
        if (relsData != null)
        {
            CachedResource relsPart = new CachedResource(GetRelsPartName(partName));
            relsPart.Data = relsData.Bytes;
            relsPart.Location = relsData.ContentType;
            int index = relsPart.Source.LastIndexOf('/');
            string basePath = "";
            if (index >= 0)
            {
                // Same base path rule as ReadRelations: the last slash and the six characters
                // before it are dropped.
                basePath = relsPart.Source.Substring(0, index - 6);
            }

            relsPart.Metadata = new XmlEntryCollection();
            // Parsed without schema validation, unlike ReadRelations.
            relsPart.Metadata.ReadEntries(new XmlTextReader(new MemoryStream(relsPart.Data, false)), basePath);
            AddPart(relsPart);
        }

        return foundPart;
    }

    /// <summary>
    /// Adds the embedded resource as a part and parses it into document; null schemas skip
    /// validation.
    /// </summary>
    internal CachedResource LoadXmlPartFromPath(XmlPart document, XmlSchemaCollection schemas, string parentUri, string path, string partName)
    {
        CachedResource part = ResolvePart(parentUri, path, partName);
        LoadXmlPartWithOptions(document, part.Source, schemas, false, false, false);
        return part;
    }

    #endregion

    /// <summary>
    /// Bytes and content type of one embedded resource as kept in embeddedCache.
    /// </summary>
    private class PartData
    {
        public byte[] Bytes;
        public string ContentType;

        public PartData(byte[] bytes, string contentType)
        {
            Bytes = bytes;
            ContentType = contentType;
        }
    }
}
