/*
 * Holds one of two alternative child elements of a node: an effect graph handled by EffectDag, or
 * a color handled by ColorFormat together with one extra unsigned attribute. LoadEffect records
 * which of the two it found in state. SaveEffect uses that state to write back only that child, so
 * nothing is written until a load has set state.
 */
using Spire.Presentation;
using Spire.Presentation.Drawing;
using Spire.Presentation.Diagrams;
using Spire.Presentation.Collections;
using Spire.Presentation.Charts;

internal class AnimationEffectSerializer
{
	internal LineStyle2 state;

	internal EffectDag effectDag;

	internal ColorFormat colorFormat;

	internal uint attributeValue;

	private static readonly string[] elementNames;

	internal AnimationEffectSerializer(IActiveSlide slide)
	{
		effectDag = new EffectDag(slide);
		colorFormat = new ColorFormat(slide);
	}

	internal void LoadEffect(ElementNode node)
	{
		// Finds the first child whose name matches an entry in elementNames. The fields are reset
		// right after, so a node with neither child leaves state as None and SaveEffect writes
		// nothing.
		ElementNode child = node.__nd4735e3a265e16eee03f5971(elementNames, AnimationEffectCollection.b("", 2));
		attributeValue = 0u;
		state = LineStyle2.None;
		if (child == null)
		{
			return;
		}
		if (child.LocalName == AnimationEffectCollection.b("", 2))
		{
			state = LineStyle2.EffectDag;
			effectDag.abkq(child);
			return;
		}
		if (child.LocalName == AnimationEffectCollection.b("", 2))
		{
			state = LineStyle2.Color;
			colorFormat.abog(child, false);
			// The attribute is read as a long with a default of 0 when it is absent, then narrowed
			// to uint.
			attributeValue = (uint)child.bbg(AnimationEffectCollection.b("", 2), "", 0L);
		}
	}

	internal void SaveEffect(ElementNode node)
	{
		// Any other state, including None, matches no case and writes nothing.
		switch (state)
		{
		case LineStyle2.EffectDag:
			effectDag.abkr(node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 0), AnimationEffectCollection.b("", 0)));
			break;
		case LineStyle2.Color:
		{
			ElementNode child = node.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 0), AnimationEffectCollection.b("", 0));
			colorFormat.abog(child, default(string), false);
			child.bbi(AnimationEffectCollection.b("", 0), "", (long)attributeValue);
			break;
		}
		}
	}

	static AnimationEffectSerializer()
	{
		elementNames = new string[]
		{
			AnimationEffectCollection.b("", 10),
			AnimationEffectCollection.b("", 10)
		};
	}
}
