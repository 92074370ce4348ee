/// <summary>
/// Holds two text values for an effect and moves them between its fields and an ElementNode: one
/// override assigns both fields from values returned by the node, the other passes both fields to
/// the node, and each handles this class's fields before calling the base class.
/// </summary>
internal class TextEffectData : EffectSerializerBase
{
	internal string PrimaryText;

	internal string SecondaryText;

	internal override void WriteTo(ElementNode A_0)
	{
		int int6 = 15;
		PrimaryText = A_0.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6), "\0", Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6));
		SecondaryText = A_0.__nd4735e3a265e16eee03f5971(Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6), "\0", "\0\0\0");
		// The base class is called after both fields are assigned, the same order the other
		// override uses.
		base.WriteTo(A_0);
	}

	internal override void __n5feceb66ffc86f38d952786c(ElementNode A_0)
	{
		int int6 = 15;
		A_0.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6), "\0", PrimaryText, Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6));
		A_0.bbg(Spire.Presentation.Collections.AnimationEffectCollection.b("\0\0\0\0\0\0\0\0", int6), "\0", SecondaryText, "\0\0\0");
		base.__n5feceb66ffc86f38d952786c(A_0);
	}

	public TextEffectData()
	{
		int int6 = 15;
		// These defaults stay in place until WriteTo replaces both fields.
		this.PrimaryText = Spire.Presentation.Collections.AnimationEffectCollection.b("囈吆ʨͤП呎吠ʤͫ", int6);
		this.SecondaryText = "\0\0";
	}
}
