internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// Five times this takes a key from the same string call, removes any existing entry under that
    /// key from akiv() and then appends the key with a value. The first three values come from that
    /// string call, the fourth is the text of Environment.OSVersion and the fifth is the text of
    /// Environment.Version, both read from the running process.
    /// </summary>
    private void AppendEnvironmentInfo()
    {
        string text2 = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);
        akiv().Remove(text2);
        akiv().Append(text2, Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
        text2 = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);
        akiv().Remove(text2);
        akiv().Append(text2, Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
        text2 = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);
        akiv().Remove(text2);
        akiv().Append(text2, Spire.Presentation.Collections.TextLineFormatCollection.b("", 10));
        text2 = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);
        akiv().Remove(text2);
        akiv().Append(text2, System.Environment.OSVersion.ToString());
        text2 = Spire.Presentation.Collections.TextLineFormatCollection.b("", 10);
        akiv().Remove(text2);
        akiv().Append(text2, System.Environment.Version.ToString());
    }

    private void ApplyLookupValue(ExportOptions options)
    {
        // A zero option value leaves the part's aere unchanged; any other value is passed as its
        // integer to SecondaryNameGroup.aesf.
        if ((int)options == 0)
        {
            return;
        }
        PackagePart part = aken.dfe.dab;
        string value = SecondaryNameGroup.aesf((int)options);
        // When the lookup returns null, a fixed string from the same string call is stored in its
        // place, so aere is always written once the option is non-zero.
        if (value == null)
        {
            value = Spire.Presentation.Collections.TextLineFormatCollection.b("", 3);
        }
        part.aere = value;
    }

    /// <summary>
    /// Walks a relationship set depth-first. Each entry that bayk does not report as True is
    /// resolved to a part through chunks.dgt(bayg()), and missing or already visited parts are
    /// skipped. A companion part whose name is derived from the part's aerd is then found or
    /// created, and the walk recurses into the companion's own relationship set. The shared visited
    /// table is filled with both the part and its companion before recursing, so cycles between
    /// parts end the walk.
    /// </summary>
    private static void CopyItemsRecursive(ChunkCollection chunks, RelationshipSet relationships, System.Collections.Hashtable visited)
    {
        foreach (LineFormatEntry entry in relationships)
        {
            if (entry.bayk() == Spire.Presentation.TriState.True)
            {
                continue;
            }
            PackagePart part = chunks.dgt(entry.bayg());
            if (part == null)
            {
                continue;
            }
            if (visited.Contains(part))
            {
                continue;
            }
            visited.Add(part, part);
            string name = ChunkCollection.dgu(part.aerd);
            PackagePart related = chunks.dgt(name);
            if (part.aerh != null)
            {
                // The companion lookup is repeated after this call so that any part the call added
                // to chunks is seen.
                part.aerh.__n4e07408562bedb8b60ce05c1();
                related = chunks.dgt(name);
                if (part.aerh.dan() != null)
                {
                    part.aerh.dan().axyj();
                    EnsureNamespaceAttribute(part.aerh);
                }
                // A new companion is created only when none exists and the content's relationship
                // set reports true from axyk. It takes that relationship set directly, and it is
                // registered in chunks so that later lookups by name find it.
                if (related == null && part.aerh.dac != null && part.aerh.dac.axyk())
                {
                    related = new PackagePart(name);
                    related.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", 3);
                    related.aeri = part.aerh.dac;
                    chunks.dgq(related);
                }
            }
            else if (related != null)
            {
                // With no content on the part, an existing companion's relationship set is set
                // through axyh(true) instead.
                related.aeri.axyh(true);
            }
            if (related == null)
            {
                continue;
            }
            // Recursion happens only when the companion's relationship set reports true from axyk;
            // otherwise the entry ends here.
            if (!related.aeri.axyk())
            {
                continue;
            }
            visited.Add(related, related);
            CopyItemsRecursive(chunks, related.aeri, visited);
        }
    }

    /// <summary>
    /// Follows the same walk as CopyItemsRecursive with three differences. Entries whose bayj key
    /// is in excluded are skipped before any lookup. The companion is looked up only after the
    /// namespace marking step. A newly created companion gets a different fixed aere string.
    /// </summary>
    private static void CopyItemsWithKeys(ChunkCollection chunks, RelationshipSet relationships, System.Collections.IDictionary excluded, System.Collections.Hashtable visited)
    {
        foreach (LineFormatEntry entry in relationships)
        {
            if (entry.bayk() == Spire.Presentation.TriState.True)
            {
                continue;
            }
            if (excluded.Contains(entry.bayj()))
            {
                continue;
            }
            PackagePart part = chunks.dgt(entry.bayg());
            if (part == null)
            {
                continue;
            }
            if (visited.Contains(part))
            {
                continue;
            }
            visited.Add(part, part);
            string name = ChunkCollection.dgu(part.aerd);
            PackagePart related = chunks.dgt(name);
            if (part.aerh != null)
            {
                part.aerh.__n4e07408562bedb8b60ce05c1();
                if (part.aerh.dan() != null)
                {
                    part.aerh.dan().axyj();
                    EnsureNamespaceAttribute(part.aerh);
                }
                related = chunks.dgt(name);
                if (related == null && part.aerh.dac != null && part.aerh.dac.axyk())
                {
                    related = new PackagePart(name);
                    related.aere = Spire.Presentation.Collections.TextLineFormatCollection.b("", 2);
                    related.aeri = part.aerh.dac;
                    chunks.dgq(related);
                }
            }
            else if (related != null)
            {
                related.aeri.axyh(true);
            }
            if (related == null)
            {
                continue;
            }
            if (!related.aeri.axyk())
            {
                continue;
            }
            visited.Add(related, related);
            CopyItemsWithKeys(chunks, related.aeri, excluded, visited);
        }
    }

    /// <summary>
    /// Differs from the other two walks. Only parts whose aere is a key in contentTypes are
    /// handled, and no companion is ever created. Recursion goes into any existing companion
    /// without checking its relationship set first.
    /// </summary>
    private static void CopyItemsWithDictionary(ChunkCollection chunks, RelationshipSet relationships, System.Collections.IDictionary contentTypes, System.Collections.Hashtable visited)
    {
        foreach (LineFormatEntry entry in relationships)
        {
            if (entry.bayk() == Spire.Presentation.TriState.True)
            {
                continue;
            }
            PackagePart part = chunks.dgt(entry.bayg());
            if (part == null)
            {
                continue;
            }
            if (visited.Contains(part))
            {
                continue;
            }
            // A part that fails this filter is not added to visited, so another path can still
            // reach it and test it again.
            if (!contentTypes.Contains(part.aere))
            {
                continue;
            }
            if (part.aerh != null)
            {
                part.aerh.__n4e07408562bedb8b60ce05c1();
                if (part.aerh.dan() != null)
                {
                    part.aerh.dan().axyj();
                    EnsureNamespaceAttribute(part.aerh);
                }
            }
            visited.Add(part, part);
            string name = ChunkCollection.dgu(part.aerd);
            PackagePart related = chunks.dgt(name);
            if (related == null)
            {
                continue;
            }
            visited.Add(related, related);
            CopyItemsWithDictionary(chunks, related.aeri, contentTypes, visited);
        }
    }

    internal static void SaveXmlToStream(SaveContext context, System.IO.Stream stream, System.Xml.XmlDocument document)
    {
        // Indentation is used only when context.agpe is true and the document, when it is an
        // ISlideContent, does not set dae.
        bool dae = false;
        if (document is ISlideContent)
        {
            dae = ((ISlideContent)document).dae;
        }
        ISlideContent content = document as ISlideContent;
        System.IO.Stream target = stream;
        // When dad is set, the XML is first written into a memory buffer, and the caller's stream
        // only receives what ISlideContent.dao writes from that buffer.
        if (content != null && content.dad)
        {
            target = new System.IO.MemoryStream();
        }
        System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(target, System.Text.Encoding.UTF8);
        xmlTextWriter.Formatting = ((context.agpe && !dae) ? System.Xml.Formatting.Indented : System.Xml.Formatting.None);
        document.WriteTo(xmlTextWriter);
        // Flush pushes any text the writer still holds into the target before the buffer is
        // rewound. The writer is not closed, so the caller's stream is not closed by this method.
        xmlTextWriter.Flush();
        if (content != null && content.dad)
        {
            // After writing, the buffer's position is at its end, so it is rewound for dao to read
            // the data from the start.
            target.Seek(0L, System.IO.SeekOrigin.Begin);
            ISlideContent.dao(target, stream);
            target.Close();
        }
    }

    internal static void EnsureNamespaceAttribute(ISlideContent content)
    {
        // The part's aere string selects the marking rule. On a match, only attributes with the
        // given namespace and the given local name count; otherwise every attribute in the
        // namespace counts. Both rules start from the root element returned by dar().
        string aere = content.dab.aere;
        if (aere != null && aere == Spire.Presentation.Collections.TextLineFormatCollection.b("", 14))
        {
            MarkNamedAttributes((System.Xml.XmlElement)content.dar(), content.dac, Spire.Presentation.Collections.TextLineFormatCollection.b("", 14), Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
            return;
        }
        MarkNamespacedAttributes((System.Xml.XmlElement)content.dar(), content.dac, Spire.Presentation.Collections.TextLineFormatCollection.b("", 14));
    }

    /// <summary>
    /// Recurses into child elements first and then checks this element's own attributes. Each
    /// attribute in namespaceUri with a non-empty value is looked up in relationships through axyk.
    /// A matching entry is flagged through bayh(true), and values that match no entry are ignored.
    /// </summary>
    private static void MarkNamespacedAttributes(System.Xml.XmlElement element, RelationshipSet relationships, string namespaceUri)
    {
        foreach (System.Xml.XmlNode xmlNode in element)
        {
            if (xmlNode is System.Xml.XmlElement)
            {
                MarkNamespacedAttributes((System.Xml.XmlElement)xmlNode, relationships, namespaceUri);
            }
        }
        foreach (System.Xml.XmlAttribute xmlAttribute in element.Attributes)
        {
            if (xmlAttribute.NamespaceURI != namespaceUri)
            {
                continue;
            }
            if (xmlAttribute.Value.Length <= 0)
            {
                continue;
            }
            LineFormatEntry entry = relationships.axyk(xmlAttribute.Value);
            if (entry != null)
            {
                entry.bayh(true);
            }
        }
    }

    private static void MarkNamedAttributes(System.Xml.XmlElement element, RelationshipSet relationships, string namespaceUri, string localName)
    {
        foreach (System.Xml.XmlNode xmlNode in element)
        {
            if (xmlNode is System.Xml.XmlElement)
            {
                MarkNamedAttributes((System.Xml.XmlElement)xmlNode, relationships, namespaceUri, localName);
            }
        }
        foreach (System.Xml.XmlAttribute xmlAttribute in element.Attributes)
        {
            if (xmlAttribute.NamespaceURI != namespaceUri)
            {
                continue;
            }
            // This local-name check is the only difference from MarkNamespacedAttributes. For
            // example, two attributes in the same namespace with different local names give only
            // one lookup here.
            if (xmlAttribute.LocalName != localName)
            {
                continue;
            }
            if (xmlAttribute.Value.Length <= 0)
            {
                continue;
            }
            LineFormatEntry entry = relationships.axyk(xmlAttribute.Value);
            if (entry != null)
            {
                entry.bayh(true);
            }
        }
    }

    /// <summary>
    /// The parameterless constructor hands a new ColorMap to the constructor that takes one, so all
    /// set-up happens there.
    /// </summary>
    public SlideShapeConverter()
        : this(new ColorMap())
    {
    }
}
