/*
 * Keeps two helper records for an element, an AnimationXmlState and a BoundsRecord, in step with
 * the XML. The constructor gives empty records. ProcessDescendants replaces them with records
 * built from this element after the base pass. ProcessChildElements writes them back before the
 * base pass runs.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ShapeGroup : PresentationXmlElement2
{
    internal static readonly string ElementName = AnimationEffectCollection.b("", 2);

    protected AnimationXmlState Children;

    protected BoundsRecord Extents;

    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        this.Children = new AnimationXmlState(this);
        this.Extents = new BoundsRecord(this);
    }

    internal override void ProcessChildElements()
    {
        // A null set through Children2 or Extents2 throws NullReferenceException here.
        this.Children.Save(this);
        this.Extents.SaveBounds(this);
        base.ProcessChildElements();
    }

    public ShapeGroup(string prefixStr, string qname, string ns, XmlDocument doc)
        : base(prefixStr, qname, ns, doc)
    {
        this.Children = new AnimationXmlState();
        this.Extents = new BoundsRecord();
    }

    public AnimationXmlState Children2
    {
        get
        {
            return this.Children;
        }
        set
        {
            this.Children = value;
        }
    }

    public BoundsRecord Extents2
    {
        get
        {
            return this.Extents;
        }
        set
        {
            this.Extents = value;
        }
    }
}
