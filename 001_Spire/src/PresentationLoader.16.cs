/*
 * Builds a PresentationLoader from a built-in template, walks part relationships to process and
 * register related parts, and writes XML documents to streams. The constructor reads a resource
 * into a memory stream, passes it to LoadSlides, then records runtime details and sets initial
 * values through akil(). The three Collect methods share one visited Hashtable across their
 * recursion, so a part reached twice is handled once. Each of them may call ApplyRootElement,
 * which scans an element tree and marks child entries named by attribute values. WriteXmlDocument
 * can buffer its output in memory before handing it to IXmlContainer.dak.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using Spire.Presentation;
using Spire.Presentation.Collections;
internal sealed partial class PresentationLoader {
  /// <summary>
  /// Makes five Remove-then-Append pairs on akip(). Each Append follows a Remove with the same key
  /// argument. The first three pairs use fixed values, and the last two use values read from the
  /// running machine.
  /// </summary>
  private void AppendEnvironmentInfo() {
    akip().Remove(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Remove(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Remove(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Remove(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    // Environment.OSVersion and Environment.Version are read when this method runs, so they
    // describe the process that built the loader, not the one that made the template.
    akip().Append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), System.Environment.OSVersion.ToString());
    akip().Remove(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13));
    akip().Append(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), System.Environment.Version.ToString());
  }
  /// <summary>
  /// Writes a style string for the given priority into aeqy of the part reached through
  /// akeh.dfa.czx.
  /// </summary>
  private void ApplyStyleText(RenderPriority priority) {
    PartEntry part;
    // A zero priority returns before the part is touched, so any aeqy it already has stays as it
    // is.
    if (priority == 0) {
      return;
    }
    part = akeh.dfa.czx;
    string text = FallbackStyles.aerz((int)priority);
    // When aerz has no string for the priority, a fixed default is stored instead, so aeqy never
    // becomes null here.
    if (text == null) {
      text = Spire.Presentation.Collections.TextLineFormatCollection.b("", 8);
    }
    part.aeqy = text;
  }
  /// <summary>
  /// Walks children depth-first and resolves each entry to a part through format.dgp. It processes
  /// that part's aerb container and then follows the related part named by dgq(part.aeqx) into its
  /// own children.
  /// </summary>
  private static void CollectReferencedEntries(AllowedFormatType format, ChildCollection children, System.Collections.Hashtable visited) {
    PartEntry part;
    string relatedName;
    PartEntry related;
    foreach (PropertyEntry entry in children) {
      // Entries whose bayf() is TriState.True are skipped entirely. They are never added to
      // visited, so they are not recursed into.
      if (entry.bayf() == Spire.Presentation.TriState.True) {
        continue;
      }
      part = format.dgp(entry.bayb());
      if (part == null) {
        continue;
      }
      // The visited table is shared across every level of the recursion. Two entries that resolve
      // to the same part process it only once, and reference cycles end.
      if (visited.Contains(part)) {
        continue;
      }
      visited.Add(part, part);
      relatedName = AllowedFormatType.dgq(part.aeqx);
      related = format.dgp(relatedName);
      // With no aerb container, the only action is axyc(true) on the related part's child
      // collection, if that related part exists.
      if (part.aerb == null) {
        if (related != null) {
          related.aerc.axyc(true);
        }
      } else {
        part.aerb.__n4e07408562bedb8b60ce05c1();
        // The related part is looked up again after the call on aerb, and the earlier lookup
        // result is discarded.
        related = format.dgp(relatedName);
        if (part.aerb.daj() != null) {
          part.aerb.daj().axye();
          ApplyRootElement(part.aerb);
        }
        // A missing related part is created only when aerb.czy exists and its axyf() is true. The
        // new entry takes czy as its children and is registered in format through dgm.
        if (related == null && part.aerb.czy != null && part.aerb.czy.axyf()) {
          related = new PartEntry(relatedName);
          related.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 7);
          related.aerc = part.aerb.czy;
          format.dgm(related);
        }
      }
      // Recursion happens only into a related part whose child collection reports axyf() true.
      if (related == null || !related.aerc.axyf()) {
        continue;
      }
      visited.Add(related, related);
      CollectReferencedEntries(format, related.aerc, visited);
    }
  }
  /// <summary>
  /// Same walk as CollectReferencedEntries, with two differences: entries whose baye() is a key in
  /// excluded are skipped, and the related part is looked up again after ApplyRootElement rather
  /// than before it.
  /// </summary>
  private static void CollectEntries(AllowedFormatType format, ChildCollection children, System.Collections.IDictionary excluded, System.Collections.Hashtable visited) {
    PartEntry part;
    string relatedName;
    PartEntry related;
    foreach (PropertyEntry entry in children) {
      if (entry.bayf() == Spire.Presentation.TriState.True) {
        continue;
      }
      if (excluded.Contains(entry.baye())) {
        continue;
      }
      part = format.dgp(entry.bayb());
      if (part == null) {
        continue;
      }
      if (visited.Contains(part)) {
        continue;
      }
      visited.Add(part, part);
      relatedName = AllowedFormatType.dgq(part.aeqx);
      related = format.dgp(relatedName);
      if (part.aerb == null) {
        if (related != null) {
          related.aerc.axyc(true);
        }
      } else {
        part.aerb.__n4e07408562bedb8b60ce05c1();
        if (part.aerb.daj() != null) {
          part.aerb.daj().axye();
          ApplyRootElement(part.aerb);
        }
        related = format.dgp(relatedName);
        if (related == null && part.aerb.czy != null && part.aerb.czy.axyf()) {
          related = new PartEntry(relatedName);
          related.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 17);
          related.aerc = part.aerb.czy;
          format.dgm(related);
        }
      }
      if (related == null || !related.aerc.axyf()) {
        continue;
      }
      visited.Add(related, related);
      CollectEntries(format, related.aerc, excluded, visited);
    }
  }
  /// <summary>
  /// Walks only the parts whose aeqy is a key in keys. It processes their aerb container but never
  /// creates related parts or calls axyc.
  /// </summary>
  private static void CollectKeyedEntries(AllowedFormatType format, ChildCollection children, System.Collections.IDictionary keys, System.Collections.Hashtable visited) {
    PartEntry part;
    string relatedName;
    PartEntry related;
    foreach (PropertyEntry entry in children) {
      if (entry.bayf() == Spire.Presentation.TriState.True) {
        continue;
      }
      part = format.dgp(entry.bayb());
      if (part == null) {
        continue;
      }
      if (visited.Contains(part)) {
        continue;
      }
      // The key test runs before the part is added to visited. A part filtered out here is not
      // marked, so it can still be reached by another route.
      if (!keys.Contains(part.aeqy)) {
        continue;
      }
      if (part.aerb != null) {
        part.aerb.__n4e07408562bedb8b60ce05c1();
        if (part.aerb.daj() != null) {
          part.aerb.daj().axye();
          ApplyRootElement(part.aerb);
        }
      }
      visited.Add(part, part);
      relatedName = AllowedFormatType.dgq(part.aeqx);
      related = format.dgp(relatedName);
      // Unlike the other walks, this one recurses into any related part that exists, without
      // checking axyf().
      if (related == null) {
        continue;
      }
      visited.Add(related, related);
      CollectKeyedEntries(format, related.aerc, keys, visited);
    }
  }
  /// <summary>
  /// Serializes document as UTF-8 XML into stream.
  /// </summary>
  internal static void WriteXmlDocument(SaveContext context, Stream stream, XmlDocument document) {
    bool keepLayout = false;
    if (document is IXmlContainer) {
      keepLayout = ((IXmlContainer)document).daa;
    }
    IXmlContainer container = document as IXmlContainer;
    Stream target = stream;
    // When the container's czz flag is set, the XML goes to a memory buffer first. The buffer is
    // rewound and passed with the real stream to IXmlContainer.dak, then closed.
    if (container != null && container.czz) {
      target = new MemoryStream();
    }
    XmlTextWriter writer = new XmlTextWriter(target, Encoding.UTF8);
    // Example: agoy true and daa false gives indented output. Setting either agoy to false or daa
    // to true gives unformatted output.
    writer.Formatting = (context.agoy && !keepLayout) ? Formatting.Indented : Formatting.None;
    document.WriteTo(writer);
    // The writer is flushed, not closed, so the caller's stream stays open after this method
    // returns.
    writer.Flush();
    if (container != null && container.czz) {
      target.Seek(0L, SeekOrigin.Begin);
      IXmlContainer.dak(target, stream);
      target.Close();
    }
  }
  /// <summary>
  /// Picks the scan by the part's aeqy. A match with the fixed string requires both a namespace and
  /// a local name on the attributes; otherwise the namespace alone is enough.
  /// </summary>
  internal static void ApplyRootElement(IXmlContainer container) {
    if (container.czx.aeqy == Spire.Presentation.Collections.TextLineFormatCollection.b("", 7)) {
      SetAttributesByName(container.dan(), container.czy, Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
      return;
    }
    SetAttributesInNamespace(container.dan(), container.czy, Spire.Presentation.Collections.TextLineFormatCollection.b("", 7));
  }
  /// <summary>
  /// Recurses into child elements before checking this element's own attributes. Every non-empty
  /// attribute value in namespaceUri is looked up in children, and a found entry gets bayc(true).
  /// </summary>
  private static void SetAttributesInNamespace(XmlElement element, ChildCollection children, string namespaceUri) {
    PropertyEntry entry;
    foreach (XmlNode item in element) {
      if (item is XmlElement) {
        SetAttributesInNamespace((XmlElement)item, children, namespaceUri);
      }
    }
    foreach (XmlAttribute item in element.Attributes) {
      // Empty values are skipped before lookup, so no entry is ever looked up by an empty string
      // here.
      if (item.Value.Length > 0 && item.NamespaceURI == namespaceUri) {
        entry = children.axyf(item.Value);
        if (entry != null) {
          entry.bayc(true);
        }
      }
    }
  }
  /// <summary>
  /// Same depth-first scan as SetAttributesInNamespace, but an attribute must also have the given
  /// local name.
  /// </summary>
  private static void SetAttributesByName(XmlElement element, ChildCollection children, string namespaceUri, string localName) {
    PropertyEntry entry;
    foreach (XmlNode item in element) {
      if (item is XmlElement) {
        SetAttributesByName((XmlElement)item, children, namespaceUri, localName);
      }
    }
    foreach (XmlAttribute item in element.Attributes) {
      if (item.Value.Length > 0 && item.NamespaceURI == namespaceUri && item.LocalName == localName) {
        entry = children.axyf(item.Value);
        if (entry != null) {
          entry.bayc(true);
        }
      }
    }
  }
  /// <summary>
  /// Chains to the LayoutContext constructor with a new context, so it also loads the template.
  /// </summary>
  public PresentationLoader() : this(new LayoutContext()) {
  }
  public PresentationLoader(LayoutContext context) : this(context, 1) {
    // The template bytes come from an embedded resource, and the stream wraps them in memory.
    Stream template = new MemoryStream(LicenseSupport.LoadResourceBytes(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6)));
    try {
      if (template == null) {
        throw new Spire.Presentation.AppException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
      }
      // Slides are loaded first. The environment info and the akil() values are applied after
      // them, on top of whatever the template set.
      LoadSlides(new AllowedFormatType(template, false));
      AppendEnvironmentInfo();
      akil().__ne7f6c011776e8db7cd330b54("");
      akil().__n6b51d431df5d7f141cbececc("");
      akil().__nd4735e3a265e16eee03f5971(DateTime.Now);
      akil().__nef2d127de37b942baad06145("");
      akil().__n6b86b273ff34fce19d6b804e(DateTime.Now);
      akil().__n5feceb66ffc86f38d952786c(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6));
      akil().__n5feceb66ffc86f38d952786c(1);
    }
    finally {
      if (template != null) {
        template.Dispose();
      }
    }
  }
}
