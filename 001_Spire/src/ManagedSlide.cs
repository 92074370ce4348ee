/*
 * Represents a slide that other slides can use as their layout. It links to a master slide and
 * keeps a color mapping, a timeline, lock flags, an extension list and several attributes, plus a
 * theme override part that can change the master's theme. The loading constructor reads everything
 * from an element through Init, and PptxAfterLoad then resolves the master through the first
 * matching relationship entry. Before saving, PresentationBeforeSave rewrites the relationship
 * entries and timing and then calls SaveSlideXml, which writes the same data back in a fixed
 * order. Master changes go through SetMasterSlide or AssignMasterSlide, which keep the master's
 * handler subscription in step.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed class ManagedSlide : ActiveSlide
{
    private SlideTiming2 timeline;
    private MasterSlide masterSlide;
    /// <summary>
    /// Set only in PptxAfterLoad, to the first relationship entry found there.
    /// </summary>
    private AnimationItem primaryRelation;
    /// <summary>
    /// May be null; ColorMapping then falls back to the master's mapping.
    /// </summary>
    private ColorScheme2 colorMapping;
    private ShapeLockFlags transitionData;
    private ExtensionList extensions;
    private string layoutName;
    private SlideLayoutType layoutType;
    private bool followMasterBackground;
    private bool followMasterShapes;
    private bool isHidden;
    private bool showMasterShapes;
    /// <summary>
    /// Created in each constructor before Init runs, because the loading Init may call LoadPart on
    /// it.
    /// </summary>
    private ThemeOverridePart presentationLink;

    /// <summary>
    /// Maps between stored names and the integer value of layoutType; -1 is passed as the value for
    /// no match.
    /// </summary>
    private static readonly NamedIndexList layoutNames = new NamedIndexList(-1, new string[]
    {
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8)
    });

    /// <summary>
    /// Assigned as the document's ExcludedNames at the start of the loading Init, before any
    /// attribute is parsed.
    /// </summary>
    private static readonly Hashtable keywords = XmlEntryCollection.BuildLookup(new string[]
    {
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8), AnimationEffectCollection.b("", 8),
        AnimationEffectCollection.b("", 8)
    });

    internal ManagedSlide(PresentationContext A_0, EffectTimingElement A_1, SlideRegistry A_2)
        : base(A_0, A_1, A_2)
    {
        presentationLink = new ThemeOverridePart(this);
        Init(A_1);
    }

    /// <summary>
    /// Builds the slide from another source instead of an element; the out parameter receives the
    /// helper object created during Init.
    /// </summary>
    internal ManagedSlide(PresentationContext A_0, AnimationEffect3 A_1, PresentationContext.ContextSettings A_2, out ge A_3)
        : base(A_0)
    {
        presentationLink = new ThemeOverridePart(this);
        Init(A_1, A_2, out A_3);
    }

    /// <summary>
    /// The defaults given here (true, true, empty string, -1, false, false) are the same ones
    /// SaveSlideXml passes, so load and save treat missing attributes alike.
    /// </summary>
    private void Init(EffectTimingElement A_0)
    {
        SlideDocument.ho().ExcludedNames = keywords;
        colorMapping = ColorScheme2.Parse(A_0);
        dzk(A_0);
        timeline = new SlideTiming2(A_0);
        Timeline.sl(timeline);
        transitionData = new ShapeLockFlags(A_0);
        extensions = new ExtensionList(A_0);
        followMasterBackground = A_0.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 10), "", true);
        followMasterShapes = A_0.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 10), "", true);
        layoutName = A_0.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 10), "", "");
        // The name read from the attribute is looked up in layoutNames, with -1 as the fallback,
        // and the result is cast to the enum.
        layoutType = (SlideLayoutType) A_0.bbg(layoutNames, AnimationEffectCollection.b("", 10), "", -1);
        isHidden = A_0.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 10), "", false);
        showMasterShapes = A_0.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 10), "", false);
        // If several entries match, only the first one is used to load the theme override part.
        AnimationItem[] items = SlideDocument.ho().FindAll(AnimationEffectCollection.b("", 10));
        if (items.Length > 0)
        {
            CachedResource resource = SlideDocument.hb.ll(items[0].hwv());
            presentationLink.LoadPart(SlideDocument.hb, resource);
        }
    }

    /// <summary>
    /// The empty color mapping, timeline, lock flags and extensions are created before the null
    /// check on timing, so they exist even when the exception is thrown.
    /// </summary>
    private void Init(AnimationEffect3 A_0, PresentationContext.ContextSettings A_1, out ge A_2)
    {
        EffectTiming2 timing = A_0.Timing();
        colorMapping = new ColorScheme2();
        timeline = new SlideTiming2();
        transitionData = new ShapeLockFlags();
        extensions = new ExtensionList();
        if (timing == null)
        {
            throw new ValidationException(AnimationEffectCollection.b("", 14));
        }
        // The payload is split into two lists here, but they are handed to dze only after the
        // master has been resolved and registered.
        SerializedArrayList payload = timing.Payload().dbz();
        ArrayList list = ge.abyd(payload);
        ArrayList list2 = ge.abye(payload);
        A_2 = new ge(this, A_1, A_0.FirstNode(), timing, (uint) A_0.bfa(), A_0.Trigger());
        MasterSlide master = Presentation.abxm.njq().ako(A_0.FirstNode().nau());
        // A master belonging to a different parent is rejected, the same rule SetMasterSlide
        // enforces.
        if (master != null && master.Parent != Parent)
        {
            throw new DocumentEditException(AnimationEffectCollection.b("", 14));
        }
        masterSlide = master;
        if (masterSlide != null)
        {
            masterSlide.jgy.wln(this);
        }
        dze(list, list2, A_2);
        if (masterSlide != null)
        {
            masterSlide.dyw.onj(new TextParagraphProperties.gm(dyw.onl));
        }
        followMasterBackground = A_0.FirstNode().naw();
    }

    /// <summary>
    /// Writes the child data first and then the attributes. If the override part holds values, a
    /// relationship entry to its URI is added; otherwise all such entries are removed so that no
    /// stale link is left behind.
    /// </summary>
    internal void SaveSlideXml(ElementNode A_0)
    {
        A_0.bbh();
        A_0.AppendChild(CommonSlideData);
        ColorScheme2.WriteTo(A_0, colorMapping);
        SlideShowTransition.nh(A_0);
        timeline.SaveTo(A_0);
        transitionData.WriteAttributes(A_0);
        extensions.abtu(A_0);
        A_0.bbg(AnimationEffectCollection.b("", 4), "", followMasterBackground, true);
        A_0.bbg(AnimationEffectCollection.b("", 4), "", followMasterShapes, true);
        A_0.bbg(AnimationEffectCollection.b("", 4), "", layoutName, "");
        A_0.bbg(layoutNames, AnimationEffectCollection.b("", 4), "", (int) layoutType, -1);
        A_0.bbg(AnimationEffectCollection.b("", 4), "", isHidden, false);
        A_0.bbg(AnimationEffectCollection.b("", 4), "", showMasterShapes, false);
        if (!presentationLink.NeedsDefaultSchemes())
        {
            SlideDocument.hd.GetEntry(AnimationEffectCollection.b("", 4), presentationLink.GetPartUri());
            return;
        }
        SlideDocument.hd.RemoveAllNamed(AnimationEffectCollection.b("", 4));
    }

    public MasterSlide MasterSlide
    {
        get { return masterSlide; }
    }

    /// <summary>
    /// Does nothing when the master is unchanged. The old master loses both the handler
    /// subscription and this slide's entry in its list, and the new master gains both. For example,
    /// moving from M1 to M2 leaves M1 with neither and M2 with both.
    /// </summary>
    public void SetMasterSlide(MasterSlide A_0)
    {
        if (masterSlide == A_0)
        {
            return;
        }
        if (A_0 != null && A_0.Parent != Parent)
        {
            throw new DocumentEditException(AnimationEffectCollection.b("", 5));
        }
        if (masterSlide != null)
        {
            masterSlide.dyw.onk(new TextParagraphProperties.gm(dyw.onl));
            masterSlide.jgy.wlm(this);
        }
        masterSlide = A_0;
        if (A_0 != null)
        {
            masterSlide.dyw.onj(new TextParagraphProperties.gm(dyw.onl));
            A_0.jgy.wln(this);
        }
    }

    /// <summary>
    /// Follows the same steps as SetMasterSlide but only swaps the handler subscription and never
    /// touches the master's list; it is used from PptxAfterLoad.
    /// </summary>
    internal void AssignMasterSlide(MasterSlide A_0)
    {
        if (masterSlide == A_0)
        {
            return;
        }
        if (A_0 != null && A_0.Parent != Parent)
        {
            throw new DocumentEditException(AnimationEffectCollection.b("", 10));
        }
        if (masterSlide != null)
        {
            masterSlide.dyw.onk(new TextParagraphProperties.gm(dyw.onl));
        }
        masterSlide = A_0;
        if (A_0 != null)
        {
            masterSlide.dyw.onj(new TextParagraphProperties.gm(dyw.onl));
        }
    }

    /// <summary>
    /// Returns the base theme unchanged when the override part needs default schemes. Otherwise
    /// each call builds a new ThemeOverride over the base theme.
    /// </summary>
    public override Theme GetTheme()
    {
        if (presentationLink.NeedsDefaultSchemes())
        {
            return GetBaseTheme();
        }
        ThemeOverride theme = new ThemeOverride(Parent, GetBaseTheme());
        theme.ApplyValues(presentationLink);
        return theme;
    }

    internal ThemeOverridePart GetPresentationLink()
    {
        return presentationLink;
    }

    /// <summary>
    /// Uses the master's theme, or the presentation-level theme when no master is set.
    /// </summary>
    private Theme GetBaseTheme()
    {
        if (masterSlide == null)
        {
            return Presentation.abxm.nhe;
        }
        return masterSlide.Theme;
    }

    public SlideLayoutType LayoutType
    {
        get
        {
            return layoutType;
        }
    }

    /// <summary>
    /// Scans every slide in the presentation and keeps those whose current layout is this instance.
    /// When nothing matches, the shared empty array is returned instead of a new one.
    /// </summary>
    public LoadedSlide[] GetSlidesUsingLayout()
    {
        ArrayList arrayList = new ArrayList();
        int count = Presentation.abxm.njm().Count;
        for (int i = 0; i < count; i++)
        {
            if ((Presentation.abxm.njm()[i] as LoadedSlide).GetCurrentLayout() == this)
            {
                arrayList.Add(Presentation.abxm.njm()[i]);
            }
        }
        if (arrayList.Count > 0)
        {
            return (LoadedSlide[]) arrayList.ToArray(typeof(LoadedSlide));
        }
        return SlideList.aik;
    }

    /// <summary>
    /// Reports the followMasterBackground flag, not followMasterShapes.
    /// </summary>
    internal bool IsFollowingMaster
    {
        get { return followMasterBackground; }
    }

    /// <summary>
    /// Runs after base loading. When there is no entry, or its resource cannot be resolved, the
    /// master stays as it is. A Tag that is not a MasterSlide becomes null, which detaches any
    /// current master.
    /// </summary>
    internal override void PptxAfterLoad(SlideRegistry A_0)
    {
        base.PptxAfterLoad(A_0);
        AnimationItem[] items = SlideDocument.ho().FindAll(AnimationEffectCollection.b("", 2));
        if (items == null || items.Length <= 0)
        {
            return;
        }
        primaryRelation = items[0];
        CachedResource resource = SlideDocument.hb.ll(primaryRelation.hwv());
        if (resource == null)
        {
            return;
        }
        AssignMasterSlide(resource.Tag as MasterSlide);
    }

    /// <summary>
    /// The order matters: the old relationship entries are removed and one is re-added for the
    /// current master's source before the base save runs. After that the element is fetched and
    /// filled by SaveSlideXml.
    /// </summary>
    internal override void PresentationBeforeSave(PropertyBag A_0)
    {
        dze(AnimationEffectCollection.b("", 18), true);
        SlideDocument.ho().RemoveAllNamed(AnimationEffectCollection.b("", 18));
        if (MasterSlide != null)
        {
            SlideDocument.ho().GetEntry(AnimationEffectCollection.b("", 18), MasterSlide.SlideDocument.hc.Source);
        }
        Timeline.sk(timeline);
        base.PresentationBeforeSave(A_0);
        ElementNode element = SlideDocument.hp(EffectTimingElement.EffectTag, AnimationEffectCollection.b("", 18));
        timeline.SaveTo(dzn());
        SaveSlideXml(element);
    }

    /// <summary>
    /// Prefers this slide's own mapping and uses the master's only when colorMapping is null.
    /// </summary>
    internal override ColorScheme2 ColorMapping
    {
        get
        {
            if (colorMapping != null)
            {
                return colorMapping;
            }
            return masterSlide.ColorMapping;
        }
    }

    /// <summary>
    /// Returns the shared empty array when there is no master or the master has no matching shape;
    /// otherwise it returns a one-element array.
    /// </summary>
    internal override Shape[] GetPlaceholders(Placeholder placeholder)
    {
        Shape shape;
        if (masterSlide == null)
        {
            return ActiveSlide.dzb;
        }
        shape = masterSlide.dyw.onj(placeholder, (Placeholder) null);
        if (shape == null)
        {
            return ActiveSlide.dzb;
        }
        return new Shape[1] {shape};
    }

    internal override RegistryPart GetSlideDocument()
    {
        return dze(AnimationEffectCollection.b("", 17), true);
    }

    /// <summary>
    /// The color scheme is always copied into the override part. A local color mapping is created
    /// only when the incoming scheme carries one, and the method returns early when neither side
    /// has a mapping.
    /// </summary>
    public override void ApplyTheme(SlideColorScheme A_0)
    {
        presentationLink.EnsureColorScheme().abiu(A_0.ColorScheme);
        if (colorMapping == null && A_0.ColorMapping != null)
        {
            colorMapping = new ColorScheme2();
        }
        if (colorMapping == null)
        {
            return;
        }
        colorMapping.CopyFrom(A_0.ColorMapping);
    }
}
