/*
 * An XML presentation element that exposes three attributes in its own namespace. Kind is stored
 * as one of the four names in Options and cast to and from ElementKind3. Title is a plain string,
 * and Enabled is a bool for which false is passed as the default.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class SettingsElement : PresentationXmlElement2
{
	internal static readonly IndexedNames Options;
	internal static readonly string FallbackValue;

	public SettingsElement(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	public ElementKind3 Kind
	{
		get
		{
			// The attribute text is converted to an integer through Options, and 0 is passed as
			// the default, so a missing value yields ElementKind3 value 0.
			return (ElementKind3)GetConvertedIntAttribute(Options, AnimationEffectCollection.GetString("", 17), NamespaceURI, 0);
		}
		set
		{
			SetConvertedIntAttribute(Options, AnimationEffectCollection.GetString("", 16), NamespaceURI, (int)value);
		}
	}

	public string Title
	{
		get
		{
			return GetAttribute(AnimationEffectCollection.GetString("", 11), NamespaceURI);
		}
		set
		{
			SetAttribute(AnimationEffectCollection.GetString("", 3), NamespaceURI, value);
		}
	}

	public bool Enabled
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.GetString("", 17), NamespaceURI, false);
		}
		set
		{
			SetBoolAttribute(AnimationEffectCollection.GetString("", 6), NamespaceURI, value);
		}
	}

	static SettingsElement()
	{
		// Options is built once, before any Kind access, and every instance shares this same
		// four-name table.
		string[] names = new string[4];
		names[0] = AnimationEffectCollection.GetString("", 2);
		names[1] = AnimationEffectCollection.GetString("", 2);
		names[2] = AnimationEffectCollection.GetString("", 2);
		names[3] = AnimationEffectCollection.GetString("", 2);
		Options = new IndexedNames(names);
		FallbackValue = AnimationEffectCollection.GetString("6e1a1b30a043", 2);
	}
}
