/*
 * Holds a side direction and a variant read from the "dir" and "spd" attributes of an XML element,
 * ignoring any child elements. Both values start at static defaults converted from "l" and "fast",
 * and writing omits an attribute whose value still equals its default. Accessors get and set the
 * two values directly.
 */
using System.Xml;

internal class TransitionDirectionElement
: XmlElementBase2
{
    private Spire.Presentation.Drawing.Transition.TransitionSideDirectionType sideDirection;
    private aoo variant;

    /// <summary>
    /// Set once in the static constructor, which runs before any instance is created, and compared
    /// against in WriteXml.
    /// </summary>
    public static readonly Spire.Presentation.Drawing.Transition.TransitionSideDirectionType DefaultSideDirection;

    public static readonly aoo DefaultVariant;

    protected override void ReadXmlContent(XmlReader reader)
    {
        bool skipped = false;
        string name = reader.LocalName;
        ReadAttributes(reader);
        if (!reader.IsEmptyElement)
        {
            while (true)
            {
                if (!skipped || reader.EOF)
                {
                    if (!reader.Read())
                    {
                        return;
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == name)
                {
                    return;
                }
                skipped = false;
                // No child element is understood, so each is skipped whole; the flag then stops
                // the next Read from passing over the node Skip landed on.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    reader.Skip();
                    skipped = true;
                }
            }
        }
    }

    private void ReadAttributes(XmlReader reader)
    {
        string text;
        while (reader.MoveToNextAttribute())
        {
            // Attributes whose Prefix equals this string are passed over without reading their
            // value.
            if (reader.Prefix == "http://purl.oclc.org/ooxml/presentationml/main")
            {
                continue;
            }
            text = ᜂ(reader);
            if (text != null)
            {
                // The value from ᜂ selects the target: "dir" converts into sideDirection, "spd"
                // into variant, and any other or null result is ignored.
                if (!(text == "dir"))
                {
                    if (text == "spd")
                    {
                        variant = cjg.ᜀ(reader.Value);
                    }
                }
                else
                {
                    sideDirection = TransitionDirectionConverter.ᜀ(reader.Value);
                }
            }
        }
        // Returns the reader from the last attribute to the element, so IsEmptyElement and the
        // child loop in ReadXmlContent see the element node.
        reader.MoveToElement();
    }
    public TransitionDirectionElement(XmlReader reader)
        : base(reader)
    {
    }
    public TransitionDirectionElement()
    {
    }
    protected override void Initialize()
    {
        sideDirection = DefaultSideDirection;
        variant = DefaultVariant;
    }
    protected override void ResetState()
    {
    }
    protected override void ReleaseState()
    {
    }
    public override void WriteXml(string elementName, XmlWriter writer, string namespaceUri)
    {
        writer.WriteStartElement(elementName, namespaceUri, null);
        // With both values at their defaults the element is written with no attributes at all.
        if (sideDirection != DefaultSideDirection)
        {
            writer.WriteAttributeString("dir", TransitionDirectionConverter.ᜀ(sideDirection));
        }
        if (variant != DefaultVariant)
        {
            writer.WriteAttributeString("spd", cjg.ᜀ(variant));
        }
        writer.WriteEndElement();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Spire.Presentation.Drawing.Transition.TransitionSideDirectionType SideDirection()
    {
        return sideDirection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetSideDirection(Spire.Presentation.Drawing.Transition.TransitionSideDirectionType value)
    {
        sideDirection = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public aoo Variant()
    {
        return variant;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetVariant(aoo value)
    {
        variant = value;
    }

    static TransitionDirectionElement()
    {
        DefaultSideDirection = TransitionDirectionConverter.ᜀ("l");
        DefaultVariant = cjg.ᜀ("fast");
    }

    public delegate void DirectionAction(TransitionDirectionElement element);

    public delegate TransitionDirectionElement DirectionFactory();

    public delegate void DirectionCallback(TransitionDirectionElement element);
}
