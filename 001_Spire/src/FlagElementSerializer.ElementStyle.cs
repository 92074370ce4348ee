/*
 * Round-trips one boolean: read loads the base attributes, then reads the flag with false as its
 * default; write saves the base attributes, then writes the flag back.
 */
using Spire.Presentation.Collections;

internal partial class FlagElementSerializer : ElementStyle
{
	private bool flag;

	internal FlagElementSerializer()
	{
	}

	internal override void WriteElement(ElementNode element)
	{
		LoadAttributes(element, AnimationEffectCollection.b("", 3), element.NamespaceURI);
		flag = element.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 3), "", false);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
	{
		SaveAttributes(element, AnimationEffectCollection.b("", 13), element.NamespaceURI);
		element.bbg(AnimationEffectCollection.b("", 13), "", flag, false);
	}
}
