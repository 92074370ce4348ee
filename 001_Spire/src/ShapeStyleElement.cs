/*
 * Wraps an XML element with typed accessors for style attributes. Plain string getters and setters
 * map to the attributes LabelAttribute, IdentifierAttribute and ReferenceAttribute, each with a
 * second argument from AnimationEffectCollection.b. FillStyle and LineStyle keep the object they
 * are given and also write its GetValue() text into an attribute. Their getters return only that
 * cached object and never rebuild it from the attribute, so on an element that was only loaded
 * they return null until they are set.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ShapeStyleElement : PresentationXmlElement2
{
	public ShapeStyleElement(string A_0, string A_1, string A_2, XmlDocument A_3) : base(A_0, A_1, A_2, A_3)
	{
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Identifier()
	{
		// GetAttribute is called without a fallback, unlike ImageReference, which passes "" to
		// GetStringAttribute.
		return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 10), ShapeStyleElement.IdentifierAttribute);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public AnimationNode FillStyle()
	{
		return this.fillStyle;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void FillStyle(AnimationNode A_0)
	{
		// The field is assigned before GetValue is called, so a null argument is stored and then
		// throws NullReferenceException before the attribute changes.
		this.fillStyle = A_0;
		// Only the GetValue() string reaches the XML; later changes to the object are not
		// reflected until the setter is called again.
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), ShapeStyleElement.IdentifierAttribute, A_0.GetValue());
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string ImageReference()
	{
		return this.GetStringAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 6), ShapeStyleElement.ReferenceAttribute, "");
	}
	[System.Runtime.CompilerServices.SpecialName]
	public StyleElement LineStyle()
	{
		return this.lineStyle;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void LineStyle(StyleElement A_0)
	{
		this.lineStyle = A_0;
		// As with FillStyle, the cached field and the attribute text can differ if the object
		// changes after this call.
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 14), ShapeStyleElement.ReferenceAttribute, A_0.GetValue());
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Label()
	{
		// All label accessors share the attribute name LabelAttribute and differ only in the
		// lookup key passed with it.
		return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 0), ShapeStyleElement.LabelAttribute);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Label3(string A_0)
	{
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 9), ShapeStyleElement.LabelAttribute, A_0);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Label2()
	{
		return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), ShapeStyleElement.LabelAttribute);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Label2(string A_0)
	{
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 12), ShapeStyleElement.LabelAttribute, A_0);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public string Label3()
	{
		return this.GetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 1), ShapeStyleElement.LabelAttribute);
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Label(string A_0)
	{
		this.SetAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 16), ShapeStyleElement.LabelAttribute, A_0);
	}
	/// <summary>
	/// Runs once, before first use of the type; all four attribute names come from the same lookup
	/// arguments.
	/// </summary>
	static ShapeStyleElement()
	{
		ShapeStyleElement.NameAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		ShapeStyleElement.ReferenceAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		ShapeStyleElement.IdentifierAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
		ShapeStyleElement.LabelAttribute = Spire.Presentation.Collections.AnimationEffectCollection.b("", 9);
	}
	internal static readonly string NameAttribute;
	internal static readonly string ReferenceAttribute;
	internal static readonly string IdentifierAttribute;
	internal static readonly string LabelAttribute;
	/// <summary>
	/// Set only through FillStyle(AnimationNode), and null until then.
	/// </summary>
	private AnimationNode fillStyle;
	private StyleElement lineStyle;
}
