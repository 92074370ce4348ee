/*
 * Loads a presentation package from a stream or from the embedded blank template, and saves it
 * back to a stream. ReadDocument gathers text values from the effects host, wraps each registry
 * preset in a WorksheetPart, and lists the animLst entries in order. WriteDocument reverses this.
 * It gives each entry a numbered name in a PropertyBag and rewrites the effects host and the root
 * media list. It then walks the relationship graph to find reachable parts and writes a
 * content-types entry followed by every named part into the archive. Reading must finish before
 * Load, which depends on Package, RootElement and the entries filled in during the read.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal partial class PresentationReader {
    internal const string ResourcePrefix = "Spire.Presentation.resources.";

    /// <summary>
    /// The document store that was read. WriteDocument gets its parts and relationships from here.
    /// </summary>
    internal DocumentStore Package;
    /// <summary>
    /// The root element of the default effect. Its animLst is read on load and its showMdaLst is
    /// rebuilt on save.
    /// </summary>
    internal EffectDefault RootElement;
    /// <summary>
    /// The WorksheetParts in animLst order. Each one's Index is its position in this collection.
    /// </summary>
    private NodeCollection entries;
    /// <summary>
    /// Text values collected from the effects host on read. They are cleared and collected again
    /// during every write.
    /// </summary>
    internal StringCollection TextValues;
    /// <summary>
    /// The attribute namespace used for relationship ids on the media nodes written out. Each
    /// constructor sets it before reading.
    /// </summary>
    private string relationshipNamespace;

    /// <summary>
    /// Resets the collections first, so a second read replaces earlier state rather than adding to
    /// it.
    /// </summary>
    internal void ReadDocument(DocumentStore reader) {
        int key = 17;
        this.entries = new NodeCollection(this);
        this.TextValues = new StringCollection(this);
        this.Package = reader;
        this.defaultEffects = reader.DefaultEffects;
        this.RootElement = this.defaultEffects.DefaultEffect;
        this.effectsHost = reader.EffectsHost;

        if (effectsHost != null) {
            ElementNode[] mediaListNodes = effectsHost.LoadEffects().SelectElements("p:showMdaLst", AnimationEffectsHost.NamespaceUri);
            foreach (ElementNode mediaListNode in mediaListNodes)
            {
                ElementNode textNode = mediaListNode.SelectElement(AnimationEffectCollection.GetString("", key), AnimationEffectsHost.NamespaceUri);
                if (textNode == null)
                {
                    ElementNode childNode = mediaListNode.SelectElement(AnimationEffectCollection.GetString("", key), AnimationEffectsHost.NamespaceUri);
                    if (childNode != null)
                    {
                        textNode = childNode.SelectElement(AnimationEffectCollection.GetString("", key), AnimationEffectsHost.NamespaceUri);
                    }
                }
                TextValues.Add(textNode.InnerText);
            }
        }

        // The WorksheetPart objects are not kept here. The animLst pass below expects to reach
        // each one through the Tag of the part it wraps.
        foreach (EffectTypeRegistry paintGroup in reader.Registries)
        {
            new WorksheetPart(this, paintGroup.GetPreset(), this.TextValues);
        }

        ElementNode animateIdListNode = RootElement.SelectElement("p:animLst", RootElement.NamespaceURI);
        if (animateIdListNode != null)
        {
            // Each showMedia node's embed id is resolved through the default effects'
            // relationships to a target part. That part's Tag is then named and added to the
            // entries.
            ElementNode[] mediaArray = animateIdListNode.SelectElements("p:showMedia", RootElement.NamespaceURI);
            foreach (ElementNode mediaNode in mediaArray)
            {
                string recId = mediaNode.GetAttribute("p:trans", "r:embed");
                CachedResource media = this.Package.GetPart(this.defaultEffects.GetEntries().FindById(recId).GetTarget());
                WorksheetPart showMedia = (WorksheetPart)media.Tag;
                showMedia.Name = mediaNode.GetAttribute("p:trans", "");
                showMedia.RelationshipId = mediaNode.GetAttributeOrDefault("p:vol", "", "");
                // Entries are added in document order, so Index follows the order of the showMedia
                // nodes.
                showMedia.Index = entries.Add(showMedia);
            }
        }
    }

    public PresentationReader(Stream s) {
        int key = 13;
        relationshipNamespace = AnimationEffectCollection.GetString("", key);
        // Only ElementException is wrapped in DocumentReadException. Other exceptions pass through
        // unchanged.
        try {
            this.ReadStream(s);
        } catch (ElementException ex) {
            throw new DocumentReadException(AnimationEffectCollection.GetString("", key), ex);
        }
    }

    private void ReadStream(Stream s) {
        byte[] buffer;
        MemoryStream ms;
        int read;
        long length = 0;

        // Non-seekable input is copied into memory in 4096-byte chunks, because the code below
        // needs to seek.
        if (!s.CanSeek)
        {
            buffer = new byte[4096];
            ms = new MemoryStream((int)length);
            while ((read = s.Read(buffer, 0, buffer.Length)) != 0)
            {
                ms.Write(buffer, 0, read);
            }

            ms.Seek(0, SeekOrigin.Begin);
            s = ms;
        }

        // Reads one byte to look at it, then steps back. The stream is parsed only when that byte
        // equals 0x50. Otherwise nothing is read and the collections stay unset.
        byte firstByte = (byte)s.ReadByte();
        s.Seek(-1, SeekOrigin.Current);

        if (firstByte == 0x50)
        {
            s.Position = 0;
            this.ReadDocument(new DocumentStore(s, false));
        }
    }

    public NodeCollection Entries {
        get {
            return this.entries;
        }
    }

    /// <summary>
    /// Despite its name, this writes the current document into a new archive and saves that archive
    /// to the stream. The archive is disposed even if writing fails.
    /// </summary>
    public void Load(Stream s) {
        Archive archive = new Archive();

        try {
            PropertyBag writer = new PropertyBag(archive, null);
            this.WriteDocument(writer);
            archive.Save(s);
        } finally {
            if (archive != null)
            {
                ((IDisposable)archive).Dispose();
            }
        }
    }

    /// <summary>
    /// Without a stream, the reader starts from the embedded blank.pptx resource. The memory stream
    /// is disposed once the store has been built.
    /// </summary>
    public PresentationReader() {
        int key = 4;
        relationshipNamespace = AnimationEffectCollection.GetString("", key);
        Stream package = new MemoryStream(LicenseHelper.LoadResource("blank.pptx"));
        try {
            this.ReadDocument(new DocumentStore(package, false));
        } finally {
            package.Dispose();
        }
    }

    private void WriteDocument(PropertyBag bag) {
        int key = 10;
        int aniEffectIndex = 1;

        // Maps each entry's source part to a generated name, with a counter starting at 1. Three
        // entries get the numbers 1, 2 and 3, in entries order.
        foreach (WorksheetPart aniEffect in this.Entries)
        {
            bag.SetValue(aniEffect.Part.Resource.Source, AnimationEffectCollection.GetString("", key) + aniEffectIndex++ + AnimationEffectCollection.GetString("", key));
        }

        // TextValues is cleared before GroupEntries runs on each entry, and the effects host is
        // then rebuilt only from what TextValues holds afterwards.
        this.TextValues.Clear();
        foreach (WorksheetPart aniEffect in this.Entries)
        {
            aniEffect.GroupEntries(bag);
        }

        this.effectsHost = this.Package.EffectsHost;
        if (this.effectsHost != null)
        {
            this.effectsHost.LoadEffects().RemoveAll();
            foreach (string recId in this.TextValues)
            {
                this.effectsHost.LoadEffects().SetAttributeValue("p:showMdaLst", "", this.TextValues.offset);
                this.effectsHost.LoadEffects().SetAttributeValue("p:showMdaLst", "", this.TextValues.limit);
                ElementNode medias = this.effectsHost.LoadEffects().AppendElement("p:trans", AnimationEffectsHost.NamespaceUri);
                ElementNode showMedia = medias.AppendElement("p:trans", AnimationEffectsHost.NamespaceUri);
                if (recId.Trim() == "")
                {
                    showMedia.SetAttribute("p:trans", "r:embed", AnimationEffectCollection.GetString("", key));
                }
                showMedia.InnerText = recId;
            }
        }

        // The root media list is emptied and rebuilt, with one cTn node per entry. Each node gets
        // the id of its relationship, a running part number from 1 and the entry's RelationshipId.
        ElementNode mediaList = RootElement.SelectElement("p:showMdaLst", DefaultEffectCollection.defaultKey);
        mediaList.RemoveAll();

        int partNumber = 1;
        foreach (WorksheetPart aniEffect in this.entries)
        {
            ElementNode mediaNode = mediaList.AppendElement("p:cTn", DefaultEffectCollection.defaultKey);
            AnimationItem relationship = this.defaultEffects.GetEntries().GetEntry("p:animLst", aniEffect.Part.Resource.Source);
            mediaNode.SetAttribute("p:animLst", relationshipNamespace, relationship.GetId());
            mediaNode.SetAttributeValue("p:cTn", "", partNumber++);
            mediaNode.SetAttributeValue("p:cTn", "", aniEffect.RelationshipId, "");
        }

        // The Hashtable works as a visited set of parts to write. It is seeded with the
        // presentation's relationships part, because that part is not itself the target of a
        // relationship.
        Hashtable coll = new Hashtable(this.Package.Parts.Count);
        CachedResource relationPart = this.Package.GetPart(PresentationPackage.GetRelsPartName("/ppt/presentation.xml"));
        coll.Add(relationPart, relationPart);
        CollectParts(this.Package, this.Package.Relationships, coll);

        // A 64 KB buffer is shared by every part copied from its original entry below.
        byte[] buffer = new byte[65536];
        ArrayList dirty = new ArrayList(this.Package.Parts.Count);

        // Only parts for which the bag holds a name are written. The rest of the collected parts
        // are dropped from the output.
        foreach (CachedResource part in coll.Values)
        {
            string partName = bag.GetValue(part.Source);
            if (partName != null)
            {
                dirty.Add(new DictionaryEntry(partName, part));
            }
        }

        // Sorting by name with an invariant comparer gives the same entry order no matter how the
        // Hashtable enumerates.
        dirty.Sort(DictionaryKeyComparer.InvariantComparer);

        MemoryStream contentStream = new MemoryStream();
        try {
            // The content-types entry name drops its first character, just as part names drop
            // their leading character further down.
            string contentTypesName = AnimationEffectCollection.GetString("", key).Substring(1, AnimationEffectCollection.GetString("", key).Length - 1);
            XmlTextWriter writer = new XmlTextWriter(contentStream, Encoding.UTF8);
            // Output is indented only when the bag is locked.
            writer.Formatting = bag.IsLocked ? Formatting.Indented : Formatting.None;
            writer.WriteStartDocument();
            writer.WriteStartElement(AnimationEffectCollection.GetString("", key));
            writer.WriteAttributeString(AnimationEffectCollection.GetString("", key), AnimationEffectCollection.GetString("", key));

            // Works out one default content type per extension. A conflicting type sets the value
            // to an empty string. For example, two .xml parts of type X give .xml the default X,
            // while .png parts of types Y and Z give .png the empty string.
            Hashtable defaults = new Hashtable();
            foreach (DictionaryEntry entry in dirty)
            {
                CachedResource part = (CachedResource)entry.Value;
                string name = (string)entry.Key;
                int dot = name.LastIndexOf('.');
                // Names without a dot have no extension. They are left out of both the defaults
                // and the overrides.
                if (dot < 0)
                {
                    continue;
                }

                string extension = name.Substring(dot).ToLower();
                string contentType = (string)defaults[extension];
                if (contentType == null)
                {
                    defaults[extension] = part.Location;
                }
                else if (contentType != "" && contentType != part.Location)
                {
                    defaults[extension] = "";
                }
            }

            foreach (DictionaryEntry entry in defaults)
            {
                string contentType = (string)entry.Value;
                if (contentType != "")
                {
                    writer.WriteStartElement(AnimationEffectCollection.GetString("", key));
                    writer.WriteAttributeString(AnimationEffectCollection.GetString("", key), ((string)entry.Key).Substring(1));
                    writer.WriteAttributeString(AnimationEffectCollection.GetString("", key), contentType);
                    writer.WriteEndElement();
                }
            }

            // An override is written for every part whose type differs from its extension's
            // default. In the example, both .png parts get overrides, because an empty default
            // never matches a real type.
            foreach (DictionaryEntry entry in dirty)
            {
                CachedResource part = (CachedResource)entry.Value;
                string name = (string)entry.Key;
                int dot = name.LastIndexOf('.');
                if (dot < 0)
                {
                    continue;
                }

                string contentType = (string)defaults[name.Substring(dot).ToLower()];
                if (contentType != part.Location)
                {
                    writer.WriteStartElement(AnimationEffectCollection.GetString("", key));
                    writer.WriteAttributeString(AnimationEffectCollection.GetString("", key), name);
                    writer.WriteAttributeString(AnimationEffectCollection.GetString("", key), part.Location);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            bag.Owner.AddEntry(contentTypesName, null, contentStream.ToArray());
        } finally {
            contentStream.Dispose();
        }

        foreach (DictionaryEntry entry in dirty)
        {
            string partName = (string)entry.Key;
            string fullName = partName;
            // The archive entry name drops the leading character. The full name is kept so that
            // relationship metadata gets its base folder, which for /ppt/slides/slide1.xml is
            // /ppt/slides/.
            partName = partName.Substring(1, partName.Length - 1);
            CachedResource partBase = (CachedResource)entry.Value;
            MemoryStream stream = new MemoryStream();
            try {
                // The content is chosen in this order of priority: parsed XML, relationship
                // metadata, raw bytes, then a copy of the original archive entry. A part with none
                // of these throws.
                if (partBase.Info != null)
                {
                    PresentationContext.WriteXml(bag, stream, (XmlDocument)partBase.Info);
                }
                else if (partBase.Metadata != null)
                {
                    partBase.Metadata.WriteEntries(bag, stream, fullName.Substring(0, fullName.LastIndexOf('/') + 1));
                }
                else if (partBase.Data != null)
                {
                    stream.Write(partBase.Data, 0, partBase.Data.Length);
                }
                else
                {
                    if (partBase.Entry == null)
                    {
                        throw new AppException("Missing xml part contents");
                    }

                    Stream source = partBase.Entry.Open();
                    try {
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            stream.Write(buffer, 0, count);
                        }
                    } finally {
                        if (source != null)
                        {
                            source.Dispose();
                        }
                    }
                }

                bag.Owner.AddEntry(partName, null, stream.ToArray());
            } finally {
                stream.Dispose();
            }
        }

        // The XML parts are committed only after every entry has been written, and this covers all
        // parts in the package, not just the ones that were written.
        foreach (CachedResource part in this.Package.Parts.Values)
        {
            XmlPart info = part.Info;
            if (info != null)
            {
                info.Commit();
            }
        }
    }

    /// <summary>
    /// Walks the relationship graph depth first and adds each reachable part and its relationships
    /// part to coll. The check on coll stops cycles and parts shared by several relationships from
    /// being visited twice.
    /// </summary>
    private static void CollectParts(DocumentStore package, XmlEntryCollection members, Hashtable coll) {
        int key = 9;

        foreach (AnimationItem rel in members)
        {
            // Relationships whose target mode is True are skipped, so their targets are never
            // looked up or written.
            if (rel.GetTargetMode() == TriState.True)
            {
                continue;
            }

            CachedResource member = package.GetPart(rel.GetTarget());
            if (member == null || coll.Contains(member))
            {
                continue;
            }

            coll.Add(member, member);
            string name = PresentationPackage.GetRelsPartName(member.Source);
            CachedResource copy = package.GetPart(name);

            // A part without parsed XML keeps its relationships part as it is, with every state
            // enabled. A part with parsed XML is prepared, and its entries are reset and
            // processed.
            if (member.Info == null)
            {
                if (copy != null)
                {
                    copy.Metadata.SetAllStates(true);
                }
            }
            else
            {
                member.Info.Prepare();
                // The relationships part is looked up again after Prepare, in case preparing the
                // part changed what the package holds under that name.
                copy = package.GetPart(name);

                if (member.Info.GetEntries() != null)
                {
                    member.Info.GetEntries().ResetAll();
                    PresentationContext.Process(member.Info);
                }

                // When the part has enabled relationships but no relationships part exists, a new
                // one is created with this content type and added to the package.
                if (copy == null && member.Info.Relationships != null && member.Info.Relationships.AnyEnabled())
                {
                    copy = new CachedResource(name);
                    copy.Location = "application/vnd.openxmlformats-officedocument.presentationml.animation+xml";
                    copy.Metadata = member.Info.Relationships;
                    package.AddPart(copy);
                }
            }

            // A relationships part with no enabled entries is neither collected nor followed, so
            // the targets it lists are not reached through it.
            if (copy == null || !copy.Metadata.AnyEnabled())
            {
                continue;
            }

            coll.Add(copy, copy);
            CollectParts(package, copy.Metadata, coll);
        }
    }
}
