/*
 * Wraps an XML element that carries one enum-valued attribute and an options object. The attribute
 * is converted through a fixed table of 12 names. ProcessDescendants builds Options from the
 * parsed element, and ProcessChildElements writes Options back before the base class runs. The
 * first call must happen before the second, or Options is still null when it is saved.
 */
using System.Xml;

internal class EnumAttributeElement : PresentationXmlElement2
{
	/// <summary>
	/// Converts between the attribute's text and its integer value in GetEnumValue and
	/// SetEnumValue.
	/// </summary>
	internal static readonly IndexedNames NameTable;

	internal static readonly string DefaultName;

	protected PaddingValues Options;

	internal override void ProcessDescendants()
	{
		base.ProcessDescendants();
		// This runs after the base step, so the options object is built from a fully processed
		// element.
		Options = new PaddingValues(this);
	}

	public EnumAttributeElement(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	internal override void ProcessChildElements()
	{
		// Options is saved before the base step runs, so any changes made through GetOptions are
		// included.
		Options.Save(this);
		base.ProcessChildElements();
	}

	public ElementKind2 GetEnumValue()
	{
		// A missing attribute yields 5. The result is cast through sbyte, so integers outside
		// -128..127 wrap before becoming ElementKind2.
		return (ElementKind2)(sbyte)this.GetConvertedIntAttribute(NameTable, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), base.NamespaceURI, 5);
	}

	public void SetEnumValue(ElementKind2 value)
	{
		this.SetConvertedIntAttribute(NameTable, Spire.Presentation.Collections.AnimationEffectCollection.b("", 15), base.NamespaceURI, (int)value);
	}

	public PaddingValues GetOptions()
	{
		// Returns the live instance, so edits to it are saved by ProcessChildElements.
		return Options;
	}

	static EnumAttributeElement()
	{
		NameTable = new IndexedNames(new string[12]
		{
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1),
			Spire.Presentation.Collections.AnimationEffectCollection.b("", 1)
		});
		DefaultName = Spire.Presentation.Collections.AnimationEffectCollection.b("", 1);
	}
}
