/*
 * Represents a slide that is either read from an XML element or built from layout information, and
 * is written back to XML before save. Reading fills a color-map override, timing, text format
 * state, extensions and a set of flag, name and layout attributes, then loads a theme override
 * from a related part when one exists. After load, PptxAfterLoad follows the first matching
 * relationship to a SlideGroup and makes it the owner. The owner supplies the base theme, the
 * fallback color mapping and placeholder lookup. Before save, the owner relationship is rebuilt
 * and WriteXml emits the children and attributes in a fixed order.
 */
using System.Collections;
using System.Xml;

internal sealed class PresentationSlide2 : Spire.Presentation.ActiveSlide {
    /// <summary>
    /// Built with -1, the same value ReadXml and WriteXml pass as the layout default, so a missing
    /// layout attribute and an unset layoutType meet at -1.
    /// </summary>
    private static readonly StringIndexMap LayoutTypeNames;
    /// <summary>
    /// Key table handed to SetExcludedKeys as the first step of ReadXml, before any relationship is
    /// looked up.
    /// </summary>
    private static readonly Hashtable ExcludedRelationKeys;

    private SlideGroup owner;
    private PartRelationship masterRelationship;
    /// <summary>
    /// Can be null; ColorMap then falls back to the owner's mapping, and ApplyTheme creates it only
    /// when the applied scheme carries a mapping.
    /// </summary>
    private sprṕ colorMapOverride;
    /// <summary>
    /// Stays null until ReadXml or InitializeFromLayout runs; both constructors call one of them,
    /// so the other members can assume it is set.
    /// </summary>
    private TextFormatState textFormat;
    private Spire.Presentation.Drawing.ExtensionList extensions;
    private string matchingName;
    private Spire.Presentation.SlideLayoutType layoutType;
    private bool showMasterShapes;
    private bool showMasterAnimations;
    private bool preserve;
    private bool userDrawn;
    /// <summary>
    /// Created in both constructors before ReadXml or InitializeFromLayout runs, because ReadXml
    /// may call Load on it and Theme, WriteXml and ApplyTheme use it without a null check.
    /// </summary>
    private sprỪ themeOverride;

    /// <summary>
    /// Runs once per type. Both key arrays are produced by the same helper call with one shared
    /// argument and then wrapped in their lookup structures.
    /// </summary>
    static PresentationSlide2() {
        int c = 7;
        string[] a = new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c)
        };
        LayoutTypeNames = new StringIndexMap(-1, a);

        string[] b = new string[] {
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c),
            Spire.Presentation.Collections.TextLineFormatCollection.b("", c)
        };
        ExcludedRelationKeys = SettingCollection.CreateKeyTable(b);
    }

    /// <summary>
    /// Order matters: the excluded keys are set before anything else is read. The timing object is
    /// then built and registered with Timeline, and PresentationBeforeSave hands it back to
    /// Timeline before writing.
    /// </summary>
    private void ReadXml(NamedXmlElement A_0) {
        int i = 8;
        SlideDocument.ᜉ().SetExcludedKeys(ExcludedRelationKeys);
        colorMapOverride = sprṕ.ᜀ((XmlElementNode)A_0);
        ᜁ(A_0);
        ldy = new SlideTiming((XmlElementNode)A_0);
        Timeline.ᜁ(ldy);
        textFormat = new TextFormatState((XmlElementNode)A_0);
        extensions = new Spire.Presentation.Drawing.ExtensionList((XmlElementNode)A_0);
        // The defaults here (true, true, empty string, -1, false, false) match those WriteXml
        // passes, so an attribute that is absent on read comes back with the same value on write.
        showMasterShapes = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", true);
        showMasterAnimations = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", true);
        matchingName = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", "");
        // The integer read is narrowed through sbyte before the enum cast. An absent attribute
        // gives -1, which stays -1 after both casts.
        layoutType = (Spire.Presentation.SlideLayoutType)(sbyte)A_0.ᜀ(LayoutTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", -1);
        preserve = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", false);
        userDrawn = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), "", false);

        PartRelationship[] a = SlideDocument.ᜉ().GetByPath(Spire.Presentation.Collections.TextLineFormatCollection.b("", i));
        // A theme override part is optional. Only the first relationship found is loaded, and with
        // none the override keeps the empty state it had from the constructor.
        if (a.Length > 0) {
            BinaryPart b = SlideDocument.ᜌ.ᜇ(a[0].ᜁ());
            themeOverride.Load(SlideDocument.ᜌ, b);
        }
    }

    /// <summary>
    /// Starts from empty color map, timing, text format and extensions, then wires the slide to the
    /// group found for the layout. When A_0.ᜄ() returns null it throws CorruptFileException. That
    /// throw also lets the out parameter go unassigned on that path.
    /// </summary>
    private void InitializeFromLayout(LayoutInfo A_0, IPresentationHost.SlideOptions A_1, out Spire.Presentation.ActiveSlide.dqc A_2) {
        var a = A_0.ᜄ();
        colorMapOverride = new sprṕ();
        ldy = new SlideTiming();
        textFormat = new TextFormatState();
        extensions = new Spire.Presentation.Drawing.ExtensionList();
        if (a != null) {
            var b = a.ᜁ().ᜌ();
            var c = Spire.Presentation.ActiveSlide.dqc.ᜁ(b);
            var i = Spire.Presentation.ActiveSlide.dqc.ᜀ(b);
            A_2 = new Spire.Presentation.ActiveSlide.dqc(this, A_1, A_0.ᜈ(), a, (uint)A_0.ᜟ(), A_0.ᜊ());
            var x = ((Spire.Presentation._Presentation)Presentation).ᜀ.ᜑ().ᜀ(A_0.ᜈ().ᜄ());
            // A group from another parent is rejected. A null result is allowed and leaves the
            // slide with no owner.
            if (x != null && x.Parent != Parent) {
                throw new Spire.Presentation.DocumentEditException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
            }

            owner = x;
            if (owner != null) {
                // The slide is added to the owner's ldb before ᜀ(c, i, A_2) runs, and the ldw
                // handler is attached only after it.
                owner.ldb.ᜁ(this);
            }

            ᜀ(c, i, A_2);
            if (owner != null) {
                owner.ldw.ᜀ(new Spire.Presentation.TextParagraphProperties.dqi(ldw.ᜁ));
            }

            // The master-shapes flag is taken from the layout's value rather than the true default
            // used when reading XML.
            showMasterShapes = A_0.ᜈ().ᜆ();
        } else {
            throw new CorruptFileException(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18));
        }
    }

    /// <summary>
    /// Load path. The theme override must exist before ReadXml, since ReadXml may call Load on it.
    /// </summary>
    internal PresentationSlide2(IPresentationHost A_0, NamedXmlElement A_1, LoadContext A_2) : base(A_0, (ISlideCore)A_1, A_2) {
        themeOverride = new sprỪ((Spire.Presentation.IActivePresentation)this);
        ReadXml(A_1);
    }

    /// <summary>
    /// New-slide path. The out value comes from InitializeFromLayout, which throws instead of
    /// returning when the layout data is missing.
    /// </summary>
    internal PresentationSlide2(IPresentationHost A_0, LayoutInfo A_1, IPresentationHost.SlideOptions A_2, out Spire.Presentation.ActiveSlide.dqc A_3) : base(A_0) {
        themeOverride = new sprỪ((Spire.Presentation.IActivePresentation)this);
        InitializeFromLayout(A_1, A_2, out A_3);
    }

    internal void WriteXml(XmlElementNode A_0) {
        int a = 3;
        // The target element is prepared first, then the common slide data is appended ahead of
        // the color map, transition, timing, text format and extensions, in that order.
        A_0.ᜌ();
        A_0.AppendChild((XmlNode)CommonSlideData);
        sprṕ.ᜀ(A_0, colorMapOverride);
        SlideShowTransition.ᜂ(A_0);
        ldy.ᜀ(A_0);
        textFormat.WriteTo(A_0);
        extensions.ᜀ(A_0);
        A_0.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", showMasterShapes, true);
        A_0.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", showMasterAnimations, true);
        matchingName = A_0.ᜂ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", "");
        // Mirrors the read: the enum goes back through sbyte to int with -1 as the default passed
        // alongside.
        A_0.ᜀ(LayoutTypeNames, Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", (int)(sbyte)layoutType, -1);
        A_0.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", preserve, false);
        A_0.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), "", userDrawn, false);
        // With no schemes in the override, the related part is removed instead of being written,
        // so a slide without an override saves no theme part.
        if (themeOverride.AreSchemesMissing()) {
            SlideDocument.ᜎ.ᜃ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a));
        } else {
            SlideDocument.ᜎ.ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", a), themeOverride.Serialize());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public SlideGroup Owner() {
        return owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ChangeOwner(SlideGroup A_0) {
        int b = 15;
        if (owner != A_0) {
            if (A_0 != null && A_0.Parent != Parent) {
                throw new Spire.Presentation.DocumentEditException(Spire.Presentation.Collections.TextLineFormatCollection.b("", b));
            }

            if (owner != null) {
                owner.ldw.ᜃ(new Spire.Presentation.TextParagraphProperties.dqi(ldw.ᜁ));
                owner.ldb.ᜀ(this);
            }

            owner = A_0;
            if (A_0 != null) {
                owner.ldw.ᜀ(new Spire.Presentation.TextParagraphProperties.dqi(ldw.ᜁ));
                A_0.ldb.ᜁ(this);
            }
        }
    }

    /// <summary>
    /// Like ChangeOwner, but it moves only the ldw handler and leaves the ldb lists untouched.
    /// PptxAfterLoad uses this form.
    /// </summary>
    internal void SetOwner(SlideGroup A_0) {
        int b = 11;
        if (owner != A_0) {
            if (A_0 != null && A_0.Parent != Parent) {
                throw new Spire.Presentation.DocumentEditException(Spire.Presentation.Collections.TextLineFormatCollection.b("", b));
            }

            if (owner != null) {
                owner.ldw.ᜃ(new Spire.Presentation.TextParagraphProperties.dqi(ldw.ᜁ));
            }

            owner = A_0;
            if (A_0 != null) {
                owner.ldw.ᜀ(new Spire.Presentation.TextParagraphProperties.dqi(ldw.ᜁ));
            }
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override Spire.Presentation.Theme Theme() {
        if (themeOverride.AreSchemesMissing()) {
            return GetBaseTheme();
        }

        var cx = new CustomTheme(Parent, GetBaseTheme());
        cx.ApplyChanges(themeOverride);
        return cx;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal sprỪ ShapeTree() {
        return themeOverride;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private Spire.Presentation.Theme GetBaseTheme() {
        if (owner != null) {
            return owner.Theme;
        }

        return ((Spire.Presentation._Presentation)Presentation).ᜀ.vyc;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.SlideLayoutType LayoutType() {
        return layoutType;
    }

    /// <summary>
    /// Scans the presentation's list and collects every entry whose GetCoreSlide() is this object.
    /// When none match, it returns the shared SlideList.ᜂ value instead of a new empty array.
    /// </summary>
    public PresentationSlide[] GetSlideLinks() {
        ArrayList a = new ArrayList();
        int b = ((Spire.Presentation._Presentation)Presentation).ᜀ.vyw().Count;
        for (int c = 0; c < b; ++c) {
            if ((((Spire.Presentation._Presentation)Presentation).ᜀ.vyw()[c] as PresentationSlide).GetCoreSlide() == this) {
                a.Add(((Spire.Presentation._Presentation)Presentation).ᜀ.vyw()[c]);
            }
        }

        if (a.Count > 0) {
            return (PresentationSlide[])a.ToArray(typeof(PresentationSlide));
        }

        return Spire.Presentation.SlideList.ᜂ;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool ShowMasterShapes() {
        return showMasterShapes;
    }

    /// <summary>
    /// Runs the base step first. Only the first relationship for the path is used, and SetOwner
    /// attaches just the ldw handler.
    /// </summary>
    internal override void PptxAfterLoad(LoadContext A_0) {
        int i = 4;
        base.PptxAfterLoad(A_0);
        var a = SlideDocument.ᜉ().GetByPath(Spire.Presentation.Collections.TextLineFormatCollection.b("", i));
        if (a != null && a.Length > 0) {
            masterRelationship = a[0];
            var b = SlideDocument.ᜌ.ᜇ(masterRelationship.ᜁ());
            if (b != null) {
                SetOwner(b.ᜇ as SlideGroup);
            }
        }
    }

    /// <summary>
    /// The owner relationship is removed and recreated on every save, so it always points at the
    /// current owner's part, or is absent when there is no owner. WriteXml runs last, after the
    /// base save step.
    /// </summary>
    internal override void PresentationBeforeSave(ISaveContext A_0) {
        int c = 14;
        ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", c), true);
        SlideDocument.ᜉ().RemoveByPath(Spire.Presentation.Collections.TextLineFormatCollection.b("", c));
        if (Owner() != null) {
            SlideDocument.ᜉ().GetOrCreate(Spire.Presentation.Collections.TextLineFormatCollection.b("", c), Owner().SlideDocument.ᜍ.tmk);
        }

        Timeline.ᜀ(ldy);
        base.PresentationBeforeSave(A_0);
        var a = SlideDocument.ᜀ(NamedXmlElement.TagName, Spire.Presentation.Collections.TextLineFormatCollection.b("", c));
        ldy.ᜀ(lei());
        WriteXml(a);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override sprṕ ColorMap() {
        if (colorMapOverride != null) {
            return colorMapOverride;
        }

        return owner.ColorMapping;
    }

    /// <summary>
    /// Returns at most one shape, the match the owner's ldw finds for A_0. Without an owner or a
    /// match it returns the shared ActiveSlide.leb value.
    /// </summary>
    internal override Spire.Presentation.Shape[] GetPlaceholders(Spire.Presentation.Placeholder A_0) {
        if (owner != null) {
            var a = owner.ldw.ᜀ(A_0, (Spire.Presentation.Placeholder)null);
            if (a != null) {
                var b = new Spire.Presentation.Shape[1];
                b[0] = a;
                return b;
            }
        }

        return Spire.Presentation.ActiveSlide.leb;
    }

    internal override sprἴ GetSlideDocument() {
        int i = 14;
        return ᜀ(Spire.Presentation.Collections.TextLineFormatCollection.b("", i), true);
    }

    /// <summary>
    /// The color scheme is always copied into the theme override. A color-map override is created
    /// only when the source has a mapping, but an existing one is always updated with
    /// A_0.ColorMapping.
    /// </summary>
    public override void ApplyTheme(Spire.Presentation.SlideColorScheme A_0) {
        themeOverride.GetOrCreateColorScheme().ᜀ(A_0.ColorScheme);
        if (colorMapOverride == null) {
            if (A_0.ColorMapping != null) {
                colorMapOverride = new sprṕ();
            }
        }

        if (colorMapOverride != null) {
            colorMapOverride.ᜀ(A_0.ColorMapping);
        }
    }
}
