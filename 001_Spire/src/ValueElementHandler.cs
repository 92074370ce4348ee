/// <summary>
/// Loads and saves one int attribute on a child element whose name the static constructor sets once
/// for all instances. LoadValue stores 0 when the attribute is missing, and SaveValue always
/// appends a new child that carries the current value.
/// </summary>
internal class ValueElementHandler
{
	internal int value;

	internal static string valueElementName;

	internal void LoadValue(ElementNode reader)
	{
		int num = 18;
		reader = reader.FindChild(valueElementName, reader.NamespaceURI);
		value = reader.GetAttributeInt32OrDefault(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), "", 0);
	}

	internal void SaveValue(ElementNode writer)
	{
		int num = 4;
		writer = writer.AppendChild(valueElementName, writer.NamespaceURI);
		writer.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), "", value);
	}

	public ValueElementHandler()
	{
	}

	static ValueElementHandler()
	{
		int num = 2;
		valueElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", num);
	}
}
