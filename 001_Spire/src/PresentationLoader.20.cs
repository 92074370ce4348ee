/*
 * Loads a package into memory and writes it back out as a new archive. Loading reads from a
 * stream, or from embedded bytes in the parameterless constructor. It buffers non-seekable input,
 * checks the first byte, opens a ZipPackage, collects the texts under Root into Texts, builds a
 * RelationshipItem for each entry of package.zvg, and then applies each reference in Document to
 * the matching item. Saving renumbers the items through an ArchiveContext, rebuilds the Root texts
 * and the Document reference list, and gathers reachable parts with CollectParts. It then writes a
 * content-type listing followed by each part's bytes. Save reads the writer, Texts, Package and
 * Document fields that Load sets, so it needs a load that got past the first-byte check.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal partial class PresentationLoader
{
    internal const string ResourcePrefix = "Spire.Presentation.resources.";
    internal ZipPackage Package;
    internal PresentationPart Presentation;
    internal PartDocument Document;
    internal sprᵴ Root;
    /// <summary>
    /// Holds the RelationshipItem instances that Save numbers and serializes; GetContext exposes
    /// it, and Save enumerates it in both forms.
    /// </summary>
    private PartWriter writer;
    /// <summary>
    /// Collected text values; Load fills it from the Root markup, every RelationshipItem receives
    /// it, and Save writes it back into Root.
    /// </summary>
    internal spr⃔ Texts;
    /// <summary>
    /// Namespace argument for the reference attribute that Save writes; each constructor sets its
    /// own value before loading.
    /// </summary>
    private string attributeNamespace;

    /// <summary>
    /// Loads with option -1, the same value the stream path uses for any negative option.
    /// </summary>
    internal void Load(ZipPackage package)
    {
        this.Load(package, -1);
    }

    /// <summary>
    /// The order matters: writer and Texts must exist before the RelationshipItem constructors run,
    /// because those constructors receive this loader and Texts, and the reference loop at the end
    /// reads the items back through part.ᜇ.
    /// </summary>
    internal void Load(ZipPackage package, int loadOption)
    {
        this.writer = new PartWriter(this);
        this.Texts = new spr⃔(this);
        this.Package = package;
        this.Presentation = package.zvh;
        this.Document = this.Presentation.ᜁ();
        this.Root = package.zvi;
        if (this.Root != null)
        {
            // Each matching element adds one text, in document order; when the direct child is
            // missing, the lookup falls back to a child of an intermediate container element.
            MarkupElement[] items = this.Root.ᜁ().ᜃ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), sprᵴ.wos);
            for (int index = 0; index < items.Length; index++)
            {
                MarkupElement item = items[index];
                MarkupElement textElement = item.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), sprᵴ.wos);
                if (textElement == null)
                {
                    MarkupElement container = item.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), sprᵴ.wos);
                    if (container != null)
                    {
                        textElement = container.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), sprᵴ.wos);
                    }
                }
                this.Texts.ᜀ(textElement.InnerText);
            }
        }
        foreach (PackageEntry entry in package.zvg)
        {
            // The new object is not stored here; the reference loop below reaches the items again
            // through part.ᜇ of the target part.
            new RelationshipItem(this, entry.ᜁ(), this.Texts, loadOption);
        }
        // Without this list element the references are skipped, and the items keep whatever their
        // constructors set.
        MarkupElement list = this.Document.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), this.Document.NamespaceURI);
        if (list == null)
        {
            return;
        }
        MarkupElement[] references = list.ᜃ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), this.Document.NamespaceURI);
        for (int index = 0; index < references.Length; index++)
        {
            MarkupElement reference = references[index];
            // The attribute holds a relationship id, which is resolved through the Presentation
            // relationships to a target name and then to the package's PartInfo.
            string relationshipId = reference.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), Spire.Presentation.Collections.GradientStopDataCollection.b("", 5));
            PartInfo part = this.Package.ᜄ(this.Presentation.ᜉ().GetByName(relationshipId).ᜁ());
            RelationshipItem item = (RelationshipItem)part.ᜇ;
            // Copies two reference attributes onto the item, then stores the value the writer
            // computes for that same item.
            item.ᜀ(reference.GetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), String.Empty));
            item.ᜁ(reference.ᜂ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 5), String.Empty, String.Empty));
            item.ᜀ(this.writer.ᜀ(item));
        }
    }

    /// <summary>
    /// Recursively gathers every part reachable from entries into visited, with each part as both
    /// key and value, and prepares relationship parts along the way. Entries whose ᜀ() is
    /// TriState.True, and names with no part, are skipped. The visited check stops cycles: if part
    /// A's relationships point back to A, A is recorded once and skipped on the second encounter.
    /// </summary>
    private static void CollectParts(ZipPackage package, EntryCollection2 entries, Hashtable visited)
    {
        foreach (Entry entry in entries)
        {
            if (entry.ᜀ() == Spire.Presentation.TriState.True)
            {
                continue;
            }
            PartInfo part = package.ᜄ(entry.ᜁ());
            if (part == null || visited.Contains(part))
            {
                continue;
            }
            visited.Add(part, part);
            string relationshipsName = PartNameUtility.ᜄ(part.abca);
            PartInfo relationshipsPart = package.ᜄ(relationshipsName);
            // Without ᜅ there is nothing to refresh, so only the flags of an existing
            // relationships part are set.
            if (part.ᜅ == null)
            {
                if (relationshipsPart != null)
                {
                    relationshipsPart.ᜆ.SetAllFlags(true);
                }
            }
            else
            {
                // The lookup is repeated after ᜃ() so that a relationships part added by that call
                // is found.
                part.ᜅ.ᜃ();
                relationshipsPart = package.ᜄ(relationshipsName);
                if (part.ᜅ.ᜉ() != null)
                {
                    part.ᜅ.ᜉ().ᜄ();
                    PartSerializer.ᜀ(part.ᜅ);
                }
                // A relationships part is created only when none exists and ᜅ.ᜎ has dirty entries;
                // it takes those entries as its own and is added to the package.
                if (relationshipsPart == null && part.ᜅ.ᜎ != null && part.ᜅ.ᜎ.HasDirtyEntries())
                {
                    relationshipsPart = new PartInfo(relationshipsName);
                    relationshipsPart.ᜂ = Spire.Presentation.Collections.GradientStopDataCollection.b("", 7);
                    relationshipsPart.ᜆ = part.ᜅ.ᜎ;
                    package.ᜀ(relationshipsPart);
                }
            }
            // Descent happens only through relationships parts with dirty entries; any other
            // relationships part is neither recorded nor followed.
            if (relationshipsPart != null && relationshipsPart.ᜆ.HasDirtyEntries())
            {
                visited.Add(relationshipsPart, relationshipsPart);
                CollectParts(package, relationshipsPart.ᜆ, visited);
            }
        }
    }

    /// <summary>
    /// Package failures during loading surface as DocumentReadException with the original as the
    /// inner exception; other exceptions pass through unchanged.
    /// </summary>
    internal PresentationLoader(Stream stream, int loadOption)
    {
        this.attributeNamespace = Spire.Presentation.Collections.GradientStopDataCollection.b("", 19);
        try
        {
            this.Load(stream, loadOption);
        }
        catch (PackageException innerException)
        {
            throw new Spire.Presentation.DocumentReadException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 19), innerException);
        }
    }

    public PresentationLoader(Stream stream)
    {
        this.attributeNamespace = Spire.Presentation.Collections.GradientStopDataCollection.b("", 9);
        try
        {
            this.Load(stream);
        }
        catch (PackageException innerException)
        {
            throw new Spire.Presentation.DocumentReadException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 9), innerException);
        }
    }

    private void Load(Stream stream)
    {
        this.Load(stream, -1);
    }

    private void Load(Stream stream, int loadOption)
    {
        // Non-seekable input is copied into memory in 4096-byte chunks and rewound, because the
        // check below seeks backwards and the package is read from position 0.
        if (!stream.CanSeek)
        {
            byte[] array = new byte[4096];
            MemoryStream memoryStream = new MemoryStream(0);
            int num;
            while ((num = stream.Read(array, 0, array.Length)) != 0)
            {
                memoryStream.Write(array, 0, num);
            }
            memoryStream.Seek(0L, SeekOrigin.Begin);
            stream = memoryStream;
        }
        // On an empty stream ReadByte returns -1, which casts to 255 and so fails the check.
        byte b = (byte)stream.ReadByte();
        stream.Seek(-1L, SeekOrigin.Current);
        // For any other first byte the method returns without loading anything, leaving Package,
        // Document and the other fields unset.
        if (b != 80)
        {
            return;
        }
        stream.Position = 0L;
        // Negative options go through the overload that passes -1, so -5 and -1 load the same way.
        if (loadOption >= 0)
        {
            this.Load(new ZipPackage(stream, false), loadOption);
        }
        else
        {
            this.Load(new ZipPackage(stream, false));
        }
    }

    public PartWriter GetContext()
    {
        return this.writer;
    }

    /// <summary>
    /// The archive object lives only inside this block: Save(context) fills it, and sprẰ.ᜄ receives
    /// the output stream before the object is disposed.
    /// </summary>
    public void Save(Stream stream)
    {
        using (sprẰ sprẰ = new sprẰ())
        {
            ArchiveContext context = new ArchiveContext(sprẰ, null);
            this.Save(context);
            sprẰ.ᜄ(stream);
        }
    }

    /// <summary>
    /// Loads from the bytes that ConfigFlags.ᜀ returns for the key, and disposes the memory stream
    /// afterwards whether or not loading succeeds.
    /// </summary>
    public PresentationLoader()
    {
        this.attributeNamespace = Spire.Presentation.Collections.GradientStopDataCollection.b("", 8);
        Stream stream = null;
        Stream stream2 = stream = new MemoryStream(ConfigFlags.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 8)));
        try
        {
            if (stream == null)
            {
                throw new Spire.Presentation.AppException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 8));
            }
            this.Load(new ZipPackage(stream, false));
        }
        finally
        {
            if (stream2 != null)
            {
                stream2.Dispose();
            }
        }
    }

    private void Save(ArchiveContext context)
    {
        // The first pass gives each item's part name a numbered name in the context, counting 1,
        // 2, 3 in writer order; every renamed name is registered before any item.ᜀ(context) runs
        // in the second pass.
        int num = 1;
        foreach (RelationshipItem item in this.GetContext())
        {
            context.ᜀ(item.abuw.ᜍ.abca, Spire.Presentation.Collections.GradientStopDataCollection.b("", 2) + num++ + Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
        }
        this.Texts.ᜂ();
        foreach (RelationshipItem item in this.GetContext())
        {
            item.ᜀ(context);
        }
        // Root is read again from the package, and its children are rebuilt from Texts, with one
        // container and one text element per string.
        this.Root = this.Package.zvi;
        if (this.Root != null)
        {
            this.Root.ᜁ().RemoveAll();
            foreach (string text in this.Texts)
            {
                this.Root.ᜁ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), String.Empty, this.Texts.unf);
                this.Root.ᜁ().ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), String.Empty, this.Texts.une);
                MarkupElement container = this.Root.ᜁ().ᜇ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), sprᵴ.wos);
                MarkupElement textElement = container.ᜇ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), sprᵴ.wos);
                // A string that is empty or only whitespace gets an extra attribute before its
                // text is set.
                if (text.Trim() == String.Empty)
                {
                    textElement.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
                }
                textElement.InnerText = text;
            }
        }
        // The reference list is cleared and rebuilt in writer order; each item gets a relationship
        // id from GetOrAdd and a running number starting at 1.
        MarkupElement list = this.Document.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), PresentationPart.drm);
        list.RemoveAll();
        int number = 1;
        foreach (RelationshipItem item in this.writer)
        {
            MarkupElement element = list.ᜇ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), PresentationPart.drm);
            Entry entry = this.Presentation.ᜉ().GetOrAdd(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), item.abuw.ᜍ.abca);
            element.SetAttribute(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), this.attributeNamespace, entry.ᜅ());
            element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), String.Empty, number++);
            element.ᜀ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), String.Empty, item.ᜃ(), String.Empty);
        }
        // The root relationships part is seeded into the set first, so it is written out even
        // though CollectParts starts from Package.ᜈ and will treat it as already visited.
        Hashtable parts = new Hashtable(this.Package.zvd.Count);
        PartInfo rootRelationships = this.Package.ᜄ(PartNameUtility.ᜄ(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2)));
        parts.Add(rootRelationships, rootRelationships);
        CollectParts(this.Package, this.Package.ᜈ, parts);
        byte[] buffer = new byte[65536];
        ArrayList entries = new ArrayList(this.Package.zvd.Count);
        foreach (PartInfo part in parts.Values)
        {
            // A part that the context maps to no name is left out of the archive.
            string entryName = context.ᜁ(part.abca);
            if (entryName != null)
            {
                entries.Add(new DictionaryEntry(entryName, part));
            }
        }
        entries.Sort(PartComparer.ᜂ);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            // Drops the first character of the name, as is also done for every part name below.
            string contentTypesName = Spire.Presentation.Collections.GradientStopDataCollection.b("", 2).Substring(1, Spire.Presentation.Collections.GradientStopDataCollection.b("", 2).Length - 1);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
            xmlTextWriter.Formatting = context.ᜂ ? Formatting.Indented : Formatting.None;
            xmlTextWriter.WriteStartDocument();
            xmlTextWriter.WriteStartElement(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
            xmlTextWriter.WriteAttributeString(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
            // Builds one default content type per lowercased extension. The first part seen sets
            // the default, and a later part with a different type empties it, which suppresses
            // that default. Example: a.xml typed A, then b.xml typed B, leaves .xml empty, so both
            // parts get overrides.
            Hashtable defaults = new Hashtable();
            foreach (DictionaryEntry entry in entries)
            {
                PartInfo part = (PartInfo)entry.Value;
                string partName = (string)entry.Key;
                int dot = partName.LastIndexOf('.');
                if (dot < 0)
                {
                    // A name without a dot gets neither a default nor an override entry.
                    continue;
                }
                string extension = partName.Substring(dot).ToLower();
                string contentType = (string)defaults[extension];
                if (contentType == null)
                {
                    defaults[extension] = part.ᜂ;
                }
                else if (contentType != String.Empty && contentType != part.ᜂ)
                {
                    defaults[extension] = String.Empty;
                }
            }
            foreach (DictionaryEntry entry in defaults)
            {
                string contentType = (string)entry.Value;
                if (contentType != String.Empty)
                {
                    xmlTextWriter.WriteStartElement(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
                    // Substring(1) removes the leading dot of the stored extension.
                    xmlTextWriter.WriteAttributeString(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), ((string)entry.Key).Substring(1));
                    xmlTextWriter.WriteAttributeString(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), contentType);
                    xmlTextWriter.WriteEndElement();
                }
            }
            foreach (DictionaryEntry entry in entries)
            {
                PartInfo part = (PartInfo)entry.Value;
                string partName = (string)entry.Key;
                int dot = partName.LastIndexOf('.');
                if (dot >= 0)
                {
                    string extension = partName.Substring(dot).ToLower();
                    string contentType = (string)defaults[extension];
                    // An override is written whenever a part's type differs from its extension
                    // default, including extensions whose default was emptied by a conflict.
                    if (contentType != part.ᜂ)
                    {
                        xmlTextWriter.WriteStartElement(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
                        xmlTextWriter.WriteAttributeString(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), partName);
                        xmlTextWriter.WriteAttributeString(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2), part.ᜂ);
                        xmlTextWriter.WriteEndElement();
                    }
                }
            }
            xmlTextWriter.WriteEndElement();
            xmlTextWriter.WriteEndDocument();
            // Flushing pushes the buffered XML into memoryStream before ToArray reads it.
            xmlTextWriter.Flush();
            context.ᜀ().ᜀ(contentTypesName, (string)null, memoryStream.ToArray());
        }
        // Each part's content comes from the first available source: the XML document ᜅ, the entry
        // list ᜆ, the byte array ᜃ, or a stream from ᜄ. If none is set, AppException is thrown.
        foreach (DictionaryEntry entry in entries)
        {
            string partName = (string)entry.Key;
            string fullName = partName;
            partName = partName.Substring(1, partName.Length - 1);
            PartInfo part = (PartInfo)entry.Value;
            using (MemoryStream partStream = new MemoryStream())
            {
                if (part.ᜅ != null)
                {
                    PartSerializer.ᜀ(context, partStream, (XmlDocument)part.ᜅ);
                }
                else if (part.ᜆ != null)
                {
                    // The base passed is the folder of the full name including the trailing slash;
                    // for example, /a/b/c.xml gives /a/b/.
                    part.ᜆ.WriteXml(context, partStream, fullName.Substring(0, fullName.LastIndexOf('/') + 1));
                }
                else if (part.ᜃ != null)
                {
                    partStream.Write(part.ᜃ, 0, part.ᜃ.Length);
                }
                else
                {
                    if (part.ᜄ == null)
                    {
                        throw new Spire.Presentation.AppException(Spire.Presentation.Collections.GradientStopDataCollection.b("", 2));
                    }
                    // The 64 KB buffer allocated once above is reused for every streamed part.
                    using (Stream source = part.ᜄ.__nf1d07b80994e46a0992108fb())
                    {
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            partStream.Write(buffer, 0, count);
                        }
                    }
                }
                context.ᜀ().ᜀ(partName, (string)null, partStream.ToArray());
            }
        }
        // After all parts are written, ᜊ() runs on each part whose ᜅ is set, including parts that
        // were not written.
        foreach (PartInfo part in this.Package.zvd.Values)
        {
            PartEntry partEntry = part.ᜅ;
            if (partEntry != null)
            {
                partEntry.ᜊ();
            }
        }
    }
}
