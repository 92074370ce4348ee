/*
 * Models a slide layout that is either read from a presentation part or built by cloning another
 * presentation's layout. It is tied to a master slide, an optional theme override, a color map, a
 * timeline and extension data. On load, the constructor calls InitPptx to read attributes and any
 * theme relationship, and PptxAfterLoad later attaches the master through ReplaceLayout. On save,
 * PresentationBeforeSave rebuilds the master relationship, commits the timeline and creates a
 * fresh root that WriteXml fills. SetLayout and ReplaceLayout keep this layout's placeholder index
 * subscribed to change events from the current master only, and the Theme getter resolves the
 * theme through the override host, the master or the presentation default.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Drawing;

/// <summary>
/// Represents a slide layout in a presentation.
/// </summary>
internal sealed class InternalSlide : ActiveSlide
{

    #region Fields
    /// <summary>
    /// Built once in the static constructor and shared by every instance; it converts layoutType to
    /// and from its attribute text.
    /// </summary>
    private static readonly ColorSchemeData slideNames;
    /// <summary>
    /// Built once from the relationship name table; InitPptx installs it as the relationship filter
    /// before any relationship lookup.
    /// </summary>
    private static readonly Hashtable nameTable;

    /// <summary>
    /// Created in both constructors before any other initialisation, so it is never null; while
    /// empty, Theme falls back to the master's theme.
    /// </summary>
    private readonly ThemeOverrideHost bindingHost;
    /// <summary> Master slide of the layout.</summary>
    private PresentationMasterSlide layoutSource;
    /// <summary>
    /// Set in PptxAfterLoad to the first matching relationship entry; stays null when no such
    /// relationship exists.
    /// </summary>
    private Entry slideReference;
    /// <summary>
    /// May be null; the ColorMapping property then falls back to the master's mapping.
    /// </summary>
    private ColorMap colorMapping;
    private SlideTimeline timeline;
    private SlideExtensions slideExtensions;
    private ExtensionList extensionList;
    private string layoutName;
    private SlideLayoutType layoutType;
    private bool showMasterShapes;
    private bool followMasterBackground;
    private bool preserveFlag;
    private bool userDrawnFlag;
    #endregion

    #region Constructors

    static InternalSlide()
    {
        string[] layoutTypeNames = new string[]
        {
            "", "", "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", "", "", "", "", ""
        };
        // The same -1 is the fallback in GetEnumAttribute and the default in SetEnumAttribute, so
        // layoutType reads and writes consistently.
        slideNames = new ColorSchemeData(-1, layoutTypeNames);
        string[] relationshipNames = new string[]
        {
            "", "", "", "", "", "", "", "", "", "", "", "", ""
        };
        nameTable = EntryCollection2.BuildLookup(relationshipNames);
    }

    internal InternalSlide( PartSerializer serializer, GradientStopPart element, LoadContext context ) : base( serializer, element, context )
    {
        bindingHost = new ThemeOverrideHost( this );
        // Runs after bindingHost exists because InitPptx may load a theme part into it.
        InitPptx( element );
    }

    // constructor for clone operation
    internal InternalSlide(PartSerializer serializer, PageId pageId, PartSerializer.ChangeSet changes, out Spire.Presentation.ActiveSlide.CopySliceMeta copiedSliceMeta) : base( serializer )
    {
        bindingHost = new ThemeOverrideHost( this );
        // The copy metadata is produced inside InitByClone and handed back to the caller through
        // the out parameter.
        InitByClone(pageId, changes, out copiedSliceMeta);
    }

    private void InitPptx(GradientStopPart element)
    {
        SlideDocument.GetRelationships().Filter = nameTable;
        colorMapping = ColorMap.Load(element);
        LoadCommonData(element);
        timeline = new SlideTimeline(element);
        Timeline.Attach(timeline);
        slideExtensions = new SlideExtensions(element);
        extensionList = new ExtensionList(element);
        // InitPptx and WriteXml pass the same default for each attribute, so a value read here is
        // written back with its matching default.
        showMasterShapes = element.GetBoolAttribute("", "", true);
        followMasterBackground = element.GetBoolAttribute("", "", true);
        layoutName = element.GetStringAttribute("", "", "");
        layoutType = (SlideLayoutType)element.GetEnumAttribute(slideNames, "", "", -1);
        preserveFlag = element.GetBoolAttribute("", "", false);
        userDrawnFlag = element.GetBoolAttribute("", "", false);
        Entry[] themeEntries = SlideDocument.GetRelationships().FindAllByName("");
        // Only the first matching theme relationship is used; with none, bindingHost stays empty.
        if (themeEntries.Length > 0)
        {
            PartInfo themePart = SlideDocument.Archive.GetPart(themeEntries[0].GetTargetId());
            bindingHost.Load(SlideDocument.Archive, themePart);
        }
    }

    private void InitByClone(PageId pageId, PartSerializer.ChangeSet changes, out Spire.Presentation.ActiveSlide.CopySliceMeta copiedSliceMeta)
    {
        SlideTemplate template = pageId.GetTemplate();
        // These empty parts are created before the template check, so they already exist when the
        // exception is thrown.
        colorMapping = new ColorMap();
        timeline = new SlideTimeline();
        slideExtensions = new SlideExtensions();
        extensionList = new ExtensionList();
        if (template == null)
            throw new PropertySetException("");
        SlideTextContext textContext = template.GetSource().GetTextContext();
        // Shapes and connections are gathered from the source's text context before the metadata
        // object is built and before CloneShapes consumes them.
        ArrayList shapes = CopySliceMeta.CollectShapes(textContext);
        ArrayList connections = CopySliceMeta.CollectConnections(textContext);
        copiedSliceMeta = new CopySliceMeta(this, changes, pageId.GetSourceLayout(), template, (uint)pageId.GetIndex(), pageId.GetOrigin());
        PresentationMasterSlide master = ((_Presentation)Presentation).InnerPresentation.GetMasterList().FindByKey(pageId.GetSourceLayout().GetMasterKey());
        // A master found by key must belong to the same parent, otherwise the clone is rejected; a
        // null master leaves the layout unattached.
        if (master != null && master.Parent != Parent)
            throw new DocumentEditException("");
        layoutSource = master;
        if (layoutSource != null)
            layoutSource.dependentLayouts.Add(this);
        CloneShapes(shapes, connections, copiedSliceMeta);
        if (layoutSource != null)
            layoutSource.placeholderIndex.AddChangedHandler(new TextParagraphProperties.PlaceholderChangedHandler(placeholderIndex.OnPlaceholderChanged));
        showMasterShapes = pageId.GetSourceLayout().GetShowMasterShapes();
    }
    #endregion

    #region External
    internal void WriteXml( MarkupElement doc )
    {
        // Clearing the element first stops repeated saves from appending duplicate children; the
        // children are then written in a fixed order.
        doc.Reset();
        doc.AppendChild( CommonSlideData );
        ColorMap.Write( doc, colorMapping );
        SlideShowTransition.WriteXml( doc );
        timeline.WriteXml( doc );
        slideExtensions.WriteXml( doc );
        extensionList.WriteXml( doc );
        doc.SetBoolAttribute( "", "", showMasterShapes, true );
        doc.SetBoolAttribute( "", "", followMasterBackground, true );
        doc.SetAttribute( "", "", layoutName, "" );
        doc.SetEnumAttribute( slideNames, "", "", (int)layoutType, -1 );
        doc.SetBoolAttribute( "", "", preserveFlag, false );
        doc.SetBoolAttribute( "", "", userDrawnFlag, false );
        // The theme reference is set while an override exists and removed otherwise, so no stale
        // relationship is left behind.
        if ( !bindingHost.IsEmpty() )
            SlideDocument.References.Set( "", bindingHost.GetTarget() );
        else
            SlideDocument.References.Remove( "" );
    }
    #endregion

    #region Properties
    /// <summary> From layout to its master slide</summary>
    public PresentationMasterSlide GetLayout()
    {
        return layoutSource;
    }

    public void SetLayout(PresentationMasterSlide value)
    {
        // Assigning the current master is a no-op. A master from another parent throws before any
        // state changes.
        if (layoutSource == value)
            return;
        if (value != null && value.Parent != Parent)
            throw new DocumentEditException("");
        if (layoutSource != null)
        {
            // The old master's handler is removed before the new one is added, so placeholder
            // events arrive only from the current master.
            layoutSource.placeholderIndex.RemoveChangedHandler(new TextParagraphProperties.PlaceholderChangedHandler(placeholderIndex.OnPlaceholderChanged));
            layoutSource.dependentLayouts.Remove(this);
        }
        layoutSource = value;
        if (value != null)
        {
            layoutSource.placeholderIndex.AddChangedHandler(new TextParagraphProperties.PlaceholderChangedHandler(placeholderIndex.OnPlaceholderChanged));
            value.dependentLayouts.Add(this);
        }
    }

    /// <summary>
    /// Works like SetLayout but never touches dependentLayouts; PptxAfterLoad uses it to attach the
    /// master found in the relationships.
    /// </summary>
    internal void ReplaceLayout(PresentationMasterSlide value)
    {
        if (layoutSource == value)
            return;
        if (value != null && value.Parent != Parent)
            throw new DocumentEditException("");
        if (layoutSource != null)
            layoutSource.placeholderIndex.RemoveChangedHandler(new TextParagraphProperties.PlaceholderChangedHandler(placeholderIndex.OnPlaceholderChanged));
        layoutSource = value;
        if (value != null)
            layoutSource.placeholderIndex.AddChangedHandler(new TextParagraphProperties.PlaceholderChangedHandler(placeholderIndex.OnPlaceholderChanged));
    }

    public override Spire.Presentation.Theme Theme
    {
        get
        {
            // Without an override the master theme object itself is returned. Otherwise each get
            // builds a new ThemeOverride over the master theme, so callers never share one.
            if (bindingHost.IsEmpty())
                return MasterTheme;
            ThemeOverride theme = new ThemeOverride(Parent, MasterTheme);
            theme.Bind(bindingHost);
            return theme;
        }
    }

    internal ThemeOverrideHost GetHost()
    {
        return bindingHost;
    }

    private Spire.Presentation.Theme MasterTheme
    {
        get
        {
            // Falls back to the presentation's default theme when no master is attached.
            if (layoutSource == null)
                return ((_Presentation)Presentation).InnerPresentation.DefaultTheme;
            else
                return layoutSource.Theme;
        }
    }

    /// <summary>
    /// Get the layout type of the slide. 
    /// </summary>
    public SlideLayoutType LayoutType
    {
        get { return layoutType; }
    }

    public DeckSlide[] GetSlides()
    {
        var list = new ArrayList();
        var num = ((_Presentation)Presentation).InnerPresentation.GetSlideList().Count;
        // Scans the whole slide list and keeps the slides whose layout is this exact instance,
        // compared by reference.
        for (var i = 0; i < num; i++)
        {
            DeckSlide slide = ((_Presentation)Presentation).InnerPresentation.GetSlideList()[i] as DeckSlide;
            if (slide.GetLayoutSlide() == this)
            {
                list.Add(((_Presentation)Presentation).InnerPresentation.GetSlideList()[i]);
            }
        }
        if (list.Count > 0)
        {
            return (DeckSlide[])list.ToArray(typeof(DeckSlide));
        }
        // With no matching slide, the shared empty array is returned instead of a new one.
        return SlideList.EmptySlides;
    }

    internal bool ShowMasterShapes
    {
        get { return showMasterShapes; }
    }
    #endregion

    #region Internal Functions

    internal override void PptxAfterLoad( LoadContext A_0 )
    {
        PartInfo a;
        // The base load runs first. If the relationship or its target part is missing, the method
        // returns quietly and the layout keeps no master.
        base.PptxAfterLoad( A_0 );
        var A_1 = SlideDocument.GetRelationships().FindAllByName( "" );
        if (A_1 == null || A_1.Length <= 0)
            return;
        slideReference = A_1[0];
        a = SlideDocument.Archive.GetPart( slideReference.GetTargetId() );
        if (a == null)
            return;
        ReplaceLayout( a.Content as PresentationMasterSlide );
    }

    /// <summary>
    /// Before the slide is saved need to data refresh (update changes to the collection of member attributes to XML nodes).
    /// </summary>
    internal override void PresentationBeforeSave( ArchiveContext A_0 )
    {
        MarkupElement a;
        GetDocument("", true);
        // Existing master relationships are dropped and one is re-added to the current master's
        // part name, so a master changed by SetLayout is saved.
        SlideDocument.GetRelationships().RemoveMatching("");
        if (GetLayout() != null)
        {
            SlideDocument.GetRelationships().GetOrAdd("", GetLayout().SlideDocument.Part.Name);
        }
        // The timeline is committed before the base save, and it is updated with the current
        // timing nodes after the root is created, just before WriteXml serialises it.
        Timeline.Commit(timeline);
        base.PresentationBeforeSave(A_0);
        a = SlideDocument.CreateRoot(GradientStopPart.GradientStops, "");
        timeline.Update(GetTimingNodes());
        WriteXml(a);
    }

    /// <summary>
    /// Color mapping the master layout.
    /// </summary>
    internal override ColorMap ColorMapping
    {
        get
        {
            if (colorMapping != null)
            {
                // An own mapping takes precedence over the master's.
                return colorMapping;
            }
            else
                return layoutSource.ColorMapping;
        }
    }
    #endregion


    #region Override

    /// <summary>
    /// Expects to get the base slide decorative objects.
    /// </summary>
    /// <param name="A_0">The specified type of the placeholder.</param>
    /// <returns>The shape of base slide decorative objects.</returns>
    internal override Shape[] GetPlaceholders(Placeholder A_0)
    {
        // When there is no master, or it has no matching placeholder, DeletedPlaceHolders is
        // returned; otherwise a single-element array holding the master's placeholder.
        if (layoutSource == null)
            return DeletedPlaceHolders;

        Shape A_1 = layoutSource.placeholderIndex.FindPlaceholder(A_0, (Placeholder)null);
        if (A_1 == null)
            return DeletedPlaceHolders;
        return new Shape[] { A_1 };
    }
    internal override SlideDocument GetSlideDocument()
    {
        // Passes true, the same flag PresentationBeforeSave uses when it fetches the document.
        return GetDocument( "", true );
    }
    #endregion
    #region Public
    /// <summary>
    /// Apply Slide color scheme!~
    /// </summary>
    /// <param name="slideColorScheme">Specify the specific slideColorScheme</param>
    public override void ApplyTheme(SlideColorScheme slideColorScheme)
    {
        // The color scheme always goes into the override host.
        bindingHost.GetOverride().SetColorScheme(slideColorScheme.ColorScheme);
        // An own color map is created only when the scheme supplies one, so a layout that inherits
        // its mapping keeps inheriting it.
        if (colorMapping == null && slideColorScheme.ColorMapping != null)
        {
            colorMapping = new ColorMap();
        }
        if (colorMapping != null)
        {
            colorMapping.CopyFrom(slideColorScheme.ColorMapping);
        }
    }
    #endregion
}
