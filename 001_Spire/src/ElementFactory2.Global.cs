internal partial class ElementFactory2 : XmlPart
{
	/// <summary>
	/// Builds one registry shared by every instance: it is created with ElementNode, then three
	/// element types are registered, each under a name and a namespace URI.
	/// </summary>
	static ElementFactory2()
	{
		int key = 1;
		typeMap = new ElementConstructorRegistry(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("엲﷬㑀䎀", key), typeof(ElementNode));
		typeMap.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("芮뾰鼲赴", key), PresentationXmlPart.Names[0], typeof(PresentationElement));
		typeMap.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("瑨嘪ꈬᨮ특쬰", key), EmphasisEffectType.NamespaceUri, typeof(EmphasisEffectType));
		typeMap.RegisterConstructor(Spire.Presentation.Collections.AnimationEffectCollection.Decrypt("颲፴ꐶ椸뼺뤼꒾聀", key), ExtensionElement.NamespaceUri, typeof(ExtensionElement));
	}

	public ElementFactory2(PresentationPackage package) : base(package)
	{
		instanceCache = new ElementCache();
	}

	protected override ElementConstructorRegistry GetRegistry()
	{
		return typeMap;
	}

	/// <summary>
	/// The per-instance cache is loaded from the current root element before the base refresh runs.
	/// </summary>
	internal override void Refresh()
	{
		instanceCache.Load(GetRootElement());
		base.Refresh();
	}

	/// <summary>
	/// Only delegates; the element cache is not cleared here.
	/// </summary>
	internal override void Release()
	{
		base.Release();
	}
}
