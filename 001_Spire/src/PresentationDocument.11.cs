using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal sealed partial class PresentationDocument
{
    /// <summary>
    /// Root record tree of this document; Presentation returns it, and the slide size, size kind,
    /// Rotation, free-id scans and the LoadPreset cleanup all read or change it directly.
    /// </summary>
    private AnimationEffectList document;
    /// <summary>
    /// Exposed unchanged through the Timing property.
    /// </summary>
    private Font2 font;

    /// <summary>
    /// Walks the record tree depth-first, recursing into every RecordBase child, and for each
    /// PackedRecord in Fill mode copies the matching sequence entry from this document into target,
    /// then repoints the record at the copy.
    /// </summary>
    private void CopySequenceRecords(PresentationDocument target, RecordBase parent)
    {
        foreach (object child in parent.Children)
        {
            if (child is RecordBase)
            {
                CopySequenceRecords(target, (RecordBase)child);
                continue;
            }

            if (!(child is PackedRecord))
                continue;

            PackedRecord effectLst = (PackedRecord)child;
            if (effectLst.Mode() != PackedRecord.RecordMode.Fill)
                continue;

            // The destination block lives in target; it is created and inserted at child position
            // 2 only when target has none yet, so repeated calls reuse one block.
            ContainerNode2 spPr = target.Presentation.GetMedia();
            SequenceBlock danglist = spPr.GetSequenceBlock();
            if (danglist == null)
            {
                danglist = new SequenceBlock();
                spPr.Children.Insert(2, danglist);
            }

            // The record's Depth value is the lookup key into this document's own sequence block,
            // not target's; records with no matching entry are skipped and keep their old
            // reference.
            int rel = effectLst.Depth();
            SequenceNode fillData = Presentation.GetMedia().GetSequenceBlock().FindEntry(rel);
            if (fillData == null)
                continue;

            // The entry is copied as raw bytes plus its packed flag into a new node owned by
            // target, so the source entry is never shared between documents.
            byte[] data = new byte[fillData.DataLength()];
            fillData.CopyData(0, data);
            SequenceNode fillPart = new SequenceNode(target, 2022, 0, data.Length, data);
            fillPart.SetPacked(fillData.get_Packed());
            danglist.Children.Add(fillPart);

            // The block's counter hands out ids: a stored value of 5 becomes 6, the new node gets
            // id 6, and the record then takes the new node's Reference. Bumping the counter before
            // SetId keeps ids unique within the block.
            ChecksumRecord2 counter = danglist.GetCounter();
            uint cpc;
            counter.SetStoredValue(cpc = counter.StoredValue() + 1u);
            fillPart.SetId((int)cpc);
            effectLst.SetReference(fillPart.Reference());
        }
    }

    /// <summary>
    /// Linear scan of this document's effect group; returns the first EffectNode4 whose body id
    /// equals lhRel, or null when the group is missing or nothing matches. Children of other types
    /// and nodes without a body are skipped.
    /// </summary>
    internal EffectNode4 FindEffectById(uint lhRel)
    {
        EffectGroup2 lhList = Presentation.GetMedia().GetEffectGroup();
        if (lhList == null)
            return null;

        for (int p = 0; p < lhList.Children.Count; p++)
        {
            EffectNode4 effect = lhList.Children[p] as EffectNode4;
            if (effect == null || effect.Body() == null)
                continue;

            if (effect.Body().Id() == lhRel)
                return effect;
        }

        return null;
    }

    /// <summary>
    /// Clones one effect node into target and returns the id assigned to the clone; a null source
    /// gives 0 and leaves target untouched.
    /// </summary>
    internal static uint CopyEffect(PresentationDocument target, EffectNode4 theref)
    {
        if (theref == null)
            return 0u;

        // When target has no effect group yet, one is created and inserted at child position 1
        // before anything is added.
        ContainerNode2 prstgeom = target.Presentation.GetMedia();
        EffectGroup2 refslist = prstgeom.GetEffectGroup();
        if (refslist == null)
        {
            refslist = new EffectGroup2();
            prstgeom.Children.Insert(1, refslist);
        }

        // The group's version record acts as the id counter: with version 3 the clone is appended,
        // the version becomes 4, the clone's body id is set to 4, and 4 is returned. Because the
        // version was just set, returning Version() equals newrel.
        VersionRecord imgrel = refslist.GetVersionRecord();
        byte[] data = new byte[theref.DataLength()];
        theref.CopyData(0, data);
        EffectNode4 imgpartl = new EffectNode4(4055, 0, data.Length, data);
        imgpartl.SetPacked(theref.get_Packed());
        refslist.Children.Add(imgpartl);

        EffectBody newimgpartl = imgpartl.Body();
        uint newrel;
        imgrel.SetVersion(newrel = imgrel.Version() + 1u);
        newimgpartl.SetId(newrel);
        return imgrel.Version();
    }

    /// <summary>
    /// Rewrites every effect reference on a slide so it points into target, covering each shape's
    /// motion coordinator, each entry of a text body's FirstRun, and each cell of every handler
    /// that is a PresentationShape. Each reference is resolved in this document, copied with
    /// CopyEffect, and replaced by the new id.
    /// </summary>
    private void CopyEffectReferences(PresentationDocument target, Slide2 spSld)
    {
        ArrayList lstElm = spSld.ShapesList();
        for (int i = 0; i < lstElm.Count; i++)
        {
            ShapeRenderer clientData = (ShapeRenderer)lstElm[i];
            TagCoordinator item8 = clientData.GetMotion();
            if (item8 != null)
            {
                // If the id is not found here, FindEffectById gives null, CopyEffect returns 0,
                // and the reference is overwritten with 0.
                uint spid = item8.Context().GetReferenceId();
                EffectNode4 theref = this.FindEffectById(spid);
                uint newref = CopyEffect(target, theref);
                item8.Context().SetReferenceId(newref);
            }

            TextBoxShape spTbl = clientData.GetBody();
            if (spTbl == null)
                continue;

            // Null entries in the run are skipped; the same lookup, copy and rewrite applies to
            // each remaining one.
            for (int columnIndx = 0; columnIndx < spTbl.FirstRun().Count; columnIndx++)
            {
                item8 = spTbl.FirstRun().GetAt(columnIndx);
                if (item8 == null)
                    continue;

                uint msid = item8.Context().GetReferenceId();
                EffectNode4 theref = this.FindEffectById(msid);
                uint newref = CopyEffect(target, theref);
                item8.Context().SetReferenceId(newref);
            }
        }

        // Handlers that are not PresentationShape are ignored.
        CollectionWrapper trList = spSld.GetHandlers();
        for (int iRow = 0; iRow < trList.Count; iRow++)
        {
            PresentationShape tbl = (object)trList.Item(iRow) as PresentationShape;
            if (tbl == null)
                continue;

            for (int iCol = 0; iCol < tbl.Cells().Count; iCol++)
            {
                TagCoordinator tc = tbl.Cells().GetAt(iCol);
                if (tc == null)
                    continue;

                uint ctplid = tc.Context().GetReferenceId();
                EffectNode4 theref = this.FindEffectById(ctplid);
                uint newref = CopyEffect(target, theref);
                tc.Context().SetReferenceId(newref);
            }
        }
    }

    /// <summary>
    /// Builds a slide from a template parsed out of an embedded resource: the entry found by tag 1
    /// is copied into this document with CopyTree, numbered one past Columns().ActiveCount(), and
    /// given FirstRowEntry as its master.
    /// </summary>
    public Slide2 LoadPresetFirst()
    {
        Stream stream = new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", 11)));
        SortedList map = new SortedList();
        PresentationDocument template = new PresentationDocument(stream);
        Slide2 slide = template.CopyTree(template.FindByTag(1), Columns().ActiveCount() + 1, this, map);
        slide.SetMaster((Slide2)FirstRowEntry());
        // The cleanup always removes three things: the last slide-container item, the last Rows()
        // entry, and that entry's Owner from the document's children. The owner is read before
        // RemoveAt, because afterwards the last row is a different entry.
        document.GetMedia().GetSlideContainer().Items.RemoveAt(document.GetMedia().GetSlideContainer().Items.Count - 1);
        ShapeGroup2 last = ((ShapeGroup4)(object)Rows().ItemAt(Rows().Count - 1)).Owner;
        Rows().RemoveAt(Rows().Count - 1);
        document.Children.Remove(last);
        return slide;
    }

    /// <summary>
    /// Same steps as LoadPresetFirst, with resource argument 17 and template tag 2.
    /// </summary>
    public Slide2 LoadPresetSecond()
    {
        Stream stream = new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", 17)));
        SortedList map = new SortedList();
        PresentationDocument template = new PresentationDocument(stream);
        Slide2 slide = template.CopyTree(template.FindByTag(2), Columns().ActiveCount() + 1, this, map);
        slide.SetMaster((Slide2)FirstRowEntry());
        document.GetMedia().GetSlideContainer().Items.RemoveAt(document.GetMedia().GetSlideContainer().Items.Count - 1);
        ShapeGroup2 last = ((ShapeGroup4)(object)Rows().ItemAt(Rows().Count - 1)).Owner;
        Rows().RemoveAt(Rows().Count - 1);
        document.Children.Remove(last);
        return slide;
    }

    /// <summary>
    /// Same steps as LoadPresetFirst, with resource argument 10 and template tag 3.
    /// </summary>
    public Slide2 LoadPresetThird()
    {
        Stream stream = new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", 10)));
        SortedList map = new SortedList();
        PresentationDocument template = new PresentationDocument(stream);
        Slide2 slide = template.CopyTree(template.FindByTag(3), Columns().ActiveCount() + 1, this, map);
        slide.SetMaster((Slide2)FirstRowEntry());
        document.GetMedia().GetSlideContainer().Items.RemoveAt(document.GetMedia().GetSlideContainer().Items.Count - 1);
        ShapeGroup2 last = ((ShapeGroup4)(object)Rows().ItemAt(Rows().Count - 1)).Owner;
        Rows().RemoveAt(Rows().Count - 1);
        document.Children.Remove(last);
        return slide;
    }

    /// <summary>
    /// Same steps as LoadPresetFirst, with resource argument 6 and tag 4, except for how the master
    /// is chosen.
    /// </summary>
    public Slide2 LoadPresetFourth()
    {
        Stream stream = new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", 6)));
        SortedList map = new SortedList();
        PresentationDocument template = new PresentationDocument(stream);
        Slide2 slide = template.CopyTree(template.FindByTag(4), Columns().ActiveCount() + 1, this, map);
        // FirstRowEntry is only the fallback: the first Columns entry whose ColorCount has the top
        // bit (2147483648) set becomes the master instead.
        Slide2 master = (Slide2)FirstRowEntry();
        for (int index = 0; index < Columns().Count; index++)
        {
            if ((Columns().ItemAt(index).ColorCount() & 2147483648u) != 0u)
            {
                master = Columns().ItemAt(index);
                break;
            }
        }

        slide.SetMaster(master);
        document.GetMedia().GetSlideContainer().Items.RemoveAt(document.GetMedia().GetSlideContainer().Items.Count - 1);
        ShapeGroup2 last = ((ShapeGroup4)(object)Rows().ItemAt(Rows().Count - 1)).Owner;
        Rows().RemoveAt(Rows().Count - 1);
        document.Children.Remove(last);
        return slide;
    }

    /// <summary>
    /// Same steps as LoadPresetFirst, with resource argument 10 (also used by LoadPresetThird) and
    /// template tag 5.
    /// </summary>
    public Slide2 LoadPresetFifth()
    {
        Stream stream = new MemoryStream(LicenseHelper.LoadResource(Spire.Presentation.Collections.AnimationEffectCollection.GetString("", 10)));
        SortedList map = new SortedList();
        PresentationDocument template = new PresentationDocument(stream);
        Slide2 slide = template.CopyTree(template.FindByTag(5), Columns().ActiveCount() + 1, this, map);
        slide.SetMaster((Slide2)FirstRowEntry());
        document.GetMedia().GetSlideContainer().Items.RemoveAt(document.GetMedia().GetSlideContainer().Items.Count - 1);
        ShapeGroup2 last = ((ShapeGroup4)(object)Rows().ItemAt(Rows().Count - 1)).Owner;
        Rows().RemoveAt(Rows().Count - 1);
        document.Children.Remove(last);
        return slide;
    }

    public ReadOnlyCollectionWrapper AnimationSet
    {
        get { return animationSet; }
    }

    public ShapeCollection2 OptionSet
    {
        get { return optionSet; }
    }

    /// <summary>
    /// Reads and writes the size record of the document's media container.
    /// </summary>
    public Size SlideSize
    {
        get
        {
            ShapeRecord3 record = document.GetMedia().GetSizeRecord();
            return record.Size();
        }
        set
        {
            ShapeRecord3 record = document.GetMedia().GetSizeRecord();
            Size current = record.Size();
            // Setting the current size is a no-op, so neither the formats nor the mode are
            // rewritten.
            if (value.Width == current.Width && value.Height == current.Height)
                return;

            // Pass 0 updates the format of every Rows entry and pass 1 that of every Columns
            // entry, so both collections carry the new width and height.
            for (int pass = 0; pass < 2; pass++)
            {
                ItemCollection items = pass > 0 ? Columns() : Rows();
                for (int index = 0; index < items.Count; index++)
                {
                    FormatSettings format = items.ItemAt(index).GetFormat();
                    format.WriteWidth(value.Width);
                    format.WriteHeight(value.Height);
                }
            }

            // The kind is derived from the exact pair: 6240 x 4320 gives A4Paper, while 6241 x
            // 4320 or any other unlisted pair gives Custom. The size itself is stored last.
            if (value.Width == 5760 && value.Height == 4320)
                record.SetMode(ShadowType.OnScreen);
            else if (value.Width == 6240 && value.Height == 4320)
                record.SetMode(ShadowType.A4Paper);
            else if (value.Width == 6480 && value.Height == 4320)
                record.SetMode(ShadowType.Slide35mm);
            else if (value.Width == 4608 && value.Height == 576)
                record.SetMode(ShadowType.Banner);
            else
                record.SetMode(ShadowType.Custom);

            record.SetSize(new Size(value.Width, value.Height));
        }
    }

    public Size SlideSizeBounds
    {
        get
        {
            ShapeRecord3 record = document.GetMedia().GetSizeRecord();
            return record.Margin();
        }
    }

    /// <summary>
    /// Setting a kind with a fixed size first applies that size through SlideSize, which sets a
    /// mode of its own; the final SetMode then overwrites it with the requested kind. For example,
    /// LetterPaper sets 5760 x 4320, which SlideSize records as OnScreen, and the final SetMode
    /// turns it back into LetterPaper. Any other kind, such as Custom, only changes the mode and
    /// leaves the size as is.
    /// </summary>
    public ShadowType SlideSizeKind
    {
        get
        {
            ShapeRecord3 record = document.GetMedia().GetSizeRecord();
            return record.Mode();
        }
        set
        {
            ShapeRecord3 record = document.GetMedia().GetSizeRecord();
            switch (value)
            {
                case ShadowType.OnScreen:
                case ShadowType.LetterPaper:
                case ShadowType.Overhead:
                    this.SlideSize = new Size(5760, 4320);
                    break;
                case ShadowType.A4Paper:
                    this.SlideSize = new Size(6240, 4320);
                    break;
                case ShadowType.Slide35mm:
                    this.SlideSize = new Size(6480, 4320);
                    break;
                case ShadowType.Banner:
                    this.SlideSize = new Size(4608, 576);
                    break;
            }

            record.SetMode(value);
        }
    }

    public FillFormat4 Background
    {
        // Delegates to the mode of the record returned by Shapes.
        get { return Shapes.Mode(); }
        set { Shapes.SetMode(value); }
    }

    internal FileHeaderRecord Shapes
    {
        // Looks up the child record with type 4085 and casts it without checking.
        get { return (FileHeaderRecord)Presentation.FindChild(4085); }
    }

    internal AnimationEffectList Presentation
    {
        get { return document; }
    }

    /// <summary>
    /// One past the largest EffectNode5 id found among the master items, with a floor of 256: no
    /// masters gives 257, and a highest id of 300 gives 301.
    /// </summary>
    internal uint ComputeFirstFreeId
    {
        get
        {
            // The floor keeps results above 256 even when every master id is lower or no master
            // carries an EffectNode5.
            uint result = 256u;
            ContainerNode masters = document.GetMedia().GetMasterContainer();
            if (masters != null)
            {
                for (int index = 0; index < masters.Items.Count; index++)
                {
                    EffectNode5 node = (object)((ItemContainer2)masters.Items[index]).FindItemOfType(typeof(EffectNode5)) as EffectNode5;
                    if (node != null)
                        result = Math.Max(result, node.GetId());
                }
            }

            return result + 1u;
        }
    }

    /// <summary>
    /// Works like ComputeFirstFreeId but scans slide items and starts from 2147483652, so the
    /// result is never below 2147483653.
    /// </summary>
    internal uint ComputeFreeIdFromBase
    {
        get
        {
            uint result = 2147483652u;
            ContainerNode slides = document.GetMedia().GetSlideContainer();
            if (slides != null)
            {
                for (int index = 0; index < slides.Items.Count; index++)
                {
                    EffectNode5 node = (object)((ItemContainer2)slides.Items[index]).FindItemOfType(typeof(EffectNode5)) as EffectNode5;
                    if (node != null)
                        result = Math.Max(result, node.GetId());
                }
            }

            return result + 1u;
        }
    }

    public Font2 Timing
    {
        get { return font; }
    }

    public short Rotation
    {
        // Stored as the Weight field of the same size record that SlideSize uses.
        get { return document.GetMedia().GetSizeRecord().Weight(); }
        set { document.GetMedia().GetSizeRecord().SetWeight(value); }
    }
}
