/*
 * Wraps an XML element and exposes two string values, PrimaryValue and SecondaryValue, stored as
 * attributes. Each accessor passes the attribute name TargetAttribute plus a second argument from
 * AnimationEffectCollection.b, with a different key for each getter and setter. The getters pass
 * "" as the fallback when the attribute is not there.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class NamedShapeElement : PresentationXmlElement2
{
	/// <summary>
	/// All four arguments go straight to the base element constructor, which places the element in
	/// the given XmlDocument.
	/// </summary>
	public NamedShapeElement(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string PrimaryValue()
	{
		// The third argument "" is the fallback handed to GetStringAttribute.
		return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), NamedShapeElement.TargetAttribute, "");
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void SecondaryValue(string value)
	{
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 2), NamedShapeElement.TargetAttribute, value);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string SecondaryValue()
	{
		return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), NamedShapeElement.TargetAttribute, "");
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void PrimaryValue(string value)
	{
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 4), NamedShapeElement.TargetAttribute, value);
	}
	/// <summary>
	/// Runs once, before the type is first used, so the accessors always see the name fields set;
	/// all three are filled from the same lookup arguments.
	/// </summary>
	static NamedShapeElement()
	{
		NamedShapeElement.KeyAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
		NamedShapeElement.ValueAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
		NamedShapeElement.TargetAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 18);
	}
	internal static readonly string KeyAttribute;
	internal static readonly string ValueAttribute;
	internal static readonly string TargetAttribute;
}
