/*
 * Keeps one boolean flag, true by default, stored in an attribute of a child named attributeName
 * in the element's own namespace: ReadFlag loads it, WriteFlag adds the child and writes it.
 */
using Spire.Presentation.Collections;

internal class 	BoolAttributeHandler
{
	internal static string attributeName;
	internal bool flag = true;

	//constructor
	static BoolAttributeHandler()
	{ //initialization
		attributeName = "animEffect";
	}

	internal void ReadFlag(ElementNode el)
	{
		el = el.GetChild(attributeName, el.NamespaceURI);
		// Passes true as the fallback, matching the field's initial value.
		flag = el.GetBoolAttribute(AnimationEffectCollection.b("", 2), "", true);
	}

	internal void WriteFlag(ElementNode el)
	{
		el = el.AddChild(attributeName, el.NamespaceURI);
		el.SetBoolAttribute(AnimationEffectCollection.b("", 3), "", flag, true);
	}
}
