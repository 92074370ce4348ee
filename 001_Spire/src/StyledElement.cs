/*
 * Maps attributes of a presentation element in its own namespace to typed properties. Caption is
 * read and written, Subtitle is only read, and Description is only written. Alignment is converted
 * through the alignmentKinds table. Fill is a color, Opacity a length, and Rank an int, each with
 * its own fallback when absent.
 */
using System.Xml;
using System.Drawing;

using Spire.Presentation.Collections;

internal class StyledElement : PresentationXmlElement2
{
	/// <summary>
	/// Three-entry table used to convert Alignment between attribute text and the integer behind
	/// AlignmentKind.
	/// </summary>
	internal static readonly IndexedNames alignmentKinds;
	internal static readonly string styleKey;

	//constructor
	public StyledElement(string prefix,string localName,string namespaceURI, System.Xml.XmlDocument doc) : base (prefix, localName, namespaceURI, doc) { }

	public string Caption
	{
		get { return GetAttribute(AnimationEffectCollection.b("", 0), this.NamespaceURI); }
		set { SetAttribute(AnimationEffectCollection.b("", 1), this.NamespaceURI, value); }
	}

	public string Subtitle
	{
		get { return GetAttribute(AnimationEffectCollection.b("", 11), this.NamespaceURI); }
	}

	public string Description
	{
		set { SetAttribute(AnimationEffectCollection.b("", 9), this.NamespaceURI, value); }
	}

	public AlignmentKind Alignment
	{
		// Text is mapped to an int through alignmentKinds with 0 as fallback, then cast to
		// AlignmentKind.
		get { return (AlignmentKind)GetConvertedIntAttribute(alignmentKinds, AnimationEffectCollection.b("", 7), this.NamespaceURI, 0); }
		set { SetConvertedIntAttribute(alignmentKinds, AnimationEffectCollection.b("", 10), this.NamespaceURI, (int)value); }
	}

	public Color Fill
	{
		// FromWin32(0) is the color black, returned when the attribute is absent.
		get { return GetColorAttribute(AnimationEffectCollection.b("", 15), this.NamespaceURI, ColorTranslator.FromWin32(0)); }
		set { SetColorAttribute(AnimationEffectCollection.b("", 5), this.NamespaceURI, value); }
	}

	public double Opacity
	{
		// NaN is the fallback, so callers must check with double.IsNaN rather than compare with a
		// number.
		get { return GetLengthAttribute(AnimationEffectCollection.b("", 14), this.NamespaceURI, double.NaN); }
		set { SetLengthAttribute(AnimationEffectCollection.b("", 13), this.NamespaceURI, value); }
	}

	public int Rank
	{
		get { return GetIntAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI, 0); }
		// 0 is the getter's fallback and is also passed as the last argument of
		// SetIntAttributeOrRemove.
		set { SetIntAttributeOrRemove(AnimationEffectCollection.b("", 12), this.NamespaceURI, value, 0); }
	}

	static StyledElement()
	{
		// The static constructor fills the table once, before Alignment is first used.
		string[] names = new string[3];
		names[0] = AnimationEffectCollection.b("", 6);
		names[1] = AnimationEffectCollection.b("", 6);
		names[2] = AnimationEffectCollection.b("", 6);
		alignmentKinds = new IndexedNames(names);
		styleKey = AnimationEffectCollection.b("", 6);
	}
}
