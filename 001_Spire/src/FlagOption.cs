/*
 * Holds one boolean effect option that Load reads from an element node with false as the default.
 * Save writes it with bbg into a child node created by __n7902699be42c8a8e46fbbb45, and GetText
 * returns a text for it.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class FlagOption : EffectOption
{
	// Methods
	internal override void Load(ElementNode element)
	{
		this.enabled = element.__nd4735e3a265e16eee03f5971(AnimationEffectCollection.b("", 3), "", false);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6));
		writer.bbg(AnimationEffectCollection.b("", 6), "", enabled, false);
	}

	internal override string GetText()
	{
		if (!this.enabled)
		{
			return AnimationEffectCollection.b("", 8);
		}
		return AnimationEffectCollection.b("", 8);
	}

	/// <summary>
	/// Stays false until Load assigns it.
	/// </summary>
	internal bool enabled;
}
