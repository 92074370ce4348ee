/*
 * Models a master slide: it holds the color map, transition, timing, the title, body and other
 * text styles, extension lists, its layout slides and a theme, and it can also write its layouts
 * out as drawing pages. One constructor reads this state from an existing slide part, and the
 * other builds it from a layout source. PptxAfterLoad then links the layout slides listed in the
 * master's XML and resolves the theme part. PresentationBeforeSave clears the master's XML element
 * and rebuilds it from the in-memory state. ExportLayouts emits one page for each layout that a
 * slide actually uses.
 */
using System;
using System.Collections;
using System.Xml;
using Spire.Presentation.Drawing;
using Spire.Presentation;
using Spire.Presentation.Collections;

/// <summary>
/// Implements IMasterSlide by handing out the three style objects and the layout collection it
/// owns; the theme getter falls back to the presentation default when no theme is attached.
/// </summary>
internal class MasterSlide : ActiveSlide, IMasterSlide
{
    /// <summary>
    /// Every field is created before LoadFromPart runs, because that method fills the styles and
    /// extension lists in place rather than replacing them.
    /// </summary>
    internal MasterSlide(PresentationLoader loader, SlideContentPart part, LoadContext context)
        : base(loader, part, context)
    {
        this.timing = new SlideTimingData();
        this.extensions = new ExtensionList();
        this.slideListExtensions = new ExtensionList();
        // A one-element array makes the per-name loop in ExportLayouts run exactly once unless
        // this field is replaced.
        this.imageNames = new string[] { "" };
        this.layouts = new MasterLayouts(this);
        this.titleStyle = new TextStyle(this);
        this.bodyStyle = new TextStyle(this);
        this.otherStyle = new TextStyle(this);
        this.LoadFromPart(part);
    }

    /// <summary>
    /// The out state is produced by LoadFromSource, and the constructor cannot finish until it is
    /// assigned.
    /// </summary>
    internal MasterSlide(PresentationLoader loader, LayoutSource source, PresentationLoader.ExportContext context, out ActiveSlide.j state)
        : base(loader)
    {
        this.timing = new SlideTimingData();
        this.extensions = new ExtensionList();
        this.slideListExtensions = new ExtensionList();
        this.imageNames = new string[] { "" };
        this.layouts = new MasterLayouts(this);
        this.titleStyle = new TextStyle(this);
        this.bodyStyle = new TextStyle(this);
        this.otherStyle = new TextStyle(this);
        this.LoadFromSource(source, context, out state);
        // This is set after loading because LoadFromSource replaces colorMap with a new instance,
        // so setting the flag earlier would be lost.
        this.colorMap.gkv = true;
    }

    /// <summary>
    /// Returns whichever color map the constructor's load path assigned.
    /// </summary>
    internal override ColorMapData __nd4735e3a265e16eee03f5971()
    {
        return this.colorMap;
    }

    /// <summary>
    /// The relationship extension set is registered first, then the color map, the transition and
    /// the timing are read. If the styles element is absent, the three styles keep their
    /// constructor defaults and the extensions list stays empty.
    /// </summary>
    private void LoadFromPart(SlideContentPart part)
    {
        string cls;
        ElementNode styles;
        this.SlideDocument.daj().axyc(MasterSlide.extensionSet);
        this.colorMap = new ColorMapData(part);
        this.bto(part);
        this.transition = new SlideTransitionData(part);
        // The timeline is given the transition object created on the line above, so these two
        // steps cannot be swapped.
        this.Timeline.beft(this.transition);
        this.timing.aqac(part);
        cls = spr57498.dg493;
        styles = part.dcg(spr57498.cls458, cls);
        if (styles != null)
        {
            this.titleStyle.cqe(styles, spr57498.dg492, cls);
            this.bodyStyle.cqe(styles, spr57498.dg493, cls);
            this.otherStyle.cqe(styles, spr57498.dg494, cls);
            this.extensions.bend(styles);
        }
        this.slideListExtensions.bend(part);
        this.preserved = part.dcg(spr57498.cls458, "", false);
    }

    /// <summary>
    /// Missing node or resource data throws before any field or the out state is touched, so a
    /// failed build leaves colorMap and theme unset.
    /// </summary>
    private void LoadFromSource(LayoutSource source, PresentationLoader.ExportContext context, out ActiveSlide.j state)
    {
        SlideNode node = source.avsm();
        ResourceItem resource = source.avsn();
        ArrayList events;
        if (node == null || resource == null)
        {
            throw new ValidationException(spr57498.dg655);
        }
        EventSource eventSource = resource.ayav().ptz();
        events = j.buf(eventSource);
        this.colorMap = new ColorMapData();
        this.theme = new MasterTheme(Presentation.ccg);
        this.theme.bvu(source, this.colorMap);
        this.transition = new SlideTransitionData();
        // The state is built from the source's values, and its buc table is filled below with one
        // style per region.
        state = new j(this, context, node, resource, (uint)source.dia(), source.avsr());
        state.buc = new Hashtable();
        // Entries that are not BlockDecoder are skipped. Title, body and other blocks fill the
        // master's own styles. Any other region gets a fresh TextStyle that is reachable only
        // through state.buc.
        for (int index = 0; index < source.dke.Count; index++)
        {
            BlockDecoder block = source.dke[index] as BlockDecoder;
            TextStyle style = null;
            if (block == null)
            {
                continue;
            }
            switch (block.dih())
            {
                case Region2.Title:
                    this.titleStyle.cqe(block, context);
                    style = this.titleStyle;
                    break;
                case Region2.Body:
                    this.bodyStyle.cqe(block, context);
                    style = this.bodyStyle;
                    break;
                case Region2.Other:
                    this.otherStyle.cqe(block, context);
                    style = this.otherStyle;
                    break;
                default:
                    style = new TextStyle(this);
                    style.cqe(block, context);
                    break;
            }
            // The table is keyed by the region's integer value, so a second block with the same
            // region overwrites the first entry. For title, body and other, it also reloads the
            // same style object.
            state.buc[(int)block.dih()] = style;
        }
        this.bti(events, events, state);
    }

    /// <summary>
    /// Falls back to the TitleOnly layout when none of the requested type exists. If neither
    /// exists, a null layout is passed to ahsz and returned.
    /// </summary>
    internal LayoutSlide GetLayoutSlide(SlideLayoutType layoutType)
    {
        LayoutSlide layout = Presentation.ccg.akgz(this, layoutType);
        if (layout == null)
            layout = Presentation.ccg.akgz(this, SlideLayoutType.TitleOnly);
        Presentation.ccg.akhz().ahsz(layout);
        return layout;
    }

    /// <summary>
    /// Each child element with the layout-entry name is resolved through its relationship id, and
    /// the layout object stored on the target part is added here. The cast assumes that layout
    /// parts have already been loaded and attached to their parts. Entries whose target is empty
    /// are skipped.
    /// </summary>
    internal override void PptxAfterLoad(LoadContext context)
    {
        ElementNode presentationDocument = this.SlideDocument.dam(SlideContentPart.atlq, spr57498.cls458);
        presentationDocument = presentationDocument.dcg(spr57498.cls458, "");
        if (presentationDocument != null)
        {
            AllowedFormatType mainPart = presentationDocument.dcf().czw;
            ChildCollection imagePartList = presentationDocument.dcf().daj();
            string id = spr57498.cls458;
            foreach (XmlNode node in presentationDocument)
            {
                ElementNode entry = node as ElementNode;
                if (entry != null && entry.LocalName == spr57498.cls414)
                {
                    string slideIdStr = entry.GetAttribute(spr57498.cls483, id);
                    string target = imagePartList.axyf(slideIdStr).bayb();
                    if (target != "")
                    {
                        PartEntry layoutPart = mainPart.dgp(imagePartList.axyf(slideIdStr).bayb());
                        LayoutSlide layout = (LayoutSlide)layoutPart.aerd;
                        // The ID attribute defaults to 0 when it is absent.
                        layout.SetSlideUniqueID((uint)entry.dch(spr57498.cls543, "", 0L));
                        // Keeps the parent's counter at the largest layout SlideID seen so far.
                        // For example, with layouts 2147483649 and 2147483650 it ends at
                        // 2147483650.
                        if (this.Parent.akfo < layout.SlideID)
                            this.Parent.akfo = layout.SlideID;
                        layout.SlideListEntryExtList.bend(entry);
                        this.layouts.ahsz(layout);
                    }
                }
            }
            imagePartList.axyd("");
        }
        // Only the first matching relationship is used for the theme.
        PropertyEntry[] themeInfos = SlideDocument.daj().axyg("");
        if (themeInfos.Length > 0)
        {
            PartEntry sdc = SlideDocument.czw.dgp(themeInfos[0].bayb());
            theme = (MasterTheme)sdc.aerd;
            // A theme created here is stored back on the part, so later readers of the same part
            // get this instance instead of a second one.
            if (theme == null)
            {
                theme = new MasterTheme(this.Parent, sdc.aerb);
                sdc.aerd = theme;
            }
        }
        // The base step runs last, after the layouts and theme are in place.
        base.PptxAfterLoad(context);
    }

    /// <summary>
    /// The transition is pushed into the timeline before the base save. The master's element is
    /// then cleared and rebuilt, so the order of the appends below fixes the order of the child
    /// elements in the XML.
    /// </summary>
    internal override void PresentationBeforeSave(SaveContext context)
    {
        this.bti(spr57498.cls450, true);
        this.Timeline.befu(this.transition);
        base.PresentationBeforeSave(context);
        ElementNode presentationDocument = SlideDocument.dam(SlideContentPart.atlq, spr57498.cls458);
        string id = spr57498.cls458;
        // Clearing the children drops stale content so each section is written once from current
        // state.
        presentationDocument.dci();
        presentationDocument.AppendChild(this.CommonSlideData);
        this.colorMap.gld(presentationDocument);

        ElementNode layoutList = presentationDocument.dch(spr57498.cls543, id);
        if (layoutList != null)
        {
            // Each layout gets a new relationship to its part, and that relationship's id and the
            // layout's SlideID are written onto its list entry.
            foreach (LayoutSlide layout in this.layouts)
            {
                ElementNode entry = layoutList.dch(spr57498.cls543, id);
                layout.SlideListEntryExtList.bene(entry);
                PropertyEntry relationship = SlideDocument.daj().axyc(spr57498.cls543, layout.SlideDocument.czx.aeqx);
                entry.dcg(spr57498.cls543, "", (long)layout.SlideID, 0L);
                entry.SetAttribute(spr57498.cls483, spr57498.cls458, relationship.bayd());
            }
        }
        SlideShowTransition.bax(presentationDocument);
        // The transition is given the value from btr before it writes itself into the element.
        this.transition.rpj(this.btr());
        this.transition.rpk(presentationDocument);
        this.timing.aqae(presentationDocument);

        ElementNode styleList = presentationDocument.dch(spr57498.cls543, id);
        if (styleList != null)
        {
            this.titleStyle.cqf(styleList, spr57498.cls543, id);
            this.bodyStyle.cqf(styleList, spr57498.cls543, id);
            this.otherStyle.cqf(styleList, spr57498.cls543, id);
        }
        this.slideListExtensions.bene(presentationDocument);
        presentationDocument.dch(spr57498.cls543, "", this.preserved, false);
        // With a theme, its relationship is added after bvt runs; without one, any theme
        // relationship is removed.
        if (this.theme != null)
        {
            this.theme.bvt();
            SlideDocument.daj().axyc(spr57498.cls543, this.theme.PartName, TriState.Null);
        }
        else
        {
            SlideDocument.daj().axyd(spr57498.cls543);
        }
    }

    public override Theme __ne7f6c011776e8db7cd330b54()
    {
        if (this.theme == null)
        {
            return Presentation.ccg.DefaultTheme;
        }
        else
        {
            return this.theme;
        }
    }

    TextStyle IMasterSlide.TitleStyle
    {
        get
        {
            return this.titleStyle;
        }
    }

    TextStyle IMasterSlide.BodyStyle
    {
        get
        {
            return this.bodyStyle;
        }
    }

    TextStyle IMasterSlide.OtherStyle
    {
        get
        {
            return this.otherStyle;
        }
    }

    public MasterLayouts GetLayouts()
    {
        return this.layouts;
    }

    IMasterLayouts IMasterSlide.Layouts
    {
        get
        {
            return layouts;
        }
    }


    internal bool IsPreserved()
    {
        return this.preserved;
    }

    internal void SetPreserved(bool value)
    {
        this.preserved = false;
    }

    /// <summary>
    /// Scans every slide in the presentation for those whose akbt() returns this master. It returns
    /// the shared SlideList.cak array when there are none, so the result is never a fresh empty
    /// array.
    /// </summary>
    public ISlide[] GetDependingSlides()
    {
        ArrayList alist = new ArrayList();
        int slideCount = Presentation.ccg.akhw().Count;
        for (int iter = 0; iter < slideCount; iter++)
        {
            SlideContext slide = Presentation.ccg.akhw()[iter] as SlideContext;
            if (slide.akbt() == this)
            {
                alist.Add(Presentation.ccg.akhw()[iter]);
            }
        }
        if (alist.Count > 0)
        {
            return (SlideContext[])alist.ToArray(typeof(SlideContext));
        }
        else
        {
            return SlideList.cak;
        }
    }

    /// <summary>
    /// Performs the same scan as GetDependingSlides but returns on the first match without building
    /// a list.
    /// </summary>
    internal bool HasDependingSlides()
    {
        int slideCount = Presentation.ccg.akhw().Count;
        for (int iter = 0; iter < slideCount; iter++)
        {
            SlideContext slide = Presentation.ccg.akhw()[iter] as SlideContext;
            if (slide.akbt() == this)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Delegates to bti with the same arguments PresentationBeforeSave uses.
    /// </summary>
    internal override SlideXmlDocument GetSlideDocument()
    {
        return this.bti(spr57498.cls450, true);
    }

    /// <summary>
    /// Requires a theme, because its bvh is assigned first. The slide cache is recreated
    /// afterwards, so it reflects the state left by bti.
    /// </summary>
    internal void ApplyContext(ContextValue value, ListContext context)
    {
        this.theme.bvh = value.aezr();
        this.bti(value, context);
        this.slideCache = new SlideCache(this);
    }
    /// <summary>
    /// The master's Name is set before the loop because each page key is built from it plus the
    /// layout name. A layout is skipped unless at least one slide uses both this master and that
    /// layout.
    /// </summary>
    internal void ExportLayouts(ListContext context)
    {
        string slideInstanceName = spr57498.cls450;
        this.Name = slideInstanceName + this.SlideID;

        foreach (LayoutSlide layout in this.GetLayouts())
        {
            bool isUsed = false;
            foreach (SlideContext slide in this.Parent.akhw())
            {
                if (slide.akbt() == this && slide.akbs() == layout)
                {
                    isUsed = true;
                    break;
                }
            }
            if (!isUsed)
            {
                continue;
            }

            ContextValue page = context.asgf.awbm(this.Name + "" + layout.Name);
            BulletBuilder pageBuilder = context.asgf.awbj() as BulletBuilder;
            // The counter is post-incremented, so a value of 5 is used in this name and leaves 6
            // for the next generated name.
            DocumentElement background = pageBuilder.CreateTextNode(string.Format("", "", context.asgb++));
            background.RemoveElement();
            page.aezr(background);
            background.SetPlacement(ElementKind.DrawingPage);
            background.GetOutline().adln(false);
            background.GetOutline().__ne7f6c011776e8db7cd330b54(false);
            background.GetOutline().adld(false);
            background.GetOutline().adlq(false);
            SlideBackground slideBackground = layout.SlideBackground;
            // A layout with no background of its own borrows the background of its current slide,
            // when it has one.
            if (slideBackground.Type == BackgroundType.None && layout.CurrentSlide() != null)
            {
                slideBackground = layout.CurrentSlide().SlideBackground;
            }
            OdpFillWriter fillWriter = new OdpFillWriter(slideBackground.Fill);
            fillWriter.fxb(background.GetOutline().adlc(), this, context, ColorFormat.ColorAdjuster.bfal);

            // Master shapes are written before the layout's shapes, so layout shapes follow them
            // on the page.
            if (layout.ShowMasterShapes())
            {
                this.Shapes.cbi(page, context, context.asgf.awbj() as BulletBuilder);
            }
            layout.Shapes.cbi(page, context, context.asgf.awbj() as BulletBuilder);

            // This block runs only when LicenseChecked is true. It adds a shape, three style nodes
            // and one content entry per imageNames item.
            if (LicenseSupport.LicenseChecked)
            {
                string shapeNamespace = "";
                ShapeProperties2 shape = page.drq("", shapeNamespace) as ShapeProperties2;
                shape.ainw("" + context.asgb++);
                shape.ainu().bbks(200f);
                shape.ainu().bbkq(20f);
                shape.ainu().bbkp(10f);
                shape.ainu().bbkr(20f);
                // The three style names each take the next counter value, in paragraph, text and
                // graphic order.
                string paragraphStyleName = string.Format("", "", context.asgb++);
                string textStyleName = string.Format("", "", context.asgb++);
                string graphicStyleName = string.Format("", "", context.asgb++);
                DocumentElement paragraphNode = (context.asgf.awbj() as BulletBuilder).CreateTextNode(paragraphStyleName);
                paragraphNode.SetPlacement(ElementKind.Paragraph);
                DocumentElement textNode = (context.asgf.awbj() as BulletBuilder).CreateTextNode(textStyleName);
                textNode.SetPlacement(ElementKind.Text);
                DocumentElement graphicNode = (context.asgf.awbj() as BulletBuilder).CreateTextNode(graphicStyleName);
                graphicNode.SetPlacement(ElementKind.Graphic);
                paragraphNode.InnerXml = "";
                textNode.InnerXml = "";
                graphicNode.InnerXml = "";
                shape.ainy().atwl(paragraphNode);
                string content = "";
                string[] names = this.imageNames;
                // With the default one-element imageNames, this appends exactly one entry.
                for (int index = 0; index < names.Length; index++)
                {
                    content += string.Format("", graphicStyleName, names[index], textStyleName);
                }
                content += "";
                shape.InnerXml = content;
            }
        }
    }



    /// <summary>
    /// Copies the scheme's colors into the theme's color scheme and its mapping into the color map,
    /// so a theme must be attached.
    /// </summary>
    public override void pjx(SlideColorScheme scheme)
    {
        this.theme.ColorScheme.beua(scheme.ColorScheme);
        this.colorMap.gla(scheme.ColorMapping);
    }
    /// <summary>
    /// Builds the extension set registered on the relationship collection at the start of
    /// LoadFromPart.
    /// </summary>
    static MasterSlide()
    {
        MasterSlide.relationshipType = spr57498.cls747;
        MasterSlide.extensionSet = ChildCollection.axyc(new string[]
        {
            spr57498.cls747,
            spr57498.dg864,
            spr57498.dg865,
            spr57498.dg866,
            spr57498.dg867,
            spr57498.dg868,
            spr57498.dg869,
            spr57498.dg870,
            spr57498.cls670,
            spr57498.dg871,
            spr57498.dg872,
            spr57498.cls592,
            spr57498.dg873
        });
    }

    private ColorMapData colorMap;
    /// <summary>
    /// Filled in PptxAfterLoad and walked in PresentationBeforeSave and ExportLayouts.
    /// </summary>
    private MasterLayouts layouts;
    private SlideTimingData timing;
    private TextStyle titleStyle;
    private TextStyle bodyStyle;
    private TextStyle otherStyle;
    private ExtensionList extensions;
    private ExtensionList slideListExtensions;
    private bool preserved;
    /// <summary>
    /// A null value makes the theme getter return the presentation default and makes saving remove
    /// the theme relationship.
    /// </summary>
    private MasterTheme theme;
    /// <summary>
    /// Read only by ExportLayouts, one content entry per element.
    /// </summary>
    private string[] imageNames;
    private static readonly string relationshipType;
    private static readonly ChildCollection extensionSet;
}
