/*
 * Wraps three kinds of XML element in a presentation document as typed views over their
 * attributes, with each getter and setter handing off to a typed attribute helper of the base
 * class. TimingElement also parses three numeric attributes in ProcessDescendants and caches them
 * in fields, which the Duration, Amount and Offset getters return. Their setters write both the
 * cache and the attribute. BehaviorElement and KeyValueElement read and write attributes either
 * under the element's own NamespaceURI or under static strings passed in that position. Static
 * constructors fill the shared name fields once per type.
 */
using System.Xml;
using Spire.Presentation.Collections;

/// <summary>
/// The cached values are meaningful only after ProcessDescendants has run; before that, the Value
/// fields hold 0 and the Has flags hold false, the C# defaults.
/// </summary>
internal class TimingElement : PresentationXmlElement2
{
    /// <summary>
    /// Two names whose positions supply the integer values behind Direction, index 0 for the first
    /// and 1 for the second.
    /// </summary>
    internal static readonly IndexedNames ChoiceNames;
    internal static readonly string DefaultValue;
    private string durationText;
    private string amountText;
    private string offsetText;
    /// <summary>
    /// Cached numbers filled by ProcessDescendants; each matching Has flag is true when that
    /// attribute was read in the suffixed integer form rather than as a plain length.
    /// </summary>
    internal double DurationValue;
    internal double AmountValue;
    internal double OffsetValue;
    internal bool HasDuration;
    internal bool HasAmount;
    internal bool HasOffset;

    public TimingElement(string A_0, string A_1, string A_2, XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Base processing runs first, so the element's own state is ready before its attributes are
    /// read.
    /// </summary>
    internal override void ProcessDescendants()
    {
        base.ProcessDescendants();
        int b = 12;
        this.durationText = GetAttribute(AnimationEffectCollection.b("Æč", b), NamespaceURI);
        // Each of the three values follows the same two-way rule. If the raw attribute text
        // contains a marker, it is read by GetSuffixedIntAttribute with 100 as the last argument
        // and the flag is set. Otherwise it is read by GetLengthAttribute with a default, 1.0
        // here.
        if (durationText.IndexOf(AnimationEffectCollection.b("Ðċ", b)) > -1)
        {
            DurationValue = GetSuffixedIntAttribute(AnimationEffectCollection.b("Üĵ", b), NamespaceURI, 100);
            HasDuration = true;
        }
        else
        {
            DurationValue = GetLengthAttribute(AnimationEffectCollection.b("Ôċ", b), NamespaceURI, 1.0);
        }
        // Amount is parsed only when Level is above zero; with Level 0, the default when the
        // attribute is absent, AmountValue stays 0 and HasAmount stays false.
        if (Level > 0)
        {
            this.amountText = GetAttribute(AnimationEffectCollection.b("æĵ", b), NamespaceURI);
            if (amountText.IndexOf(AnimationEffectCollection.b("", b)) > -1)
            {
                AmountValue = GetSuffixedIntAttribute(AnimationEffectCollection.b("óĵ", b), NamespaceURI, 100);
                HasAmount = true;
            }
            else
            {
                AmountValue = GetLengthAttribute(AnimationEffectCollection.b("Âĵ", b), NamespaceURI, 1.0);
            }
        }
        this.offsetText = GetAttribute(AnimationEffectCollection.b("Ćĵ", b), NamespaceURI);
        if (offsetText.IndexOf(AnimationEffectCollection.b("", b)) > -1)
        {
            OffsetValue = GetSuffixedIntAttribute(AnimationEffectCollection.b("", b), NamespaceURI, 100);
            HasOffset = true;
            // The return skips the plain-length read below, so only one of the two reads assigns
            // OffsetValue.
            return;
        }
        // Offset defaults to 0.0, unlike duration and amount, which default to 1.0.
        OffsetValue = GetLengthAttribute(AnimationEffectCollection.b("", b), NamespaceURI, 0.0);
    }

    public string Kind
    {
        get
        {
            int b = 6;
            return this.GetAttribute(AnimationEffectCollection.b("ąİ", b), NamespaceURI);
        }
        set
        {
            int b = 8;
            this.SetAttribute(AnimationEffectCollection.b("ħĶ", b), NamespaceURI, value);
        }
    }

    public string Label
    {
        get
        {
            int b = 18;
            return this.GetAttribute(AnimationEffectCollection.b("ĘĶ", b), NamespaceURI);
        }
        set
        {
            int b = 14;
            this.SetAttribute(AnimationEffectCollection.b("đĶ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// The attribute is converted through ChoiceNames to an index, giving 0 (the first name) when
    /// absent, and the setter converts the index back the same way.
    /// </summary>
    public Direction3 Direction
    {
        get
        {
            int b = 3;
            return (Direction3)this.GetConvertedIntAttribute(ChoiceNames, AnimationEffectCollection.b("ĨĴ", b), NamespaceURI, 0);
        }
        set
        {
            int b = 4;
            this.SetConvertedIntAttribute(ChoiceNames, AnimationEffectCollection.b("ũĴ", b), NamespaceURI, (int)value);
        }
    }

    /// <summary>
    /// Defaults to 1 when the attribute is absent.
    /// </summary>
    public int Count
    {
        get
        {
            int b = 4;
            return this.GetIntAttribute(AnimationEffectCollection.b("ƒĪ", b), NamespaceURI, 1);
        }
        set
        {
            int b = 11;
            this.SetIntAttribute(AnimationEffectCollection.b("—ĲĶĿĵ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Defaults to 0; it is consulted during ProcessDescendants to decide whether Amount is parsed,
    /// so setting it later does not re-read Amount.
    /// </summary>
    public int Level
    {
        get
        {
            int b = 19;
            return this.GetIntAttribute(AnimationEffectCollection.b("ČĲ", b), NamespaceURI, 0);
        }
        set
        {
            int b = 15;
            this.SetIntAttribute(AnimationEffectCollection.b("ĄĲĮĻĮĻĶĿ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// The getter returns the cache, not the attribute. The setter updates both and always writes
    /// through SetLengthAttribute, leaving HasDuration as it was.
    /// </summary>
    public double Duration
    {
        get
        {
            return DurationValue;
        }
        set
        {
            int b = 6;
            DurationValue = value;
            this.SetLengthAttribute(AnimationEffectCollection.b("ĨȳĻĵ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Same cache-and-attribute pairing as Duration; HasAmount is left unchanged by the setter.
    /// </summary>
    public double Amount
    {
        get
        {
            return this.AmountValue;
        }
        set
        {
            int b = 13;
            this.AmountValue = value;
            this.SetLengthAttribute(AnimationEffectCollection.b("ŷȳĻĵ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Same pairing again; HasOffset is left unchanged, so after a set it can still report the
    /// suffixed form read earlier.
    /// </summary>
    public double Offset
    {
        get
        {
            return this.OffsetValue;
        }
        set
        {
            int b = 4;
            this.OffsetValue = value;
            this.SetLengthAttribute(AnimationEffectCollection.b("ĄȳĻĵ", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Runs once before the type is first used, so ChoiceNames and DefaultValue are set before any
    /// Direction access.
    /// </summary>
    static TimingElement()
    {
        int num = 12;
        string[] array = new string[2];
        array[0] = AnimationEffectCollection.b("ŻĲļĶķ", num);
        array[1] = AnimationEffectCollection.b("ŤýĻĵ", num);
        TimingElement.ChoiceNames = new IndexedNames(array);
        TimingElement.DefaultValue = AnimationEffectCollection.b("Ŧȳ", num);
    }
}

/// <summary>
/// Its child lookups and string and bool attributes pass the static ChildName where other members
/// pass NamespaceURI; the integer members and Tag use the element's own NamespaceURI.
/// </summary>
internal class BehaviorElement : PresentationXmlElement2
{
    internal static readonly string ElementName;
    internal static readonly string ChildName;

    public BehaviorElement(string A_0, string A_1, string A_2, XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    /// <summary>
    /// Returns null when no matching child exists; a found child of another type makes the cast
    /// throw InvalidCastException.
    /// </summary>
    public EffectKindPi ChildElement
    {
        get
        {
            int b = 17;
            PresentationXmlElement2 element = this.FindFirstChild(AnimationEffectCollection.b("ƍȯȵȯȳ", b), ChildName);
            if (element == null)
                return null;
            return (EffectKindPi)(object)element;
        }
    }

    /// <summary>
    /// Same lookup as ChildElement, but the result is cast to ChildGroup.
    /// </summary>
    public ChildGroup ChildGroup
    {
        get
        {
            int b = 11;
            PresentationXmlElement2 element = this.FindFirstChild(AnimationEffectCollection.b("Ƌȯȵȯȳ", b), ChildName);
            if (element == null)
                return null;
            return (ChildGroup)(object)element;
        }
    }

    /// <summary>
    /// Caption, Title and Description pass an empty-string default, returned when the attribute is
    /// absent.
    /// </summary>
    public string Caption
    {
        get
        {
            int b = 11;
            return this.GetStringAttribute(AnimationEffectCollection.b("Ə", b), ChildName, "");
        }
        set
        {
            int b = 18;
            this.SetAttribute(AnimationEffectCollection.b("Ș", b), ChildName, value);
        }
    }

    /// <summary>
    /// Returns false when the attribute is absent.
    /// </summary>
    public bool Enabled
    {
        get
        {
            int b = 16;
            return this.GetBoolAttribute(AnimationEffectCollection.b("ćȷȻ", b), ChildName, false);
        }
        set
        {
            int b = 6;
            this.SetBoolAttribute(AnimationEffectCollection.b("ę", b), ChildName, value);
        }
    }

    public string Title
    {
        get
        {
            int b = 1;
            return this.GetStringAttribute(AnimationEffectCollection.b("ˤ", b), ChildName, "");
        }
        set
        {
            int b = 16;
            this.SetAttribute(AnimationEffectCollection.b("ʭ", b), ChildName, value);
        }
    }

    public string Description
    {
        get
        {
            int b = 12;
            return this.GetStringAttribute(AnimationEffectCollection.b("˱", b), ChildName, "");
        }
        set
        {
            int b = 15;
            this.SetAttribute(AnimationEffectCollection.b("ʻ", b), ChildName, value);
        }
    }

    /// <summary>
    /// Index, Position and Rank each default to 1 when absent.
    /// </summary>
    public int Index
    {
        get
        {
            int b = 15;
            return this.GetIntAttribute(AnimationEffectCollection.b("˫˿ˮ", b), NamespaceURI, 1);
        }
        set
        {
            int b = 6;
            this.SetIntAttribute(AnimationEffectCollection.b("ˡ˿ˮ", b), NamespaceURI, value);
        }
    }

    public int Position
    {
        get
        {
            int b = 13;
            return this.GetIntAttribute(AnimationEffectCollection.b("ˢ˿ˮ", b), NamespaceURI, 1);
        }
        set
        {
            int b = 16;
            this.SetIntAttribute(AnimationEffectCollection.b("ʳ˿ˮ", b), NamespaceURI, value);
        }
    }

    public int Rank
    {
        get
        {
            int b = 1;
            return this.GetIntAttribute(AnimationEffectCollection.b("ˑ˿ˮ", b), NamespaceURI, 1);
        }
        set
        {
            int b = 16;
            this.SetIntAttribute(AnimationEffectCollection.b("ʹ˿ˮ", b), NamespaceURI, value);
        }
    }

    public string Tag
    {
        get
        {
            int b = 19;
            return this.GetStringAttribute(AnimationEffectCollection.b("ʫ˿", b), NamespaceURI, "");
        }
        set
        {
            int b = 18;
            this.SetAttribute(AnimationEffectCollection.b("ˤ˿", b), NamespaceURI, value);
        }
    }

    /// <summary>
    /// Sets both shared names once, before any instance can read them.
    /// </summary>
    static BehaviorElement()
    {
        int num = 5;
        BehaviorElement.ElementName = AnimationEffectCollection.b("ǫʚπϏ", num);
        BehaviorElement.ChildName = AnimationEffectCollection.b("ǰɵɹɹ", num);
    }
}

/// <summary>
/// Text is read under the element's own NamespaceURI, Key and Key2 under KeyName, and Value, Hint
/// and Label under ValueName; every getter passes an empty-string default for an absent attribute.
/// </summary>
internal class KeyValueElement : PresentationXmlElement2
{
    internal static readonly string ItemName;
    internal static readonly string KeyName;
    internal static readonly string ValueName;

    public KeyValueElement(string A_0, string A_1, string A_2, XmlDocument A_3)
        : base(A_0, A_1, A_2, A_3)
    {
    }

    public string Text
    {
        get
        {
            int b = 5;
            return this.GetStringAttribute(AnimationEffectCollection.b("ËȻȽ", b), this.NamespaceURI, "");
        }
        set
        {
            int b = 9;
            this.SetAttribute(AnimationEffectCollection.b("üǡȿȽ", b), this.NamespaceURI, value);
        }
    }

    public string Key
    {
        get
        {
            int b = 16;
            return this.GetStringAttribute(AnimationEffectCollection.b("ǧș", b), KeyName, "");
        }
        set
        {
            int b = 4;
            this.SetAttribute(AnimationEffectCollection.b("ǚș", b), KeyName, value);
        }
    }

    public string Key2
    {
        get
        {
            int b = 12;
            return this.GetStringAttribute(AnimationEffectCollection.b("ǜș", b), KeyName, "");
        }
        set
        {
            int b = 16;
            this.SetAttribute(AnimationEffectCollection.b("ǧș", b), KeyName, value);
        }
    }

    public string Value
    {
        get
        {
            int b = 17;
            return this.GetStringAttribute(AnimationEffectCollection.b("ǩșƷ", b), ValueName, "");
        }
        set
        {
            int b = 12;
            this.SetAttribute(AnimationEffectCollection.b("ǜƍƷ", b), ValueName, value);
        }
    }

    public string Hint
    {
        get
        {
            int b = 3;
            return this.GetStringAttribute(AnimationEffectCollection.b("ǟƍƷ", b), ValueName, "");
        }
        set
        {
            int b = 17;
            this.SetAttribute(AnimationEffectCollection.b("Ǹș", b), ValueName, value);
        }
    }

    public string Label
    {
        get
        {
            int b = 4;
            return this.GetStringAttribute(AnimationEffectCollection.b("Ƕȟ", b), ValueName, "");
        }
        set
        {
            int b = 17;
            this.SetAttribute(AnimationEffectCollection.b("ǩșƷ", b), ValueName, value);
        }
    }

    /// <summary>
    /// Fills the three shared names once, before the type is first used.
    /// </summary>
    static KeyValueElement()
    {
        int num = 10;
        KeyValueElement.ItemName = AnimationEffectCollection.b("ŔǓƗƙ", num);
        KeyValueElement.KeyName = AnimationEffectCollection.b("řǘƗƙ", num);
        KeyValueElement.ValueName = AnimationEffectCollection.b("ǁǔƖ", num);
    }
}
