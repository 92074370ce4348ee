/// <summary>
/// Represents an XML element for a presentation time node that carries three helper objects
/// (animation behaviors, motion and sound) and a display-name attribute in its own namespace. When
/// descendants are processed, the base class runs first and then each helper is built from this
/// element. When child elements are processed, each helper writes its state back into the element
/// before the base class continues. ProcessDescendants must therefore run first, or the helper
/// fields stay null unless assigned through the properties.
/// </summary>
internal class TimeNodeElement2 : PresentationXmlElement2
{
    protected AnimationXmlState behaviors;
    protected PaddingValues motion;
    protected RectangleAttributes sound;

    internal static readonly string ElementName;
    internal static readonly string NamespaceUri;

    // Constructors
    public TimeNodeElement2(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document)
        : base(prefix, localName, namespaceUri, document)
    {
    }

    // Methods
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();

        this.behaviors = new AnimationXmlState(this);
        this.motion = new PaddingValues(this);
        this.sound = new RectangleAttributes(this);
    }

    internal override void ProcessChildElements()
    {
        // The helpers are saved before the base call, so their output is already in the element
        // when base processing runs.
        this.behaviors.Save(this);
        this.motion.Save(this);
        this.sound.SaveTo(this);

        base.ProcessChildElements();
    }

    // Properties
    public AnimationXmlState Behaviors
    {
        get
        {
            return this.behaviors;
        }
        set
        {
            this.behaviors = value;
        }
    }

    public PaddingValues Motion
    {
        get
        {
            return this.motion;
        }
        set
        {
            this.motion = value;
        }
    }

    public RectangleAttributes Sound
    {
        get
        {
            return this.sound;
        }
        set
        {
            this.sound = value;
        }
    }

    public string DisplayName
    {
        get
        {
            return GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), NamespaceUri, "");
        }
        set
        {
            SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceUri, value);
        }
    }

    static TimeNodeElement2()
    {
        ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
        // The namespace comes from the same call with the same arguments as the element name.
        NamespaceUri = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
    }
}
