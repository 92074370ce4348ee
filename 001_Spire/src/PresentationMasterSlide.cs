/*
 * Loads, holds and writes back a master slide: its color map, title, body and other text styles,
 * extension lists, theme and the slides it lists. The first constructor reads an existing markup
 * part, and the second builds the master from a page and hands back a table mapping each shape
 * kind to its text style. After load, PptxAfterLoad turns the listed relations into InternalSlide
 * references and finds or creates the theme. PresentationBeforeSave rebuilds the element from the
 * same fields, and BuildSlideContent emits one group shape for each referenced layout that a deck
 * slide uses with this master.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Drawing;

/// <summary>
/// Represents master layout of a slide.
/// </summary>
internal class PresentationMasterSlide : ActiveSlide, IMasterSlide
{
    /// <summary>
    /// Set once by the static constructor and shared by every instance.
    /// </summary>
    private static string partPrefix;
    /// <summary>
    /// Lookup built from the static key list; Parse installs it as the document filter before
    /// reading the part.
    /// </summary>
    private static Hashtable contentTypeFilter;

    /// <summary>
    /// Replaced by both Parse overloads and returned by GetMasterData; ApplyTheme overwrites its
    /// mapping.
    /// </summary>
    private sprṍ colorMap;
    /// <summary>
    /// Filled in PptxAfterLoad and read back when saving and in BuildSlideContent.
    /// </summary>
    private ShapeCollection referencedSlides;
    private SlideExtensions slideExtensions;
    private TextStyle titleStyle;
    private TextStyle bodyStyle;
    private TextStyle otherStyle;
    private ExtensionList styleExtensionList;
    private ExtensionList extensionList;
    /// <summary>
    /// Read from the part in Parse (default false) and written back as an attribute in
    /// PresentationBeforeSave.
    /// </summary>
    private bool isAttached;
    /// <summary>
    /// May remain null when the part has no theme relation; GetTheme then falls back to the
    /// presentation-level theme, and saving removes the relation.
    /// </summary>
    private MasterTheme theme;
    private string[] attributeNames;

    /// <summary>
    /// Initializes a new instance of the <see cref="PresentationMasterSlide"/> class.
    /// </summary>
    /// <param name="presentation">
    /// Presentation which current master belong.
    /// </param>
    /// <param name="partName">
    /// Part name.
    /// </param>
    /// <param name="stream">
    /// Stream.
    /// </param>
    internal PresentationMasterSlide(
        PartSerializer presentation,
        PartKind partName,
        LoadContext stream)
        : base(presentation, (ActiveSlideBase)partName, stream)
    {
        // Every field must exist before Parse runs, because Parse loads into these objects rather
        // than creating them; each style gets this master as owner.
        this.slideExtensions = new SlideExtensions();
        this.styleExtensionList = new ExtensionList();
        this.extensionList = new ExtensionList();
        this.attributeNames = new string[] { "" };
        this.referencedSlides = new ShapeCollection(this);
        this.titleStyle = new TextStyle(this);
        this.bodyStyle = new TextStyle(this);
        this.otherStyle = new TextStyle(this);
        this.Parse(partName);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PresentationMasterSlide"/> class.
    /// </summary>
    /// <param name="presentation">
    /// Presentation which current master belong.
    /// </param>
    /// <param name="chart">
    /// Chart source part.
    /// </param>
    /// <param name="chartRel">
    /// Chart relation
    /// </param>
    /// <param name="outDependRel">
    /// Used in chart parse.
    /// </param>
    internal PresentationMasterSlide(
        PartSerializer presentation,
        PageRef chart,
        PartSerializer.ChangeSet chartRel,
        out ActiveSlide.dpx outDependRel)
        : base(presentation)
    {
        this.slideExtensions = new SlideExtensions();
        this.styleExtensionList = new ExtensionList();
        this.extensionList = new ExtensionList();
        this.attributeNames = new string[] { "" };
        this.referencedSlides = new ShapeCollection(this);
        this.titleStyle = new TextStyle(this);
        this.bodyStyle = new TextStyle(this);
        this.otherStyle = new TextStyle(this);
        this.Parse(chart, chartRel, out outDependRel);
        // Must follow Parse, because that overload replaces colorMap with a new instance.
        this.colorMap.jna = true;
    }

    /// <summary>
    /// Get color data.
    /// </summary>
    internal override sprṍ GetMasterData()
    {
        return this.colorMap;
    }

    /// <summary>
    /// Parse part of current sheet.
    /// </summary>
    /// <param name="partName">Part name.</param>
    private void Parse(PartKind partName)
    {
        string nOr = "";
        MarkupElement partEle;

        // The filter has to be in place before any child element is read.
        SlideDocument.ᜉ().Filter = contentTypeFilter;

        // Color map, base data, timeline and extensions are each read straight from the part
        // element.
        this.colorMap = new sprṍ((MarkupElement)partName);
        this.ᜁ(partName);
        this.kcy = new SlideTimeline((MarkupElement)partName);
        this.Timeline.ᜁ(this.kcy);
        this.slideExtensions.ᜁ((MarkupElement)partName);

        // If the style container is missing, the three styles and the style extension list keep
        // their freshly constructed state.
        partEle = partName.ᜀ("", nOr);
        if (null != partEle)
        {
            this.titleStyle.ᜁ(partEle, "", nOr);
            this.bodyStyle.ᜁ(partEle, "", nOr);
            this.otherStyle.ᜁ(partEle, "", nOr);
            this.styleExtensionList.ᜁ(partEle);
        }
        this.extensionList.ᜁ((MarkupElement)partName);
        this.isAttached = partName.ᜂ("", "", false);
    }

    /// <summary>
    /// Parse this slide.
    /// </summary>
    /// <param name="chart">Chart part.</param>
    /// <param name="chartRel">Chart relation.</param>
    /// <param name="outDependRel">Return depend relation.</param>
    private void Parse(PageRef chart, PartSerializer.ChangeSet chartRel, out ActiveSlide.dpx outDependRel)
    {
        ArrayList dependList;
        SlideTextContext textContext;
        btq slideDoc;
        SlideTemplate template;
        int index;
        ShapeItem child;
        TextStyle textStyle;

        slideDoc = chart.ᜇ();
        template = chart.ᜄ();
        // Both parts are required; the exception leaves colorMap and the theme unset.
        if (null == slideDoc || null == template)
        {
            throw new InvalidShapeException("");
        }

        textContext = template.ᜁ().ᜌ();
        dependList = ActiveSlide.dpx.ᜁ(textContext);
        this.colorMap = new sprṍ();
        // The new theme reads the page and fills the empty color map created just above.
        this.theme = new MasterTheme(((_Presentation)this.Presentation).ᜀ);
        this.theme.ᜀ(chart, this.colorMap);
        this.kcy = new SlideTimeline();

        // The out value is created before the loop because the loop stores into its hashtable.
        outDependRel = new ActiveSlide.dpx(this, chartRel, slideDoc, template, (uint)chart.ᜟ(), chart.ᜋ());
        outDependRel.ᜅ = new Hashtable();
        // Items that are not ShapeItem are skipped. Title, body and other kinds load into the
        // master's own styles, and any other kind gets a fresh TextStyle.
        for (index = 0; index < chart.jfz.Count; ++index)
        {
            child = chart.jfz[index] as ShapeItem;
            if (null == child)
            {
                continue;
            }

            switch ((aod)child.ᜠ())
            {
                case aod.ᜀ:
                    this.titleStyle.ᜀ(child, chartRel);
                    textStyle = this.titleStyle;
                    break;
                case aod.ᜁ:
                    this.bodyStyle.ᜀ(child, chartRel);
                    textStyle = this.bodyStyle;
                    break;
                case aod.ᜄ:
                    this.otherStyle.ᜀ(child, chartRel);
                    textStyle = this.otherStyle;
                    break;
                default:
                    textStyle = new TextStyle(this);
                    textStyle.ᜀ(child, chartRel);
                    break;
            }
            // Keyed by the kind as int, so a repeated kind overwrites the earlier entry; for the
            // three named kinds it is the same style object, loaded once more.
            outDependRel.ᜅ[(int)child.ᜠ()] = textStyle;
        }
        // The same list is passed as both arguments.
        this.ᜀ(dependList, dependList, outDependRel);
    }

    /// <summary>
    /// Load layout for slide. If cannot find, load Blank
    /// </summary>
    /// <param name="type">The index of layout.</param>
    internal InternalSlide GetLayout(SlideLayoutType type)
    {
        InternalSlide slide;
        // Looks up this master's layout of the requested type, falling back to the Blank layout
        // when none exists.
        slide = ((_Presentation)this.Presentation).ᜀ.ᜀ(this, type);
        //if find null, get blank one
        if (null == slide)
        {
            slide = ((_Presentation)this.Presentation).ᜀ.ᜀ(this, SlideLayoutType.Blank);
        }

        ((_Presentation)this.Presentation).ᜀ.ᜠ().ᜁ(slide);
        return slide;
    }

    /// <summary>
    /// Do custom operation after load.
    /// </summary>
    /// <param name="desDoc">Destination package.</param>
    internal override void PptxAfterLoad(LoadContext desDoc)
    {
        MarkupElement docEle;
        Entry[] themeEntries;
        PartInfo themePart;

        docEle = SlideDocument.ᜀ(PartKind.ᜀ, "");
        docEle = docEle.ᜀ("", "");

        // Without the slide-list element, no slides are referenced, but the theme lookup below
        // still runs.
        if (null != docEle)
        {
            PartNameUtility partNames = docEle.ᜈ().ᜌ;
            EntryCollection2 relations = docEle.ᜈ().ᜉ();
            string relNamespace = "";

            foreach (XmlNode node in docEle)
            {
                MarkupElement ele = node as MarkupElement;
                if (null == ele)
                {
                    continue;
                }

                // Only child elements with the expected local name are used, and relations with an
                // empty target are skipped.
                if (ele.LocalName != "")
                {
                    continue;
                }

                string relId = ele.GetAttribute("", relNamespace);
                string target = relations.GetByName(relId).ᜁ();
                if (target == "")
                    continue;

                PartInfo slidePart = partNames.ᜇ(relations.GetByName(relId).ᜁ());
                InternalSlide slide = (InternalSlide)slidePart.ᜇ;
                // The attribute defaults to 0. Parent.ᝆ keeps the largest ID seen; for IDs 5 then
                // 7 it ends at 7.
                slide.SetSlideUniqueID((uint)ele.ᜀ("", "", 0L));
                if (Parent.ᝆ < slide.SlideID)
                    Parent.ᝆ = slide.SlideID;

                slide.SlideListEntryExtList.ᜁ(ele);
                this.referencedSlides.ᜁ(slide);
            }

            // Relations are removed only after the loop, because the loop looks each one up by id.
            relations.RemoveMatching("");
        }

        // Only the first matching entry is used. A part that already carries an object reuses it,
        // so masters pointing at the same part share one MasterTheme; otherwise a new theme is
        // built and stored on the part.
        themeEntries = SlideDocument.ᜉ().FindAllByName("");
        if (themeEntries.Length > 0)
        {
            themePart = SlideDocument.ᜌ.ᜇ(themeEntries[0].ᜁ());
            if (null != themePart.ᜇ)
            {
                this.theme = (MasterTheme)themePart.ᜇ;
            }
            else
            {
                this.theme = new MasterTheme(Parent, themePart.ᜅ);
                themePart.ᜇ = this.theme;
            }
        }

        // The base runs last, once referencedSlides and theme are in place.
        base.PptxAfterLoad(desDoc);
    }

    /// <summary>
    /// Do custom operation before save.
    /// </summary>
    /// <param name="desDoc">Destination package.</param>
    internal override void PresentationBeforeSave(ArchiveContext desDoc)
    {
        MarkupElement docEle;
        string relName;
        string relNamespace;
        MarkupElement docNode;

        this.ᜀ("", true);
        this.Timeline.ᜀ(this.kcy);
        // Base saving runs before the element is cleared and rebuilt below.
        base.PresentationBeforeSave(desDoc);

        docEle = SlideDocument.ᜀ(PartKind.ᜀ, "");
        relName = "";
        relNamespace = "";
        // After clearing, children are appended in this sequence: common data, color map, slide
        // list, transition, timeline, extensions, text styles, extension list, then the attribute.
        docEle.ᜌ();
        docEle.AppendChild((XmlNode)this.CommonSlideData);
        this.colorMap.ᜂ(docEle);

        docNode = docEle.ᜇ("", relName);
        if (null != docNode)
        {
            // Each referenced slide gets a new entry holding its extension data, its SlideID and
            // the id of a relation to its part, which is added when missing.
            foreach (InternalSlide slide in this.referencedSlides)
            {
                MarkupElement cnvSldLstEntry = docNode.ᜇ("", relName);
                slide.SlideListEntryExtList.ᜀ(cnvSldLstEntry);

                Entry relation = SlideDocument.ᜉ().GetOrAdd("", slide.SlideDocument.ᜍ.abca);

                cnvSldLstEntry.ᜀ("", "", (long)slide.SlideID, 0L);
                cnvSldLstEntry.SetAttribute("", relNamespace, relation.ᜅ());
            }
        }

        this.SlideShowTransition.ᜂ(docEle);
        this.kcy.ᜀ(this.kdi());
        this.kcy.ᜀ(docEle);
        this.slideExtensions.ᜀ(docEle);

        docNode = docEle.ᜇ("", relName);
        if (null != docNode)
        {
            this.titleStyle.ᜀ(docNode, "", relName);
            this.bodyStyle.ᜀ(docNode, "", relName);
            this.otherStyle.ᜀ(docNode, "", relName);
        }

        this.extensionList.ᜀ(docEle);
        docEle.ᜀ("", "", this.isAttached, false);

        // With no theme, the theme relation is removed and saving stops here.
        if (null == this.theme)
        {
            SlideDocument.ᜉ().RemoveMatching("");
            return;
        }

        this.theme.ᜁ();
        SlideDocument.ᜉ().FindEntry("", this.theme.PartName, TriState.Null);
    }

    /// <summary>
    /// Gets presentation theme.
    /// </summary>
    public override Theme GetTheme()
    {
        // A per-master theme takes precedence over the presentation-level one.
        return this.theme == null ? ((_Presentation)this.Presentation).ᜀ.zgi : this.theme;
    }

    /// <summary>
    /// Gets title style.
    /// </summary>
    TextStyle IMasterSlide.TitleStyle
    {
        get
        {
            return this.titleStyle;
        }
    }

    /// <summary>
    /// Gets body style.
    /// </summary>
    TextStyle IMasterSlide.BodyStyle
    {
        get
        {
            return this.bodyStyle;
        }
    }

    /// <summary>
    /// Gets other style.
    /// </summary>
    TextStyle IMasterSlide.OtherStyle
    {
        get
        {
            return this.otherStyle;
        }
    }

    #region internal property

    /// <summary>
    /// Get sld id referenced by this master.
    /// </summary>
    internal ShapeCollection GetShapes()
    {
        // Returns the referenced-slides collection filled in PptxAfterLoad.
        return this.referencedSlides;
    }

    internal bool GetIsAttached()
    {
        return this.isAttached;
    }

    internal void SetIsAttached(bool value)
    {
        this.isAttached = false;
    }
    #endregion

    /// <summary>
    /// Scans every deck slide and keeps those whose ᜑ() is this master. When none match,
    /// SlideList.ᜂ is returned instead of an empty new array.
    /// </summary>
    public ISlide[] GetDependingSlides()
    {
        ArrayList slideList = new ArrayList();
        int count = ((_Presentation)this.Presentation).ᜀ.zhb().Count;

        //Get all slide who are referenced by this master.
        for (int i = 0; i < count; ++i)
        {
            if ((((_Presentation)this.Presentation).ᜀ.zhb()[i] as DeckSlide).ᜑ() != this)
            {
                continue;
            }

            slideList.Add(((_Presentation)this.Presentation).ᜀ.zhb()[i]);
        }

        if (slideList.Count > 0)
            return (DeckSlide[])slideList.ToArray(typeof(DeckSlide));

        return SlideList.ᜂ;
    }

    /// <summary>
    /// Is the master used by a slide,Yes return true,No retrun false.
    /// </summary>
    internal bool IsReferencedInDeck()
    {
        // Same scan as GetDependingSlides, but it stops at the first match.
        int count = ((_Presentation)this.Presentation).ᜀ.zhb().Count;

        for (int i = 0; i < count; ++i)
        {
            if ((((_Presentation)this.Presentation).ᜀ.zhb()[i] as DeckSlide).ᜑ() != this)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    internal override sprἪ GetSlideDocument()
    {
        return this.ᜀ("", true);
    }

    /// <summary>
    /// Copy theme when make copy
    /// </summary>
    internal void InitializeFrom(SaveContext copySource, RenderOptions2 copyDest)
    {
        // Requires a non-null theme. The theme is copied before the base copy, and kcw is replaced
        // with a new binding afterwards.
        this.theme.kts = copySource.ᜂ();

        base.ᜀ((sprḒ)copySource, copyDest);
        this.kcw = new LayoutBinding(this);
    }

    internal void BuildSlideContent(RenderOptions2 slideDoc)
    {
        // Name is derived from SlideID and prefixes each group shape's name.
        Name = "" + SlideID;

        // A layout is emitted only if some deck slide uses both this master and that layout;
        // unused layouts are skipped.
        foreach (InternalSlide layout in this.GetShapes())
        {
            bool isFind = false;
            foreach (DeckSlide slide in Parent.zhb())
            {
                if (slide.ᜑ() != this)
                {
                    continue;
                }

                if (slide.ᜏ() != layout)
                {
                    continue;
                }
                isFind = true;
                break;
            }
            if (!isFind) continue;

            SaveContext groupShape = slideDoc.krm.ᜀ(Name + "" + layout.Name);
            spr᭮ package = slideDoc.krm.ᜄ() as spr᭮;
            // slideDoc.ᜏ is a running counter, and each post-increment gives the next element its
            // own number.
            ShapeXml backgroundEle = package.ᜀ(string.Format("", "", slideDoc.ᜏ++));
            backgroundEle.ᜆ();
            groupShape.ᜀ(backgroundEle);
            backgroundEle.ᜀ(sprⵑ.ᜊ);
            backgroundEle.ᜄ().ᜀ(false);
            backgroundEle.ᜄ().ᜁ(false);
            backgroundEle.ᜄ().ᜃ(false);
            backgroundEle.ᜄ().ᜂ(false);

            SlideBackground slideBG = layout.SlideBackground;
            // A layout with no background of its own inherits the background of its own layout,
            // when it has one.
            if (slideBG.Type == BackgroundType.None && layout.GetLayout() != null)
            {
                slideBG = layout.GetLayout().SlideBackground;
            }

            FillFormatWriter sf = new FillFormatWriter(slideBG.Fill);
            sf.ᜀ(backgroundEle.ᜄ().ᜀ(), this, slideDoc, ColorFormat.ColorFormatOptions.ᜄ);

            // Master shapes go in first, only when the layout shows them, and the layout's shapes
            // are added after them.
            if (layout.ShowMasterShapes())
            {
                this.Shapes.ᜀ((sprḒ)groupShape, slideDoc, (spr᭮)slideDoc.krm.ᜄ());
            }
            layout.Shapes.ᜀ((sprḒ)groupShape, slideDoc, (spr᭮)slideDoc.krm.ᜄ());

            // When ConfigFlags.lja is false, the extra shape below is not built.
            if (!ConfigFlags.lja)
            {
                continue;
            }

            string shapeShell = "";
            ShapeWrapper shape = (ShapeWrapper)groupShape.ᜂ("", shapeShell);
            shape.ᜁ("" + slideDoc.ᜏ++);
            shape.ᜄ().ᜂ(200f);
            shape.ᜄ().ᜃ(20f);
            shape.ᜄ().ᜁ(10f);
            shape.ᜄ().ᜀ(20f);

            // These take consecutive counter values; if ᜏ is 4 before the shape name is set, the
            // shape uses 4 and these three use 5, 6 and 7.
            string nvPr = string.Format("", "", slideDoc.ᜏ++);
            string nvSpPr = string.Format("", "", slideDoc.ᜏ++);
            string spPr = string.Format("", "", slideDoc.ᜏ++);

            ShapeXml nvEle = (slideDoc.krm.ᜄ() as spr᭮).ᜀ(nvPr);
            nvEle.ᜀ(sprⵑ.ᜋ);
            ShapeXml nvSpPrEle = (slideDoc.krm.ᜄ() as spr᭮).ᜀ(nvSpPr);
            nvSpPrEle.ᜀ(sprⵑ.ᜁ);
            ShapeXml spPrEle = (slideDoc.krm.ᜄ() as spr᭮).ᜀ(spPr);
            spPrEle.ᜀ(sprⵑ.ᜀ);

            nvEle.InnerXml = "";
            nvSpPrEle.InnerXml = "";
            spPrEle.InnerXml = "";
            shape.ᜁ().ᜂ(nvEle);

            string content = "";
            string[] names = this.attributeNames;
            // One formatted fragment is appended per entry in attributeNames.
            for (int i = 0; i < names.Length; i++)
            {
                string attrValue = names[i];
                content += string.Format("", spPr, attrValue, nvSpPr);
            }

            content += "";
            shape.InnerXml = content;
        }
    }

    public override void ApplyTheme(SlideColorScheme colorScheme)
    {
        // Requires a non-null theme. Both the theme's color scheme and this master's color map are
        // overwritten.
        this.theme.ColorScheme.ᜀ(colorScheme.ColorScheme);
        this.colorMap.ᜀ(colorScheme.ColorMapping);
    }

    /// <summary>
    /// Explicit interface member forwarding to the public override.
    /// </summary>
    void IMasterSlide.ApplyTheme(SlideColorScheme colorScheme)
    {
        this.ApplyTheme(colorScheme);
    }

    /// <summary>
    /// Runs once before first use and builds the shared filter lookup from the key list.
    /// </summary>
    static PresentationMasterSlide()
    {
        string[] keys;
        partPrefix = "";
        keys = new string[] {
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "",
            "", };
        contentTypeFilter = EntryCollection2.BuildLookup(keys);
    }
}
