internal partial class ThemeOverridePart : Spire.Presentation.IActivePresentation
{
    #region Variables (Private)

    /// <summary>
    /// Presentation requests are forwarded to this owner.
    /// </summary>
    Spire.Presentation.IActivePresentation owner;
    Spire.Presentation.Drawing.ColorScheme colorScheme;
    Spire.Presentation.FontScheme fontScheme;
    Spire.Presentation.Drawing.FormatScheme formatScheme;
    /// <summary>
    /// Null until LoadPart runs or GetPartUri creates a part. Its Tag points back at this instance.
    /// </summary>
    CachedResource part;

    #endregion

    #region Constants (Public)

    /// <summary>
    /// The relationship type URI of an OOXML theme override part.
    /// </summary>
    internal const string ThemeOverrideRelationship = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeOverride";
    /// <summary>
    /// Shared by every instance. It is applied to loaded documents and handed to newly created
    /// parts.
    /// </summary>
    static readonly System.Collections.Hashtable excludedNames = XmlEntryCollection.BuildLookup(new string[] { Spire.Presentation.Collections.AnimationEffectCollection.b("", 3) });
    #endregion

    #region Constructors (Internal)

    internal ThemeOverridePart(Spire.Presentation.IActivePresentation presentation)
    {
        owner = presentation;
    }

    internal ThemeOverridePart(Spire.Presentation.IActivePresentation presentation, PresentationPackage package, CachedResource resource)
        : this(presentation)
    {
        LoadPart(package, resource);
    }

    #endregion

    #region Methods (Internal)

    /// <summary>
    /// Loads the XML from resource.Source and fills the three schemes from it. It then sets the
    /// exclusion list and links the part back to this object through Tag.
    /// </summary>
    internal void LoadPart(PresentationPackage package, CachedResource resource)
    {
        EffectListRecord2 document = new EffectListRecord2(package);
        package.LoadXmlPartWithOptions(document, resource.Source, null, false, false, false);

        ReadSchemes(document.hs());

        document.hd.ExcludedNames(excludedNames);

        part = document.hc;
        part.Tag = this;
    }

    /// <summary>
    /// Each scheme is created only when its child element is found, so any of the three may stay
    /// null. The color and format schemes receive this instance as their owner, but the font scheme
    /// does not.
    /// </summary>
    private void ReadSchemes(ElementNode node)
    {
        string namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 3);

        if (node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri) != null)
        {
            colorScheme = new Spire.Presentation.Drawing.ColorScheme(this);
            colorScheme.abit(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri);
        }

        if (node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri) != null)
        {
            fontScheme = new Spire.Presentation.FontScheme();
            fontScheme.acaz(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri);
        }

        if (node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri) != null)
        {
            formatScheme = new Spire.Presentation.Drawing.FormatScheme(this);
            formatScheme.abvq(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), namespaceUri);
        }
    }

    /// <summary>
    /// Handles four cases. With no part and no schemes it returns null and creates nothing. With no
    /// part but some scheme, it adds a new part, sets it up, writes the schemes and returns its
    /// Source. With an existing part it first clears the node from part.Info.hs(). It then returns
    /// null if every scheme is null, or otherwise rewrites the schemes and returns Source.
    /// </summary>
    internal string GetPartUri()
    {
        if (part == null)
            if (!NeedsDefaultSchemes())
            {
                // The new part comes from the package reached through ibq(), not from one stored
                // on this object.
                PresentationPackage means = ibq().abxm.nge;
                part = means.AddNewPart(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), Spire.Presentation.Collections.AnimationEffectCollection.b("", 13));
                part.Tag = this;
                part.Info = new EffectListRecord2(means);
                part.Info.hc = part;
                part.Info.LoadXml(Spire.Presentation.Collections.AnimationEffectCollection.b("", 13));
                // A new part gets the same exclusion set that LoadPart applies to loaded
                // documents.
                part.Info.hd = new XmlEntryCollection(excludedNames);
            }
            else
                return null;
        else
        {
            // Clearing comes first so that rewriting does not add a second copy of the schemes.
            // When no schemes remain, the part is left empty and null is returned.
            part.Info.hs().RemoveAll();
            if (NeedsDefaultSchemes())
                return null;
        }
        WriteSchemes(part.Info.hs());
        return part.Source;
    }

    /// <summary>
    /// Only non-null schemes are written. They are written in the order color, font, format.
    /// </summary>
    private void WriteSchemes(ElementNode node)
    {
        string namespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 15);

        if (colorScheme != null)
            colorScheme.abiu(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), namespaceUri);

        if (fontScheme != null)
            fontScheme.acba(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), namespaceUri);

        if (formatScheme != null)
            formatScheme.abvr(node, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), namespaceUri);
    }

    #endregion

    #region IActivePresentation Членов

    Spire.Presentation.Presentation Spire.Presentation.IActivePresentation.Presentation
    {
        get { return owner.Presentation; }
    }

    /// <summary>
    /// This and the two getters below return the fields as they are, so any of them may return
    /// null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.Drawing.ColorScheme GetColorScheme()
    {
        return colorScheme;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.FontScheme GetFontScheme()
    {
        return fontScheme;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.Drawing.FormatScheme GetFormatScheme()
    {
        return formatScheme;
    }

    /// <summary>
    /// Creates the color scheme on first use. After that NeedsDefaultSchemes returns false, and
    /// GetPartUri writes a part.
    /// </summary>
    internal Spire.Presentation.Drawing.ColorScheme EnsureColorScheme()
    {
        if (colorScheme == null)
            colorScheme = new Spire.Presentation.Drawing.ColorScheme(this);
        return colorScheme;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool NeedsDefaultSchemes()
    {
        // True only when all three schemes are null. GetPartUri then returns null.
        return colorScheme == null && fontScheme == null && formatScheme == null;
    }

    #endregion
}
