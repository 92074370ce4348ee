/*
 * Saves the presentation held in aken and akem into the output that context collects. On the first
 * save, when akem is null, it first builds a minimal package. It then lets every slide, master,
 * layout, notes master and handout master prepare, and copies the document properties from akir()
 * into the two property parts. Next it rebuilds the lists under akel with relationship ids and
 * slide ids, and assigns output names through context.agpj. Finally it collects the reachable
 * parts and writes a manifest of per-suffix and per-part type entries, then the bytes of each
 * named part. Names must be assigned before context.agpk reads them back, because only parts that
 * have a name are written.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class SlideShapeConverter
{
    /// <summary>
    /// options only decides the macro flag on the akem.dan().axyl relationships and is passed on to
    /// ApplyLookupValue; every name, flag and byte array produced goes to context, whose agpj and
    /// agpk calls are both setters and getters of part names.
    /// </summary>
    internal void SavePresentation(SaveContext context, ExportOptions options)
    {
        // num stays 7 for the whole method, and every TextLineFormatCollection.b lookup below
        // passes it unchanged with an empty first argument.
        int num = 7;

        #region - Loading -

        // Runs only when no main part exists yet, and afterwards akem and akel are both set, which
        // every later step depends on; each new part is registered with aken through dgq and
        // receives a relationship entry.
        if (akem == null)
        {
            // The root part's aeri is the same RelationshipSet that becomes aken.dgk, so
            // relationships later added through aken.dgk are what this part writes out in the aeri
            // branch near the end.
            PackagePart mainPart = new PackagePart(ChunkCollection.dgu(TextLineFormatCollection.b("", num)));
            RelationshipSet packageRelationships = new RelationshipSet();
            aken.dgk = packageRelationships;
            mainPart.aeri = packageRelationships;
            mainPart.aere = TextLineFormatCollection.b("", num);
            aken.dgq(mainPart);
            // akem and aken.dfe refer to the same new part, and akel is taken from it by bayw as
            // the element that all the lists and settings below are appended to.
            MainPresentationPart newPresentationPart = new MainPresentationPart(aken);
            akem = newPresentationPart;
            aken.dfe = newPresentationPart;
            aken.dgq(akem, (XmlSchemaCollection)null, TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            akel = akem.bayw();
            aken.dgk.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
            aken.dfo = new PresentationPropertiesPart(aken);
            aken.dgq(aken.dfo, (XmlSchemaCollection)null, TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            aken.dgk.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
            aken.dfp = new AppPropertiesPart(aken);
            aken.dgq(aken.dfp, (XmlSchemaCollection)null, TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            aken.dgk.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
            // Ids.tlx is the part that Ids.tmf(context) later works with after the other names are
            // assigned.
            Ids.tlx = new SlideXmlDocument(aken);
            aken.dgq(Ids.tlx, (XmlSchemaCollection)null, TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            // Three relationships are added to akem.dac, with an aken.dgw call between each pair,
            // so the order of the lookups here also fixes the order of those entries.
            akem.dac.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
            aken.dgw(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            akem.dac.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
            aken.dgw(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), (string)null);
            akem.dac.axyh(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));
        }

        #endregion

        // RenderThumbnail runs before any part prepares or is named, so whatever it produces
        // exists when the naming and collection steps run.
        RenderThumbnail();
        // Every holder of a SlideDocument gets PresentationBeforeSave before any list or name is
        // built: slides in akes, items in akev, each master followed by its own pjo layouts, and
        // the optional akew and akex.
        foreach (SlideContainer slide in akes)
        {
            slide.PresentationBeforeSave(context);
        }
        foreach (ActiveSlide slide in akev)
        {
            slide.PresentationBeforeSave(context);
        }
        foreach (MasterSlide master in akeu)
        {
            master.PresentationBeforeSave(context);
            foreach (ActiveSlide layout in master.pjo)
            {
                layout.PresentationBeforeSave(context);
            }
        }
        if (akew != null)
        {
            akew.PresentationBeforeSave(context);
        }
        if (akex != null)
        {
            akex.PresentationBeforeSave(context);
        }

        // The namespace of akel is read once and reused for every list element created under it.
        string namespaceUri = akel.NamespaceURI;
        // acyw runs on the app properties part before the eight values from akir() are written
        // into it; the thirteen values after those go into the presentation properties part
        // aken.dfo.
        aken.dfp.acyw();
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.Template, akir().__n4e07408562bedb8b60ce05c1());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.TotalTime, akir().__nef2d127de37b942baad06145());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.Application, akir().__nf5ca38f748a1d6eaf726b8a4());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.Company, akir().__n5feceb66ffc86f38d952786c());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.Manager, akir().__n4523540f1504cd17100c4835());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.HyperlinkBase, akir().__n8527a891e224136950ff32ca());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.AppVersion, akir().__nd4735e3a265e16eee03f5971());
        aken.dfp.__n5feceb66ffc86f38d952786c(AppPropertiesPart.oo.DocSecurity, akir().__n785f3ec7eb32f30b90cd0fcf());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Title, akir().akdb());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Subject, akir().__ne629fa6598d732768f7c726b());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Creator, akir().__n4a44dc15364204a80fe80e90());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Keywords, akir().__n6b51d431df5d7f141cbececc());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Description, akir().__n4b227777d4dd1fc61c6f884f());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Category, akir().__n6f4b6612125fb3a0daecd279());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.ContentStatus, akir().__n9400f1b21cb527d7fa3d3eab());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Language, akir().__n4ec9599fc203d176a301536c());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Created, akir().__n2c624232cdd221771294dfbb());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Modified, akir().__n19581e27de7ced00ff1ce50b());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.LastModifiedBy, akir().__ne7f6c011776e8db7cd330b54());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.LastPrinted, akir().__n7902699be42c8a8e46fbbb45());
        aken.dfo.__n5feceb66ffc86f38d952786c(PresentationPropertiesPart.abh.Revision, akir().__n6b86b273ff34fce19d6b804e());

        // Three cases for akir().akcz: if it is empty, only the root relationship for an existing
        // dfq is removed through axyi, and dfq itself stays assigned; if it is non-empty and dfq
        // exists, dfq is cleared by fom and refilled; otherwise a new part is created first.
        if (akir().akcz.Count == 0)
        {
            if (aken.dfq != null)
            {
                aken.dgk.axyi(TextLineFormatCollection.b("", num));
            }
        }
        else if (aken.dfq != null)
        {
            aken.dfq.fom();
            // Indices start at 2 and rise by one per entry, so entries A, B and C, in the order
            // the collection enumerates them, are written as 2, 3 and 4.
            int propertyIndex = 2;
            foreach (DictionaryEntry entry in akir().akcz)
            {
                aken.dfq.foo(propertyIndex++, (string)entry.Key, entry.Value);
            }
        }
        else
        {
            // The new part is named in context before the root relationship is added from
            // indexPart.aerd, and it is registered with aken through dgq; after that it is filled
            // exactly as in the branch above.
            aken.dfq = new SlideIndexPart(aken);
            aken.dfq.fon();
            PackagePart indexPart = new PackagePart(TextLineFormatCollection.b("", num));
            context.agpj(indexPart.aerd, TextLineFormatCollection.b("", num));
            indexPart.aerh = aken.dfq;
            indexPart.aere = TextLineFormatCollection.b("", num);
            aken.dgk.axyh(TextLineFormatCollection.b("", num), indexPart.aerd);
            aken.dgq(indexPart);
            aken.dfq.fom();
            int propertyIndex = 2;
            foreach (DictionaryEntry entry in akir().akcz)
            {
                aken.dfq.foo(propertyIndex++, (string)entry.Key, entry.Value);
            }
        }

        // Comment children of akem whose text contains any of the DefaultKeys are gathered first
        // and removed in a second loop, because removing them while enumerating ChildNodes would
        // alter the collection being walked.
        ArrayList noteXmlNodes = new ArrayList();
        foreach (XmlNode node in akem.ChildNodes)
        {
            XmlComment current = node as XmlComment;
            if (current != null)
            {
                foreach (string key in DefaultKeys)
                {
                    if (current.InnerText.IndexOf(key) >= 0)
                    {
                        noteXmlNodes.Add(current);
                    }
                }
            }
        }
        foreach (XmlNode node in noteXmlNodes)
        {
            akem.RemoveChild(node);
        }
        // A new comment made of DefaultKeys[0] and the calling assembly's version is placed
        // directly before akel, taking the place of the ones removed above.
        akem.InsertBefore(akem.CreateComment(DefaultKeys[0] + Assembly.GetCallingAssembly().GetName().Version), akel);
        // akel.dcm() runs before the master, notes master, handout master and slide lists are
        // appended to akel, in that order.
        akel.dcm();

        // The master list is created only when akeu has entries. For each master, its extension
        // list is written into the entry, a relationship from akem.dan() to the master's part name
        // is added, its id from bayi is set as an attribute, and SlideID is written through dck
        // with 0 as the second value.
        if (akeu.Count > 0)
        {
            XmlElementNode masterList = akel.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            foreach (ActiveSlide master in akeu)
            {
                XmlElementNode masterEntry = masterList.dcl(TextLineFormatCollection.b("", num), namespaceUri);
                master.SlideListEntryExtList.benm(masterEntry);
                LineFormatEntry relationship = akem.dan().axyh(TextLineFormatCollection.b("", num), master.SlideDocument.dab.aerd);
                masterEntry.SetAttribute(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), relationship.bayi());
                masterEntry.dck(TextLineFormatCollection.b("", num), "", (long)master.SlideID, 0L);
            }
        }
        // The notes master entry gets an extension list and a relationship id but, unlike the
        // handout and slide entries, no SlideID.
        if (akew != null)
        {
            XmlElementNode notesMasterList = akel.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            XmlElementNode notesMasterEntry = notesMasterList.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            akew.SlideListEntryExtList.benm(notesMasterEntry);
            LineFormatEntry relationship = akem.dan().axyh(TextLineFormatCollection.b("", num), akew.SlideDocument.dab.aerd);
            notesMasterEntry.SetAttribute(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), relationship.bayi());
        }
        if (akex != null)
        {
            XmlElementNode handoutMasterList = akel.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            XmlElementNode handoutMasterEntry = handoutMasterList.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            akex.SlideListEntryExtList.benm(handoutMasterEntry);
            LineFormatEntry relationship = akem.dan().axyh(TextLineFormatCollection.b("", num), akex.SlideDocument.dab.aerd);
            handoutMasterEntry.SetAttribute(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), relationship.bayi());
            handoutMasterEntry.dck(TextLineFormatCollection.b("", num), "", (long)akex.SlideID, 0L);
        }
        // The slide list is built only when akes has entries, one entry per slide in akes order,
        // each with a fresh relationship id and its SlideID.
        if (akes.Count > 0)
        {
            XmlElementNode slideList = akel.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            foreach (ActiveSlide slide in akes)
            {
                XmlElementNode slideEntry = slideList.dcl(TextLineFormatCollection.b("", num), namespaceUri);
                slide.SlideListEntryExtList.benm(slideEntry);
                LineFormatEntry relationship = akem.dan().axyh(TextLineFormatCollection.b("", num), slide.SlideDocument.dab.aerd);
                slideEntry.SetAttribute(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num), relationship.bayi());
                slideEntry.dck(TextLineFormatCollection.b("", num), "", (long)slide.SlideID, 0L);
            }
        }

        // The remaining settings are appended to akel in a fixed order, and that sequence of calls
        // decides the order of the resulting children.
        akfo.bfff(aken, context);
        akfb.cra(akel);
        // The size element is written only when akfc.Width is a number; a NaN width means no
        // element and Height is not looked at.
        if (!float.IsNaN(akfc.Width))
        {
            XmlElementNode sizeNode = akel.dcl(TextLineFormatCollection.b("", num), namespaceUri);
            sizeNode.dck(TextLineFormatCollection.b("", num), "", akfc.Width, double.NaN);
            sizeNode.dck(TextLineFormatCollection.b("", num), "", akfc.Height, double.NaN);
        }
        akfd.rpg((XmlElementNode)akel);
        akfe.rpg((XmlElementNode)akel);
        akff.rpg((XmlElementNode)akel);
        akfg.rpg((XmlElementNode)akel);
        akfh.adgk(akel);
        akfi.rpg((XmlElementNode)akel);
        akfj.cql((XmlElementNode)akel, TextLineFormatCollection.b("", num), namespaceUri);
        akfk.sdk((XmlElementNode)akel, TextLineFormatCollection.b("", num), namespaceUri);
        akfl.benm((XmlElementNode)akel);
        // akfy is scaled by 100 before being passed with 50f, so an akfy of 0.5 gives 50, the same
        // as the value beside it; each dcl or dck call here passes the current field with a fixed
        // companion value.
        akel.dcl(TextLineFormatCollection.b("", num), "", akfy * 100f, 50f);
        akel.dck(TextLineFormatCollection.b("", num), "", akfz, 1);
        akel.dcl(TextLineFormatCollection.b("", num), "", akga, true);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgb, false);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgc, false);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgd, false);
        akel.dcl(TextLineFormatCollection.b("", num), "", akge, true);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgf, false);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgg, false);
        akel.dcl(TextLineFormatCollection.b("", num), "", akgh, true);
        akel.dck(TextLineFormatCollection.b("", num), "", akgi, 1);

        // Each counter advances on its own while walking akes: if slides 1 and 3 have akca() > 0
        // but slide 2 does not, their notes get 1 and 2 while the slides get 1, 2 and 3; comment
        // parts count only slides whose __n4a44dc15364204a80fe80e90() is not null.
        int slideNumber = 1;
        int notesNumber = 1;
        int commentNumber = 1;
        foreach (SlideContainer slide in akes)
        {
            if (slide.akca() > 0)
            {
                context.agpj(slide.akbr.aerd, TextLineFormatCollection.b("", num) + notesNumber++ + TextLineFormatCollection.b("", num));
            }
            context.agpj(slide.SlideDocument.dab.aerd, TextLineFormatCollection.b("", num) + slideNumber++ + TextLineFormatCollection.b("", num));
            if (slide.__n4a44dc15364204a80fe80e90() != null)
            {
                context.agpj(slide.__n4a44dc15364204a80fe80e90().SlideDocument.dab.aerd, TextLineFormatCollection.b("", num) + commentNumber++ + TextLineFormatCollection.b("", num));
            }
        }

        // layoutNumber is not reset per master, so a master with two layouts followed by one with
        // a single layout gives masters 1 and 2 and layouts 1, 2 and 3.
        int masterNumber = 1;
        int layoutNumber = 1;
        foreach (MasterSlide master in akeu)
        {
            context.agpj(master.SlideDocument.dab.aerd, TextLineFormatCollection.b("", num) + masterNumber++ + TextLineFormatCollection.b("", num));
            foreach (ActiveSlide layout in master.pjo)
            {
                context.agpj(layout.SlideDocument.dab.aerd, TextLineFormatCollection.b("", num) + layoutNumber++ + TextLineFormatCollection.b("", num));
            }
        }
        // The notes master and handout master receive fixed names with no counter, since at most
        // one of each exists.
        if (akew != null)
        {
            context.agpj(akew.SlideDocument.dab.aerd, TextLineFormatCollection.b("", num));
        }
        if (akex != null)
        {
            context.agpj(akex.SlideDocument.dab.aerd, TextLineFormatCollection.b("", num));
        }

        // tableXml is used as a set of reachable parts, with each part as both key and value; it
        // starts with the root part, and CopyItemsRecursive adds what it finds by walking
        // aken.dgk. Only parts in it are numbered or written below.
        Hashtable tableXml = new Hashtable(aken.dfc.Count);
        PackagePart rootPart = aken.dgt(ChunkCollection.dgu(TextLineFormatCollection.b("", num)));
        tableXml.Add(rootPart, rootPart);
        CopyItemsRecursive(aken, aken.dgk, tableXml);

        bool macroEnabled;
        // macroEnabled is true for Pptm, Potm and Ppsm and false for every other option; it is
        // applied both to each matching relationship from akem.dan() and to the name of that
        // relationship's target in context.
        if (options == ExportOptions.Pptm || options == ExportOptions.Potm)
        {
            macroEnabled = true;
        }
        else
        {
            macroEnabled = options == ExportOptions.Ppsm;
        }
        LineFormatEntry[] relationships = akem.dan().axyl(TextLineFormatCollection.b("", num));
        for (int index = 0; index < relationships.Length; index++)
        {
            relationships[index].bayh(macroEnabled);
            context.agpj(relationships[index].bayg(), macroEnabled);
        }

        // mediaNumber advances only for bitmaps whose aqlh part is in tableXml, so images not
        // reached above use no number; each name is formatted from that number and the value
        // EmbedImageList.bfgy derives from the part's aere.
        int mediaNumber = 1;
        foreach (BitmapSource bitmap in akey)
        {
            if (bitmap.aqlh != null && tableXml.Contains(bitmap.aqlh))
            {
                context.agpj(bitmap.aqlh.aerd, string.Format(TextLineFormatCollection.b("", num), mediaNumber++, EmbedImageList.bfgy(bitmap.aqlh.aere)));
            }
        }
        Ids.tmf(context);

        // When akfn exists, bvq runs and a relationship to its PartName is added with
        // TriState.Null; otherwise any relationship of that kind is removed from akem.dan().
        if (akfn != null)
        {
            akfn.bvq();
            akem.dan().axyh(TextLineFormatCollection.b("", num), akfn.PartName, TriState.Null);
        }
        else
        {
            akem.dan().axyi(TextLineFormatCollection.b("", num));
        }

        // akgk is serialized as UTF-8 without a byte order mark into the target of the first
        // relationship axyl returns. Both aerf and, when present, the aerh content are set,
        // because the write loop below checks aerh before aerf, and updating only the bytes would
        // leave them unused.
        if (akgk != null)
        {
            relationships = akem.dan().axyl(TextLineFormatCollection.b("", num));
            if (relationships.Length > 0)
            {
                PackagePart activeSldPkgPart = aken.dgt(relationships[0].bayg());
                using (MemoryStream stream = new MemoryStream())
                {
                    XmlWriterSettings setting = new XmlWriterSettings
                    {
                        Encoding = new UTF8Encoding(false),
                        Indent = true
                    };
                    using (XmlWriter writer = XmlWriter.Create(stream, setting))
                    {
                        writer.WriteStartDocument();
                        akgk.__n4ec9599fc203d176a301536c("", writer, TextLineFormatCollection.b("", num));
                        writer.WriteEndDocument();
                        writer.Flush();
                        activeSldPkgPart.aerf = stream.ToArray();
                        if (activeSldPkgPart.aerh != null)
                        {
                            activeSldPkgPart.aerh.InnerXml = Encoding.UTF8.GetString(stream.ToArray());
                        }
                    }
                }
            }
        }

        // This 64 KiB buffer is shared by every stream copy in the write loop.
        byte[] buffer = new byte[0x10000];
        ArrayList partEntries = new ArrayList(aken.dfc.Count);
        int firstKindNumber = 1;
        int secondKindNumber = 1;
        // Two more number sequences are given to parts whose aere equals one of two lookup values;
        // tableXml is a Hashtable, so which part receives number 1 follows hash order, not
        // insertion order.
        foreach (PackagePart part in tableXml.Values)
        {
            string contentType = part.aere;
            if (contentType != null)
            {
                if (contentType == TextLineFormatCollection.b("", num))
                {
                    context.agpj(part.aerd, TextLineFormatCollection.b("", num) + firstKindNumber++ + TextLineFormatCollection.b("", num));
                }
                else if (contentType == TextLineFormatCollection.b("", num))
                {
                    context.agpj(part.aerd, TextLineFormatCollection.b("", num) + secondKindNumber++ + TextLineFormatCollection.b("", num));
                }
            }
        }

        // ApplyLookupValue runs after all names are set and before agpk reads them back; parts for
        // which agpk returns null are left out of partEntries and are never written.
        ApplyLookupValue(options);
        foreach (PackagePart part in tableXml.Values)
        {
            string partName = context.agpk(part.aerd);
            if (partName != null)
            {
                partEntries.Add(new DictionaryEntry(partName, part));
            }
        }
        // Sorting with SlidePartComparer.cyk fixes the order of per-part manifest entries and of
        // the part writes that follow.
        partEntries.Sort(SlidePartComparer.cyk);

        using (MemoryStream stream = new MemoryStream())
        {
            // The manifest name and, at the write loop, every part name are stored without their
            // first character.
            string contentTypesName = TextLineFormatCollection.b("", num).Substring(1, TextLineFormatCollection.b("", num).Length - 1);
            XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
            // context.agpe alone decides whether the manifest is indented.
            writer.Formatting = context.agpe ? Formatting.Indented : Formatting.None;
            writer.WriteStartDocument();
            writer.WriteStartElement(TextLineFormatCollection.b("", num));
            writer.WriteAttributeString(TextLineFormatCollection.b("", num), TextLineFormatCollection.b("", num));

            // defaults maps each lower-cased suffix from the last '.' to the aere of the first
            // part with that suffix; if a later part disagrees, the value becomes "" and stays "".
            // For example, two ".xml" parts with different aere values leave ".xml" mapped to "".
            Hashtable defaults = new Hashtable();
            foreach (DictionaryEntry entry in partEntries)
            {
                PackagePart part = (PackagePart)entry.Value;
                string partName = (string)entry.Key;
                int dotIndex = partName.LastIndexOf('.');
                if (dotIndex >= 0)
                {
                    string key = partName.Substring(dotIndex).ToLower();
                    string obj = (string)defaults[key];
                    if (obj == null)
                    {
                        defaults[key] = part.aere;
                    }
                    else if (obj != "" && obj != part.aere)
                    {
                        defaults[key] = "";
                    }
                }
            }

            // One entry is written for each suffix without a conflict, with the leading dot
            // removed; Hashtable order decides their sequence.
            foreach (DictionaryEntry entry in defaults)
            {
                string contentType = (string)entry.Value;
                if (contentType != "")
                {
                    writer.WriteStartElement(TextLineFormatCollection.b("", num));
                    writer.WriteAttributeString(TextLineFormatCollection.b("", num), ((string)entry.Key).Substring(1));
                    writer.WriteAttributeString(TextLineFormatCollection.b("", num), contentType);
                    writer.WriteEndElement();
                }
            }

            // A part gets its own entry whenever its aere differs from its suffix's value, which
            // covers every part of a conflicting suffix because "" never equals a real aere.
            foreach (DictionaryEntry entry in partEntries)
            {
                PackagePart part = (PackagePart)entry.Value;
                string partName = (string)entry.Key;
                int dotIndex = partName.LastIndexOf('.');
                if (dotIndex >= 0)
                {
                    string key = partName.Substring(dotIndex).ToLower();
                    string defaultType = (string)defaults[key];
                    if (defaultType != part.aere)
                    {
                        writer.WriteStartElement(TextLineFormatCollection.b("", num));
                        writer.WriteAttributeString(TextLineFormatCollection.b("", num), partName);
                        writer.WriteAttributeString(TextLineFormatCollection.b("", num), part.aere);
                        writer.WriteEndElement();
                    }
                }
            }

            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            // The flag call with false comes right before the manifest bytes, just as each part's
            // bytes below are preceded by a flag taken from akhe.Contains(aere).
            context.agpj().__n9f14025af0065b30e47e23eb(false);
            context.agpj().__n9f14025af0065b30e47e23eb(contentTypesName, (string)null, stream.ToArray());
        }

        // Each part's bytes come from the first source present: aerh content through
        // SaveXmlToStream, then the aeri relationship set, then raw aerf bytes, then a stream from
        // aerg copied in buffer-sized chunks; if none is present, AppException is thrown.
        foreach (DictionaryEntry entry in partEntries)
        {
            string activeSldUri = (string)entry.Key;
            // tmpLocation keeps the full name so that the aeri branch can pass its folder prefix,
            // for example "/a/b/" for "/a/b/c.xml".
            string tmpLocation = activeSldUri;
            activeSldUri = activeSldUri.Substring(1, activeSldUri.Length - 1);
            PackagePart packagePart = (PackagePart)entry.Value;
            using (MemoryStream partStream = new MemoryStream())
            {
                if (packagePart.aerh != null)
                {
                    SaveXmlToStream(context, partStream, (XmlDocument)packagePart.aerh);
                }
                else if (packagePart.aeri != null)
                {
                    packagePart.aeri.axyh(context, partStream, tmpLocation.Substring(0, tmpLocation.LastIndexOf('/') + 1));
                }
                else if (packagePart.aerf != null)
                {
                    context.agpj().__n9f14025af0065b30e47e23eb(akhe.Contains(packagePart.aere));
                    context.agpj().__n9f14025af0065b30e47e23eb(activeSldUri, (string)null, packagePart.aerf);
                    // Raw bytes are handed over directly, so continue skips the shared write after
                    // the branches and the empty partStream.
                    continue;
                }
                else if (!ReferenceEquals(packagePart.aerg, null))
                {
                    using (Stream source = packagePart.aerg.__n41cfc0d1f2d127b04555b724())
                    {
                        int count;
                        while ((count = source.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            partStream.Write(buffer, 0, count);
                        }
                    }
                }
                else
                {
                    throw new AppException(TextLineFormatCollection.b("", num));
                }

                context.agpj().__n9f14025af0065b30e47e23eb(akhe.Contains(packagePart.aere));
                context.agpj().__n9f14025af0065b30e47e23eb(activeSldUri, (string)null, partStream.ToArray());
            }
        }

        // dap runs on the content of every part in aken.dfc, including parts that were not
        // reachable or were never written.
        foreach (PackagePart part in aken.dfc.Values)
        {
            ISlideContent content = part.aerh;
            if (content != null)
            {
                content.dap();
            }
        }
    }
}
