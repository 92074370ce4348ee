/*
 * An XML presentation element that exposes an integer Level and a length-valued Ratio as
 * attributes. Both are qualified by SecondaryTag, and 0 is passed as the default for each.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class MeasureElement : PresentationXmlElement2
{
	internal static readonly string PrimaryTag;
	internal static readonly string SecondaryTag;

	public MeasureElement(string prefix, string localName, string namespaceURI, XmlDocument document)
		: base(prefix, localName, namespaceURI, document)
	{
	}

	public int Level
	{
		get
		{
			return GetIntAttribute(AnimationEffectCollection.GetString("", 13), SecondaryTag, 0);
		}
		set
		{
			SetIntAttribute(AnimationEffectCollection.GetString("", 18), SecondaryTag, value);
		}
	}

	public double Ratio
	{
		get
		{
			return GetLengthAttribute(AnimationEffectCollection.GetString("", 8), SecondaryTag, 0d);
		}
		set
		{
			SetLengthAttribute(AnimationEffectCollection.GetString("", 15), SecondaryTag, value);
		}
	}

	/// <summary>
	/// Both tag strings are set once, when the type is first used, so SecondaryTag is ready before
	/// any property reads it.
	/// </summary>
	static MeasureElement()
	{
		PrimaryTag = AnimationEffectCollection.GetString("", 13);
		SecondaryTag = AnimationEffectCollection.GetString("", 13);
	}
}
