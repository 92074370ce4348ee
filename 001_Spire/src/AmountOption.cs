using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Collections;

internal class AmountOption : EffectOption
{
	// Methods
	internal override void Load(ElementNode A_0)
	{
		this.amount = A_0.bbi(AnimationEffectCollection.b("", 9), "", -1);
	}

	internal override void Save(ElementNode A_0)
	{
		ElementNode writer = A_0.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 2), AnimationEffectCollection.b("", 2));
		writer.bbg(AnimationEffectCollection.b("", 2), "", amount, -1);
	}

	internal override string GetText()
	{
		return this.amount.ToString();
	}
	internal int amount = -1;
}
