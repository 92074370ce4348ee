/*
 * Represents a layout slide that sits between a master slide and the slides that use it. It is
 * built either from parsed layout content through LoadFromContent or from a slide entry record
 * through LoadFromEntry, and both constructors create the presentation host first. SetMaster and
 * AttachMaster keep the master link in step with the master's own structures. On save,
 * PresentationBeforeSave refreshes the master relationship and then WriteXml serializes the
 * layout. CreateTheme, GetColorMap and GetPlaceholders fall back to the master when this layout
 * has nothing of its own.
 */
using System.Collections;
using Spire.Presentation;
using Spire.Presentation.Collections;
using Spire.Presentation.Drawing;

internal sealed partial class LayoutSlide : ActiveSlide , ILayout 
{
    /// <summary>
    /// Creates the presentation host before loading, because LoadFromContent may pass a related
    /// package part to it through rpx.
    /// </summary>
    internal LayoutSlide (SlideShapeConverter converter, LayoutContentData content, LoadContext context ) : base( converter, (PartElement) content, context )
    {
        this.presentationHost = new ActivePresentationHost( this );
        this.LoadFromContent( content );
    }

    /// <summary>
    /// Builds the layout from a slide entry; the record made while loading shapes goes back to the
    /// caller through the out parameter.
    /// </summary>
    internal LayoutSlide (SlideShapeConverter converter, SlideEntry entry, SlideShapeConverter.LoadState state, out ActiveSlide.j record ) : base( converter )
    {
        this.presentationHost = new ActivePresentationHost( this );
        this.LoadFromEntry( entry, state, out record );
    }

    /// <summary>
    /// Reads attributes with these defaults: true for showMasterShapes and showMasterBackground, an
    /// empty tag, -1 for the layout type, and false for isPreserved and isUserDrawn.
    /// </summary>
    private void LoadFromContent (LayoutContentData content )
    {
        // Registers the static defaultColorScheme set on the slide document before anything else
        // is read from the content.
        this.SlideDocument.dan().axyh( defaultColorScheme );
        this.colorMap = ColorMapHolder.gld( content );
        this.btv( content );
        this.timeline = new SlideTimeline( content );
        // The same timeline object is handed back to Timeline through begm in
        // PresentationBeforeSave.
        this.Timeline.begl( this.timeline );
        this.timing = new SlideTiming( content );
        this.extensions = new ExtensionList( content );
        this.showMasterShapes = content.dck(TextLineFormatCollection.b("",19), "", true  );
        this.showMasterBackground = content.dck(TextLineFormatCollection.b("",19), "", true  );
        this.layoutTag = content.dck(TextLineFormatCollection.b("",19), "", "" );
        // The layout type is read as an integer through themeColorNames and narrowed to sbyte
        // before the cast, so a missing attribute yields -1.
        this.layoutType = (SlideLayoutType) (sbyte) content.dck(themeColorNames,TextLineFormatCollection.b("",19), "", -1 );
        this.isPreserved = content.dck(TextLineFormatCollection.b("",19), "", false  );
        this.isUserDrawn = content.dck(TextLineFormatCollection.b("",19), "", false  );
        // Only the first entry is used; with no entries the host gets no part.
        LineFormatEntry[] entries =  this.SlideDocument.dan().axyl(TextLineFormatCollection.b("",19) );
        if (entries.Length > 0 )
        {
            PackagePart part = this.SlideDocument.daa.dgt( entries[ 0 ].bayg() );
            this.presentationHost.rpx( this.SlideDocument.daa, part );
        }
    }

    /// <summary>
    /// Empty colour map, timeline, timing and extensions are created before the reference is
    /// checked, and a null reference then ends loading with LoadException.
    /// </summary>
    private void LoadFromEntry (SlideEntry entry, SlideShapeConverter.LoadState state, out ActiveSlide.j record )
    {
        RecordReference reference = entry.apyz();
        this.colorMap = new ColorMapHolder();
        this.timeline = new SlideTimeline();
        this.timing = new SlideTiming();
        this.extensions = new ExtensionList();
        if (reference == null )
        {
            throw new LoadException(TextLineFormatCollection.b("",9) );
        }
        // Both the shape list and the extra list come from the same node collection of the
        // referenced record.
        NodeCollection nodes = reference.ayba().puc();
        ArrayList shapes = ActiveSlide.j.bum( nodes );
        ArrayList extras = ActiveSlide.j.bun( nodes );
        record =  new ActiveSlide.j( this, state, entry.apyy(), reference, (uint) entry.die(), entry.apze() );
        // A master that belongs to a different parent presentation is rejected; a null master is
        // accepted and leaves this layout unattached.
        MasterSlide masterSlide = Presentation.ccb.akhk().bffm( entry.apyy().ayat() );
        if (masterSlide != null && masterSlide.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("",9) );
        }
        this.master = masterSlide;
        // The layout is added to the master's pjo before btp loads the shapes.
        if (this.master != null )
        {
            this.master.pjo.ahtf( this );
        }
        this.btp( shapes, extras, record );
        if (this.master != null )
        {
            // After the shapes are loaded, the master's btg receives a wrapper around this
            // layout's btg.bbce, the same pairing that SetMaster uses.
            this.master.btg.bbcc( new TextParagraphProperties.p( this.btg.bbce ) );
        }
        this.showMasterShapes = entry.apyy().ayav();
    }

    /// <summary>
    /// Children are appended in a fixed order: common slide data, colour map, transition, timeline,
    /// timing, then extensions, followed by the attributes with the same defaults that
    /// LoadFromContent uses.
    /// </summary>
    internal void WriteXml (XmlElementNode element )
    {
        element.dcm();
        element.AppendChild( this.CommonSlideData );
        ColorMapHolder.gld( element, this.colorMap );
        SlideShowTransition.bba( element );
        this.timeline.rpn( element );
        this.timing.aqaj( element );
        this.extensions.benm( element );
        element.dcl(TextLineFormatCollection.b("",6), "", this.showMasterShapes, true  );
        element.dcl(TextLineFormatCollection.b("",6), "", this.showMasterBackground, true  );
        this.layoutTag = element.dck(TextLineFormatCollection.b("",6), "", "" );
        element.dck(themeColorNames,TextLineFormatCollection.b("",6), "", (int) (sbyte) this.layoutType, -1 );
        element.dcl(TextLineFormatCollection.b("",6), "", this.isPreserved, false  );
        element.dcl(TextLineFormatCollection.b("",6), "", this.isUserDrawn, false  );
        // When rpy() on the host is false, the part from rpz() is registered under the key;
        // otherwise the key is cleared with axyi.
        if ( !this.presentationHost.rpy() )
        {
            this.SlideDocument.dac.axyh(TextLineFormatCollection.b("",6), this.presentationHost.rpz() );
        }
        else
        {
            this.SlideDocument.dac.axyi(TextLineFormatCollection.b("",6) );
        }
    }

    public MasterSlide GetMaster ()
    {
        return this.master;
    }

    /// <summary>
    /// Returning early for the same master keeps registrations from being added twice. The old
    /// master first drops this layout's btg entry and its pjo registration, and then the new master
    /// receives both; passing null detaches the layout completely.
    /// </summary>
    public void SetMaster (MasterSlide value )
    {
        if (this.master == value )
        {
            return;
        }
        if (value != null && value.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("",8) );
        }
        if (this.master != null )
        {
            this.master.btg.bbcd( new TextParagraphProperties.p( this.btg.bbce ) );
            this.master.pjo.ahte( this );
        }
        this.master = value;
        if (value != null )
        {
            this.master.btg.bbcc( new TextParagraphProperties.p( this.btg.bbce ) );
            value.pjo.ahtf( this );
        }
    }

    /// <summary>
    /// Works like SetMaster but changes only the btg entry and never the pjo collection;
    /// PptxAfterLoad uses it.
    /// </summary>
    internal void AttachMaster (MasterSlide value )
    {
        if (this.master == value )
        {
            return;
        }
        if (value != null && value.Parent != this.Parent)
        {
            throw new DocumentEditException(TextLineFormatCollection.b("",13) );
        }
        if (this.master != null )
        {
            this.master.btg.bbcd( new TextParagraphProperties.p( this.btg.bbce ) );
        }
        this.master = value;
        if (value != null )
        {
            this.master.btg.bbcc( new TextParagraphProperties.p( this.btg.bbce ) );
        }
    }

    /// <summary>
    /// When rpy() is true the master's theme is returned directly; otherwise a ThemedSlide wraps
    /// the master theme and receives the host through azvi.
    /// </summary>
    public override Theme CreateTheme ()
    {
        if ( this.presentationHost.rpy() )
        {
            return this.GetMasterTheme();
        }
        ThemedSlide themed =  new ThemedSlide( this.Parent, this.GetMasterTheme() );
        themed.azvi( this.presentationHost );
        return themed;
    }

    internal ActivePresentationHost GetPresentationHost ()
    {
        return this.presentationHost;
    }

    /// <summary>
    /// With no master, Presentation.ccb.akfn is returned.
    /// </summary>
    private Theme GetMasterTheme ()
    {
        if (this.master == null )
        {
            return Presentation.ccb.akfn;
        }
        return this.master.Theme;
    }

    SlideLayoutType ILayout.LayoutType
    {
        get
        {
            return this.layoutType;
        }
    }

    /// <summary>
    /// Scans every slide in Presentation.ccb.akic() and keeps those whose akby() returns this
    /// layout; with five slides of which two use this layout, the result has two elements. When
    /// none match, the shared SlideList.caf is returned instead of a new array.
    /// </summary>
    public ISlide[] GetDependingSlides ()
    {
        ArrayList slides =  new ArrayList();
        int count = Presentation.ccb.akic().Count;
        for ( int i = 0 ; i < count ; i ++ )
        {
            if ((Presentation.ccb.akic()[i] as SlideContainer).akby() == this )
            {
                slides.Add( Presentation.ccb.akic()[i] );
            }
        }
        if (slides.Count > 0 )
        {
            return (ISlide[]) slides.ToArray( typeof(SlideContainer) );
        }
        return SlideList.caf;
    }

    internal bool GetShowMasterShapes ()
    {
        return this.showMasterShapes;
    }

    /// <summary>
    /// Runs the base step first, then resolves the master from the first related entry. If there
    /// are no entries or the part does not resolve, the master stays unchanged. A part whose aerj
    /// is not a MasterSlide gives null, and AttachMaster then detaches any current master.
    /// </summary>
    internal override void PptxAfterLoad (LoadContext context )
    {
        base.PptxAfterLoad( context );
        LineFormatEntry[] entries =  this.SlideDocument.dan().axyl(TextLineFormatCollection.b("",7) );
        if (entries == null || entries.Length <= 0 )
        {
            return;
        }
        this.firstSlide = entries[ 0 ];
        PackagePart part = this.SlideDocument.daa.dgt( this.firstSlide.bayg() );
        if (part == null )
        {
            return;
        }
        this.AttachMaster( part.aerj as MasterSlide );
    }

    /// <summary>
    /// The order matters. The key is cleared and, if there is a master, added again pointing at the
    /// master document's aerd, so a changed master is saved. The timeline goes back to Timeline
    /// before the base save, and the element is created and written last, after the timeline has
    /// taken bty().
    /// </summary>
    internal override void PresentationBeforeSave (SaveContext context )
    {
        this.btp(TextLineFormatCollection.b("",8), true  );
        this.SlideDocument.dan().axyi(TextLineFormatCollection.b("",8) );
        if (this.GetMaster() != null )
        {
            this.SlideDocument.dan().axyh(TextLineFormatCollection.b("",8), this.GetMaster().SlideDocument.dab.aerd );
        }
        this.Timeline.begm( this.timeline );
        base.PresentationBeforeSave( context );
        XmlElementNode element =  this.SlideDocument.dao( LayoutContentData.dcw,TextLineFormatCollection.b("",8) );
        this.timeline.rpm( this.bty() );
        this.WriteXml( element );
    }

    /// <summary>
    /// The layout's own colour map wins. Otherwise the master's mapping is used, and if no master
    /// is set yet it is first resolved from the first entry and cached in master.
    /// </summary>
    internal override ColorMapHolder GetColorMap ()
    {
        if (this.colorMap != null )
        {
            return this.colorMap;
        }
        if (this.master == null )
        {
            LineFormatEntry[] entries =  this.SlideDocument.dan().axyl(TextLineFormatCollection.b("",0));
            if (entries != null && entries.Length > 0 )
            {
                this.firstSlide = entries[ 0 ];
                PackagePart part =  this.SlideDocument.daa.dgt( this.firstSlide.bayg() );
                if (part != null )
                {
                    this.master = part.aerj as MasterSlide;
                }
            }
        }
        return this.master.ColorMapping;
    }

    /// <summary>
    /// Placeholders come only from the master, as at most one shape from bbcf; with no master or no
    /// match, the shared ActiveSlide.btl is returned.
    /// </summary>
    internal override Shape[] GetPlaceholders (Placeholder placeholder )
    {
        if (this.master == null )
        {
            return ActiveSlide.btl;
        }
        Shape shape = this.master.btg.bbcf( placeholder, null  );
        if (shape == null )
        {
            return ActiveSlide.btl;
        }
        return new Shape[ 1 ] {shape};
    }

    internal override SlideContent GetSlideDocument ()
    {
        return this.btp(TextLineFormatCollection.b("",12), true  );
    }

    /// <summary>
    /// The colour scheme always goes to the host's rpx() object. A colour map is created only when
    /// the scheme carries a mapping, and any map that exists then copies that mapping through gld.
    /// </summary>
    public override void ApplyTheme (SlideColorScheme scheme )
    {
        this.presentationHost.rpx().beul( scheme.ColorScheme  );
        if (this.colorMap == null && scheme.ColorMapping != null )
        {
            this.colorMap =  new ColorMapHolder();
        }
        if (this.colorMap != null )
        {
            this.colorMap.gld( scheme.ColorMapping );
        }
    }

    static LayoutSlide()
    {
        string[] names = new string[]
        {
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3)
        };
        // Built from -1 and the 36 names; LoadFromContent and WriteXml pass it when reading and
        // writing the layout type.
        themeColorNames =  new AttributeNameSet( -1, names );
        string[] relationships = new string[]
        {
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3), TextLineFormatCollection.b("",3),
            TextLineFormatCollection.b("",3)
        };
        // A set of 13 entries that LoadFromContent registers on the slide document before reading
        // the content.
        defaultColorScheme = RelationshipSet.axyh( relationships );
    }
}
