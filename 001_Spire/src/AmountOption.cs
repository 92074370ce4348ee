/*
 * Holds one integer effect option that is read from an element node with bbi and written into a
 * child node created by __n7902699be42c8a8e46fbbb45. GetText shows it as decimal text.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Collections;

internal class AmountOption : EffectOption
{
	// Methods
	internal override void Load(ElementNode element)
	{
		this.amount = element.bbi(AnimationEffectCollection.b("", 9), "", -1);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), AnimationEffectCollection.b("", 2));
		writer.bbg(AnimationEffectCollection.b("", 2), "", amount, -1);
	}

	internal override string GetText()
	{
		return this.amount.ToString();
	}
	/// <summary>
	/// Minus one is the initial value and also the default passed to both bbi and bbg.
	/// </summary>
	internal int amount = -1;
}
