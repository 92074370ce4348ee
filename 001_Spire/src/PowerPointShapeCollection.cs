/// <summary>
/// Holds one boolean flag, true by default, and moves it between an ElementNode and this object.
/// ReadFlag passes AttributeName and the node's namespace to a helper on the node, then reads the
/// value under "val"; WriteFlag takes the same steps in the other direction.
/// </summary>
internal class FlagAttributeCodec
{
	internal static string AttributeName;
	internal void ReadFlag(ElementNode node)
	{
		node = node.bbg(AttributeName, node.NamespaceURI);
		flag = node.__nd4735e3a265e16eee03f5971("val", "", true);
	}
	internal void WriteFlag(ElementNode node)
	{
		node = node.__n7902699be42c8a8e46fbbb45(AttributeName, node.NamespaceURI);
		node.bbg("val", "", flag, true);
	}
	internal bool flag = true;
	static FlagAttributeCodec()
	{
		AttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 2);
	}
}

/// <summary>
/// Has the same read and write shape as FlagAttributeCodec, but with its own attribute name and
/// attribute strings.
/// </summary>
internal class ValueAttributeCodec
{
	internal static string AttributeName;
	internal void ReadValue(ElementNode node)
	{
		node = node.bbg(AttributeName, node.NamespaceURI);
		value = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 17), "", true);
	}
	internal void WriteValue(ElementNode node)
	{
		node = node.__n7902699be42c8a8e46fbbb45(AttributeName, node.NamespaceURI);
		node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 8), "", value);
	}
	internal bool value = true;
	static ValueAttributeCodec()
	{
		AttributeName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
	}
}
