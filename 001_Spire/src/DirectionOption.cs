/*
 * Holds one EffectKind6 option that is loaded and saved through a shared three-entry name table.
 * The enum value is the index into that table, and GetText turns the index back into its name.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class DirectionOption : EffectOption
{
	// Statics
	private static readonly NamedIndexList names;
	internal EffectKind6 direction = EffectKind6.znl;
	static DirectionOption()
	{
		// Built once per type, and the entry order decides which EffectKind6 value each name maps
		// to, because the enum is cast to and from the list index.
		names = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 11), AnimationEffectCollection.b("", 11), AnimationEffectCollection.b("", 11) });
	}
	// Methods
	internal override void Load(ElementNode element)
	{
		// The same default index, 2, is passed to bbg on load and on save.
		this.direction = (EffectKind6)element.bbg(names, AnimationEffectCollection.b("", 2), "", 2);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 15), AnimationEffectCollection.b("", 15));
		writer.bbg(names, AnimationEffectCollection.b("", 15), "", (int)direction, 2);
	}

	internal override string GetText()
	{
		return names.NameAt((int)direction);
	}
}
