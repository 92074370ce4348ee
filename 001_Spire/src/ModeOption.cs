/*
 * Holds one LevelKind option that is loaded and saved through a shared five-entry name table. The
 * enum value is the table index, and GetText maps that index back to its name.
 */
using System.Xml.Serialization;
using Spire.Presentation.Packaging;
using Spire.Presentation.Drawing;
using Spire.Presentation.Collections;

internal class ModeOption : EffectOption
{
	private static readonly NamedIndexList names;
	internal LevelKind mode = LevelKind.zoh;

	static ModeOption()
	{
		// Built once per type, and the entry order fixes which LevelKind value each name stands
		// for, because the enum is cast to and from the list index.
		names = new NamedIndexList(new string[] { AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6), AnimationEffectCollection.b("", 6) });
	}

	// Methods
	internal override void Load(ElementNode element)
	{
		// The same default index, 4, goes to bbg here and in Save.
		this.mode = (LevelKind)element.bbg(names, AnimationEffectCollection.b("", 10), "", 4);
	}

	internal override void Save(ElementNode element)
	{
		ElementNode writer = element.__n7902699be42c8a8e46fbbb45(AnimationEffectCollection.b("", 10), AnimationEffectCollection.b("", 10));
		writer.bbg(names, AnimationEffectCollection.b("", 10), "", (int)mode, 4);
	}

	internal override string GetText()
	{
		return names.NameAt((int)mode);
	}
}
