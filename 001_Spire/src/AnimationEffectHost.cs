/*
 * Defines an XML part whose element name is set once in the static constructor. The same name keys
 * the ElementNode registry and the child lookup that returns the part's AnimationTarget.
 */
using Spire.Presentation.Collections;

internal partial class AnimationEffectHost : XmlPart
{
	static AnimationEffectHost()
	{
		ElementName = AnimationEffectCollection.b("౜ಎಗ಑脣膣脔脟膧膅膇膣脐脌脃脇膧脎膔膉膌膕ソ", 10);
		Registry = new ElementConstructorRegistry(ElementName, typeof(ElementNode));
	}

	protected override ElementConstructorRegistry ConstructorRegistry
	{
		get
		{
			return Registry;
		}
	}

	public AnimationEffectHost() : base(null)
	{
	}

	internal AnimationTarget ResolveEffectTarget
	{
		get
		{
			return (AnimationTarget)GetChildElement(AnimationTarget.ElementFactory, ElementName);
		}
	}
}
