/*
 * Wraps a named XML element that carries an integer index attribute and a RegistryPart reference.
 * The second constructor builds the element from the registry's prefix and default namespace with
 * the shared local name, then writes the index.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal partial class ElementItem : PartElement
{
	internal static readonly string localName;

	public ElementItem(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	public ElementItem(XmlPresetRegistry registry, int index, RegistryPart spec) : base(registry.Prefix, ElementItem.localName, registry.DefaultNamespace, registry)
	{
		this.spec = spec;
		this.SetIndex(index);
	}

	internal override void Initialize()
	{
		base.Initialize();
	}

	public int GetIndex()
	{
		// XmlConvert parses culture-independently and throws when the attribute is absent or not
		// an integer.
		return XmlConvert.ToInt32(base.GetAttribute(AnimationEffectCollection.GetString("", 17), ""));
	}

	public void SetIndex(int value)
	{
		base.SetAttributeValue(AnimationEffectCollection.GetString("", 1), "", XmlConvert.ToString(value));
	}

	public RegistryPart GetSpec()
	{
		return this.spec;
	}

	public void SetSpec(RegistryPart value)
	{
		this.spec = value;
	}

	static ElementItem()
	{
		ElementItem.localName = AnimationEffectCollection.GetString("", 18);
	}
}
