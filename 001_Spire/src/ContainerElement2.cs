/*
 * Wraps a presentation element whose child content is held in three helper objects, and maps its
 * attributes to typed properties. The constructor gives each helper an empty instance.
 * ProcessDescendants replaces them with instances built from this element after the base step
 * runs. ProcessChildElements has each helper write into this element before the base step runs.
 * Int properties fall back to -1 and string properties to an empty string. Kind is converted
 * through the kindNames table, and Matrix through named values keyed by the name field.
 */
using System.Xml;
using System;

using Spire.Presentation.Collections;

internal class ContainerElement2 : PresentationXmlElement2
{
	/// <summary>
	/// Four-entry table that Kind uses to convert between the attribute text and the integer behind
	/// BulletStyle2.
	/// </summary>
	internal static readonly IndexedNames kindNames;
	protected AnimationXmlState timingChildren;
	protected BoundsRecord behaviorChildren;
	protected RectangleAttributes conditionChildren;
	internal static readonly string nameKey;
	/// <summary>
	/// Key passed to the named-value parse and set calls behind Matrix; it is assigned once in the
	/// constructor.
	/// </summary>
	protected string name;

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
		// Passing this builds each helper from the current element, discarding the empty instances
		// made in the constructor.
		timingChildren = new AnimationXmlState(this);
		behaviorChildren = new BoundsRecord(this);
		conditionChildren = new RectangleAttributes(this);
	}

	internal override void ProcessChildElements()
	{
		// The helpers are saved in this order, timing, then behavior, then condition, and all
		// before the base processing.
		timingChildren.Save(this);
		behaviorChildren.SaveBounds(this);
		conditionChildren.SaveTo(this);
		base.ProcessChildElements();
	}

	//constructor
	public ContainerElement2(string prefix,string localName,string namespaceURI, System.Xml.XmlDocument doc) : base (prefix, localName, namespaceURI, doc)
	{
		name = AnimationEffectCollection.b("", 8);
		timingChildren = new AnimationXmlState();
		behaviorChildren = new BoundsRecord();
		conditionChildren = new RectangleAttributes();
	}

	public AnimationXmlState TimingChildren
	{
		get { return timingChildren; }
		set { timingChildren = value; }
	}

	public BoundsRecord BehaviorChildren
	{
		get { return behaviorChildren; }
		set { behaviorChildren = value; }
	}

	public RectangleAttributes ConditionChildren
	{
		get { return conditionChildren; }
		set { conditionChildren = value; }
	}

	public object[,] Matrix
	{
		// Parses named values into a two-dimensional object array, using the name field as key and
		// an empty string as the last argument.
		get { return ParseNamedValues(AnimationEffectCollection.b("", 10), name, ""); }
		set { SetNamedValues(AnimationEffectCollection.b("", 16), name, value); }
	}

	public int Index
	{
		// When the attribute cannot be read, the getter returns -1, so callers can tell an unset
		// index from 0.
		get { return GetIntAttribute(AnimationEffectCollection.b("", 18), this.NamespaceURI, -1); }
		set { SetIntAttribute(AnimationEffectCollection.b("", 14), this.NamespaceURI, value); }
	}

	public string Tag
	{
		get { return GetStringAttribute(AnimationEffectCollection.b("", 12), this.NamespaceURI, ""); }
		set { SetAttribute(AnimationEffectCollection.b("", 18), this.NamespaceURI, value); }
	}

	public int Order
	{
		get { return GetIntAttribute(AnimationEffectCollection.b("", 14), this.NamespaceURI, -1); }
		set { SetIntAttribute(AnimationEffectCollection.b("", 12), this.NamespaceURI, value); }
	}

	public string Mode
	{
		get { return GetStringAttribute(AnimationEffectCollection.b("", 0), this.NamespaceURI, ""); }
		set { SetAttribute(AnimationEffectCollection.b("", 5), this.NamespaceURI, value); }
	}

	public string Path
	{
		get { return GetStringAttribute(AnimationEffectCollection.b("", 18), this.NamespaceURI, ""); }
		set { SetAttribute(AnimationEffectCollection.b("", 9), this.NamespaceURI, value); }
	}

	public BulletStyle2 Kind
	{
		// The stored text is mapped to an int through kindNames with 0 as fallback, then cast to
		// BulletStyle2.
		get { return (BulletStyle2)GetConvertedIntAttribute(kindNames, AnimationEffectCollection.b("", 15), this.NamespaceURI, 0); }
		set { SetConvertedIntAttribute(kindNames, AnimationEffectCollection.b("", 6), this.NamespaceURI, (int)value); }
	}

	static ContainerElement2()
	{
		// The static constructor fills the table once, before any instance or static member is
		// used.
		string[] names = new string[4];
		names[0] = AnimationEffectCollection.b("", 16);
		names[1] = AnimationEffectCollection.b("", 16);
		names[2] = AnimationEffectCollection.b("", 16);
		names[3] = AnimationEffectCollection.b("", 16);
		kindNames = new IndexedNames(names);
		nameKey = AnimationEffectCollection.b("", 16);
	}
}
