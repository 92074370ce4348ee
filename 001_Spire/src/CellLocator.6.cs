/*
 * These CellLocator members copy records from this instance's document into another CellLocator
 * and rewrite the ids that point at them, build nodes from embedded resource streams, and read or
 * change the page setup, metadata and id counters. Each Create method loads a resource stream into
 * a temporary CellLocator and calls adae on it with this instance as an argument. It then attaches
 * a master node and drops the last entry of agra().adcl and of adam(). LinkEntries pairs
 * FindEntryById, which searches this document, with AssignId, which copies into the target.
 * SetSlideSize writes the new size into every adam() and adal() entry before updating the page
 * setup.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

internal sealed partial class CellLocator
{
    /// <summary>
    /// Every lookup in this file goes through ajyd() on this field; SetDocument replaces it and
    /// Document returns it.
    /// </summary>
    private PresentationDocument2 document;
    /// <summary>
    /// Returned as-is by Theme.
    /// </summary>
    private DocumentProperties pen;
    /// <summary>
    /// Walks A_1.dki depth-first, recursing into nested PictureRecord items. A ShapeReference of
    /// kind StartShape has its ShapeEntry looked up by umo() in this instance's document. That
    /// entry is copied byte for byte into A_0's ShapeGroup3 under a fresh id, and the reference is
    /// repointed at the copy. Other reference kinds and other item types are skipped.
    /// </summary>
    private void CloneChildren(CellLocator A_0, PictureRecord A_1)
    {
        ShapeReference Operator;
        GroupRecord presentationPart;
        ShapeGroup3 presentation;
        ShapeEntry imageData;
        foreach (object current in A_1.dki)
        {
            if (current is PictureRecord)
            {
                this.CloneChildren(A_0, (PictureRecord)current);
            }
            else if (current is ShapeReference)
            {
                Operator = (ShapeReference)current;
                if (Operator.umm() != ShapeReference.ShapeKind.StartShape)
                {
                    continue;
                }
                presentationPart = A_0.Document().ajyd();
                presentation = presentationPart.agrg();

                // A target without a ShapeGroup3 gets one inserted at index 2 of dki, so later
                // references in the same walk reuse it.
                if (presentation == null)
                {
                    presentation = new ShapeGroup3();
                    presentationPart.dki.Insert(2, presentation);
                }
                // The source is searched through this.Document(), not A_0. When nothing matches,
                // the reference keeps its old value.
                imageData = Document().ajyd().agrg().__n5feceb66ffc86f38d952786c(Operator.umo());

                if (imageData != null)
                {
                    // The buffer is sized from the source entry's length so the copy holds all of
                    // its bytes in a new array.
                    byte[] data = new byte[imageData.__n4b227777d4dd1fc61c6f884f()];
                    imageData.__n5feceb66ffc86f38d952786c(0, data);
                    ShapeEntry pic = new ShapeEntry(A_0, 2022, 0, data.Length, data);
                    pic.dio(imageData.din());
                    presentation.dki.Add(pic);
                    uint picid;

                    // The counter is raised before its value is used. If atml() returns 5, the
                    // counter is set to 6 and the new entry gets id 6.
                    IdCounter idCounter = presentation.pfr();
                    idCounter.__n5feceb66ffc86f38d952786c((picid = idCounter.atml() + 1U));
                    pic.__n5feceb66ffc86f38d952786c((int)picid);

                    Operator.__n4b227777d4dd1fc61c6f884f(pic.agqp());
                }

            }
        }
    }
    /// <summary>
    /// Linear scan of the agqx() list that returns the first Row whose avtd() is non-null and whose
    /// aybn() equals A_0. Items that are not Rows are skipped. The result is null when the list is
    /// missing or nothing matches.
    /// </summary>
    internal Row FindEntryById(uint A_0)
    {
        NotesList tagList;
        if ((tagList = Document().ajyd().agqx()) != null)
        {
            int i;
            for (i = 0; i < tagList.dki.Count; i++)
            {
                if (tagList.dki[i] is Row)
                {
                    Row tg = (Row)tagList.dki[i];
                    if (tg.avtd() != null)
                    {
                        if (tg.avtd().aybn() == A_0)
                        {
                            return tg;
                        }
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// A null A_1 returns 0 and leaves the target untouched. Otherwise a NotesList is created at
    /// index 1 if absent, and A_1's bytes are copied into a new Row of type 4055 and appended. The
    /// list counter is incremented and the new value is stored in the Row's avtd(). The value
    /// returned is the counter after the increment: if pgi() was 9, the Row gets 10 and 10 is
    /// returned.
    /// </summary>
    internal static uint AssignId(CellLocator A_0, Row A_1)
    {
        NotesList tagList;

        if (A_1 != null)
        {
            GroupRecord pShapePart = A_0.Document().ajyd();
            if ((tagList = pShapePart.agqx()) == null)
            {
                tagList = new NotesList();
                pShapePart.dki.Insert(1, tagList);
            }

            FormatList id;
            byte[] data;
            Row tg;
            uint newId;

            id = tagList.bazu();
            data = new byte[A_1.__n4b227777d4dd1fc61c6f884f()];
            A_1.__n5feceb66ffc86f38d952786c(0, data);

            tg = new Row(4055, 0, data.Length, data);
            tg.dio(A_1.din());
            tagList.dki.Add(tg);
            RowIndexHolder td = tg.avtd();
            id.__n5feceb66ffc86f38d952786c(newId = id.pgi() + 1U);
            td.__n5feceb66ffc86f38d952786c(newId);

            return id.pgi();
        }
        else return 0U;
    }
    /// <summary>
    /// Rewrites ids in three places: each master's fki() background, each binder in its
    /// GetTextBody().ahyz(), and each binder in every ItemEntry of dva(). Each one reads its old id
    /// with dlb(), finds the Row in this document, and copies it into A_0 with AssignId. The
    /// returned id is written back with dlc(). An id with no matching Row is rewritten to 0,
    /// because AssignId returns 0 for null.
    /// </summary>
    private void LinkEntries(CellLocator A_0, GridNode A_1)
    {
        System.Collections.ArrayList slideMasterList = A_1.fiz();
        for (int sm = 0; sm < slideMasterList.Count; sm++)
        {
            PathExtruder mainMaster = (PathExtruder)slideMasterList[sm];
            TableColumnBinder slideMasterBackground = mainMaster.fki();
            if (slideMasterBackground != null)
            {
                uint slideMasterImage = slideMasterBackground.GetModel().dlb();
                Row slideMasterImage_TaNew = this.FindEntryById(slideMasterImage);
                uint newslideMasterImage = AssignId(A_0, slideMasterImage_TaNew);
                slideMasterBackground.GetModel().dlc(newslideMasterImage);
            }

            Grid aParentListPart = mainMaster.GetTextBody();
            if (aParentListPart != null)
            {
                for (int i = 0; i < aParentListPart.ahyz().Count; i++)
                {
                    TableColumnBinder aList = aParentListPart.ahyz().tsa(i);
                    if (aList == null)
                    {
                        continue;
                    }
                    uint slideMasterAniImage = aList.GetModel().dlb();
                    Row slideMasterAniImage_TaNew = this.FindEntryById(slideMasterAniImage);
                    uint newslideMasterAniImage = AssignId(A_0, slideMasterAniImage_TaNew);
                    aList.GetModel().dlc(newslideMasterAniImage);
                }
            }
        }

        ItemCollection spas = A_1.dva();
        for (int i = 0; i < spas.Count; i++)
        {
            // Items of dva() that are not ItemEntry are skipped, as are null binders.
            ItemEntry spaid = spas.agth(i) as ItemEntry;
            if (spaid == null)
            {
                continue;
            }
            for (int j = 0; j < spaid.aruk().Count; j++)
            {
                TableColumnBinder aList = spaid.aruk().tsa(j);
                if (aList == null)
                {
                    continue;
                }
                uint slideMasterId = aList.GetModel().dlb();
                Row slideMasterIdImage = this.FindEntryById(slideMasterId);
                uint newslideMasterSpids = AssignId(A_0, slideMasterIdImage);
                aList.GetModel().dlc(newslideMasterSpids);
            }
        }
    }

    /// <summary>
    /// The last argument to adae is one more than adal().atlm(). After the node is built, adan() is
    /// attached to it and the trailing entries of agra().adcl and adam() are removed.
    /// </summary>
    public GridNode CreateCustomShape()
    {
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 14)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        GridNode result = presentationExtractor.adae(presentationExtractor.adae(1), adal().atlm() + 1, this, sortedList);

        result.__n6b86b273ff34fce19d6b804e(adan());
        document.ajyd().agra().adcl.RemoveAt(document.ajyd().agra().adcl.Count - 1);
        // aqfy is read before atlk removes the last adam() entry, so it can still be taken out of
        // document.dki afterwards.
        LinkedEntry lastEntry = ((Document)adam().atlj(adam().Count - 1)).aqfy;
        adam().atlk(adam().Count - 1);
        document.dki.Remove(lastEntry);

        return result;
    }
    /// <summary>
    /// Uses the same resource argument as CreateSmartArt but index 1. Unlike the Create methods, it
    /// attaches no master and removes nothing from this document.
    /// </summary>
    public GridNode ReadShapePreset()
    {
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        GridNode result = presentationExtractor.adae(presentationExtractor.adae(1), adal().atlm() + 1, this, sortedList);

        return result;
    }
    /// <summary>
    /// Same stream as ReadShapePreset but index 2, with the same master attachment and trailing
    /// cleanup as CreateCustomShape.
    /// </summary>
    public GridNode CreateSmartArt()
    {
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        GridNode result = presentationExtractor.adae(presentationExtractor.adae(2), adal().atlm() + 1, this, sortedList);

        result.__n6b86b273ff34fce19d6b804e(adan());
        document.ajyd().agra().adcl.RemoveAt(document.ajyd().agra().adcl.Count - 1);
        LinkedEntry lastEntry = ((Document)adam().atlj(adam().Count - 1)).aqfy;
        adam().atlk(adam().Count - 1);
        document.dki.Remove(lastEntry);

        return result;
    }
    /// <summary>
    /// Resource argument 4 and index 3, followed by the same master attachment and cleanup.
    /// </summary>
    public GridNode CreateTable()
    {
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        GridNode result = presentationExtractor.adae(presentationExtractor.adae(3), adal().atlm() + 1, this, sortedList);

        result.__n6b86b273ff34fce19d6b804e(adan());
        document.ajyd().agra().adcl.RemoveAt(document.ajyd().agra().adcl.Count - 1);
        LinkedEntry lastEntry = ((Document)adam().atlj(adam().Count - 1)).aqfy;
        adam().atlk(adam().Count - 1);
        document.dki.Remove(lastEntry);

        return result;
    }
    /// <summary>
    /// Index 4. The master attached is the first adal() entry whose value has the top bit
    /// (2147483648, 0x80000000) set; adan() is used when none has it.
    /// </summary>
    public GridNode CreateGroupedShapes()
    {
        GridNode result;
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        result = presentationExtractor.adae(presentationExtractor.adae(4), adal().atlm() + 1, this, sortedList);
        GridNode masterNode = adan();
        for (int i = 0; i < adal().Count; i++)
        {
            if ((adal().atlj(i).__n6b86b273ff34fce19d6b804e() & 2147483648u) != 0u)
            {
                masterNode = adal().atlj(i);
                break;
            }
        }
        result.__n6b86b273ff34fce19d6b804e(masterNode);
        document.ajyd().agra().adcl.RemoveAt(document.ajyd().agra().adcl.Count - 1);
        LinkedEntry lastEntry = ((Document)adam().atlj(adam().Count - 1)).aqfy;
        adam().atlk(adam().Count - 1);
        document.dki.Remove(lastEntry);

        return result;
    }
    /// <summary>
    /// Resource argument 7 and index 5, with the shared master attachment and cleanup.
    /// </summary>
    public GridNode CreateChartShape()
    {
        Stream stream = new MemoryStream(ResourceDecoder.raq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7)));
        SortedList sortedList = new SortedList();
        CellLocator presentationExtractor = new CellLocator(stream);
        GridNode result = presentationExtractor.adae(presentationExtractor.adae(5), adal().atlm() + 1, this, sortedList);

        result.__n6b86b273ff34fce19d6b804e(adan());
        document.ajyd().agra().adcl.RemoveAt(document.ajyd().agra().adcl.Count - 1);
        LinkedEntry lastEntry = ((Document)adam().atlj(adam().Count - 1)).aqfy;
        adam().atlk(adam().Count - 1);
        document.dki.Remove(lastEntry);

        return result;
    }
    public ColorScheme ColorSchemeAccess()
    {
        return this.colorScheme;
    }
    public FontScheme3 FontSchemeAccess()
    {
        return this.fontScheme;
    }
    public Size SlideSize()
    {
        PageSetup pageSetup = this.document.ajyd().agqv();
        Size result = pageSetup.akam();
        return result;
    }
    /// <summary>
    /// Returns without changes when both dimensions already match. Otherwise every entry of adam()
    /// and then of adal() gets the new width and height through dvb().
    /// </summary>
    public void SetSlideSize(Size A_0)
    {
        PageSetup pageSetup = this.document.ajyd().agqv();
        Size currentSize = pageSetup.akam();
        if (A_0.Width == currentSize.Width && A_0.Height == currentSize.Height)
        {
            return;
        }
        for (int pass = 0; pass < 2; pass++)
        {
            LayoutList layouts;
            if (pass > 0)
            {
                layouts = adal();
            }
            else
            {
                layouts = adam();
            }
            for (int num = 0; num < layouts.Count; num++)
            {
                SizeEditor sizeEditor = layouts.atlj(num).dvb();
                sizeEditor.fla(A_0.Width);
                sizeEditor.flc(A_0.Height);
            }
        }
        // Only these four exact pairs map to a named kind; anything else becomes Custom. For
        // example, 6240 by 4320 becomes A4Paper, while 6240 by 4000 becomes Custom.
        if (A_0.Width == 5760 && A_0.Height == 4320)
        {
            pageSetup.__n5feceb66ffc86f38d952786c(SlideSizeKind.OnScreen);
        }
        else if (A_0.Width == 6480 && A_0.Height == 4320)
        {
            pageSetup.__n5feceb66ffc86f38d952786c(SlideSizeKind.Slide35mm);
        }
        else if (A_0.Width == 4608 && A_0.Height == 576)
        {
            pageSetup.__n5feceb66ffc86f38d952786c(SlideSizeKind.Banner);
        }
        else if (A_0.Width == 6240 && A_0.Height == 4320)
        {
            pageSetup.__n5feceb66ffc86f38d952786c(SlideSizeKind.A4Paper);
        }
        else
        {
            pageSetup.__n5feceb66ffc86f38d952786c(SlideSizeKind.Custom);
        }
        // The size is stored after the kind, so the page setup ends with both updated.
        pageSetup.__n5feceb66ffc86f38d952786c(new Size(A_0.Width, A_0.Height));
    }
    public Size NotesSize()
    {
        PageSetup pageSetup = this.document.ajyd().agqv();
        return pageSetup.akan();
    }
    public SlideSizeKind SlideSizeType()
    {
        PageSetup pageSetup = this.document.ajyd().agqv();
        return pageSetup.akao();
    }
    /// <summary>
    /// For the kinds listed, this applies a fixed size through SetSlideSize; kinds not listed
    /// change no sizes. LetterPaper and Overhead share 5760 by 4320, which SetSlideSize records as
    /// OnScreen.
    /// </summary>
    public void SetSlideSizeType(SlideSizeKind A_0)
    {
        PageSetup pageSetup = this.document.ajyd().agqv();
        switch (A_0)
        {
            case SlideSizeKind.OnScreen:
            case SlideSizeKind.LetterPaper:
            case SlideSizeKind.Overhead:
                this.SetSlideSize(new Size(5760, 4320));
                break;
            case SlideSizeKind.A4Paper:
                this.SetSlideSize(new Size(6240, 4320));
                break;
            case SlideSizeKind.Slide35mm:
                this.SetSlideSize(new Size(6480, 4320));
                break;
            case SlideSizeKind.Banner:
                this.SetSlideSize(new Size(4608, 576));
                break;
        }
        // Writing A_0 last overrides the kind SetSlideSize chose, so LetterPaper stays LetterPaper
        // and not OnScreen.
        pageSetup.__n5feceb66ffc86f38d952786c(A_0);
    }
    public MetadataSet Metadata()
    {
        return this.ContentRoot().tkb();
    }
    public void SetMetadata(MetadataSet A_0)
    {
        this.ContentRoot().__n5feceb66ffc86f38d952786c(A_0);
    }
    /// <summary>
    /// Takes the dkl(4085) result and casts it to RecordHeader; Metadata and SetMetadata both go
    /// through this.
    /// </summary>
    internal RecordHeader ContentRoot()
    {
        return (RecordHeader)this.Document().dkl(4085);
    }
    internal PresentationDocument2 Document()
    {
        return this.document;
    }
    internal void SetDocument(PresentationDocument2 A_0)
    {
        this.document = A_0;
    }
    /// <summary>
    /// Takes the largest ayak() among ImageInfo children of agrb(), with 256 as the floor, and adds
    /// 1. An empty or missing group yields 257, and a maximum of 300 yields 301. Each adcl element
    /// must be a TextFrameBuilder or the cast throws.
    /// </summary>
    internal uint NextShapeId()
    {
        uint num = 256U;
        ShapeGroup shapeGroup = this.document.ajyd().agrb();
        if (shapeGroup != null)
        {
            for (int i = 0; i < shapeGroup.adcl.Count; i++)
            {
                ImageInfo imageInfo = ((TextFrameBuilder)shapeGroup.adcl[i]).FindByType(typeof(ImageInfo)) as ImageInfo;
                if (imageInfo == null)
                {
                    continue;
                }
                num = Math.Max(num, imageInfo.ayak());
            }
        }
        return num + 1U;
    }
    /// <summary>
    /// Same scheme over agra() with a floor of 2147483652. When no ImageInfo value exceeds it, the
    /// result is 2147483653.
    /// </summary>
    internal uint NextMasterId()
    {
        uint num = 2147483652U;
        ShapeGroup shapeGroup = this.document.ajyd().agra();
        if (shapeGroup != null)
        {
            for (int i = 0; i < shapeGroup.adcl.Count; i++)
            {
                ImageInfo imageInfo = ((TextFrameBuilder)shapeGroup.adcl[i]).FindByType(typeof(ImageInfo)) as ImageInfo;
                if (imageInfo == null)
                {
                    continue;
                }
                num = Math.Max(num, imageInfo.ayak());
            }
        }
        return num + 1U;
    }
    public DocumentProperties Theme()
    {
        return this.pen;
    }
}
