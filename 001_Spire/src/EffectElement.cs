/*
 * Exposes an XML element of a presentation document as typed properties. Each property reads or
 * writes one attribute through helpers inherited from the base element class, converting to and
 * from text, lengths, doubles, booleans, colors, suffixed integers or enums. Enum properties
 * convert through IndexedNames tables that the static constructor builds once, along with the
 * attribute qualifiers passed to the helper calls. An EffectTiming object held in Behavior is
 * rebuilt from the element after its descendants are processed. It is then handed the element
 * again before child elements are processed, so timing data flows both out of and back into the
 * XML.
 */
using System;
using System.Xml;
using System.Drawing;
using Spire.Presentation.Collections;

internal class EffectElement : PresentationXmlElement2
{
    #region 变量

    /// <summary>
    /// Name tables for the enum-valued properties. The getter and the setter of a property pass the
    /// same table, so reading and writing convert through one mapping. Being static and readonly,
    /// they are shared by every instance and cannot be replaced once the static constructor has
    /// run.
    /// </summary>
    internal static readonly IndexedNames DirectionValues;
    internal static readonly IndexedNames CategoryValues;
    internal static readonly IndexedNames TriggerValues;
    internal static readonly IndexedNames ModeValues;
    internal static readonly IndexedNames KindValues;
    internal static readonly IndexedNames ClassValues;

    /// <summary>
    /// Qualifiers passed as the second argument of the property helper calls. Most properties use
    /// AttributeName; Speed, Tint and Scale use ValueAttribute; Start, End, Offset, Delay and Rate
    /// use StartAttribute.
    /// </summary>
    internal static readonly string AttributeName;
    internal static readonly string ValueAttribute;
    internal static readonly string StartAttribute;
    internal static readonly string ExtraAttribute;

    /// <summary>
    /// The constructor gives this an empty EffectTiming, so it is not null before processing unless
    /// a caller assigns null through the Timing setter.
    /// </summary>
    protected EffectTiming Behavior;


    #endregion

    #region 构造函数

    /// <summary>
    /// Passes prefix, local name, namespace URI and owning document straight to the base, then
    /// starts with a default EffectTiming that ProcessDescendants replaces when it runs.
    /// </summary>
    public EffectElement(string prefix, string name, string nsUri, XmlDocument doc) : base(prefix, name, nsUri, doc)
    {
        this.Behavior = new EffectTiming();
    }

    #endregion

    #region 方法

    internal override void ProcessDescendants()
    {
        // The base pass runs first so that the EffectTiming built on the next line receives the
        // element after its descendants are processed; swapping the two lines would hand the
        // constructor the element before that pass.
        base.ProcessDescendants();
        // A fresh object replaces whatever timing was held before, including one assigned through
        // the Timing setter, so such assignments do not survive this call.
        Behavior = new EffectTiming(this);
    }
    internal override void ProcessChildElements()
    {
        // The current timing object, whether built in ProcessDescendants or assigned through
        // Timing, is given the element before the base processes the children, so its work on the
        // element happens ahead of that pass.
        Behavior.mdd(this);
        base.ProcessChildElements();
    }
    #endregion 

    #region 属性
    /// <summary>
    /// Returns the held object itself, so changes made to it are what the next ProcessChildElements
    /// call passes the element to; assigning a new one lasts until ProcessDescendants runs again.
    /// </summary>
    public EffectTiming Timing
    {
        get { return Behavior; }
        set { Behavior = value; }
    }

    /// <summary>
    /// The getter converts the attribute through ClassValues and casts the result to EffectClass,
    /// passing 2 as the default. The setter casts the enum back to int and converts it through the
    /// same table.
    /// </summary>
    public EffectClass Class
    {
        get { return (EffectClass)GetConvertedIntAttribute(ClassValues, 
            AnimationEffectCollection.b("", 14), AttributeName, 2
            ); }
        set { SetConvertedIntAttribute(ClassValues, AnimationEffectCollection.b("", 9), AttributeName, (int)value); }
    }

    /// <summary>
    /// String properties return and store the attribute text as is, with no conversion and no
    /// default argument.
    /// </summary>
    public string Preset
    {
        get { return GetAttribute(AnimationEffectCollection.b("", 17), AttributeName); }
        set { SetAttribute(AnimationEffectCollection.b("", 2), AttributeName, value); }
    }

    public string Filter
    {
        get { return GetAttribute(AnimationEffectCollection.b("", 1), AttributeName); }
        set { SetAttribute(AnimationEffectCollection.b("", 7), AttributeName, value); }
    }

    /// <summary>
    /// Reads a length with double.NaN as the default argument. Test the result with double.IsNaN,
    /// because NaN compares unequal to everything under ==, itself included.
    /// </summary>
    public double Speed
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 5), ValueAttribute, 
            double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 14), ValueAttribute, value); }
    }

    /// <summary>
    /// ColorTranslator.FromWin32(0) is opaque black, since a zero Win32 color value has red, green
    /// and blue all at 0. Highlight and Fill use the same default.
    /// </summary>
    public Color Tint
    {
        get { return GetColorAttribute(AnimationEffectCollection.b("", 17), ValueAttribute, ColorTranslator.FromWin32(0)); }
        set { SetColorAttribute(AnimationEffectCollection.b("", 4), ValueAttribute, value); }
    }

    public string Target
    {
        get { return GetAttribute(AnimationEffectCollection.b("", 12), AttributeName); }
        set { SetAttribute(AnimationEffectCollection.b("", 9), AttributeName, value); }
    }

    public string Source
    {
        get { return GetAttribute(AnimationEffectCollection.b("", 5), AttributeName); }
        set { SetAttribute(AnimationEffectCollection.b("", 12), AttributeName, value); }
    }

    /// <summary>
    /// Amount, Duration and Pause share a default of 0.3, while Weight defaults to 0.
    /// </summary>
    public double Amount
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 5), AttributeName, 0.3); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 12), AttributeName, value); }
    }

    public double Weight
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 18), AttributeName, 0); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 3), AttributeName, value); }
    }

    /// <summary>
    /// Every boolean property here passes false as the default.
    /// </summary>
    public bool Enabled
    {
        get { return GetBoolAttribute(AnimationEffectCollection.b("", 16), AttributeName, false); }
        set { SetBoolAttribute(AnimationEffectCollection.b("", 18), AttributeName, value); }
    }

    public bool Reversed
    {
        get { return GetBoolAttribute(AnimationEffectCollection.b("", 13), AttributeName, false); }
        set { SetBoolAttribute(AnimationEffectCollection.b("", 12), AttributeName, value); }
    }

    public bool Repeat
    {
        get { return GetBoolAttribute(AnimationEffectCollection.b("", 4), AttributeName, false); }
        set { SetBoolAttribute(AnimationEffectCollection.b("", 6), AttributeName, value); }
    }

    public bool Loop
    {
        get { return GetBoolAttribute(AnimationEffectCollection.b("", 14), AttributeName, false); }
        set { SetBoolAttribute(AnimationEffectCollection.b("", 7), AttributeName, value); }
    }

    /// <summary>
    /// Unlike the length properties, Scale goes through the plain double helpers, still with NaN as
    /// the default.
    /// </summary>
    public double Scale
    {
        get { return GetDoubleAttribute(AnimationEffectCollection.b("", 7), ValueAttribute, 
            double.NaN); }
        set { SetDoubleAttribute(AnimationEffectCollection.b("", 2), ValueAttribute, value); }
    }

    /// <summary>
    /// Converts through KindValues, the six-entry table, and casts to EffectKind8 with 4 as the
    /// default.
    /// </summary>
    public EffectKind8 Kind
    {
        get { return (EffectKind8)GetConvertedIntAttribute(KindValues, 
            AnimationEffectCollection.b("", 3), AttributeName, 4
            ); }
        set { SetConvertedIntAttribute(KindValues, AnimationEffectCollection.b("", 18), AttributeName, (int)value); }
    }

    /// <summary>
    /// Start, End, Offset, Delay and Rate all pass StartAttribute as the qualifier and NaN as the
    /// default.
    /// </summary>
    public double Start
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 0), StartAttribute, double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 1), StartAttribute, value); }
    }

    public double End
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 10), StartAttribute, double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 1), StartAttribute, value); }
    }

    public double Offset
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 3), StartAttribute, double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 19), StartAttribute, value); }
    }

    public double Delay
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 17), StartAttribute, double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 7), StartAttribute, value); }
    }

    public double Rate
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 14), StartAttribute, double.NaN); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 6), StartAttribute, value); }
    }

    public Color Highlight
    {
        get { return GetColorAttribute(AnimationEffectCollection.b("", 2), AttributeName, ColorTranslator.FromWin32(0)); }
        set { SetColorAttribute(AnimationEffectCollection.b("", 3), AttributeName, value); }
    }

    public EffectMode Mode
    {
        // ModeValues has two entries, and the getter passes 1 as the default.
        get { return (EffectMode)GetConvertedIntAttribute(ModeValues, 
            AnimationEffectCollection.b("", 15), AttributeName, 1
            ); }
        set { SetConvertedIntAttribute(ModeValues, AnimationEffectCollection.b("", 11), AttributeName, (int)value); }
    }

    public double Duration
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 18), AttributeName, 0.3); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 15), AttributeName, value); }
    }

    public double Pause
    {
        get { return GetLengthAttribute(AnimationEffectCollection.b("", 2), AttributeName, 0.3); }
        set { SetLengthAttribute(AnimationEffectCollection.b("", 17), AttributeName, value); }
    }

    public Color Fill
    {
        get { return GetColorAttribute(AnimationEffectCollection.b("", 5), AttributeName, ColorTranslator.FromWin32(0)); }
        set { SetColorAttribute(AnimationEffectCollection.b("", 6), AttributeName, value); }
    }

    /// <summary>
    /// The integer properties use the suffixed-int helpers with 0 as the default, except Count.
    /// </summary>
    public int Index
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 13), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 13), AttributeName, value); }
    }

    public AnchorSide Category
    {
        // Stored through CategoryValues but returned cast to AnchorSide, with 4 passed as the
        // default.
        get { return (AnchorSide)GetConvertedIntAttribute(CategoryValues, 
            AnimationEffectCollection.b("", 1), AttributeName, 4
            ); }
        set { SetConvertedIntAttribute(CategoryValues, AnimationEffectCollection.b("", 1), AttributeName, (int)value); }
    }

    public EffectTrigger Trigger
    {
        // Converts through TriggerValues with 1 as the default.
        get { return (EffectTrigger)GetConvertedIntAttribute(TriggerValues, 
            AnimationEffectCollection.b("", 8), AttributeName, 1
            ); }
        set { SetConvertedIntAttribute(TriggerValues, AnimationEffectCollection.b("", 2), AttributeName, (int)value); }
    }

    public EffectDirection Direction
    {
        // Converts through the four-entry DirectionValues with 3 as the default.
        get { return (EffectDirection)GetConvertedIntAttribute(DirectionValues, 
            AnimationEffectCollection.b("", 4), AttributeName, 3);
        }
        set { SetConvertedIntAttribute(DirectionValues, AnimationEffectCollection.b("", 11), AttributeName, (int)value); }
    }

    public bool Visible
    {
        get { return GetBoolAttribute(AnimationEffectCollection.b("", 8), AttributeName, false); }
        set { SetBoolAttribute(AnimationEffectCollection.b("", 13), AttributeName, value); }
    }

    public int Order
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 0), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 3), AttributeName, value); }
    }

    public int Level
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 11), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 19), AttributeName, value); }
    }

    /// <summary>
    /// The only integer property whose default is not 0: a missing value reads as 100.
    /// </summary>
    public int Count
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 4), AttributeName, 100); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 11), AttributeName, value); }
    }

    public int Steps
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 19), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 3), AttributeName, value); }
    }

    public int Limit
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 9), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 6), AttributeName, value); }
    }

    public int Priority
    {
        get { return GetSuffixedIntAttribute(AnimationEffectCollection.b("", 15), AttributeName, 0); }
        set { SetSuffixedIntAttribute(AnimationEffectCollection.b("", 11), AttributeName, value); }
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// The runtime runs this once, before the first instance is created or any static member is
    /// accessed. The tables and qualifiers are therefore set before any property getter or setter
    /// uses them.
    /// </summary>
    static EffectElement()
    {
        // Table sizes differ: four entries each for direction, category and trigger, two for mode,
        // six for kind and three for class.
        DirectionValues = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });
        CategoryValues = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });
        TriggerValues = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });
        ModeValues = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });
        KindValues = new IndexedNames(new string[]
        {
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });
        ClassValues = new IndexedNames(new string[]  
        {
            AnimationEffectCollection.b("", 8), 
            AnimationEffectCollection.b("", 8),
            AnimationEffectCollection.b("", 8)
        });

        AttributeName = AnimationEffectCollection.b("", 8);
        ValueAttribute = AnimationEffectCollection.b("", 8);
        StartAttribute = AnimationEffectCollection.b("", 8);
        ExtraAttribute = AnimationEffectCollection.b("", 8);

    }
    #endregion
}
