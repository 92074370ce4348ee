/*
 * Holds a string Id, a string Kind and an int Index taken from an ElementNode. WriteTo reads them
 * from the node, and __n5feceb66ffc86f38d952786c passes them back to a node; each method finishes
 * with the matching base class call.
 */
using System;
using System.Drawing.Imaging;

using Spire.Presentation.Collections;

internal class ExtensionEntry : EffectSerializerBase
{
	internal string Id;
	internal string Kind;
	internal int Index;

	internal ExtensionEntry(ElementNode node)
	{
		int key = 17;
		Id = AnimationEffectCollection.b("", key);
		Kind = AnimationEffectCollection.b("", key);

		WriteTo(node);
	}

	internal override void WriteTo(ElementNode node)
	{
		int key = 8;
		Id = node.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", key), "", AnimationEffectCollection.b("", key));
		Kind = node.GetAttribute(AnimationEffectCollection.b("", key), "");
		// Index falls back to 0, the same value the write side passes as its default.
		Index = node.bbi(AnimationEffectCollection.b("", key), "", 0);

		base.WriteTo(node);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode node)
	{
		int key = 7;
		node.bbg(AnimationEffectCollection.b("", key), "", Id, AnimationEffectCollection.b("", key));
		node.bbi(AnimationEffectCollection.b("", key), "", Kind);
		node.bbg(AnimationEffectCollection.b("", key), "", Index, 0);

		base.__n5feceb66ffc86f38d952786c(node);
	}
}
