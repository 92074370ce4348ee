/*
 * Element node tagged "xfrm" that offers typed accessors over its children. Each getter passes a
 * child tag and this element's namespace to bbg and casts the result, so a child of another type
 * makes the cast throw. HasLeafChild counts any nonzero result of bbi as true, and SetEnabled
 * passes the flag as 1 or 0.
 */
using System.Xml;

internal class LayoutElement2 : ElementNode
{
	internal static readonly string ElementTag;

	public LayoutElement2(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ShapeChildElement GetPrimaryChild()
	{
		return (ShapeChildElement)bbg(ShapeChildElement.lpl, NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ExtensionElement GetSecondaryChild()
	{
		return (ExtensionElement)bbg(ExtensionElement.rjc, NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public AnimationEffectBuilder GetLeafChild()
	{
		return (AnimationEffectBuilder)bbg("", NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool HasLeafChild()
	{
		return bbi("", "", 0) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool A_0)
	{
		bbg("", "", A_0 ? 1 : 0, 0);
	}

	static LayoutElement2()
	{
		ElementTag = "xfrm";
	}
}
