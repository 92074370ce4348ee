/*
 * Maps the twelve theme color slots to color-scheme indices and carries a flag that says whether
 * such a mapping is present at all. A scheme is either built with defaults or read from a node,
 * where ApplyColorScheme finds a child element and ReadColorScheme fills the slots from its
 * attributes. WriteColorScheme and WriteTo emit the slots again, but only when the flag is set.
 * GetColorIndex and SetColorIndex work on the twelve slots directly, while colors past slot 11
 * resolve through a fixed static map and cannot be changed.
 */
using System;

using Spire.Presentation.Drawing;

internal partial class ColorScheme2
{
    #region Readonly & Static Fields

    private const string ClrMapName = "clrMap";

    /// <summary>
    /// Set by ReadColorScheme and CopyFrom, and checked by WriteColorScheme and WriteTo before
    /// anything is written.
    /// </summary>
    internal bool HasClrMap; // has mapping or not
    /// <summary>
    /// The twelve attribute names, passed whole to bbg and bbi as the name list for each slot read
    /// or written.
    /// </summary>
    internal static readonly NamedIndexList ColorNames =
        new NamedIndexList(
            new [] {
                               "dk1", "lt1", "dk2", "lt2", "accent1", 
                               "accent2", "accent3", "accent4", 
                               "accent5", "accent6", "hlink", "folHlink"
                           });

    /// <summary>
    /// The slot order used by the read and write loops; its twelve entries match the length of
    /// colorSchemeIndices.
    /// </summary>
    internal static readonly SchemeColor[] SchemeColors =
        new []
            {
                SchemeColor.Background1, SchemeColor.Text1, SchemeColor.Background2, SchemeColor.Text2,
                SchemeColor.Accent1, SchemeColor.Accent2, SchemeColor.Accent3, SchemeColor.Accent4,
                SchemeColor.Accent5, SchemeColor.Accent6, SchemeColor.Hyperlink, SchemeColor.FollowedHyperlink
            };

    /// <summary>
    /// The array alternates a SchemeColor with a ColorSchemeIndex, five of each; GetColorIndex uses
    /// it only for colors whose numeric value exceeds 11.
    /// </summary>
    private static readonly BidirectionalMap IndexMap =
        new BidirectionalMap(new Enum[]
                       {
                           SchemeColor.StyleColor,
                           ColorSchemeIndex.Accent1,
                           SchemeColor.Dark1,
                           ColorSchemeIndex.Dark1,
                           SchemeColor.Light1,
                           ColorSchemeIndex.Light1,
                           SchemeColor.Dark2,
                           ColorSchemeIndex.Dark2,
                           SchemeColor.Light2,
                           ColorSchemeIndex.Light2
                       });

    /// <summary>
    /// Passed with "xmlns" to the element lookup in Parse.
    /// </summary>
    private static readonly string[] IgnoredNames = new[] {"tx1", "tx2"};

    #endregion

    #region Instance Fields

    private ExtensionList extensionList = new ExtensionList();
    /// <summary>
    /// One entry per slot, indexed by the numeric value of a SchemeColor.
    /// </summary>
    internal ColorSchemeIndex[] colorSchemeIndices = new ColorSchemeIndex[12];

    #endregion

    #region Constructor

    internal ColorScheme2()
    {
        InitColorSchemeIndices();
    }

    /// <summary>
    /// InitColorSchemeIndices is not called here, so if the element is absent every entry keeps the
    /// enum's zero value.
    /// </summary>
    internal ColorScheme2(ElementNode node)
    {
        LoadColorScheme(node);
    }

    #endregion

    #region Methods

    internal void InitColorSchemeIndices()
    {
        colorSchemeIndices[0] = ColorSchemeIndex.Light1;
        colorSchemeIndices[1] = ColorSchemeIndex.Dark1;
        colorSchemeIndices[2] = ColorSchemeIndex.Light2;
        colorSchemeIndices[3] = ColorSchemeIndex.Dark2;
        colorSchemeIndices[4] = ColorSchemeIndex.Accent1;
        colorSchemeIndices[5] = ColorSchemeIndex.Accent2;
        colorSchemeIndices[6] = ColorSchemeIndex.Accent3;
        colorSchemeIndices[7] = ColorSchemeIndex.Accent4;
        colorSchemeIndices[8] = ColorSchemeIndex.Accent5;
        colorSchemeIndices[9] = ColorSchemeIndex.Accent6;
        colorSchemeIndices[10] = ColorSchemeIndex.Hyperlink;
        colorSchemeIndices[11] = ColorSchemeIndex.FollowedHyperlink;
    }

    internal void LoadColorScheme(ElementNode node)
    {
        ApplyColorScheme(node, "dk1", "lt1");
    }

    internal void ApplyColorScheme(ElementNode node, string localName, string namespaceName)
    {
        ElementNode element = node.bbg(localName, namespaceName);

        ReadColorScheme(element);
    }

    internal void ReadColorScheme(ElementNode node)
    {
        // The assignment records whether the element was found; a null node leaves both the
        // extension list and the indices untouched.
        if ((this.HasClrMap = (node != null)))
        {
            extensionList.abtv(node); // extension
            for (int i = 0; i < SchemeColors.Length; i++)
            {
                // Each attribute is read with a default of 0 and narrowed through byte, so only
                // its low eight bits survive; a value of 256, for example, becomes 0.
                colorSchemeIndices[(int)SchemeColors[i]] =
                    (ColorSchemeIndex)
                    (byte)
                    node.bbg(ColorNames, ColorFormat.abod.NameAt((int)SchemeColors[i]), "", 0);
            }
        }
    }

    internal void LoadExtensionList(ElementNode node)
    {
        this.WriteColorScheme(node, "a", "schemeClr");
    }

    internal void WriteColorScheme(ElementNode parent, string localName, string namespaceName)
    {
        // With no mapping, no element is created at all.
        if (!HasClrMap)
        {
            return;
        }

        ElementNode element = parent.__n7902699be42c8a8e46fbbb45(localName, namespaceName);
        extensionList.abtu(element);
        for (int i = 0; i < SchemeColors.Length; i++)
        {
            element.bbi(ColorNames, ColorFormat.abod.NameAt((int)SchemeColors[i]), "", (int)(byte)colorSchemeIndices[(int)SchemeColors[i]]);
        }
    }

    internal ColorSchemeIndex GetColorIndex(SchemeColor color)
    {
        // Slots 0 to 11 come from the per-instance array, and anything higher falls back to the
        // static pairs.
        if ((int)color > 11)
        {
            return (ColorSchemeIndex)IndexMap.GetPartner(color);
        }
        return colorSchemeIndices[(int)color];
    }

    internal void SetColorIndex(SchemeColor color, ColorSchemeIndex index)
    {
        // Colors past slot 11 are ignored silently, so their static mapping stays fixed.
        if ((int)color > 11)
        {
            return;
        }
        this.colorSchemeIndices[(int)color] = index;
    }

    internal static ColorScheme2 Parse(ElementNode node)
    {
        string name;
        ElementNode element;

        name = "clrMap";
        element = node.bbg("clrMap", name);
        // Returns null when no clrMap element exists, or when the element left after the lookup is
        // not named clrMap.
        if (element == null)
        {
            return null;
        }
        element = element.__nd4735e3a265e16eee03f5971(IgnoredNames, "xmlns");
        if (element.LocalName != "clrMap")
        {
            return null;
        }
        // The default constructor fills the defaults first, and ReadColorScheme then overwrites
        // every slot from the element.
        ColorScheme2 scheme = new ColorScheme2();
        scheme.ReadColorScheme(element);
        return scheme;
    }

    internal static void WriteTo(ElementNode node, ColorScheme2 scheme)
    {
        String name;
        ElementNode element;
        name = "clrMap";
        element = node.__n7902699be42c8a8e46fbbb45("clrMap", name);

        // Without a scheme or a mapping, the only step is the same call on element with clrMap for
        // both names, and no color attributes are written.
        if ((scheme != null) && scheme.HasClrMap)
        {
            scheme.WriteColorScheme(element, "clrMap", "clrMap");
            return;
        }
        element.__n7902699be42c8a8e46fbbb45("clrMap", "clrMap");
    }

    internal void CopyFrom(ColorScheme2 source)
    {
        // All twelve entries are copied only from a source that has a mapping; otherwise the flag
        // is cleared and the old entries stay. The extension list is never copied.
        if (source != null && source.HasClrMap)
        {
            HasClrMap = true;
            for (int i = 0; i < colorSchemeIndices.Length; i++)
            {
                colorSchemeIndices[i] = source.colorSchemeIndices[i];
            }
        }
        else
        {
            HasClrMap = false;
        }
    }

    #endregion
}
