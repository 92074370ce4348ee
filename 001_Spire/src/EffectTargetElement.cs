/*
 * Wraps an XML element with two helpers, an AnimationXmlState and a PaddingValues, which are
 * exposed as Handler and Writer. ProcessDescendants rebuilds both from this element after base
 * processing and caches a matching child as Timeline. ProcessChildElements saves both into the
 * element before base processing. Effect and Modifier keep the assigned node in a field and also
 * write its cwh() result as an attribute.
 */
using System.Xml;

internal class EffectTargetElement : PresentationXmlElement2 {
	protected AnimationXmlState TimingWriter;
	protected PaddingValues ChildSerializer;
	internal static readonly string
	TagName,
	SecondaryTagName;
	private AnimationNode effectNode;
	private AnimationNode modifierNode;
	private FormulaXmlElement timelineElement;
	static EffectTargetElement (){
		TagName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
		SecondaryTagName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
	}
    public EffectTargetElement(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
    {
        ChildSerializer = new PaddingValues();
        // The PaddingValues made here receives no element, unlike the one ProcessDescendants
        // builds with this.
        TimingWriter = new AnimationXmlState(this);
    }
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        TimingWriter = new AnimationXmlState(this);
        ChildSerializer = new PaddingValues(this);
        PresentationXmlElement2 child;
        // Only a child in this element's namespace is considered; when none is found, any earlier
        // Timeline is kept.
        child = FindFirstChild(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), NamespaceURI);
        if (child != null) {
        	// The cast throws InvalidCastException if the matching child is not a
        	// FormulaXmlElement.
        	timelineElement = (FormulaXmlElement) child;
        }
    }
    internal override void ProcessChildElements()
    {
        // Both helpers are saved before the base class processes the children.
        TimingWriter.Save(this);
        ChildSerializer.Save(this);
        base.ProcessChildElements();
    }
    public string Tag
    {
        get
        {
            return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), NamespaceURI);
        }
    }
    public AnimationNode Effect
    {
        get
        {
            // Returns the field set by the setter; the getter does not read the attribute back.
            return effectNode;
        }
        set
        {
            effectNode = value;
            // The value must not be null, because cwh() is called on it; the same applies to the
            // Modifier setter.
            SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), NamespaceURI, value.cwh());
        }
    }
    public string Label
    {
        get
        {
            return GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), NamespaceURI);
        }
    }
    public AnimationNode Modifier
    {
        get
        {
            return modifierNode;
        }
        set
        {
            modifierNode = value;
            SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), NamespaceURI, value.cwh());
        }
    }
    public PaddingValues Writer
    {
        get
        {
            return ChildSerializer;
        }
        set
        {
            ChildSerializer = value;
        }
    }
    public AnimationXmlState Handler
    {
        get
        {
            return TimingWriter;
        }
        set
        {
            TimingWriter = value;
        }
    }
    public FormulaXmlElement Timeline
    {
        get
        {
            return timelineElement;
        }
    }
}
