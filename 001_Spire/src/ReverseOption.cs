/*
 * Holds one boolean option that Load reads with false as the default. Save writes it into a child
 * node created by __n7902699be42c8a8e46fbbb45, and GetText returns a text for it.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class ReverseOption : EffectOption
{
	// Methods
	internal override void Load(ElementNode element)
	{
		this.reversed = element.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 14), "", false);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 15), AnimationEffectCollection.b("", 15));
		writer.bbg(AnimationEffectCollection.b("", 15), "", reversed, false);
	}

	internal override string GetText()
	{
		if (!this.reversed)
		{
			return AnimationEffectCollection.b("", 9);
		}
		return AnimationEffectCollection.b("", 9);
	}

	/// <summary>
	/// Stays false until Load assigns it.
	/// </summary>
	internal bool reversed;
}
