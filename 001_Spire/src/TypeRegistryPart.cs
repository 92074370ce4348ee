/*
 * An XML part whose elements are created from a static registry. The registry is built with
 * ElementNode and four registrations that map names to EffectXmlElement, ExtensionElement,
 * XmlElementNode and EmphasisEffectType. The base XmlPart retrieves it through the protected
 * override.
 */
#pragma warning disable CS1591

internal partial class TypeRegistryPart : XmlPart
{
	public TypeRegistryPart( PresentationPackage package)
		: base( package)
	{
	}

	static TypeRegistryPart()
	{
		int key = 3;
		TypeRegistryPart.uvz = new ElementConstructorRegistry((string)null);
		TypeRegistryPart.uvz = new ElementConstructorRegistry(Spire.Presentation.Collections.AnimationEffectCollection.b(null, key), typeof(ElementNode));
		// Each registration takes a namespace from b(null, key) and the name stored as a static
		// member on the target type.
		TypeRegistryPart.uvz.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b(null, key), EffectXmlElement.ResolvedLabel, typeof(EffectXmlElement));
		TypeRegistryPart.uvz.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b(null, key), ExtensionElement.rjc, typeof(ExtensionElement));
		TypeRegistryPart.uvz.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b(null, key), XmlElementNode.DefaultNamespace, typeof(XmlElementNode));
		TypeRegistryPart.uvz.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.b(null, key), EmphasisEffectType.syi, typeof(EmphasisEffectType));
	}

	override protected ElementConstructorRegistry __n5feceb66ffc86f38d952786c( )
	{
		return TypeRegistryPart.uvz;
	}
}

#pragma warning restore CS1591
