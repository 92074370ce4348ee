/*
 * Writes a presentation package into the save context's archive, building a minimal package first
 * when no main document exists yet. It notifies every slide, layout, master, notes master and
 * handout master before saving. It refreshes the app, core and custom property parts from the
 * document properties and rebuilds the main document XML. It then assigns archive entry names and
 * collects the parts reachable from the package relationships. Finally it writes a content-types
 * entry, writes each named part's bytes, and releases every loaded part document.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class PresentationLoader
{
    #region 应用程序之保存处理

    /// <summary>
    /// 保存文档与组件处理
    /// </summary>
    /// <param name="context">包保存器</param>
    /// <param name="format">文档格式</param>
    internal void WriteDocumentParts(SaveContext context, RenderPriority format)
    {
        // A null main document means the package has no structure yet, so the root part, main
        // document, property parts and default relations are all created here before anything is
        // written.
        if (mainDocument == null)
        {
            PartEntry rootPart = new PartEntry(AllowedFormatType.NormalizePath(TextLineFormatCollection.b("", 10)));
            ChildCollection rootRelationships = new ChildCollection();
            package.Relationships = rootRelationships;
            // The root part and the package share one relationship collection object, so
            // relationships added later through package.Relationships belong to the root part too.
            rootPart.Relationships = rootRelationships;
            rootPart.ContentType = TextLineFormatCollection.b("", 10);
            package.Add(rootPart);
            // The new main document is stored in both the field and the package, and its root
            // element is cached because every XML write below targets it.
            TextBodyEntry document = new TextBodyEntry(package);
            mainDocument = document;
            package.MainDocument = document;
            package.Add(mainDocument, null, TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            rootElement = mainDocument.GetRootElement();
            package.Relationships.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
            package.CoreProperties = new BulletEntry(package);
            package.Add(package.CoreProperties, null, TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            package.Relationships.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
            package.AppProperties = new ElementRegistry(package);
            package.Add(package.AppProperties, null, TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            package.Relationships.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
            // GuidMap.ContentPart is replaced with a part bound to this new package before being
            // added, and GuidMap.Save writes through GuidMap later in this method.
            GuidMap.ContentPart = new PartContent(package);
            package.Add(GuidMap.ContentPart, null, TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            // The main document receives three relations here, with a default part added between
            // each pair.
            mainDocument.Relations.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
            package.AddDefaultPart(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            mainDocument.Relations.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
            package.AddDefaultPart(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), null);
            mainDocument.Relations.Add(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));
        }

        // The thumbnail is created before the pre-save notifications and before any part names are
        // registered.
        CreateThumbnail();

        //幻灯片事件触发
        foreach (SlideContext slide in slides)
            slide.PresentationBeforeSave(context);
        // Layouts in layoutSlides are notified in this loop, and the layouts held by each master
        // are notified again in the master loop below.
        foreach (ActiveSlide slide in layoutSlides)
            slide.PresentationBeforeSave(context);
        foreach (MasterSlide master in masterSlides)
        {
            master.PresentationBeforeSave(context);
            foreach (ActiveSlide layout in master.Layouts)
                layout.PresentationBeforeSave(context);
        }
        // The notes and handout masters are optional, so each is notified only when present.
        if (notesMaster != null)
            notesMaster.PresentationBeforeSave(context);
        if (handoutMaster != null)
            handoutMaster.PresentationBeforeSave(context);

        // Every element added to the root below uses this namespace, so new children match the
        // root's namespace. The app properties are reset and, like the core properties, refilled
        // from the current document properties before the custom properties are handled.
        string namespaceUri = rootElement.NamespaceURI;

        package.AppProperties.Reset();
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.Template, GetDocumentProperties().GetTemplate());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.Manager, GetDocumentProperties().GetManager());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.Company, GetDocumentProperties().GetCompany());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.HyperlinkBase, GetDocumentProperties().GetHyperlinkBase());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.TotalTime, GetDocumentProperties().GetTotalTime());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.Application, GetDocumentProperties().GetApplication());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.AppVersion, GetDocumentProperties().GetAppVersion());
        package.AppProperties.SetProperty(ElementRegistry.PropertyId.PresentationFormat, GetDocumentProperties().GetPresentationFormat());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Title, GetDocumentProperties().GetTitle());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Subject, GetDocumentProperties().GetSubject());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Author, GetDocumentProperties().GetAuthor());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Keywords, GetDocumentProperties().GetKeywords());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Comments, GetDocumentProperties().GetComments());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Category, GetDocumentProperties().GetCategory());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.ContentStatus, GetDocumentProperties().GetContentStatus());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.Identifier, GetDocumentProperties().GetIdentifier());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.CreatedTime, GetDocumentProperties().GetCreatedTime());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.LastSavedTime, GetDocumentProperties().GetLastSavedTime());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.LastSavedBy, GetDocumentProperties().GetLastSavedBy());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.LastPrinted, GetDocumentProperties().GetLastPrinted());
        package.CoreProperties.SetProperty(BulletEntry.PropertyId.RevisionNumber, GetDocumentProperties().GetRevisionNumber());

        // With no custom properties, only the root relationship to an existing custom part is
        // removed. That part is then not reached when referenced parts are collected below, unless
        // another relationship leads to it, so it is not written.
        if (GetDocumentProperties().CustomProperties.Count == 0)
        {
            if (package.CustomProperties != null)
                package.Relationships.Remove(TextLineFormatCollection.b("", 10));
        }
        else
        {
            // The custom properties part is created only once, and its entry name is registered
            // immediately because the later registration passes do not cover it.
            if (package.CustomProperties == null)
            {
                package.CustomProperties = new ConfigDocument(package);
                package.CustomProperties.WriteDeclaration();
                PartEntry customPart = new PartEntry(TextLineFormatCollection.b("", 10));
                context.RegisterPart(customPart.Path, TextLineFormatCollection.b("", 10));
                customPart.Document = package.CustomProperties;
                customPart.ContentType = TextLineFormatCollection.b("", 10);
                package.Relationships.Add(TextLineFormatCollection.b("", 10), customPart.Path);
                package.Add(customPart);
            }
            package.CustomProperties.Finish();
            // Custom values are numbered from 2 upward in enumeration order, so three properties
            // get indices 2, 3 and 4. Finish is called on both new and existing parts before any
            // value is written.
            int index = 2;
            foreach (DictionaryEntry entry in GetDocumentProperties().CustomProperties)
                package.CustomProperties.WriteValue(index++, (string)entry.Key, entry.Value);
        }

        // Matching comments are gathered first and removed afterwards, because removing nodes
        // while enumerating ChildNodes would disturb the enumeration.
        ArrayList staleComments = new ArrayList();
        foreach (XmlNode node in mainDocument.ChildNodes)
        {
            XmlComment comment = node as XmlComment;
            if (comment != null)
            {
                // A comment is treated as stale when its text contains any of the generator
                // markers.
                foreach (string marker in generatorMarkers)
                {
                    if (comment.InnerText.IndexOf(marker) >= 0)
                        staleComments.Add(comment);
                }
            }
        }
        foreach (XmlNode comment in staleComments)
            mainDocument.RemoveChild(comment);
        // A single fresh comment made of the first marker and the calling assembly's version is
        // placed directly before the root element.
        mainDocument.InsertBefore(mainDocument.CreateComment(generatorMarkers[0] + Assembly.GetCallingAssembly().GetName().Version), rootElement);
        // The root element is prepared before any child is added, and the order of the AddElement
        // calls below sets the order of the children: masters, notes master, handout master,
        // slides, then the remaining sections.
        rootElement.Prepare();

        // The master list is emitted only when masters exist. Each entry gets its extension list,
        // a new main-document relationship to the master's part, that relationship's id as an
        // attribute, and the master's SlideID.
        if (masterSlides.Count > 0)
        {
            ElementNode masterList = rootElement.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            foreach (ActiveSlide master in masterSlides)
            {
                ElementNode masterEntry = masterList.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
                master.SlideListEntryExtList.AppendTo(masterEntry);
                PropertyEntry masterRelationship = mainDocument.GetRelationships().Add(TextLineFormatCollection.b("", 10), master.SlideDocument.Part.Path);
                masterEntry.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), masterRelationship.GetId());
                masterEntry.WriteNumber(TextLineFormatCollection.b("", 10), "", master.SlideID, 0L);
            }
        }

        // Unlike the master, handout and slide entries, the notes master entry gets no SlideID
        // number.
        if (notesMaster != null)
        {
            ElementNode notesList = rootElement.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            ElementNode notesEntry = notesList.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            notesMaster.SlideListEntryExtList.AppendTo(notesEntry);
            PropertyEntry notesRelationship = mainDocument.GetRelationships().Add(TextLineFormatCollection.b("", 10), notesMaster.SlideDocument.Part.Path);
            notesEntry.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), notesRelationship.GetId());
        }

        if (handoutMaster != null)
        {
            ElementNode handoutList = rootElement.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            ElementNode handoutEntry = handoutList.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            handoutMaster.SlideListEntryExtList.AppendTo(handoutEntry);
            PropertyEntry handoutRelationship = mainDocument.GetRelationships().Add(TextLineFormatCollection.b("", 10), handoutMaster.SlideDocument.Part.Path);
            handoutEntry.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), handoutRelationship.GetId());
            handoutEntry.WriteNumber(TextLineFormatCollection.b("", 10), "", handoutMaster.SlideID, 0L);
        }

        // Each slide entry is built the same way as a master entry, and a relationship is added
        // per slide pointing at its part path.
        if (slides.Count > 0)
        {
            ElementNode slideList = rootElement.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            foreach (ActiveSlide slide in slides)
            {
                ElementNode slideEntry = slideList.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
                slide.SlideListEntryExtList.AppendTo(slideEntry);
                PropertyEntry slideRelationship = mainDocument.GetRelationships().Add(TextLineFormatCollection.b("", 10), slide.SlideDocument.Part.Path);
                slideEntry.SetAttribute(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10), slideRelationship.GetId());
                slideEntry.WriteNumber(TextLineFormatCollection.b("", 10), "", slide.SlideID, 0L);
            }
        }

        // Tags are saved through the package and context, while custom shows are written into the
        // root element.
        tagStore.Save(package, context);
        customShows.WriteTo(rootElement);

        // A NaN width marks the slide size as unset, and then no size element is written. Height
        // is written only together with width.
        if (!float.IsNaN(slideSize.Width))
        {
            ElementNode sizeElement = rootElement.AddElement(TextLineFormatCollection.b("", 10), namespaceUri);
            sizeElement.WriteNumber(TextLineFormatCollection.b("", 10), "", slideSize.Width, double.NaN);
            sizeElement.WriteNumber(TextLineFormatCollection.b("", 10), "", slideSize.Height, double.NaN);
        }

        notesSize.WriteTo(rootElement);
        smartTags.WriteTo(rootElement);
        embeddedFonts.WriteTo(rootElement);
        NotesStyles.WriteTo(rootElement);
        ExternalLinks.WriteTo(rootElement);
        HandoutStyles.WriteTo(rootElement);
        DefaultTextStyle.WriteTo(rootElement, TextLineFormatCollection.b("", 10), namespaceUri);
        modifyVerifier.WriteTo(rootElement, TextLineFormatCollection.b("", 10), namespaceUri);
        extensionList.WriteTo(rootElement);

        // Zoom is stored scaled by 100, so a serverZoom of 0.5 is written as 50. The second
        // argument on each of these writes is the value paired with the field, for example 1 for
        // the first slide number.
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", serverZoom * 100f, 50f);
        rootElement.WriteNumber(TextLineFormatCollection.b("", 10), "", firstSlideNumber, 1);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", isSaved, true);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", isEncrypted, false);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", isReadOnly, false);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", isCompressed, false);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", strictFirstAndLastChars, true);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", HasThumbnail, false);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", IsStrict, false);
        rootElement.WriteAttribute(TextLineFormatCollection.b("", 10), "", IsValidated, true);
        rootElement.WriteNumber(TextLineFormatCollection.b("", 10), "", SaveVersion, 1);

        // These three counters are 1-based and independent. The comment counter advances only for
        // slides with comments, and the notes counter only for slides with notes. With three
        // slides where only the second has comments, the slides get 1, 2 and 3, and that slide's
        // comments get 1.
        int slideIndex = 1;
        int commentIndex = 1;
        int notesIndex = 1;
        foreach (SlideContext slide in slides)
        {
            if (slide.CommentCount() > 0)
                context.RegisterPart(slide.CommentsPart.Path, string.Concat(TextLineFormatCollection.b("", 10), commentIndex++, TextLineFormatCollection.b("", 10)));
            context.RegisterPart(slide.SlideDocument.Part.Path, string.Concat(TextLineFormatCollection.b("", 10), slideIndex++, TextLineFormatCollection.b("", 10)));
            if (slide.GetNotesSlide() != null)
                context.RegisterPart(slide.GetNotesSlide().SlideDocument.Part.Path, string.Concat(TextLineFormatCollection.b("", 10), notesIndex++, TextLineFormatCollection.b("", 10)));
        }

        // The layout counter is not reset per master, so a master with 2 layouts followed by one
        // with 3 numbers the layouts 1 through 5.
        int masterIndex = 1;
        int layoutIndex = 1;
        foreach (MasterSlide master in masterSlides)
        {
            context.RegisterPart(master.SlideDocument.Part.Path, string.Concat(TextLineFormatCollection.b("", 10), masterIndex++, TextLineFormatCollection.b("", 10)));
            foreach (ActiveSlide layout in master.Layouts)
                context.RegisterPart(layout.SlideDocument.Part.Path, string.Concat(TextLineFormatCollection.b("", 10), layoutIndex++, TextLineFormatCollection.b("", 10)));
        }

        if (notesMaster != null)
            context.RegisterPart(notesMaster.SlideDocument.Part.Path, TextLineFormatCollection.b("", 10));
        if (handoutMaster != null)
            context.RegisterPart(handoutMaster.SlideDocument.Part.Path, TextLineFormatCollection.b("", 10));

        // Parts are keyed by the part object itself. The package root is seeded first so it is
        // always included, and then everything reachable from the package relationships is added.
        Hashtable referencedParts = new Hashtable(package.Parts.Count);
        PartEntry packageRoot = package.GetPart(AllowedFormatType.NormalizePath(TextLineFormatCollection.b("", 10)));
        referencedParts.Add(packageRoot, packageRoot);
        CollectReferencedEntries(package, package.Relationships, referencedParts);

        // Only the three macro formats enable macros, and every relationship of the matched type
        // is flagged and registered with that same flag.
        bool macroEnabled = format == RenderPriority.MacroPresentation
            || format == RenderPriority.MacroShow
            || format == RenderPriority.MacroTemplate;
        PropertyEntry[] macroRelationships = mainDocument.GetRelationships().FindByType(TextLineFormatCollection.b("", 10));
        for (int index = 0; index < macroRelationships.Length; index++)
        {
            macroRelationships[index].SetMacroEnabled(macroEnabled);
            context.RegisterPart(macroRelationships[index].GetTarget(), macroEnabled);
        }

        // An image is named only when its part is among the reachable parts, and the counter
        // advances only for named images, so the numbers have no gaps. The extension comes from
        // the part's content type.
        int imageIndex = 1;
        foreach (EmbeddedImage image in embeddedImages)
        {
            if (image.Part != null && referencedParts.Contains(image.Part))
                context.RegisterPart(image.Part.Path, string.Format(TextLineFormatCollection.b("", 10), imageIndex++, EmbedImageList.GetExtension(image.Part.ContentType)));
        }

        GuidMap.Save(context);

        // A theme relationship is added when a default theme exists and removed otherwise, so the
        // main document never keeps a stale theme relationship.
        if (DefaultTheme != null)
        {
            DefaultTheme.Prepare();
            mainDocument.GetRelationships().Add(TextLineFormatCollection.b("", 10), DefaultTheme.PartName, TriState.Null);
        }
        else
        {
            mainDocument.GetRelationships().Remove(TextLineFormatCollection.b("", 10));
        }

        // The comment authors are serialized into the target of the first relationship of the
        // matching type. Nothing is written when no such relationship exists.
        if (commentAuthors != null)
        {
            PropertyEntry[] authorRelationships = mainDocument.GetRelationships().FindByType(TextLineFormatCollection.b("", 10));
            if (authorRelationships.Length > 0)
            {
                PartEntry authorsPart = package.GetPart(authorRelationships[0].GetTarget());
                using (MemoryStream buffer = new MemoryStream())
                {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    // The output uses UTF-8 without a byte-order mark and is indented.
                    settings.Encoding = new UTF8Encoding(false);
                    settings.Indent = true;
                    using (XmlWriter writer = XmlWriter.Create(buffer, settings))
                    {
                        writer.WriteStartDocument();
                        commentAuthors.WriteXml("", writer, TextLineFormatCollection.b("", 10));
                        writer.WriteEndDocument();
                        // The writer is flushed before the buffer is read, because output still
                        // held in the writer would otherwise be missing from the bytes.
                        writer.Flush();
                        authorsPart.Data = buffer.ToArray();
                        // When the part also has a loaded document, its InnerXml is replaced as
                        // well, because the later write prefers Document over Data.
                        if (authorsPart.Document != null)
                            authorsPart.Document.InnerXml = Encoding.UTF8.GetString(buffer.ToArray());
                    }
                }
            }
        }

        // This 64 KiB buffer is reused for every part copied from a source stream.
        byte[] copyBuffer = new byte[65536];
        ArrayList namedParts = new ArrayList(package.Parts.Count);
        int primaryIndex = 1;
        int secondaryIndex = 1;
        // Parts with a null content type get no name here. The two matched content types are
        // numbered by separate 1-based counters.
        foreach (PartEntry part in referencedParts.Values)
        {
            string contentType = part.ContentType;
            if (contentType == null)
                continue;
            if (contentType == TextLineFormatCollection.b("", 10))
                context.RegisterPart(part.Path, string.Concat(TextLineFormatCollection.b("", 10), primaryIndex++, TextLineFormatCollection.b("", 10)));
            else if (contentType == TextLineFormatCollection.b("", 10))
                context.RegisterPart(part.Path, string.Concat(TextLineFormatCollection.b("", 10), secondaryIndex++, TextLineFormatCollection.b("", 10)));
        }

        // Styles are applied after all names have been registered and before the names are read
        // back.
        ApplyStyleText(format);

        // Only parts that received an entry name are written. Reachable parts without a registered
        // name are left out of the archive.
        foreach (PartEntry part in referencedParts.Values)
        {
            string entryName = context.GetPartName(part.Path);
            if (entryName != null)
                namedParts.Add(new DictionaryEntry(entryName, part));
        }
        // The sort fixes the order in which both the content-type overrides and the archive
        // entries are written.
        namedParts.Sort(PartComparer.Instance);

        using (MemoryStream typesStream = new MemoryStream())
        {
            // The entry name drops the first character of the string.
            string typesEntryName = TextLineFormatCollection.b("", 10).Substring(1, TextLineFormatCollection.b("", 10).Length - 1);
            XmlTextWriter writer = new XmlTextWriter(typesStream, Encoding.UTF8);
            // The context's Indent setting alone decides whether the content-types XML is
            // indented.
            writer.Formatting = context.Indent ? Formatting.Indented : Formatting.None;
            writer.WriteStartDocument();
            writer.WriteStartElement(TextLineFormatCollection.b("", 10));
            writer.WriteAttributeString(TextLineFormatCollection.b("", 10), TextLineFormatCollection.b("", 10));

            // This table maps each lowercase extension, including its dot, to the content type
            // shared by all parts with that extension. An empty marker records a conflict, so two
            // ".xml" parts with different types mark ".xml" as conflicting.
            Hashtable defaults = new Hashtable();
            foreach (DictionaryEntry entry in namedParts)
            {
                PartEntry part = (PartEntry)entry.Value;
                string name = (string)entry.Key;
                int dot = name.LastIndexOf('.');
                // Names without a dot get neither a default nor an override, although they are
                // still written as parts.
                if (dot >= 0)
                {
                    string extension = name.Substring(dot).ToLower();
                    string known = (string)defaults[extension];
                    if (known == null)
                        defaults[extension] = part.ContentType;
                    else if (known != "" && known != part.ContentType)
                        defaults[extension] = "";
                }
            }

            // Conflicting extensions are skipped, and the Substring drops the leading dot.
            // Hashtable order is unspecified, so the order of these elements is not fixed.
            foreach (DictionaryEntry entry in defaults)
            {
                string contentType = (string)entry.Value;
                if (contentType != "")
                {
                    writer.WriteStartElement(TextLineFormatCollection.b("", 10));
                    writer.WriteAttributeString(TextLineFormatCollection.b("", 10), ((string)entry.Key).Substring(1));
                    writer.WriteAttributeString(TextLineFormatCollection.b("", 10), contentType);
                    writer.WriteEndElement();
                }
            }

            foreach (DictionaryEntry entry in namedParts)
            {
                PartEntry part = (PartEntry)entry.Value;
                string name = (string)entry.Key;
                int dot = name.LastIndexOf('.');
                if (dot >= 0)
                {
                    string defaultType = (string)defaults[name.Substring(dot).ToLower()];
                    // An override is written only when the part's type differs from its
                    // extension's default. When all ".png" parts share one type, they produce one
                    // default and no overrides, while every part of a conflicting extension gets
                    // its own override.
                    if (defaultType != part.ContentType)
                    {
                        writer.WriteStartElement(TextLineFormatCollection.b("", 10));
                        writer.WriteAttributeString(TextLineFormatCollection.b("", 10), name);
                        writer.WriteAttributeString(TextLineFormatCollection.b("", 10), part.ContentType);
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            // Store-only mode is turned off before the content-types entry is added.
            context.GetArchive().SetStoreOnly(false);
            context.GetArchive().AddEntry(typesEntryName, null, typesStream.ToArray());
        }

        // partPath keeps the full name, which supplies the base for relationship targets, while
        // entryName drops the first character to form the archive entry name.
        foreach (DictionaryEntry entry in namedParts)
        {
            string entryName = (string)entry.Key;
            string partPath = entryName;
            entryName = entryName.Substring(1, entryName.Length - 1);
            PartEntry part = (PartEntry)entry.Value;
            using (MemoryStream partStream = new MemoryStream())
            {
                // The source is chosen in a fixed order of precedence: a loaded document, then
                // relationships, then raw data, then a source stream. A part with none of these
                // stops the save with an exception.
                if (part.Document != null)
                {
                    WriteXmlDocument(context, partStream, (XmlDocument)part.Document);
                }
                else if (part.Relationships != null)
                {
                    // The base passed on is the path up to and including its last '/', so a name
                    // such as "/a/b/c.xml" gives "/a/b/".
                    part.Relationships.Save(context, partStream, partPath.Substring(0, partPath.LastIndexOf('/') + 1));
                }
                else if (part.Data != null)
                {
                    // Raw data is added directly, and continue skips the shared add at the end of
                    // the block. Any content type listed in ElementCache is stored without
                    // compression.
                    context.GetArchive().SetStoreOnly(ElementCache.Contains(part.ContentType));
                    context.GetArchive().AddEntry(entryName, null, part.Data);
                    continue;
                }
                else if (part.Source == null)
                {
                    throw new AppException(TextLineFormatCollection.b("", 10));
                }
                else
                {
                    // The source is copied in buffer-sized chunks until Read returns 0.
                    using (Stream source = part.Source.OpenStream())
                    {
                        int read;
                        while ((read = source.Read(copyBuffer, 0, copyBuffer.Length)) != 0)
                            partStream.Write(copyBuffer, 0, read);
                    }
                }
                context.GetArchive().SetStoreOnly(ElementCache.Contains(part.ContentType));
                context.GetArchive().AddEntry(entryName, null, partStream.ToArray());
            }
        }

        // Documents are released for all package parts, including those not written, and only
        // after every archive entry has been added.
        foreach (PartEntry part in package.Parts.Values)
        {
            IXmlContainer partDocument = part.Document;
            if (partDocument != null)
                partDocument.Release();
        }
    }
    #endregion
}
