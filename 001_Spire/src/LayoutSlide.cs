/*
 * Models a layout slide that sits between a master slide and the ordinary slides that use it. It
 * is built either from a package part or from shape info whose header names a master id. The link
 * to the master lives in currentSlide; while set, this layout's ShapeList listens for change
 * notifications from the master's ShapeList. themeManager holds an optional per-layout theme, and
 * when it has no scheme the master's theme or the loader's default theme is used instead. On a
 * package load, attributes are read first and the master relationship is resolved in
 * PptxAfterLoad; on save, PresentationBeforeSave rebuilds relationships and timing before WriteXml
 * emits the element.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class LayoutSlide : Spire.Presentation.ActiveSlide, Spire.Presentation.ILayout 
{
    /// <summary>
    /// Lookup shared by the load and save paths for the layout type attribute; -1 is both the
    /// fallback when the attribute is absent on load and the default passed when writing it back.
    /// </summary>
    private static readonly NamedIndexList layoutTypeNames;
    /// <summary>
    /// Name table registered with the slide document's relationships at the start of LoadFromPart.
    /// </summary>
    private static readonly ChildCollection nameIndex;

    /// <summary>
    /// Master this layout follows, or null when unattached; while non-null, the master's ShapeList
    /// carries a change handler pointing at this layout's ShapeList.OnShapeChanged.
    /// </summary>
    private MasterSlide currentSlide;
    /// <summary>
    /// First matching relationship entry, kept once PptxAfterLoad or LoadColorMapping has used it
    /// to find the master part.
    /// </summary>
    private PropertyEntry slideRecord;
    private ColorMapData colorMap;
    private SlideTimingData transition;
    private ExtensionList extensions;
    private string layoutName;
    private SlideLayoutType layoutType;
    private bool showMasterShapes;
    private bool keepBackground;
    private bool followMasterObjects;
    private bool followMasterBackground;
    /// <summary>
    /// Per-layout theme source; GetTheme and WriteXml both branch on whether its scheme is still
    /// unset.
    /// </summary>
    private ThemeOverridePart themeManager;
    private SlideTransitionData timing;

    static LayoutSlide()
    {
        // Both tables are built once per type: layoutTypeNames from 36 strings, nameIndex from 13.
        layoutTypeNames = new NamedIndexList(-1, new string[]
        {
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3)
        });
        nameIndex = ChildCollection.Create(new string[]
        {
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3), TextLineFormatCollection.b("", 3),
            TextLineFormatCollection.b("", 3)
        });
    }

    /// <summary>
    /// themeManager is created before LoadFromPart because that method may call LoadTheme on it.
    /// </summary>
    internal LayoutSlide(PresentationLoader loader, LayoutPart part, LoadContext context)
    : base(loader, part, context)
    {
        themeManager = new ThemeOverridePart(this);
        LoadFromPart(part);
    }
    
    /// <summary>
    /// The shape load state built while loading is handed back to the caller through the out
    /// parameter.
    /// </summary>
    internal LayoutSlide(PresentationLoader loader, ShapeInfo info, PresentationLoader.ExportContext context,
    out Spire.Presentation.ActiveSlide.ShapeLoadState state)
    : base(loader)
    {
        themeManager = new ThemeOverridePart(this);
        LoadFromShapeInfo(info, context, out state);
    }
    
    /// <summary>
    /// Reads in a fixed order: color map, common slide data, transition (also passed to Timeline),
    /// timing, extensions, then the attributes with defaults true, true, empty string, -1, false
    /// and false.
    /// </summary>
    private void LoadFromPart(LayoutPart part)
    {
        SlideDocument.Relationships().Add(nameIndex);
        colorMap = ColorMapData.Load(part);
        LoadCommonSlideData(part);
        timing = new SlideTransitionData(part);
        Timeline.LoadTransition(timing);
        transition = new SlideTimingData(part);
        extensions = new ExtensionList(part);
        showMasterShapes = part.Attribute(TextLineFormatCollection.b("", 18), "", true);
        keepBackground = part.Attribute(TextLineFormatCollection.b("", 18), "", true);
        layoutName = part.Attribute(TextLineFormatCollection.b("", 18), "", "");
        // When the attribute is missing, -1 is cast to SlideLayoutType, so the field can hold a
        // value that names no enum member.
        layoutType = (SlideLayoutType)part.Attribute(layoutTypeNames, TextLineFormatCollection.b("", 18), "", -1);
        followMasterObjects = part.Attribute(TextLineFormatCollection.b("", 18), "", false);
        followMasterBackground = part.Attribute(TextLineFormatCollection.b("", 18), "", false);
        // Only the first relationship of this type is loaded as the layout's theme; any further
        // entries are ignored.
        PropertyEntry[] array = SlideDocument.Relationships().FindByType(TextLineFormatCollection.b("", 18));
        if (array.Length > 0)
        {
            PartEntry themePart = SlideDocument.Package.GetPart(array[0].TargetId());
            themeManager.LoadTheme(SlideDocument.Package, themePart);
        }
    }
    
    /// <summary>
    /// The four data fields get empty instances before the resource check, and a missing resource
    /// ends construction with InvalidSlideStateException.
    /// </summary>
    private void LoadFromShapeInfo(ShapeInfo info, PresentationLoader.ExportContext context,
    out Spire.Presentation.ActiveSlide.ShapeLoadState state)
    {
        ResourceItem resource = info.Resource();
        colorMap = new ColorMapData();
        timing = new SlideTransitionData();
        transition = new SlideTimingData();
        extensions = new ExtensionList();
        if (resource == null)
        {
            throw new InvalidSlideStateException(TextLineFormatCollection.b("", 13));
        }
        EventSource source = resource.Content().Source();
        ArrayList shapes = Spire.Presentation.ActiveSlide.ShapeLoadState.GetShapeList(source);
        ArrayList groups = Spire.Presentation.ActiveSlide.ShapeLoadState.GetGroupList(source);
        state = new Spire.Presentation.ActiveSlide.ShapeLoadState(this, context, info.Header(), resource, (uint)info.Id(),
        info.Flags());
        // The header's master id picks the master; an unknown id leaves the layout unattached, and
        // a master from another parent is rejected.
        MasterSlide value = Presentation.Loader.Masters().FindById(info.Header().MasterId());
        if (value != null && value.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("", 13));
        }
        currentSlide = value;
        if (currentSlide != null)
        {
            // The layout joins the master's Layouts before its shapes load, while the change
            // handler is hooked only after LoadShapes has run.
            currentSlide.Layouts.Add(this);
        }
        this.LoadShapes(shapes, groups, state);
        if (currentSlide != null)
        {
            currentSlide.ShapeList.AddChangeHandler(new TextParagraphProperties.ChangeHandler(ShapeList.OnShapeChanged));
        }
        // On this path only showMasterShapes is set; keepBackground and the follow flags stay
        // false, layoutName null and layoutType 0.
        showMasterShapes = info.Header().ShowMasterShapes();
    }
    /// <summary>
    /// Clears the node and rebuilds it with child data first and attributes after, each attribute
    /// written with the same default used when loading.
    /// </summary>
    internal void WriteXml(ElementNode node)
    {
        node.Clear();
        node.AppendChild(CommonSlideData);
        ColorMapData.Save(node, colorMap);
        SlideShowTransition.Save(node);
        timing.WriteTo(node);
        transition.Save(node);
        extensions.Save(node);
        node.WriteAttribute(TextLineFormatCollection.b("", 11), "", showMasterShapes, true);
        node.WriteAttribute(TextLineFormatCollection.b("", 11), "", keepBackground, true);
        layoutName = node.Attribute(TextLineFormatCollection.b("", 11), "", "");
        node.Attribute(layoutTypeNames, TextLineFormatCollection.b("", 11), "", (int)layoutType, -1);
        node.WriteAttribute(TextLineFormatCollection.b("", 11), "", followMasterObjects, false);
        node.WriteAttribute(TextLineFormatCollection.b("", 11), "", followMasterBackground, false);
        // A theme relationship is added only when themeManager has a scheme; otherwise it is
        // removed, so no relationship outlives the layout's own theme.
        if (!themeManager.HasUnsetScheme())
        {
            SlideDocument.PartRelationships.Add(TextLineFormatCollection.b("", 11), themeManager.GetThemeRelationshipId());
            return;
        }
        SlideDocument.PartRelationships.Remove(TextLineFormatCollection.b("", 11));
    }

    public MasterSlide CurrentSlide()
    {
        return currentSlide;
    }
    /// <summary>
    /// Same master is a no-op. Otherwise the old master loses both the handler and this entry in
    /// its Layouts, then the new one gains both; for example, moving from master A to B leaves A
    /// without this layout and B listing it.
    /// </summary>
    public void SetCurrentSlide(MasterSlide value)
    {
        if (currentSlide == value)
        {
            return;
        }
        if (value != null && value.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("", 19));
        }
        if (currentSlide != null)
        {
            currentSlide.ShapeList.RemoveChangeHandler(new TextParagraphProperties.ChangeHandler(ShapeList.OnShapeChanged));
            currentSlide.Layouts.Remove(this);
        }
        currentSlide = value;
        if (currentSlide == null)
        {
            return;
        }
        currentSlide.ShapeList.AddChangeHandler(new TextParagraphProperties.ChangeHandler(ShapeList.OnShapeChanged));
        currentSlide.Layouts.Add(this);
    }
    /// <summary>
    /// Like SetCurrentSlide, but it only moves the change handler and never touches either master's
    /// Layouts collection.
    /// </summary>
    internal void AttachSlide(MasterSlide value)
    {
        if (currentSlide == value)
        {
            return;
        }
        if (value != null && value.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("", 7));
        }
        if (currentSlide != null)
        {
            currentSlide.ShapeList.RemoveChangeHandler(new TextParagraphProperties.ChangeHandler(ShapeList.OnShapeChanged));
        }
        currentSlide = value;
        if (currentSlide == null)
        {
            return;
        }
        currentSlide.ShapeList.AddChangeHandler(new TextParagraphProperties.ChangeHandler(ShapeList.OnShapeChanged));
    }

    /// <summary>
    /// An unset scheme returns the master theme itself; otherwise each call builds a new
    /// ThemeOverride that layers themeManager over the master theme.
    /// </summary>
    public override Spire.Presentation.Theme GetTheme()
    {
        if (themeManager.HasUnsetScheme())
        {
            return GetMasterTheme();
        }
        ThemeOverride themeOverride = new ThemeOverride(Parent, GetMasterTheme());
        themeOverride.SetSource(themeManager);
        return themeOverride;
    }

    /// <summary>
    /// Scans every slide in the loader and keeps those whose Layout() is this exact instance,
    /// returning SlideList.Empty when none match.
    /// </summary>
    public ISlide[] GetDependingSlides()
    {
        ArrayList arrayList = new ArrayList();
        int count = Presentation.Loader.Slides().Count;
        for (int i = 0; i < count; i++)
        {
            if ((Presentation.Loader.Slides()[i] as SlideContext).Layout() == this)
            {
                arrayList.Add(Presentation.Loader.Slides()[i]);
            }
        }
        if (arrayList.Count > 0)
        {
            return (SlideContext[])arrayList.ToArray(typeof(SlideContext));
        }
        return SlideList.Empty;
    }

    internal ThemeOverridePart ThemeManager()
    {
        return themeManager;
    }

    /// <summary>
    /// Falls back from the attached master's theme to the loader's default theme when no master is
    /// set.
    /// </summary>
    private Spire.Presentation.Theme GetMasterTheme()
    {
        if (currentSlide != null)
        {
            return currentSlide.Theme;
        }
        return Presentation.Loader.DefaultTheme;
    }

    SlideLayoutType ILayout.LayoutType
    {
        get
        {
            return layoutType;
        }
    }

    internal bool ShowMasterShapes()
    {
        return showMasterShapes;
    }
    
    /// <summary>
    /// Runs after the base load: the first relationship of this type is followed to a part, and
    /// that part's owner becomes the master; an owner that is not a MasterSlide reaches AttachSlide
    /// as null, which detaches.
    /// </summary>
    internal override void PptxAfterLoad(LoadContext file)
    {
        base.PptxAfterLoad(file);
        PropertyEntry[] array = SlideDocument.Relationships().FindByType(TextLineFormatCollection.b("", 13));
        if (array != null)
        {
            if (array.Length > 0)
            {
                slideRecord = array[0];
                PartEntry masterPart = SlideDocument.Package.GetPart(slideRecord.TargetId());
                if (masterPart != null)
                {
                    AttachSlide(masterPart.Owner as MasterSlide);
                }
            }
        }
    }

    /// <summary>
    /// The old master relationship is removed before a new one is added from CurrentSlide's part
    /// URI, so the link follows the current master, and none is written when no master is set.
    /// </summary>
    internal override void PresentationBeforeSave(SaveContext file)
    {
        this.GetOrCreateDocument(TextLineFormatCollection.b("", 7), true);
        SlideDocument.Relationships().Remove(TextLineFormatCollection.b("", 7));
        if (CurrentSlide() != null)
        {
            SlideDocument.Relationships().Add(TextLineFormatCollection.b("", 7), CurrentSlide().SlideDocument.Part.Uri);
        }

        Timeline.StoreTransition(this.timing);
        base.PresentationBeforeSave(file);
        ElementNode node = SlideDocument.CreateRootElement(LayoutPart.Namespace, TextLineFormatCollection.b("", 7));
        
        // Timing is refreshed from the timing node before WriteXml, so the saved element carries
        // the updated timing.
        timing.Update(GetTimingNode());
        this.WriteXml(node);
    }

    /// <summary>
    /// Prefers the layout's own color map; without one, it resolves the master from the first
    /// relationship if not yet attached and returns the master's mapping.
    /// </summary>
    internal override ColorMapData LoadColorMapping()
    {
        if (colorMap != null)
        {
            return colorMap;
        }
        if (currentSlide == null)
        {
            PropertyEntry[] array = SlideDocument.Relationships().FindByType(TextLineFormatCollection.b("", 12));
            if (array != null)
            {
                if (array.Length > 0)
                {
                    slideRecord = array[0];
                    PartEntry masterPart = SlideDocument.Package.GetPart(slideRecord.TargetId());
                    if (masterPart != null)
                    {
                        // Here currentSlide is set directly, so neither the change handler nor the
                        // master's Layouts are updated.
                        currentSlide = (masterPart.Owner as MasterSlide);
                    }
                }
            }
        }
        return currentSlide.ColorMapping;
    }

    /// <summary>
    /// Returns at most one shape: the master's placeholder that matches, or the shared empty array
    /// when there is no master or no match.
    /// </summary>
    internal override Spire.Presentation.Shape[] GetPlaceholders(Spire.Presentation.Placeholder placeholder)
    {
        if (currentSlide == null)
        {
            return Spire.Presentation.ActiveSlide.EmptyShapes;
        }
        Spire.Presentation.Shape shape = currentSlide.ShapeList.FindPlaceholder(placeholder, null);
        if (shape == null)
        {
            return Spire.Presentation.ActiveSlide.EmptyShapes;
        }
        return new Spire.Presentation.Shape[]
        {
            shape
        };
    }

    internal override SlideXmlDocument GetSlideDocument()
    {
        return this.GetOrCreateDocument(TextLineFormatCollection.b("", 9), true);
    }

    /// <summary>
    /// The color scheme always goes to themeManager, while a color map is created only when the
    /// layout has none and the scheme supplies a mapping.
    /// </summary>
    public override void ApplyTheme(Spire.Presentation.SlideColorScheme scheme)
    {
        themeManager.EnsureColorScheme().Apply(scheme.ColorScheme);
        if (colorMap == null && scheme.ColorMapping != null)
        {
            colorMap = new ColorMapData();
        }
        if (colorMap != null)
        {
            colorMap.CopyFrom(scheme.ColorMapping);
        }
    }
}
