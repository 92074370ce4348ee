/*
 * Loads an element's attributes through LoadFromXml and keeps the one child element found on read,
 * then saves attributes through SaveToXml and appends that child on write.
 */
using Spire.Presentation.Collections;

internal class ChildElementSerializer : EffectBase
{
	internal ElementNode childElement;

	internal ChildElementSerializer()
	{
	}

	internal override void WriteElement(ElementNode element)
	{
		LoadFromXml(element, AnimationEffectCollection.b("", 2), element.NamespaceURI);
		childElement = element.bbg(AnimationEffectCollection.b("", 2), element.NamespaceURI);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
	{
		SaveToXml(element, AnimationEffectCollection.b("", 5), element.NamespaceURI);
		// A serializer whose read step found no child, or that was never read, writes attributes
		// only.
		if (childElement != null)
		{
			element.AppendChild(childElement);
		}
	}
}
