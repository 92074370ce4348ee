/// <summary>
/// Holds an integer, 100 by default, kept in the "by" attribute of a child named attributeName:
/// ReadValue loads it with 100 as fallback, WriteValue adds the child and writes it.
/// </summary>
internal class 	IntAttributeHandler
{
	internal static string attributeName;
	internal int gfxData = 100;

	//constructor
	static IntAttributeHandler()
	{ //initialization
		attributeName = "animate";
	}

	internal void ReadValue(ElementNode el)
	{
		el = el.GetChild(attributeName, el.NamespaceURI);
		//parse the attribute
		gfxData = el.GetIntAttribute("by", "", 100);
	}

	internal void WriteValue(ElementNode el)
	{
		el = el.AddChild(attributeName, el.NamespaceURI);
		//create attribute by....
		el.SetIntAttribute("by", "", gfxData);
	}
}
