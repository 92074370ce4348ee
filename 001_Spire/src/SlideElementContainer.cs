/*
 * Wraps an XML element that owns two helper objects and exposes typed access to several
 * attributes. ProcessDescendants builds both helpers from the element after base processing.
 * ProcessChildElements saves Primary, then Secondary, then runs the base step, so it needs the
 * helpers to have been built or set beforehand.
 */
using System.Xml;

internal class SlideElementContainer : PresentationXmlElement2
{
	protected AnimationXmlState Primary;

	protected PaddingValues Secondary;

	internal static readonly string ElementName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);

	internal static readonly string ElementPrefix = Spire.Presentation.Collections.AnimationEffectCollection.b("", 5);

	public SlideElementContainer(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
		// Both helpers are rebuilt from the element each time this runs, which replaces any
		// objects set through the setters.
		Primary = new AnimationXmlState(this);
		Secondary = new PaddingValues(this);
	}

	internal override void ProcessChildElements()
	{
		// A null passed to SetPrimary or SetSecondary would make these calls throw.
		Primary.Save(this);
		Secondary.Save(this);
		base.ProcessChildElements();
	}

	public AnimationXmlState GetPrimary()
	{
		return Primary;
	}

	public void SetPrimary(AnimationXmlState value)
	{
		// The replacement is what gets saved by the next ProcessChildElements call.
		Primary = value;
	}

	public PaddingValues GetSecondary()
	{
		return Secondary;
	}

	public void SetSecondary(PaddingValues value)
	{
		Secondary = value;
	}

	public bool GetBooleanAttribute()
	{
		// A missing attribute yields false.
		return this.GetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), base.NamespaceURI, false);
	}

	public void SetBooleanAttribute(bool value)
	{
		this.SetBoolAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), base.NamespaceURI, value);
	}

	public int GetIntAttribute()
	{
		// A missing attribute yields 0.
		return this.GetIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 11), base.NamespaceURI, 0);
	}

	public void SetIntAttribute(int value)
	{
		this.SetIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 3), base.NamespaceURI, value);
	}

	public int GetOrdinalAttribute()
	{
		// Read through the suffixed-integer helper. A missing attribute yields 0.
		return this.GetSuffixedIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 18), base.NamespaceURI, 0);
	}

	public void SetOrdinalAttribute(int value)
	{
		this.SetSuffixedIntAttribute(Spire.Presentation.Collections.AnimationEffectCollection.b("", 19), base.NamespaceURI, value);
	}
}
