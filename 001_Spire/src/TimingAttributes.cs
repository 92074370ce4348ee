/// <summary>
/// Holds an Enabled flag, true by default, kept on a child element whose name is the static
/// AttributeName set once by the static constructor. LoadEnabled reads the flag from the child that
/// bbg finds, passing true as the last argument. SaveEnabled writes it through the child returned
/// by __n7902699be42c8a8e46fbbb45.
/// </summary>
internal class TimingAttributes
{
	internal static string AttributeName;

	internal static string OptionElementName { get { return AttributeName; } }

	internal bool Enabled = true;

	internal void LoadEnabled(ElementNode element)
	{
		int key = 16;
		element = element.bbg(AttributeName, element.NamespaceURI);
		Enabled = element.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", true);
	}

	internal void SaveEnabled(ElementNode element)
	{
		int key = 15;
		element = element.__n7902699be42c8a8e46fbbb45(AttributeName, element.NamespaceURI);
		element.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", key), "", Enabled);
	}

	static TimingAttributes()
	{
		int key = 5;
		AttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", key);
	}
}
