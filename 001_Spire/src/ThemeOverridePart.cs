/*
 * Holds the color, font and format schemes of a theme override and moves them between a package
 * part and these objects. LoadTheme parses an existing part, reads whichever schemes are present
 * and keeps the part's entry, pointing that entry's aerd back at this object.
 * GetThemeRelationshipId goes the other way. If no scheme is set, it empties any existing part and
 * returns null. Otherwise it builds the part from a template on first use, or clears the existing
 * one, then serializes the set schemes and returns the entry's aeqx value.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using System.Collections;

internal partial class ThemeOverridePart : IActivePresentation
{
    internal const string ThemeOverrideRelationshipType = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeOverride";

    /// <summary>
    /// Supplied by the constructor; the explicit IActivePresentation.Presentation property forwards
    /// to it, so schemes created with this object as owner see the same presentation.
    /// </summary>
    private IActivePresentation activePresentation;

    private ColorScheme colorScheme;

    private Spire.Presentation.FontScheme fontScheme;

    private FormatScheme formatScheme;

    /// <summary>
    /// Null until LoadTheme runs or GetThemeRelationshipId creates a part, which is how
    /// GetThemeRelationshipId decides between building a new part and reusing the existing one.
    /// </summary>
    private PartEntry partEntry;

    /// <summary>
    /// Built once by the static constructor from the theme override relationship URI, and given to
    /// the part's child collection both on load and when a new part is created.
    /// </summary>
    private static readonly Hashtable relationshipTypes;

    Spire.Presentation.Presentation Spire.Presentation.IActivePresentation.Presentation
    {
        get
        {
            return activePresentation.Presentation;
        }
    }

    internal ThemeOverridePart(IActivePresentation presentation)
    {
        activePresentation = presentation;
    }

    internal ThemeOverridePart(IActivePresentation presentation, AllowedFormatType formatType, PartEntry entry)
        : this(presentation)
    {
        LoadTheme(formatType, entry);
    }

    internal void LoadTheme(AllowedFormatType formatType, PartEntry entry)
    {
        PartContent partContent = new PartContent(formatType);
        formatType.dgm(partContent, entry.aeqx, null, false, false, false);
        // Schemes are read before the relationship types are registered and the entry is taken
        // from the content; the stored entry is the content's czx, not the entry argument.
        ReadSchemes(partContent.dan());
        partContent.czy.axyc(relationshipTypes);
        partEntry = partContent.czx;
        partEntry.aerd = this;
    }

    /// <summary>
    /// Each of the three children is looked up in the empty namespace, and a scheme object is
    /// created only when its child exists, so absent schemes stay null and HasUnsetScheme can
    /// report them.
    /// </summary>
    private void ReadSchemes(ElementNode node)
    {
        string ns = "";
        string localName = "clrMap";
        if (node.dcg(localName, ns) != null)
        {
            colorScheme = new ColorScheme(this);
            colorScheme.beua(node, localName, ns);
        }
        localName = "themeElements";
        if (node.dcg(localName, ns) != null)
        {
            fontScheme = new Spire.Presentation.FontScheme();
            fontScheme.cos(node, localName, ns);
        }
        localName = "formatScheme";
        if (node.dcg(localName, ns) != null)
        {
            formatScheme = new FormatScheme(this);
            formatScheme.beou(node, localName, ns);
        }
    }

    internal string GetThemeRelationshipId()
    {
        // When all three schemes are null, no part content is kept and callers get null instead of
        // an aeqx value.
        if (HasUnsetScheme())
        {
            if (partEntry != null)
            {
                partEntry.aerb.dan().RemoveAll();
            }
            return null;
        }
        if (partEntry == null)
        {
            // A new part always gets the fixed name "themeOverride1.xml" and starts from a
            // template whose root holds a color map mapping each slot to its same-named theme
            // color.
            AllowedFormatType formatType = __nef2d127de37b942baad06145().ccg.akeh;
            partEntry = formatType.dgm("themeOverride1.xml", "themeOverride1.xml", "currentPresentation");
            partEntry.aerd = this;
            partEntry.aerb = new PartContent(formatType);
            partEntry.aerb.czx = partEntry;
            partEntry.aerb.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><a:themeOverride xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"><a:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/></a:themeOverride>");
            partEntry.aerb.czy = new ChildCollection(relationshipTypes);
        }
        else
        {
            // For an existing part, the root's children are removed so WriteSchemes rebuilds the
            // content from the current objects rather than adding to the old XML.
            partEntry.aerb.dan().RemoveAll();
        }
        WriteSchemes(partEntry.aerb.dan());
        return partEntry.aeqx;
    }

    /// <summary>
    /// Mirrors ReadSchemes with the same element names and empty namespace; a null scheme writes
    /// nothing.
    /// </summary>
    private void WriteSchemes(ElementNode node)
    {
        string ns = "";
        string localName = "clrMap";
        if (colorScheme != null)
        {
            colorScheme.beub(node, localName, ns);
        }
        localName = "themeElements";
        if (fontScheme != null)
        {
            fontScheme.cot(node, localName, ns);
        }
        localName = "formatScheme";
        if (formatScheme != null)
        {
            formatScheme.beov(node, localName, ns);
        }
    }

    public Spire.Presentation.Drawing.ColorScheme GetColorScheme()
    {
        return colorScheme;
    }

    public Spire.Presentation.FontScheme GetFontScheme()
    {
        return fontScheme;
    }

    public FormatScheme GetFormatScheme()
    {
        return formatScheme;
    }

    /// <summary>
    /// Creates the color scheme on demand; once it exists, HasUnsetScheme returns false, so the
    /// next GetThemeRelationshipId writes a part.
    /// </summary>
    internal ColorScheme EnsureColorScheme()
    {
        if (colorScheme == null)
        {
            colorScheme = new ColorScheme(this);
        }
        return colorScheme;
    }

    internal bool HasUnsetScheme()
    {
        // The non-short-circuit & evaluates all three checks; the result is true only when every
        // scheme is null.
        return (fontScheme == null) & (colorScheme == null) & (formatScheme == null);
    }

    static ThemeOverridePart()
    {
        relationshipTypes = ChildCollection.axyc(new string[] { "http://schemas.openxmlformats.org/officeDocument/2006/relationships/themeOverride" });
    }
}
