/*
 * Builds the in-memory presentation from an already-parsed package in a fixed sequence: header
 * settings and document properties first, then shared parts (images, media, document info, theme),
 * then master, layout, notes, handout and slide objects, then presentation-level attributes. Most
 * lookups follow one pattern: ask akeg.daj() for relations matching a key, take the first match's
 * target, and resolve it to a PartEntry with source.dgp. Slide objects are created in one pass and
 * linked in a later pass through the slide-list entries, which cast each part's aerd back to the
 * object built for it. A final PptxAfterLoad pass runs only after every object exists, and the ID
 * counters are bumped last.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal sealed partial class PresentationLoader
{
    internal void LoadSlides(AllowedFormatType source)
    {
        LoadContext context = new LoadContext();
        akeh = source;
        akeg = source.dfa;
        // Uses the FallbackStyles value for akeg.czx.aeqy only when aerz accepts that key;
        // otherwise the priority stays at RenderPriority.Default.
        akee = FallbackStyles.aerz(akeg.czx.aeqy) ? (RenderPriority)FallbackStyles.aery(akeg.czx.aeqy) : RenderPriority.Default;
        akeg.daj().axyc(akgs);
        akef = akeg.bayr();
        DefaultTextStyle = new TextStyle(null);

        // This block runs only when at least one relation matches the key; asit is queried twice,
        // and the sink call is skipped when it returns null, while axyd is still called with the
        // same key.
        if (akeh.dgg.axyg(TextLineFormatCollection.b("", 10)).Length > 0)
        {
            if (GetProtection().asit() != null)
            {
                akgz(GetProtection().asit(), (IMetadataSink)new DefaultSettings());
            }
            akeh.dgg.axyd(TextLineFormatCollection.b("", 10));
        }

        if (akek)
        {
            renderer = new ExtensionList2();
            if (source.dfl == null)
            {
                // The reads below dereference source.dfl directly, so this call must leave it set.
                akhr(source);
            }
            akil().akcv(TextLineFormatCollection.b("", 10));
            if (source.dfl.acyf != null)
            {
                string innerText18 = source.dfl.acyf.InnerText;
                akil().__n5feceb66ffc86f38d952786c(innerText18);
                // Reads the text from the last child of the last child of source.dfl, not from
                // acyf itself, and passes it to akcv, overriding the value set before the null
                // check.
                string innerText19 = source.dfl.LastChild.LastChild.InnerText;
                akil().akcv(innerText19);
            }
            if (source.dfl.acyg != null)
            {
                string innerText14 = source.dfl.acyg.InnerText;
                akil().akcu(innerText14);
            }
            if (source.dfl.acyh != null)
            {
                string innerText15 = source.dfl.acyh.InnerText;
                akil().__ne629fa6598d732768f7c726b(innerText15);
            }
            if (source.dfl.acyi != null)
            {
                string innerText16 = source.dfl.acyi.InnerText;
                akil().__n7902699be42c8a8e46fbbb45(innerText16);
            }
            if (source.dfl.acyj != null)
            {
                ExtensionList2 properties = akil();
                // The flag is true only when the inner text equals the key string exactly; any
                // other text, including different casing, gives false.
                bool flag = source.dfl.acyj.InnerText == TextLineFormatCollection.b("", 10);
                properties.__n5feceb66ffc86f38d952786c(flag);
            }
            if (source.dfl.acyk != null)
            {
                string innerText12 = source.dfl.acyk.InnerText;
                akil().__n2c624232cdd221771294dfbb(innerText12);
            }
            if (source.dfl.acyl != null)
            {
                string innerText17 = source.dfl.acyl.InnerText;
                // The text is read as whole minutes, so "90" becomes a TimeSpan of one hour thirty
                // minutes; int.Parse throws on non-integer text and there is no catch around this
                // call.
                akil().__n5feceb66ffc86f38d952786c(TimeSpan.FromMinutes((double)int.Parse(innerText17)));
            }
            if (source.dfl.acym != null)
            {
                string innerText13 = source.dfl.acym.InnerText;
                akil().__n4523540f1504cd17100c4835(innerText13);
            }

            if (source.dfk == null)
            {
                // As with source.dfl above, the following property reads assume source.dfk is
                // non-null once this returns.
                ApplyRootElement(source);
            }
            if (source.dfk.amqi != null)
            {
                string innerText11 = source.dfk.amqi.InnerText;
                akil().__ne7f6c011776e8db7cd330b54(innerText11);
            }
            if (source.dfk.amqk != null)
            {
                string innerText8 = source.dfk.amqk.InnerText;
                akil().__n6b51d431df5d7f141cbececc(innerText8);
            }
            if (source.dfk.amqj != null)
            {
                string innerText5 = source.dfk.amqj.InnerText;
                akil().__n4b227777d4dd1fc61c6f884f(innerText5);
            }
            if (source.dfk.amql != null)
            {
                string innerText = source.dfk.amql.InnerText;
                akil().__n4e07408562bedb8b60ce05c1(innerText);
            }
            if (source.dfk.amqm != null)
            {
                string innerText6 = source.dfk.amqm.InnerText;
                akil().__n6b86b273ff34fce19d6b804e(innerText6);
            }
            if (source.dfk.amqn != null)
            {
                string innerText3 = source.dfk.amqn.InnerText;
                akil().__n19581e27de7ced00ff1ce50b(innerText3);
            }
            if (source.dfk.amqq != null)
            {
                string innerText7 = source.dfk.amqq.InnerText;
                akil().__n8527a891e224136950ff32ca(innerText7);
            }
            if (source.dfk.amqr != null)
            {
                string innerText2 = source.dfk.amqr.InnerText;
                akil().__n4ec9599fc203d176a301536c(innerText2);
            }
            if (source.dfk.amqo != null)
            {
                akil().__nd4735e3a265e16eee03f5971(source.dfk.amrb());
            }
            if (source.dfk.amqp != null)
            {
                string company = source.dfk.amrd();
                akil().__n6b86b273ff34fce19d6b804e(company);
            }
            if (source.dfk.amqt != null)
            {
                string template = source.dfk.amrf();
                akil().__n5feceb66ffc86f38d952786c(template);
            }
            if (source.dfk.amqs != null)
            {
                string innerText9 = source.dfk.amqs.InnerText;
                akil().__nef2d127de37b942baad06145(innerText9);
            }
            if (source.dfk.amqu != null)
            {
                // Parsing is wrapped so that non-numeric text is logged through ErrorLogger and
                // the value is simply not applied, letting the load continue.
                try
                {
                    string innerText10 = source.dfk.amqu.InnerText;
                    akil().__n5feceb66ffc86f38d952786c(int.Parse(innerText10));
                }
                catch (Exception ex)
                {
                    ErrorLogger.aepy(ex);
                }
            }
        }

        if (source.dfm != null)
        {
            // Each entry gets its own try block, so one entry that fails to read or apply is
            // logged and the remaining entries are still processed; foh() is called again on every
            // iteration.
            int count = source.dfm.foh().Length;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    ElementNode property = source.dfm.foh()[i];
                    object value = source.dfm.foj(property);
                    akil().__n5feceb66ffc86f38d952786c(source.dfm.fok(property), value);
                }
                catch (Exception exception)
                {
                    ErrorLogger.aepy(exception);
                }
            }
        }

        PropertyEntry[] authorRelations = akeg.daj().axyg(TextLineFormatCollection.b("", 10));
        if (authorRelations.Length > 0)
        {
            // Only the first matching relation is used; any further matches are ignored.
            PartEntry authorPart = source.dgp(authorRelations[0].bayb());
            akfi.bffa(authorPart.aerb);
        }

        PropertyEntry[] contentRelations = akeg.daj().axyg(TextLineFormatCollection.b("", 10));
        if (contentRelations.Length > 0)
        {
            PartEntry contentPart = source.dgp(contentRelations[0].bayb());
            // The part's inner XML is re-read through a StringReader and MoveToContent advances
            // past any leading non-content nodes so XmlContentReader starts on the first element;
            // without a matching relation an empty XmlContentReader is used instead.
            XmlReader reader = XmlReader.Create((TextReader)new StringReader(contentPart.aerb.InnerXml));
            reader.MoveToContent();
            akge = new XmlContentReader(reader);
        }
        else
        {
            akge = new XmlContentReader();
        }

        // Collects embedded images from the relations of every part that has a relation list (aerc
        // not null).
        foreach (PartEntry part in source.dey.Values)
        {
            if (part.aerc != null)
            {
                PropertyEntry[] relations = part.aerc.axyg(TextLineFormatCollection.b("", 10));
                for (int j = 0; j < relations.Length; j++)
                {
                    PropertyEntry relation = relations[j];
                    // A relation is skipped when akes.bfgw reports its target or its bayf() is
                    // TriState.True; for example, two parts pointing at the same target produce
                    // one EmbeddedImage only if bfgw reports the target after the first Add.
                    if (akes.bfgw(relation.bayb()) || relation.bayf() == TriState.True)
                    {
                        continue;
                    }
                    PartEntry imagePart = source.dgp(relation.bayb());
                    // Targets that source.dgp cannot resolve are skipped silently.
                    if (imagePart != null)
                    {
                        akes.Add(new EmbeddedImage(imagePart, source));
                    }
                }
            }
        }
        // Two separate passes register parts by the prefix of aeqy, passing aeqx to aket and then
        // to Videos; a part can match either, both or neither prefix.
        foreach (PartEntry current in source.dey.Values)
        {
            if (current.aeqy.StartsWith(TextLineFormatCollection.b("", 10)))
            {
                aket.bys(current.aeqx);
            }
        }
        foreach (PartEntry current in source.dey.Values)
        {
            if (current.aeqy.StartsWith(TextLineFormatCollection.b("", 10)))
            {
                Videos.bfej(current.aeqx);
            }
        }

        PropertyEntry[] infoRelations = akeg.daj().axyg(TextLineFormatCollection.b("", 10));
        DocumentInfo info;
        if (infoRelations.Length > 0)
        {
            info = new DocumentInfo(this, source.dgp(infoRelations[0].bayb()).aerb);
        }
        else
        {
            info = new DocumentInfo(this);
        }
        // GuidMap always receives a DocumentInfo: one read from the related part's XML when a
        // relation exists, otherwise one built with no XML.
        this.GuidMap = info;

        PropertyEntry[] themeRelations = akeg.daj().axyg(TextLineFormatCollection.b("", 10));
        if (themeRelations.Length > 0)
        {
            PartEntry themePart = source.dgp(themeRelations[0].bayb());
            // The object stored on the part in aerd is reused when present; otherwise a new
            // MasterTheme is built and stored back, so later lookups of the same part share this
            // instance.
            if (themePart.aerd != null)
            {
                this.DefaultTheme = (MasterTheme)themePart.aerd;
            }
            else
            {
                this.DefaultTheme = new MasterTheme(this, themePart.aerb);
                themePart.aerd = this.DefaultTheme;
            }
        }

        foreach (IXmlContainer tagContainer in source.dfj)
        {
            new TagCollection(tagContainer);
        }
        // The kinds are constructed in a fixed order (tags, masters, layouts, notes masters,
        // handouts, notes, slides), all sharing one LoadContext; most results are not kept here,
        // so the list loops below depend on each constructor having stored its object in the
        // part's aerd.
        foreach (SlideXmlDocument masterDocument in source.dfd)
        {
            new MasterSlide(this, masterDocument.dcb(), context);
        }
        foreach (SlideXmlDocument layoutDocument in source.dfc)
        {
            this.aken.ahsz(new LayoutSlide(this, layoutDocument.dcc(), context));
        }
        foreach (SlideXmlDocument notesMasterDocument in source.dff)
        {
            new MasterSlide2(this, notesMasterDocument.dcb(), context);
        }
        foreach (SlideXmlDocument handoutDocument in source.dfg)
        {
            new LayoutEntry(this, handoutDocument.dcb(), context);
        }
        foreach (SlideXmlDocument notesDocument in source.dfe)
        {
            this.akep.Add(new NotesSlide(this, notesDocument.dcd(), context));
        }
        foreach (SlideXmlDocument slideDocument in source.dfb)
        {
            new SlideContext(this, slideDocument.dca(), context);
        }

        string namespaceUri = akef.NamespaceURI;
        string idAttribute = TextLineFormatCollection.b("", 10);

        ElementNode list = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        if (list != null)
        {
            ElementNode[] entries = list.dck(TextLineFormatCollection.b("", 10), namespaceUri);
            for (int k = 0; k < entries.Length; k++)
            {
                ElementNode entry = entries[k];
                // The attribute is read in the namespace given by idAttribute; its value is
                // resolved through akeg.daj().axyf to a relation whose bayb() target names the
                // part.
                string relationId = entry.GetAttribute(TextLineFormatCollection.b("", 10), idAttribute);
                PartEntry part = akeh.dgp(akeg.daj().axyf(relationId).bayb());
                MasterSlide master = (MasterSlide)part.aerd;
                // A missing attribute yields 0, so the ID becomes 0 before the uint cast.
                master.SetSlideUniqueID((uint)entry.dch(TextLineFormatCollection.b("", 10), "", 0L));
                this.akeo.bffi(master);
                // akfo tracks the largest ID seen among masters (and handouts below); with master
                // IDs 5 and 7 and a lower starting akfo it ends at 7 here and 8 after the final
                // increment.
                if (akfo < master.SlideID)
                {
                    akfo = master.SlideID;
                }
                master.SlideListEntryExtList.bend(entry);
            }
        }

        list = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        if (list != null)
        {
            ElementNode[] entries = list.dck(TextLineFormatCollection.b("", 10), namespaceUri);
            for (int k = 0; k < entries.Length; k++)
            {
                ElementNode entry = entries[k];
                string relationId = entry.GetAttribute(TextLineFormatCollection.b("", 10), idAttribute);
                PartEntry part = akeh.dgp(akeg.daj().axyf(relationId).bayb());
                MasterSlide2 notesMaster = (MasterSlide2)part.aerd;
                // akeq is overwritten on every entry, so when several are listed the last one is
                // kept.
                this.akeq = notesMaster;
                notesMaster.SlideListEntryExtList.bend(entry);
            }
        }

        list = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        if (list != null)
        {
            ElementNode[] entries = list.dck(TextLineFormatCollection.b("", 10), namespaceUri);
            for (int k = 0; k < entries.Length; k++)
            {
                ElementNode entry = entries[k];
                string relationId = entry.GetAttribute(TextLineFormatCollection.b("", 10), idAttribute);
                PartEntry part = akeh.dgp(akeg.daj().axyf(relationId).bayb());
                LayoutEntry handout = (LayoutEntry)part.aerd;
                handout.SetSlideUniqueID((uint)entry.dch(TextLineFormatCollection.b("", 10), "", 0L));
                // As with akeq, aker keeps only the last listed entry, while its ID still feeds
                // the akfo maximum.
                this.aker = handout;
                if (akfo < handout.SlideID)
                {
                    akfo = handout.SlideID;
                }
                handout.SlideListEntryExtList.bend(entry);
            }
        }

        list = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        if (list != null)
        {
            ElementNode[] entries = list.dck(TextLineFormatCollection.b("", 10), namespaceUri);
            for (int k = 0; k < entries.Length; k++)
            {
                ElementNode entry = entries[k];
                string relationId = entry.GetAttribute(TextLineFormatCollection.b("", 10), idAttribute);
                PartEntry part = akeh.dgp(akeg.daj().axyf(relationId).bayb());
                SlideContext slide = (SlideContext)part.aerd;
                slide.SetSlideUniqueID((uint)entry.dch(TextLineFormatCollection.b("", 10), "", 0L));
                this.akem.cam(slide);
                // Slide IDs are tracked separately in Revision, so slide IDs and master/handout
                // IDs never raise each other's counter.
                if (Revision < slide.SlideID)
                {
                    Revision = slide.SlideID;
                }
                slide.SlideListEntryExtList.bend(entry);
            }
        }

        this.akev.cqr((ElementNode)akef);
        ElementNode sizeNode = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        // Width and height come from two attributes of one node, each defaulting to NaN when
        // absent; sizeNode is dereferenced without a null check.
        this.akew = new SizeF((float)sizeNode.dcg(TextLineFormatCollection.b("", 10), "", double.NaN), (float)sizeNode.dcg(TextLineFormatCollection.b("", 10), "", double.NaN));
        this.akex.rpc((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.akey.rpc((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        ElementNode fontsNode = akef.dcg(TextLineFormatCollection.b("", 10), namespaceUri);
        if (fontsNode != null)
        {
            // Font scanning runs only when the node is present; the other readers here receive
            // akef itself and the key.
            this.ScanFontElements(fontsNode);
        }
        this.akez.rpc((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.NotesStyles.rpc((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.ExternalLinks.adgb(akef);
        this.HandoutStyles.rpc((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.DefaultTextStyle.cqe((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.akfe.sdd((ElementNode)akef, TextLineFormatCollection.b("", 10), namespaceUri);
        this.akff.bend((ElementNode)akef);
        // The stored value is the attribute divided by 100, defaulting to 50, so a missing
        // attribute gives 0.5 and 75 gives 0.75.
        this.akfs = this.akef.dch(TextLineFormatCollection.b("", 10), "", 50f) / 100f;
        // Each remaining setting falls back to the default shown when its attribute is absent, for
        // example 1 for akft and SaveVersion and true for isSaved, akfy and IsValidated.
        this.akft = this.akef.dcg(TextLineFormatCollection.b("", 10), "", 1);
        this.isSaved = this.akef.dcg(TextLineFormatCollection.b("", 10), "", true);
        this.isEncrypted = this.akef.dcg(TextLineFormatCollection.b("", 10), "", false);
        this.isReadOnly = this.akef.dcg(TextLineFormatCollection.b("", 10), "", false);
        this.isCompressed = this.akef.dcg(TextLineFormatCollection.b("", 10), "", false);
        this.akfy = this.akef.dcg(TextLineFormatCollection.b("", 10), "", true);
        this.HasThumbnail = this.akef.dcg(TextLineFormatCollection.b("", 10), "", false);
        this.IsStrict = this.akef.dcg(TextLineFormatCollection.b("", 10), "", false);
        this.IsValidated = this.akef.dcg(TextLineFormatCollection.b("", 10), "", true);
        this.SaveVersion = this.akef.dcg(TextLineFormatCollection.b("", 10), "", 1);

        // The after-load pass starts only once every object has been created and linked, running
        // in the order masters, layouts, notes master, handout, notes, slides, so each stage can
        // resolve references to objects from any earlier stage.
        foreach (ActiveSlide activeSlide in this.akeo)
        {
            activeSlide.PptxAfterLoad(context);
        }
        foreach (ActiveSlide activeSlide in this.aken)
        {
            activeSlide.PptxAfterLoad(context);
        }
        if (this.akeq != null)
        {
            this.akeq.PptxAfterLoad(context);
        }
        if (this.aker != null)
        {
            this.aker.PptxAfterLoad(context);
        }
        foreach (ActiveSlide activeSlide in this.akep)
        {
            activeSlide.PptxAfterLoad(context);
        }
        foreach (ActiveSlide activeSlide in this.akem)
        {
            activeSlide.PptxAfterLoad(context);
        }
        // Each author entry is finalised last, after all slides have completed their after-load
        // step.
        foreach (AuthorEntry author in this.akfi)
        {
            author.__nd4735e3a265e16eee03f5971().bfdm();
        }
        // Both counters end one past the largest ID found, so the next master, handout or slide
        // that gets an ID does not collide with a loaded one.
        akfo++;
        Revision++;
    }
}
