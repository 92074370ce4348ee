/*
 * An XML presentation element that exposes a string Hint and a Mode, both in the element's own
 * namespace. The Mode attribute is converted through the eight names in Choices to and from
 * ElementType.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class TypedElement : PresentationXmlElement2
{
	internal static readonly IndexedNames Choices;
	internal static readonly string DefaultChoice;

	public TypedElement(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	public string Hint
	{
		get
		{
			return GetAttribute(AnimationEffectCollection.GetString("", 13), NamespaceURI);
		}
		set
		{
			SetAttribute(AnimationEffectCollection.GetString("", 9), NamespaceURI, value);
		}
	}

	public ElementType Mode
	{
		get
		{
			// 5 is passed as the default here, so a missing attribute gives ElementType value 5
			// and not value 0.
			return (ElementType)GetConvertedIntAttribute(Choices, AnimationEffectCollection.GetString("", 8), NamespaceURI, 5);
		}
		set
		{
			SetConvertedIntAttribute(Choices, AnimationEffectCollection.GetString("", 11), NamespaceURI, (int)value);
		}
	}

	static TypedElement()
	{
		// Choices and DefaultChoice are set once, when the type is first used, so every instance
		// converts Mode through this same eight-name table.
		string[] names = new string[8];
		names[0] = AnimationEffectCollection.GetString("549b9fe02de4", 13);
		names[1] = AnimationEffectCollection.GetString("229f37d30f57", 13);
		names[2] = AnimationEffectCollection.GetString("fa87ac509f28", 13);
		names[3] = AnimationEffectCollection.GetString("", 13);
		names[4] = AnimationEffectCollection.GetString("", 13);
		names[5] = AnimationEffectCollection.GetString("", 13);
		names[6] = AnimationEffectCollection.GetString("", 13);
		names[7] = AnimationEffectCollection.GetString("", 13);
		Choices = new IndexedNames(names);
		DefaultChoice = AnimationEffectCollection.GetString("8269c1fe1bf4", 13);
	}
}
