internal partial class FlagElementHandler
{
	/// <summary>
	/// Starts as true, and LoadFlag also falls back to true when the attribute is missing, so a
	/// fresh handler and an element without the attribute give the same value.
	/// </summary>
	internal bool flag = true;

	internal static string flagElementName;

	internal void LoadFlag(ElementNode reader)
	{
		int num = 15;
		reader = reader.FindChild(flagElementName, reader.NamespaceURI);
		flag = reader.GetAttributeOrDefault(Spire.Presentation.Collections.AnimationEffectCollection.b("!6H2&nSs\f", num), "", true);
	}

	internal void SaveFlag(ElementNode writer)
	{
		int num = 10;
		writer = writer.AppendChild(flagElementName, writer.NamespaceURI);
		writer.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", num), "", flag, true);
	}

	public FlagElementHandler()
	{
	}

	/// <summary>
	/// Sets the element name once for all instances, and LoadFlag and SaveFlag both use it to find
	/// or append the child.
	/// </summary>
	static FlagElementHandler()
	{
		int num = 16;
		flagElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("F.nzF5⹣Xﲬ\u0088\uf720獶Xᙿہꆽ|럶-\uf3b62", num);
	}
}
