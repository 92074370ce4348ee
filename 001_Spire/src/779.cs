/*
 * Moves values between ElementNode attributes and in-memory objects. ParagraphSpacing2 reads three
 * float spacings, a unit, a reference string, an alignment and a property, and writes them back in
 * the same order. ElementCollection builds one ChildElement per child node returned by dck and
 * writes each one into a new child node. RenderOptions holds rendering settings that can be
 * shallow-copied.
 */
using System;
using System.Collections;
using System.Xml;

internal class ParagraphSpacing2 : ElementBase2
{
	/// <summary>
	/// NaN stands for the text "none" and PositiveInfinity for "infinity"; any other value is
	/// stored as a number. MinSpacing and MaxSpacing follow the same convention.
	/// </summary>
	internal float Spacing;
	internal Level2 Unit;
	internal AlignmentKind Alignment;
	internal ShapeProperty Property;
	/// <summary>
	/// Built once in the static constructor and shared by all instances; the enum fields are cast
	/// from and to the int values looked up through these tables.
	/// </summary>
	private static readonly NamedIndexList AlignmentNames;
	private static readonly NamedIndexList PropertyNames;
	private static readonly NamedIndexList UnitNames;

	internal float MinSpacing = float.NaN;
	internal float MaxSpacing = float.NaN;
	internal string Reference = "";
	internal ParagraphSpacing2(ElementNode node)
	{
		ReadAttributes(node);
	}
	internal override void ReadAttributes(ElementNode node)
	{
		var value = node.dcg("spr11", "", "spr11");
		value = value.ToLower();
		switch (value)
		{
			case "none":
				Spacing = float.NaN;
				break;
			case "infinity":
				Spacing = float.PositiveInfinity;
				break;
			default:
				Spacing = (float)System.Xml.XmlConvert.ToDouble(value);
				break;
		}
		value = node.dcg("spr11", "", "spr11");
		value = value.ToLower();
		switch (value)
		{
			case "none":
				MinSpacing = float.NaN;
				break;
			case "infinity":
				MinSpacing = float.PositiveInfinity;
				break;
			default:
				MinSpacing = (float)System.Xml.XmlConvert.ToDouble(value);
				break;
		}
		value = node.dcg("spr11", "", "spr11");
		value = value.ToLower();
		switch (value)
		{
			case "none":
				MaxSpacing = float.NaN;
				break;
			case "infinity":
				MaxSpacing = float.PositiveInfinity;
				break;
			default:
				MaxSpacing = (float)System.Xml.XmlConvert.ToDouble(value);
				break;
		}
		Unit = (Level2)node.dcg(UnitNames, "", "", -1);
		Reference = node.dcg("", "", "");
		Alignment = (AlignmentKind)node.dcg(AlignmentNames, "", "", -1);
		Property = (ShapeProperty)node.dcg(PropertyNames, "", "", -1);
	}

	internal override void WriteAttributes(ElementNode node)
	{
		// Mirrors ReadAttributes: NaN is written as "none" and positive infinity as "infinity", so
		// both values come back unchanged on a later read. A finite value such as 12.5 goes
		// through the numeric dcg overload instead.
		if (float.IsNaN(Spacing)) node.SetAttribute("spr11", "none");
		else if (float.IsPositiveInfinity(Spacing)) node.SetAttribute("spr11", "infinity");
		else node.dcg("spr11", "", Spacing, float.NaN);
		if (float.IsNaN(MinSpacing)) node.SetAttribute("spr11", "none");
		else if (float.IsPositiveInfinity(MinSpacing)) node.SetAttribute("spr11", "infinity");
		else node.dcg("spr11", "", MinSpacing, float.NaN);
		if (float.IsNaN(MaxSpacing)) node.SetAttribute("spr11", "none");
		else if (float.IsPositiveInfinity(MaxSpacing)) node.SetAttribute("spr11", "infinity");
		else node.dcg("spr11", "", MaxSpacing, float.NaN);

		node.dcg(UnitNames, "spr11", "", (int)Unit, -1);
		node.dcg("spr11", "", Reference, "");
		node.dcg(AlignmentNames, "spr11", "", (int)Alignment, -1);
		node.dcg(PropertyNames, "spr11", "", (int)Property, -1);
	}
	static ParagraphSpacing2()
	{
		AlignmentNames = new NamedIndexList(new string[] { "spr287", "spr391", "spr303", "spr383", "spr403", "spr352", "spr299", "spr398", "spr323", "spr291" });
		PropertyNames = new NamedIndexList(new string[] { "spr287", "spr391", "spr303", "spr383", "spr403", "spr352", "spr299", "spr398", "spr323", "spr349", "spr240", "spr408", "spr300", "spr397", "spr242", "spr400", "spr315", "spr321", "spr395", "spr329", "spr256", "spr302", "spr358", "spr392", "spr277", "spr357", "spr283", "spr401", "spr380", "spr319", "spr366", "spr257", "spr341", "spr245", "spr295", "spr384", "spr288", "spr241", "spr331", "spr281", "spr374", "spr274", "spr254", "spr361", "spr310", "spr339", "spr246", "spr285", "spr237", "spr250", "spr364", "spr342", "spr260", "spr307", "spr244", "spr337", "spr252", "spr248", "spr238", "spr255", "spr297", "", "", "" });
		UnitNames = new NamedIndexList(new string[] { "spr287", "spr391", "spr303" });
	}
}
internal class ElementCollection : ElementBase2, IEnumerable
{
	private readonly ArrayList items = new ArrayList();

	internal ElementCollection()
	{
		edc = "spr304";
	}

	internal override void ReadAttributes(ElementNode node)
	{
		ElementNode[] children = node.dck("spr288", "spr288");
		// Clearing before the empty check means a node with no matching children leaves the
		// collection empty instead of keeping earlier items.
		items.Clear();
		if (children.Length == 0)
		{
			return;
		}

		foreach (var childNode in children)
		{
			items.Add(new ChildElement(childNode));
		}
	}

	internal override void WriteAttributes(ElementNode node)
	{
		if (Count == 0) return;
		// Each child gets its own freshly created node from dch and writes its attributes into it,
		// in list order.
		foreach (ChildElement child in this)
		{
			var childNode = node.dch("spr292", "spr292");
			child.WriteAttributes(childNode);
		}
	}

	public int Count
	{
		get { return items.Count; }
	}

	public ChildElement this[int index]
	{
		get { return (ChildElement)items[index]; }
	}

	/// <summary>
	/// Returns the index the element was stored at, as ArrayList.Add does.
	/// </summary>
	internal int Add(ChildElement element)
	{
		return items.Add(element);
	}

	internal void Clear()
	{
		items.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
internal class RenderOptions : ICloneable
{
	public bool IsEnabled;
	public bool IsHidden;
	public ISlideResolver SlideResolver;
	/// <summary>
	/// These defaults apply until a caller changes them: 3,000,000 for MaxPixelCount, 85 for
	/// Quality and 96 for DpiScale.
	/// </summary>
	public float MaxPixelCount = 3000000f;
	public byte Quality = 85;
	public float DpiScale = 96f;

	#region ICloneable Members

	/// <summary>
	/// MemberwiseClone copies fields shallowly, so the clone shares the same SlideResolver instance
	/// while the flag and numeric fields are independent copies.
	/// </summary>
	object ICloneable.Clone()
	{
		return MemberwiseClone();
	}
	#endregion
}
