/*
 * Holds one ScaleKind option that is loaded and saved through a shared three-entry name table. The
 * enum value is the table index, and GetText turns that index back into its name.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class ScaleOption : EffectOption
{
	private static readonly NamedIndexList names;
	internal ScaleKind scale = ScaleKind.zne;

	static ScaleOption()
	{
		// Built once per type, and the entry order fixes the mapping between names and ScaleKind
		// values, because the enum is cast to and from the index.
		names = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6) });
	}

	// Methods
	internal override void Load(ElementNode element)
	{
		this.scale = (ScaleKind)element.bbg(names, AnimationEffectCollection.b("", 15), "", 2);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 9), AnimationEffectCollection.b("", 9));
		writer.bbg(names, AnimationEffectCollection.b("", 9), "", (int)scale, 2);
	}

	internal override string GetText()
	{
		return names.NameAt((int)scale);
	}
}
