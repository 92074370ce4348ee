/*
 * Element node tagged "prstGeom". After base setup, Initialize creates an "a" child in namespace
 * "a" and a ChildNameElement.bep child beneath it. FindChildByName walks the same two levels with
 * bbg.
 */
using System.Xml;

internal class ShapeElement2 : ElementNode
{
	internal static readonly string SlotTag;

	public ShapeElement2(string A_0, string A_1, string A_2, XmlDocument A_3)
		: base(A_0, A_1, A_2, A_3)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public SlotChildElement GetSlotChild()
	{
		return (SlotChildElement)bbg(SlotChildElement.lpp, NamespaceURI);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public ChildNameElement FindChildByName()
	{
		string text = "a";
		ElementNode obj = bbg("a", text);
		// Only the first level is checked here: a missing "a" child returns null, while a missing
		// inner child passes through the cast as null.
		if (obj != null)
		{
			return (ChildNameElement)obj.bbg(ChildNameElement.bep, text);
		}
		return null;
	}

	internal override void Initialize()
	{
		base.Initialize();
		string text = "a";
		ElementNode obj = __n7902699be42c8a8e46fbbb45("a", text);
		obj.__n7902699be42c8a8e46fbbb45(ChildNameElement.bep, text);
	}

	static ShapeElement2()
	{
		SlotTag = "prstGeom";
	}
}
