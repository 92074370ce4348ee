/// <summary>
/// Carries one flag between an element node and the Enabled field. WriteTo reads the flag from the
/// node with false as its default, the other override passes Enabled back to the node, and each
/// then calls the base class.
/// </summary>
internal class BoolAttributeNode : EffectSerializerBase {

	internal bool Enabled;

	internal override void WriteTo(ElementNode node) {
		this.Enabled = node.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), "", false);
		base.WriteTo(node);
	}


	internal override void __n5feceb66ffc86f38d952786c(ElementNode node) {
		node.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), "", this.Enabled, false);
		base.__n5feceb66ffc86f38d952786c(node);
	}
}
