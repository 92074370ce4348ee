/// <summary>
/// Time node built from XML: WriteElement passes the element, a fixed name and the element's own
/// namespace to bik, and the save path passes the same kind of arguments to bil.
/// </summary>
internal class TimeNodeElement : AnimationTimingNode
{
	internal TimeNodeElement()
	{
	}

	internal override void WriteElement(ElementNode element)
	{
		int key = 6;
		bik(element, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode element)
	{
		int key = 3;
		bil(element, Spire.Presentation.Collections.AnimationEffectCollection.b("", key), element.NamespaceURI);
	}
}
