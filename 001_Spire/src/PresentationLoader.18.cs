/*
 * Creates and copies slide parts inside the package held in akeh. CloneSlide first runs a
 * clone-mode save pass on the source slide and copies its XML into a new slide part. It then
 * gathers the parts the slide references and gives each copy a fresh, unused name. Relationship
 * targets are rewritten through a map from old names to new ones, and the new part is passed to
 * CreateSlide. CreateSlide registers the part's relationships and builds the slide subclass that
 * matches the source, taking IDs from the shared Revision and akfo counters. AddSlide goes through
 * the same registration steps for an empty slide.
 */
using Spire.Presentation;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Drawing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Xml;

internal sealed partial class PresentationLoader
{
    // Methods
    private List<PartEntry> SplitXmlParts(ref Hashtable A_0)
    {
        // Removes every entry whose part name ends in .xml from A_0 and returns those entries. All
        // other entries are kept, and a new /ppt/media/image{n}.jpeg entry is added for each
        // removed one. The rebuilt table replaces the caller's table through the ref parameter.
        List<PartEntry> list = new List<PartEntry>();
        PartEntry parts = this.akeh.dgp(@Spire.Presentation.Collections.TextLineFormatCollection.b("", 15));
        Hashtable hashtable = new Hashtable();
        // Image numbering starts at one plus the number of package keys that end in a colon
        // followed by digits. With two such keys, the first new name is image3.jpeg.
        int count = 1;
        foreach (string text2 in this.akeh.dey.Keys)
        {
            if (!System.Text.RegularExpressions.Regex.Match(text2, @":\d+$").Success)
            {
                continue;
            }
            count++;
        }
        foreach (object obj1 in A_0.Keys)
        {
            PartEntry item = (PartEntry) obj1;
            if (!System.Text.RegularExpressions.Regex.Match(item.aeqx, @"\.xml$").Success)
            {
                hashtable.Add(item, item);
                continue;
            }
            list.Add(item);
            // count rises after each removed part, so the generated names never repeat within one
            // call.
            PartEntry parts2 = new PartEntry(string.Format("/ppt/media/image{0}.jpeg", count));
            PartContent xml = new PartContent(this.akeh);
            string str3 = "";
            string prefixOfNamespace = parts.aerb.GetPrefixOfNamespace(str3);
            // Falls back to a fixed prefix when GetPrefixOfNamespace returns an empty prefix.
            if (string.IsNullOrEmpty(prefixOfNamespace))
            {
                prefixOfNamespace = Spire.Presentation.Collections.TextLineFormatCollection.b("", 15);
            }
            XmlNode obj2 = xml.ImportNode(parts.aerb.CreateElement(prefixOfNamespace, @"Default", str3), true);
            XmlNode newChild = xml.ImportNode(parts.aerb.dak(@"Extension", str3), true);
            obj2.AppendChild(newChild);
            obj2.AppendChild(xml.ImportNode(parts.aerb.dak(@"ContentType", str3), true));
            obj2.AppendChild(xml.ImportNode(parts.aerb.dak("Type", str3), true));
            // The Default element holds Extension, ContentType and Type children imported from the
            // document of parts, and it becomes the root of the new entry's content.
            xml.AppendChild(obj2);
            parts2.aerb = xml;
            parts2.aeqy = "";
            item.aerb.czy.axyd(@"Target");
            item.aerb.daj().Add(string.Format("rId{0}", new object[0]), parts2.aeqx, TriState.Null);
            hashtable.Add(parts2, parts2);
            count++;
        }
        // Hashtable keys are the PartEntry objects themselves, so later loops walk the same
        // entries the table stores.
        A_0 = hashtable;
        return list;
    }

    /// <summary>
    /// Copies a slide and every part it references into new parts of the same package, and returns
    /// the slide object built over the copy.
    /// </summary>
    internal Spire.Presentation.ActiveSlide CloneSlide(Spire.Presentation.ActiveSlide A_0)
    {
        // PresentationBeforeSave runs in clone mode before any XML is copied, so the copy reflects
        // the document as it stands after that pass.
        SaveContext context = new SaveContext(null, null);
        context.agoz = SaveContext.SaveMode.Clone;
        A_0.PresentationBeforeSave(context);
        A_0.SlideDocument.__n4e07408562bedb8b60ce05c1();
        PartEntry slidePart = new PartEntry(string.Concat(new object[] { Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), this.akiq(), Spire.Presentation.Collections.TextLineFormatCollection.b("", 1) }));
        slidePart.aerb = new SlideXmlDocument(this.akeh);
        slidePart.aerb.czx = slidePart;
        AllowedFormatType.dgm(slidePart.aerb, (IXmlContainer) A_0.SlideDocument);
        A_0.SlideDocument.daj().axye();
        this.ApplyRootElement((IXmlContainer) A_0.SlideDocument);
        PartEntry sourceRels = this.akeh.dgp(AllowedFormatType.dgq(A_0.SlideDocument.czx.aeqx));
        // parts holds each part to copy, keyed by itself. names maps each old part name to its new
        // one, starting with the source relationships mapped to relsName.
        Hashtable parts = new Hashtable();
        Hashtable names = new Hashtable();
        parts.Add(sourceRels, sourceRels);
        string relsName = AllowedFormatType.dgq(slidePart.aeqx);
        names.Add(sourceRels.aeqx, relsName);
        this.CollectKeyedEntries(this.akeh, A_0.SlideDocument.czy, ContentTypeLookup, parts);
        // After this call, parts holds no .xml entries; those entries are reached only through
        // xmlParts, in the relationship loop.
        List<PartEntry> xmlParts = this.SplitXmlParts(ref parts);
        foreach (PartEntry source in parts.Keys)
        {
            // Entries with aerc set are relationship parts. They are rewritten in the second loop,
            // once every other part has its new name.
            if (source.aerc != null)
            {
                continue;
            }
            // If InvalidChars matches the dot in /ppt/media/image3.png, suffix is .png and the
            // trailing digits are stripped, giving the prefix /ppt/media/image. With no match, or
            // a match on '/', the suffix is empty.
            int index = source.aeqx.LastIndexOfAny(InvalidChars);
            if (index < 0 || source.aeqx[index] == '/')
            {
                index = source.aeqx.Length;
            }
            string suffix = source.aeqx.Substring(index);
            index--;
            while (index >= 0 && source.aeqx[index] >= '0' && source.aeqx[index] <= '9')
            {
                index--;
            }
            string prefix = source.aeqx.Substring(0, index + 1);
            int number = 1;
            string name;
            do
            {
                name = prefix + (number++) + suffix;
            }
            while (this.akeh.dey.ContainsKey(name));
            if (source.aerb != null)
            {
                source.aerb.__n4e07408562bedb8b60ce05c1();
                MemoryStream stream = new MemoryStream();
                XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
                source.aerb.WriteTo(writer);
                writer.Close();
                source.aeqz = stream.ToArray();
            }
            // A part with neither XML nor bytes calls aerf with akeh.dex before its bytes are
            // read.
            if (source.aeqz == null)
            {
                source.aerf(this.akeh.dex);
            }
            PartEntry copy = new PartEntry(name, source.aeqz);
            this.akeh.dgm(copy);
            copy.aeqy = source.aeqy;
            if (source.aerb != null)
            {
                ConstructorInfo constructor = source.aerb.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, ConstructorArgTypes, null);
                copy.aerb = (IXmlContainer) constructor.Invoke(new object[] { this.akeh });
                this.akeh.dgm((XmlDocument) copy.aerb, name, source.aerb.daf, source.aerb.dab, source.aerb.czz, false);
                copy.aerb.dak(source.aerb.daj());
                copy.aerb.czz = source.aerb.czz;
                if (source.aerd is Spire.Presentation.Collections.TagCollection)
                {
                    new Spire.Presentation.Collections.TagCollection(copy.aerb);
                }
            }
            // Both the part name and its dgq-derived name are mapped, so the second loop can find
            // the name for each copied part's relationship part.
            names.Add(source.aeqx, name);
            names.Add(AllowedFormatType.dgq(source.aeqx), AllowedFormatType.dgq(name));
        }
        foreach (PartEntry source in parts.Keys)
        {
            if (source.aerc == null)
            {
                continue;
            }
            PartEntry rels = new PartEntry((string) names[source.aeqx]);
            rels.aerc = new ChildCollection(source.aerc);
            rels.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 1);
            rels.aerc.axyc(true);
            // Entries whose bayf() is TriState.True are left unchanged. Other entries whose target
            // appears in names are pointed at the copied parts, and unmapped targets keep their
            // old value.
            foreach (PropertyEntry entry in rels.aerc)
            {
                if (entry.bayf() == TriState.True)
                {
                    continue;
                }
                string target = (string) names[entry.bayb()];
                if (target != null)
                {
                    entry.bayc(target);
                }
            }
            this.akeh.dey.Add(rels.aeqx, rels);
            // Any split-off .xml part that shared this relationship collection by reference is
            // switched to the rewritten collection.
            int count = xmlParts.Count;
            for (int i = 0; i < count; i++)
            {
                if (object.ReferenceEquals(source.aerc, xmlParts[i].aerb.daj()))
                {
                    xmlParts[i].aerb.dak(rels.aerc);
                }
            }
        }
        // The new slide takes the rewritten collection that the second loop stored under relsName.
        slidePart.aerb.czy = this.akeh.dgp(relsName).aerc;
        slidePart.aerb.__nd4735e3a265e16eee03f5971();
        slidePart.aerb.__n2c624232cdd221771294dfbb();
        this.akeh.dey.Add(slidePart.aeqx, slidePart);
        return this.CreateSlide(A_0, slidePart);
    }

    /// <summary>
    /// Registers A_1's relationships and builds the slide subclass matching A_0's runtime type. A_0
    /// only selects the type; the new slide reads A_1's document.
    /// </summary>
    internal Spire.Presentation.ActiveSlide CreateSlide(Spire.Presentation.ActiveSlide A_0, PartEntry A_1)
    {
        PartEntry rels = new PartEntry(AllowedFormatType.dgq(A_1.aeqx));
        rels.aerc = A_1.aerb.daj();
        rels.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
        // The indexer is used instead of Add, so an entry that CloneSlide already stored under
        // this name is replaced rather than added twice.
        this.akeh.dey[rels.aeqx] = rels;
        LoadContext context = new LoadContext();
        Spire.Presentation.ActiveSlide slide;
        // The type tests run in this order, so an object that passes several of them takes the
        // first matching branch.
        if (A_0 is SlideContext)
        {
            A_1.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
            slide = new SlideContext(this, (SlideMasterPart) A_1.aerb.dan(), context);
            // Ordinary slides draw IDs from Revision, while layouts and masters share akfo. For
            // example, with akfo at 5, a layout gets ID 5 and akfo becomes 6. Notes and
            // MasterSlide2 get no ID here.
            uint id = this.Revision;
            this.Revision = id + 1;
            slide.SetSlideUniqueID(id);
        }
        else if (A_0 is LayoutSlide)
        {
            A_1.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
            slide = new LayoutSlide(this, (LayoutPart) A_1.aerb.dan(), context);
            uint id = this.akfo;
            this.akfo = id + 1;
            slide.SetSlideUniqueID(id);
        }
        else if (A_0 is MasterSlide)
        {
            A_1.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
            // Every entry that axyg returns is retargeted before the MasterSlide is built.
            PropertyEntry[] entries = A_1.aerb.daj().axyg(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
            for (int i = 0; i < entries.Length; i++)
            {
                entries[i].bayc(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
            }
            slide = new MasterSlide(this, (SlideContentPart) A_1.aerb.dan(), context);
            uint id = this.akfo;
            this.akfo = id + 1;
            slide.SetSlideUniqueID(id);
        }
        else if (A_0 is NotesSlide)
        {
            A_1.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
            slide = new NotesSlide(this, (NotesPart) A_1.aerb.dan(), context);
        }
        else if (A_0 is MasterSlide2)
        {
            A_1.aeqy = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
            slide = new MasterSlide2(this, (SlideContentPart) A_1.aerb.dan(), context);
        }
        else
        {
            // Any other runtime type is rejected with AppException.
            throw new AppException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 0));
        }
        slide.PptxAfterLoad(context);
        return slide;
    }

    /// <summary>
    /// Creates an empty slide part named from akiq() and registers it, together with its empty
    /// relationship entry, in akeh.dey. Returns a new SlideContext that carries the next Revision
    /// ID.
    /// </summary>
    internal SlideContext AddSlide()
    {
        PartEntry subject = new PartEntry(string.Concat(new object[] { "/ppt/slides/", this.akiq(), ".xml" }));
        AllowedFormatType package = this.akeh;
        subject.aerb = new SlideXmlDocument(package);
        subject.aerb.czx = subject;
        subject.aerb.czy = new ChildCollection();
        AllowedFormatType.dgm(subject.aerb);
        subject.aerb.__nd4735e3a265e16eee03f5971();
        subject.aerb.__n2c624232cdd221771294dfbb();
        this.akeh.dey.Add(subject.aeqx, subject);
        subject.aeqy = "";
        PartEntry change = new PartEntry(AllowedFormatType.dgq(subject.aeqx));
        change.aerc = subject.aerb.daj();
        change.aeqy = "";
        this.akeh.dey.Add(change.aeqx, change);
        SlideContext y = new SlideContext(this, (SlideMasterPart) subject.aerb.dan(), (LoadContext) null);
        SlideContext slide3 = y;
        uint type = this.Revision;
        this.Revision = type + 1;
        slide3.SetSlideUniqueID(type);
        // No LoadContext exists for a fresh slide, so null is passed to both the constructor and
        // PptxAfterLoad.
        y.PptxAfterLoad(null);
        return y;
    }
}
