/// <summary>
/// Wraps an XML element that carries two state objects, one for animation timings and one for
/// motions, plus numeric properties that read and write attributes through base-class helpers.
/// ProcessDescendants rebuilds both state objects from this element after the base step runs.
/// ProcessChildElements does the reverse: it saves both objects into the element before the base
/// step runs. Between these two calls the objects are edited only in memory, so the element is not
/// updated until ProcessChildElements runs.
/// </summary>
internal class AnimationEffectElement2 : PresentationXmlElement2
{
    internal static readonly IndexedNames AttributeNames;

    /// <summary>
    /// Starts empty in the constructor. It is replaced with a copy read from this element whenever
    /// ProcessDescendants runs.
    /// </summary>
    protected AnimationXmlState effectTimings;

    protected PaddingValues effectMotions;

    internal static readonly string PrimaryAttributeName;

    internal static readonly string TimeAttributeName;

    public AnimationEffectElement2(string prefix, string localName, string namespaceURI, System.Xml.XmlDocument document)
        : base(prefix, localName, namespaceURI, document)
    {
        effectTimings = new AnimationXmlState();
        effectMotions = new PaddingValues();
    }

    /// <summary>
    /// The base step runs before both objects are rebuilt, so any value assigned through Timings or
    /// Motions before this call is discarded.
    /// </summary>
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        effectTimings = new AnimationXmlState(this);
        effectMotions = new PaddingValues(this);
    }

    /// <summary>
    /// Both objects are saved into the element before the base step, so the base processing works
    /// on the values set through Timings and Motions.
    /// </summary>
    internal override void ProcessChildElements()
    {
        effectTimings.Save(this);
        effectMotions.Save(this);
        base.ProcessChildElements();
    }

    /// <summary>
    /// The setter only swaps the object. The new value reaches the element at the next
    /// ProcessChildElements call.
    /// </summary>
    public AnimationXmlState Timings
    {
        get
        {
            return effectTimings;
        }
        set
        {
            effectTimings = value;
        }
    }

    public PaddingValues Motions
    {
        get
        {
            return effectMotions;
        }
        set
        {
            effectMotions = value;
        }
    }

    /// <summary>
    /// The getter passes -1.0 to GetLengthAttribute as its fallback value. A caller can compare the
    /// result with -1.0 to spot that value.
    /// </summary>
    public double Delay
    {
        get
        {
            return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), TimeAttributeName, -1.0);
        }
        set
        {
            SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), TimeAttributeName, value);
        }
    }

    public double Offset
    {
        set
        {
            SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), TimeAttributeName, value);
        }
    }

    public double Duration
    {
        get
        {
            return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 5), TimeAttributeName, -1.0);
        }
        set
        {
            SetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), TimeAttributeName, value);
        }
    }

    /// <summary>
    /// Opacity and Scale pass NaN as their fallback. Test the result with double.IsNaN, because NaN
    /// == NaN is false.
    /// </summary>
    public double Opacity
    {
        get
        {
            return GetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), NamespaceURI, System.Double.NaN);
        }
        set
        {
            SetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), NamespaceURI, value);
        }
    }

    public double Scale
    {
        get
        {
            return GetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceURI, System.Double.NaN);
        }
        set
        {
            SetDoubleWithUnit(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Converts the attribute to an int through the AttributeNames table and casts it to
    /// AlignmentKind3. The fallback 0 is cast the same way.
    /// </summary>
    public AlignmentKind3 Kind
    {
        get
        {
            return (AlignmentKind3)GetConvertedIntAttribute(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 13), NamespaceURI, 0);
        }
        set
        {
            SetConvertedIntAttribute(AttributeNames, Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), NamespaceURI, (int)value);
        }
    }

    public double Speed
    {
        get
        {
            return GetLengthAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), TimeAttributeName, -1.0);
        }
    }

    /// <summary>
    /// Runs once, before any member of the type is used. It fills the four-entry table that Kind
    /// converts through, along with the two shared attribute names.
    /// </summary>
    static AnimationEffectElement2()
    {
        string[] names = new string[4];
        names[0] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        names[1] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        names[2] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        names[3] = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        AttributeNames = new IndexedNames(names);
        PrimaryAttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
        TimeAttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 13);
    }
}
