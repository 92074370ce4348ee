/*
 * Wraps an XML element and exposes typed properties that read and write its attributes through the
 * base class's color, length and bool attribute helpers. Each getter supplies its own fallback for
 * when the attribute is absent. The attribute names are static readonly fields filled by the
 * static constructor, so they are set before any property is used.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Spire.Presentation.Fonts;
using Spire.Presentation.Utilities;
using Spire.Presentation.Drawing;

internal class AttributeColorElement : PresentationXmlElement2
{
    internal static readonly string ColorAttributeName;
    internal static readonly string ValueAttributeName;
    internal static readonly string FlagAttributeName;

    public AttributeColorElement(string nodeName, string namespaceURI, string prefix, XmlDocument document)
        : base(nodeName, namespaceURI, prefix, document)
    {
    }

    #region Properties

    public System.Drawing.Color FillColor
    {
        get
        {
            // With no attribute present the fallback is ColorTranslator.FromWin32(0), whose red,
            // green and blue are all zero.
            return GetColorAttribute(
                "",
                ValueAttributeName,
                System.Drawing.ColorTranslator.FromWin32(0));
        }
        set
        {
            SetColorAttribute(
                "",
                ValueAttributeName,
                value);
        }
    }

    public double Opacity
    {
        get
        {
            // Returns 0 when the attribute is absent; the empty first argument is the namespace
            // passed to the helper.
            return GetLengthAttribute("",
                ValueAttributeName, 0);
        }
        set
        {
            SetLengthAttribute("",
                ValueAttributeName, value);
        }
    }

    public double Spacing
    {
        get
        {
            return GetLengthAttribute("",
                ValueAttributeName, 0);
        }
        set
        {
            SetLengthAttribute("",
                ValueAttributeName, value);
        }
    }

    public bool Enabled
    {
        get
        {
            // Falls back to false when the attribute is absent.
            return GetBoolAttribute("",
                NamespaceURI, false);
        }
        set
        {
            SetBoolAttribute("",
                NamespaceURI, value);
        }
    }

    public bool Locked
    {
        get
        {
            return GetBoolAttribute("",
                NamespaceURI, false);
        }
        set
        {
            SetBoolAttribute("",
                NamespaceURI, value);
        }
    }

    /// <summary>
    /// Unlike Enabled and Locked, this falls back to true, so an element lacking the attribute
    /// counts as flagged.
    /// </summary>
    public bool Flagged
    {
        get
        {
            return GetBoolAttribute("",
                FlagAttributeName, true);
        }
        set
        {
            SetBoolAttribute("",
                FlagAttributeName, value);
        }
    }

    #endregion

    /// <summary>
    /// Runs once before the class is first used; readonly static fields can only be assigned here
    /// or in their initializers.
    /// </summary>
    static AttributeColorElement()
    {
        ColorAttributeName = "id";
        ValueAttributeName = "bgClr";
        FlagAttributeName = "bgfill";
    }
}
