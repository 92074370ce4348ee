/*
 * Reads and writes a BarDirection value, stored as a name-mapped attribute on a single child
 * element and translated through the two-entry valueAttributeKeys table. valueKind starts as
 * Column, so writing without an earlier read emits that default.
 */
using Spire.Presentation.Collections;

internal class ChartValueSerializer
{
	internal static string valueNodeName;

	internal static readonly NamedIndexList valueAttributeKeys;

	internal void ReadValue(ElementNode node)
	{
		node = node.bbg(valueNodeName, node.NamespaceURI);
		// The last argument, 1, is the value used when the attribute is missing, cast to
		// BarDirection.
		valueKind = (BarDirection)node.bbg(valueAttributeKeys, AnimationEffectCollection.b("", 6), "", 1);
	}

	internal void WriteValue(ElementNode node)
	{
		node = node.__n7902699be42c8a8e46fbbb45(valueNodeName, node.NamespaceURI);
		node.bbi(valueAttributeKeys, AnimationEffectCollection.b("", 16), "", (int)valueKind);
	}

	internal BarDirection valueKind = BarDirection.Column;

	public ChartValueSerializer()
	{
	}

	static ChartValueSerializer()
	{
		string[] keys;
		valueNodeName = AnimationEffectCollection.b("", 0);
		keys = new string[2];
		keys[0] = AnimationEffectCollection.b("", 0);
		keys[1] = AnimationEffectCollection.b("", 0);
		valueAttributeKeys = new NamedIndexList(keys);
	}
}
