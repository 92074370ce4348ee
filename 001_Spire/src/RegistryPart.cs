/*
 * An XML part whose element-to-type mapping is one static registry, built once in the static
 * constructor from mwr and typeof(ElementNode), then filled with tag-to-type entries. The four
 * getters each call hp with a tag and the shared mwp value and cast the result to the type
 * registered for that tag. Each instance gets its own empty ArrayList in mwo, while the registry
 * is shared by every instance.
 */
using System.Collections;

internal partial class RegistryPart : XmlPart {
	[System.Runtime.CompilerServices.SpecialName]
	protected override ElementConstructorRegistry __n5feceb66ffc86f38d952786c()
	{
		// Returns the static registry, so all RegistryPart instances resolve elements through the
		// same mapping.
		return mwn;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PresentationPart GetPrimaryItem()
	{
		// Unlike the other getters, this one takes its tag from a string lookup rather than a
		// constant on the target type, yet still casts the result to PresentationPart.
		return (PresentationPart)hp(Spire.Presentation.Collections.AnimationEffectCollection.b("", 7), mwp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PartKind GetSecondaryItem()
	{
		return (PartKind)hp(PartKind.hxb, mwp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal EffectTimingElement GetTertiaryItem()
	{
		return (EffectTimingElement)hp(EffectTimingElement.EffectTag, mwp);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal DefaultLabelHolder GetQuaternaryItem()
	{
		return (DefaultLabelHolder)hp(DefaultLabelHolder.DefaultLabel, mwp);
	}

	static RegistryPart()
	{
		// These strings are assigned before the registry is created, because the registry
		// constructor takes mwr and the getters pass mwp.
		mwp = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
		mwq = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
		mwr = Spire.Presentation.Collections.AnimationEffectCollection.b("", 16);
		mwn = new ElementConstructorRegistry(mwr, typeof(ElementNode));
		mwn.RegisterDefault(PresentationPart.rja, typeof(PresentationPart));
		mwn.RegisterDefault(PartKind.hxb, typeof(PartKind));
		mwn.RegisterDefault(EffectTimingElement.EffectTag, typeof(EffectTimingElement));
		mwn.RegisterDefault(DefaultLabelHolder.DefaultLabel, typeof(DefaultLabelHolder));
		mwn.RegisterDefault(GroupElement.GroupTag, typeof(GroupElement));
		mwn.RegisterDefault(EffectXmlElement.ResolvedLabel, typeof(EffectXmlElement));
		// SlideWriter is registered under a set of names rather than a single tag.
		mwn.RegisterNamesDefault(SlideWriter.SecondaryNames, typeof(SlideWriter));
		mwn.RegisterDefault(XmlElementNode.DefaultNamespace, typeof(XmlElementNode));
		mwn.RegisterDefault(ExtensionElement.rjc, typeof(ExtensionElement));
		mwn.RegisterDefault(AnimationEffectBuilder.AnimationKey, typeof(AnimationEffectBuilder));
		mwn.RegisterDefault(AnimationElement.izi, typeof(AnimationElement));
		mwn.RegisterDefault(ReferenceElement.ReferenceTag, typeof(ReferenceElement));
		mwn.RegisterDefault(TimingNodeWriter.DefaultPrefix, typeof(TimingNodeWriter));
		mwn.RegisterDefault(AnimationEffectWriter.EffectValue, typeof(AnimationEffectWriter));
		mwn.RegisterDefault(EffectAttributeElement.Label, typeof(EffectAttributeElement));
		mwn.RegisterDefault(LayoutElement2.ElementTag, typeof(LayoutElement2));
		mwn.RegisterDefault(ShapeChildElement.lpl, typeof(ShapeChildElement));
		mwn.RegisterDefault(ShapeElement2.SlotTag, typeof(ShapeElement2));
		mwn.RegisterDefault(SlotChildElement.lpp, typeof(SlotChildElement));
		mwn.RegisterDefault(spr6489.ojr, typeof(spr6489));
		mwn.SetTypeName(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16));
		mwn.RegisterDefault(ExtensionElement.rjc, typeof(ExtensionElement));
		mwn.RegisterDefault(EmphasisEffectType.syi, typeof(EmphasisEffectType));
		mwn.RegisterDefault(ConfigStrings.ResourceText, typeof(ConfigStrings));
		mwn.RegisterDefault(ChildNameElement.bep, typeof(ChildNameElement));
		mwn.RegisterDefault(AnimationEffectBuilder.AnimationKey, typeof(AnimationEffectBuilder));
		// The last entry uses RegisterConstructor with a string key and the first element of
		// EffectGroupType.kkg, instead of RegisterDefault.
		mwn.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), EffectGroupType.kkg[0], typeof(EffectGroupType));
	}

	public RegistryPart(PresentationPackage package)
		: base(package)
	{
		// mwo starts empty for each instance, unlike the registry shared by all parts.
		mwo = new ArrayList();
	}
}
