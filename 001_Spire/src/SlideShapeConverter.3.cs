/*
 * Fills the converter's presentation model from an opened package. It records the package and main
 * part, picks an export format from the main part's content type, and copies extended, core and
 * custom document properties. It then gathers comment authors, view settings, image sources, audio
 * and video part names, an ID mapper and the theme. Next it constructs an object for every tagged
 * content, master, layout, notes master, handout master, notes and slide content, and rebuilds the
 * ordered lists from the root element by casting each listed part's LoadedObject. It reads sizes,
 * tag, font and other collections and root attributes, then runs PptxAfterLoad over everything
 * with one shared LoadContext, normalizes comment lists and bumps both ID counters.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class SlideShapeConverter
{
    #region Methods

    internal void LoadParts(ChunkCollection package)
    {
        // stringKey is the second argument to every DecodeString call in this method, so every
        // relationship type, element name, attribute name and content-type prefix below comes
        // through that call rather than appearing inline.
        int stringKey = 12;
        // One LoadContext goes to every slide-type constructor and again to every PptxAfterLoad
        // call, so whatever construction records in it is visible during the after-load pass.
        LoadContext context = new LoadContext();
        this.Package = package;
        this.MainPart = package.MainPart;

        // Pptx is the default; it is replaced only when SecondaryNameGroup has an entry for the
        // main part's content type, whose value is cast to ExportOptions.
        ExportOptions format = ExportOptions.Pptx;
        if (this.SecondaryNameGroup.Contains(this.MainPart.Part.ContentType))
        {
            format = (ExportOptions)this.SecondaryNameGroup.GetValue(this.MainPart.Part.ContentType);
        }
        this.Options = format;
        // The key table is set before any of the relationship lookups on the main part that
        // follow.
        this.MainPart.GetRelationships().SetKeyTable(this.FirstKeyTable);
        this.RootElement = this.MainPart.GetRootElement();
        // DefaultTextStyle starts empty here and is filled from the root element only near the
        // end, after all slides have been constructed.
        this.DefaultTextStyle = new TextStyle(null);

        // When the root relationships contain this type, the warning callback (if load settings
        // supply one) gets an EmptyLayout warning, and then every relationship of the type is
        // removed from the root, so nothing later in the load sees it.
        if (this.Package.RootRelationships.GetByType(TextLineFormatCollection.DecodeString("", stringKey)).Length > 0)
        {
            if (this.GetLoadSettings().GetWarningCallback() != null)
            {
                this.ReportWarning(this.GetLoadSettings().GetWarningCallback(), new EmptyLayout());
            }
            this.Package.RootRelationships.RemoveByType(TextLineFormatCollection.DecodeString("", stringKey));
        }

        // Runs only when ReadDocumentProperties is set; Properties is replaced with a fresh
        // ThemeDescriptor that the setters below fill.
        if (this.ReadDocumentProperties)
        {
            this.Properties = new ThemeDescriptor();
            // With no extended properties, InitializeExtendedProperties is called first, because
            // the checks that follow dereference package.ExtendedProperties directly.
            if (package.ExtendedProperties == null)
            {
                this.InitializeExtendedProperties(package);
            }
            // AppVersion first gets a decoded default. When an Application element exists, it is
            // overwritten with the inner text of the last child of the last child of the whole
            // extended-properties node, not of the Application element.
            this.GetDocumentProperties().SetAppVersion(TextLineFormatCollection.DecodeString("", stringKey));
            if (package.ExtendedProperties.Application != null)
            {
                this.GetDocumentProperties().SetApplication(package.ExtendedProperties.Application.InnerText);
                this.GetDocumentProperties().SetAppVersion(package.ExtendedProperties.LastChild.LastChild.InnerText);
            }
            if (package.ExtendedProperties.Company != null)
            {
                this.GetDocumentProperties().SetCompany(package.ExtendedProperties.Company.InnerText);
            }
            if (package.ExtendedProperties.Manager != null)
            {
                this.GetDocumentProperties().SetManager(package.ExtendedProperties.Manager.InnerText);
            }
            if (package.ExtendedProperties.HyperlinkBase != null)
            {
                this.GetDocumentProperties().SetHyperlinkBase(package.ExtendedProperties.HyperlinkBase.InnerText);
            }
            if (package.ExtendedProperties.ScaleCrop != null)
            {
                ThemeDescriptor properties = this.GetDocumentProperties();
                // ScaleCrop becomes true only when the element text equals the decoded string
                // exactly; string equality is ordinal and case-sensitive, so any other text gives
                // false.
                properties.SetScaleCrop(package.ExtendedProperties.ScaleCrop.InnerText == TextLineFormatCollection.DecodeString("", stringKey));
            }
            if (package.ExtendedProperties.Template != null)
            {
                this.GetDocumentProperties().SetTemplate(package.ExtendedProperties.Template.InnerText);
            }
            if (package.ExtendedProperties.TotalTime != null)
            {
                // TotalTime is parsed as whole minutes, e.g. "90" gives 1 hour 30 minutes. This
                // int.Parse sits outside any try block, so non-integer text throws out of
                // LoadParts.
                this.GetDocumentProperties().SetTotalEditingTime(TimeSpan.FromMinutes((double)int.Parse(package.ExtendedProperties.TotalTime.InnerText)));
            }
            if (package.ExtendedProperties.PresentationFormat != null)
            {
                this.GetDocumentProperties().SetPresentationFormat(package.ExtendedProperties.PresentationFormat.InnerText);
            }

            // Core properties follow the same pattern: InitializeTextFormat is invoked when they
            // are missing, before the reads below.
            if (package.CoreProperties == null)
            {
                this.InitializeTextFormat(package);
            }
            if (package.CoreProperties.Title != null)
            {
                this.GetDocumentProperties().SetTitle(package.CoreProperties.Title.InnerText);
            }
            if (package.CoreProperties.Subject != null)
            {
                this.GetDocumentProperties().SetSubject(package.CoreProperties.Subject.InnerText);
            }
            if (package.CoreProperties.Creator != null)
            {
                this.GetDocumentProperties().SetAuthor(package.CoreProperties.Creator.InnerText);
            }
            if (package.CoreProperties.Keywords != null)
            {
                this.GetDocumentProperties().SetKeywords(package.CoreProperties.Keywords.InnerText);
            }
            if (package.CoreProperties.Description != null)
            {
                this.GetDocumentProperties().SetComments(package.CoreProperties.Description.InnerText);
            }
            if (package.CoreProperties.LastModifiedBy != null)
            {
                this.GetDocumentProperties().SetLastSavedBy(package.CoreProperties.LastModifiedBy.InnerText);
            }
            if (package.CoreProperties.Category != null)
            {
                this.GetDocumentProperties().SetCategory(package.CoreProperties.Category.InnerText);
            }
            if (package.CoreProperties.ContentStatus != null)
            {
                this.GetDocumentProperties().SetContentStatus(package.CoreProperties.ContentStatus.InnerText);
            }
            // Each of the three time values is read through its own getter rather than InnerText,
            // and only when the matching element exists.
            if (package.CoreProperties.Created != null)
            {
                this.GetDocumentProperties().SetCreatedTime(package.CoreProperties.GetCreatedTime());
            }
            if (package.CoreProperties.LastPrinted != null)
            {
                this.GetDocumentProperties().SetLastPrintedTime(package.CoreProperties.GetLastPrintedTime());
            }
            if (package.CoreProperties.Modified != null)
            {
                this.GetDocumentProperties().SetLastSavedTime(package.CoreProperties.GetLastSavedTime());
            }
            if (package.CoreProperties.Language != null)
            {
                this.GetDocumentProperties().SetLanguage(package.CoreProperties.Language.InnerText);
            }
            if (package.CoreProperties.Revision != null)
            {
                // A Revision that fails to parse is logged through ErrorLogger and swallowed, so
                // the revision number keeps whatever the fresh ThemeDescriptor holds.
                try
                {
                    this.GetDocumentProperties().SetRevisionNumber(int.Parse(package.CoreProperties.Revision.InnerText));
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log(ex);
                }
            }
        }

        // Custom properties are copied whether or not ReadDocumentProperties is set. Each entry
        // has its own try block, so a failing key is logged and skipped without stopping the
        // others.
        if (package.CustomProperties != null)
        {
            int count = package.CustomProperties.GetKeys().Length;
            for (int index = 0; index < count; index++)
            {
                try
                {
                    XmlElementNode key = package.CustomProperties.GetKeys()[index];
                    object value = package.CustomProperties.GetValue(key);
                    this.GetDocumentProperties().SetCustomProperty(package.CustomProperties.GetName(key), value);
                }
                catch (Exception ex)
                {
                    ErrorLogger.Log(ex);
                }
            }
        }

        // Only the first relationship of this type is used; its target part's document is loaded
        // into CommentAuthors. When there is none, CommentAuthors is left unchanged.
        LineFormatEntry[] authorRelations = this.MainPart.GetRelationships().GetByType(TextLineFormatCollection.DecodeString("", stringKey));
        if (authorRelations.Length > 0)
        {
            PackagePart authorPart = package.GetPart(authorRelations[0].GetTarget());
            this.CommentAuthors.Load(authorPart.Document);
        }

        LineFormatEntry[] viewRelations = this.MainPart.GetRelationships().GetByType(TextLineFormatCollection.DecodeString("", stringKey));
        if (viewRelations.Length > 0)
        {
            PackagePart viewPart = package.GetPart(viewRelations[0].GetTarget());
            // The part's XML is re-read through an XmlReader over its InnerXml. MoveToContent
            // places the reader on the root element before ViewSettings consumes it.
            XmlReader reader = XmlReader.Create(new StringReader(viewPart.Document.InnerXml));
            reader.MoveToContent();
            this.ViewProperties = new ViewSettings(reader);
        }
        else
        {
            // Without the relationship, a default ViewSettings is used, so ViewProperties is
            // non-null after this step either way.
            this.ViewProperties = new ViewSettings();
        }

        // Every part that has relationships is scanned, and matching relationships become image
        // sources. Parts whose Relationships is null are skipped instead of dereferenced.
        foreach (PackagePart part in package.Parts.Values)
        {
            if (part.Relationships == null)
            {
                continue;
            }
            LineFormatEntry[] imageRelations = part.Relationships.GetByType(TextLineFormatCollection.DecodeString("", stringKey));
            for (int index = 0; index < imageRelations.Length; index++)
            {
                LineFormatEntry relation = imageRelations[index];
                // A target already in Images is skipped, so an image referenced from several parts
                // is added once.
                if (this.Images.Contains(relation.GetTarget()))
                {
                    continue;
                }
                // External targets have no part inside the package, so they are skipped before
                // GetPart; a target that GetPart cannot resolve (null) is skipped as well.
                if (relation.GetIsExternal() == TriState.True)
                {
                    continue;
                }
                PackagePart imagePart = package.GetPart(relation.GetTarget());
                if (imagePart != null)
                {
                    this.Images.Add(new BitmapSource(imagePart, package));
                }
            }
        }

        // Audio and video each take a full pass over all parts and keep part names whose content
        // type starts with a decoded prefix. String.StartsWith(string) compares using the current
        // culture.
        foreach (PackagePart part in package.Parts.Values)
        {
            if (part.ContentType.StartsWith(TextLineFormatCollection.DecodeString("", stringKey)))
            {
                this.Audios.Add(part.Name);
            }
        }

        foreach (PackagePart part in package.Parts.Values)
        {
            if (part.ContentType.StartsWith(TextLineFormatCollection.DecodeString("", stringKey)))
            {
                this.Videos.Add(part.Name);
            }
        }

        // The IdMapper is built from the first matching related part's document when one exists;
        // otherwise it gets no document.
        LineFormatEntry[] idRelations = this.MainPart.GetRelationships().GetByType(TextLineFormatCollection.DecodeString("", stringKey));
        if (idRelations.Length > 0)
        {
            this.Ids = new IdMapper(this, package.GetPart(idRelations[0].GetTarget()).Document);
        }
        else
        {
            this.Ids = new IdMapper(this);
        }

        LineFormatEntry[] themeRelations = this.MainPart.GetRelationships().GetByType(TextLineFormatCollection.DecodeString("", stringKey));
        if (themeRelations.Length > 0)
        {
            PackagePart themePart = package.GetPart(themeRelations[0].GetTarget());
            // The theme is cached on its part. An existing LoadedObject is reused, and a newly
            // built MasterTheme is stored back so later lookups of the same part return the same
            // instance.
            if (themePart.LoadedObject != null)
            {
                this.Theme = (MasterTheme)themePart.LoadedObject;
            }
            else
            {
                this.Theme = new MasterTheme(this, themePart.Document);
                themePart.LoadedObject = this.Theme;
            }
        }

        // Construction runs in a fixed order: tagged contents, masters, layouts, notes masters,
        // handout masters, notes, slides. Only layouts and notes slides are added to lists here.
        // The other instances are discarded, and the list loops below fetch them again from
        // part.LoadedObject, so those loops depend on this step running first.
        foreach (ISlideContent content in package.TaggedContents)
        {
            new TagCollection(content);
        }
        foreach (SlideContent content in package.MasterContents)
        {
            new MasterSlide(this, content.GetMasterData(), context);
        }
        foreach (SlideContent content in package.LayoutContents)
        {
            this.LayoutSlides.Add(new LayoutSlide(this, content.GetLayoutData(), context));
        }
        foreach (SlideContent content in package.NotesMasterContents)
        {
            new ShapeSlide(this, content.GetMasterData(), context);
        }
        foreach (SlideContent content in package.HandoutMasterContents)
        {
            new HandoutSlide(this, content.GetMasterData(), context);
        }
        foreach (SlideContent content in package.NotesContents)
        {
            this.NotesSlides.Add(new NotesSlide(this, content.GetNotesData(), context));
        }
        foreach (SlideContent content in package.SlideContents)
        {
            new SlideContainer(this, content.GetSlideData(), context);
        }

        // The root element's namespace scopes every SelectChild and SelectChildren lookup;
        // relationshipNamespace is used only for the relationship-id attribute of each list entry.
        string namespaceUri = this.RootElement.NamespaceURI;
        string relationshipNamespace = TextLineFormatCollection.DecodeString("", stringKey);

        // Each entry's attribute gives a relationship id, which is resolved through the main
        // part's relationships to a target part. That part's LoadedObject is cast to MasterSlide.
        // Its unique ID comes from another attribute, defaulting to 0 and cast to uint. Entry
        // order sets MasterSlides order, and SlideIdCounter is raised to the largest SlideID seen.
        XmlElementNode list = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        if (list != null)
        {
            XmlElementNode[] entries = list.SelectChildren(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
            for (int index = 0; index < entries.Length; index++)
            {
                XmlElementNode entry = entries[index];
                string relationId = entry.GetAttribute(TextLineFormatCollection.DecodeString("", stringKey), relationshipNamespace);
                PackagePart part = this.Package.GetPart(this.MainPart.GetRelationships().GetById(relationId).GetTarget());
                MasterSlide master = (MasterSlide)part.LoadedObject;
                master.SetSlideUniqueID((uint)entry.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 0L));
                this.MasterSlides.Add(master);
                if (this.SlideIdCounter < master.SlideID)
                {
                    this.SlideIdCounter = master.SlideID;
                }
                master.SlideListEntryExtList.Load(entry);
            }
        }

        // Each entry overwrites NotesMaster, so with several entries the last one wins. This list
        // reads no unique ID and touches neither counter.
        list = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        if (list != null)
        {
            XmlElementNode[] entries = list.SelectChildren(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
            for (int index = 0; index < entries.Length; index++)
            {
                XmlElementNode entry = entries[index];
                string relationId = entry.GetAttribute(TextLineFormatCollection.DecodeString("", stringKey), relationshipNamespace);
                PackagePart part = this.Package.GetPart(this.MainPart.GetRelationships().GetById(relationId).GetTarget());
                ShapeSlide notesMaster = (ShapeSlide)part.LoadedObject;
                this.NotesMaster = notesMaster;
                notesMaster.SlideListEntryExtList.Load(entry);
            }
        }

        // Handout entries follow the master pattern: a unique ID is read and SlideIdCounter is
        // raised. As with the notes master, the last entry wins.
        list = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        if (list != null)
        {
            XmlElementNode[] entries = list.SelectChildren(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
            for (int index = 0; index < entries.Length; index++)
            {
                XmlElementNode entry = entries[index];
                string relationId = entry.GetAttribute(TextLineFormatCollection.DecodeString("", stringKey), relationshipNamespace);
                PackagePart part = this.Package.GetPart(this.MainPart.GetRelationships().GetById(relationId).GetTarget());
                HandoutSlide handoutMaster = (HandoutSlide)part.LoadedObject;
                handoutMaster.SetSlideUniqueID((uint)entry.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 0L));
                this.HandoutMaster = handoutMaster;
                if (this.SlideIdCounter < handoutMaster.SlideID)
                {
                    this.SlideIdCounter = handoutMaster.SlideID;
                }
                handoutMaster.SlideListEntryExtList.Load(entry);
            }
        }

        // Slides are added in entry order. SlideNumberCounter, not SlideIdCounter, tracks the
        // largest slide SlideID, so slide IDs and master or handout IDs are counted separately.
        list = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        if (list != null)
        {
            XmlElementNode[] entries = list.SelectChildren(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
            for (int index = 0; index < entries.Length; index++)
            {
                XmlElementNode entry = entries[index];
                string relationId = entry.GetAttribute(TextLineFormatCollection.DecodeString("", stringKey), relationshipNamespace);
                PackagePart part = this.Package.GetPart(this.MainPart.GetRelationships().GetById(relationId).GetTarget());
                SlideContainer slide = (SlideContainer)part.LoadedObject;
                slide.SetSlideUniqueID((uint)entry.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 0L));
                this.Slides.Add(slide);
                if (this.SlideNumberCounter < slide.SlideID)
                {
                    this.SlideNumberCounter = slide.SlideID;
                }
                slide.SlideListEntryExtList.Load(entry);
            }
        }

        this.SlideSize.Load(this.RootElement);
        XmlElementNode notesSize = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        // Both notes dimensions default to double.NaN, so a missing attribute leaves NaN in
        // NotesSize rather than 0.
        this.NotesSize = new SizeF((float)notesSize.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", double.NaN), (float)notesSize.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", double.NaN));
        this.SmartTags.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.ExtraTags.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);

        // Fonts are loaded only when their list element exists; the loaders that follow are given
        // the root element and a name and locate their own child.
        XmlElementNode fontList = this.RootElement.SelectChild(TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        if (fontList != null)
        {
            this.LoadFontElements(fontList);
        }

        this.CustomShows.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.PhotoAlbum.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.CustomerData.Load(this.RootElement);
        this.Kinsoku.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.DefaultTextStyle.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.ModifyVerifier.Load(this.RootElement, TextLineFormatCollection.DecodeString("", stringKey), namespaceUri);
        this.ExtensionList.Load(this.RootElement);

        // The zoom attribute is read as a percentage, defaulting to 50, and stored as a fraction:
        // 75 gives 0.75, and an absent attribute gives 0.5.
        this.ServerZoom = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 50f) / 100f;
        // Absent attributes fall back to the defaults written here, e.g. FirstSlideNumber and
        // BookmarkIdSeed become 1.
        this.FirstSlideNumber = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 1);
        this.ShowSpecialPlaceholdersOnTitleSlide = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", true);
        this.RightToLeft = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", false);
        this.RemovePersonalInfoOnSave = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", false);
        this.CompatibilityMode = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", false);
        this.StrictFirstAndLastChars = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", true);
        this.EmbedTrueTypeFonts = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", false);
        this.SaveSubsetFonts = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", false);
        this.AutoCompressPictures = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", true);
        this.BookmarkIdSeed = this.RootElement.ReadAttribute(TextLineFormatCollection.DecodeString("", stringKey), "", 1);

        // The after-load pass starts only once every object and list exists. It runs masters, then
        // layouts, notes master, handout master, notes and slides, all with the same context. The
        // notes and handout masters are null-checked because their lists may be absent.
        foreach (ActiveSlide master in this.MasterSlides)
        {
            master.PptxAfterLoad(context);
        }
        foreach (ActiveSlide layout in this.LayoutSlides)
        {
            layout.PptxAfterLoad(context);
        }
        if (this.NotesMaster != null)
        {
            this.NotesMaster.PptxAfterLoad(context);
        }
        if (this.HandoutMaster != null)
        {
            this.HandoutMaster.PptxAfterLoad(context);
        }
        foreach (ActiveSlide notes in this.NotesSlides)
        {
            notes.PptxAfterLoad(context);
        }
        foreach (ActiveSlide slide in this.Slides)
        {
            slide.PptxAfterLoad(context);
        }
        // Each comment author's list is normalized after every slide has finished its after-load
        // step.
        foreach (CommentAuthor2 author in this.CommentAuthors)
        {
            author.GetCommentList().Normalize();
        }
        // Each counter ends one above the larger of its previous value and the largest ID it
        // tracked. For example, a top slide SlideID of 260 leaves SlideNumberCounter at 261.
        this.SlideIdCounter++;
        this.SlideNumberCounter++;
    }

    #endregion
}
