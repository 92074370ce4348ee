/*
 * Exposes attributes of one XML element as typed properties. Boolean flags go through
 * GetBoolAttribute and SetBoolAttribute. Two enum-valued properties are stored as names translated
 * through the shared nameKeys table. Several properties are write-only or read-only. Pairs such as
 * Readonly and Readonly2, or Selected and Selected2, read the same attribute but return different
 * values when it is absent. Every attribute is looked up in the element's own namespace.
 */
using System.Xml;
using Spire.Presentation.Collections;

internal class ChartPropertyBag : PresentationXmlElement2
{
	/// <summary>
	/// A two-entry name table, built in the static constructor, that converts between the stored
	/// attribute text and the integers cast to and from AlignmentKind5.
	/// </summary>
	internal static readonly IndexedNames nameKeys;

	internal static readonly string defaultName;

	public ChartPropertyBag(string prefix, string localName, string namespaceUri, XmlDocument document)
		: base(prefix, localName, namespaceUri, document)
	{
	}

	public AlignmentKind5 Alignment
	{
		get
		{
			// Returns value 0 cast to AlignmentKind5 when the attribute is missing.
			return (AlignmentKind5)GetConvertedIntAttribute(nameKeys, AnimationEffectCollection.b("", 17), this.NamespaceURI, 0);
		}
		set
		{
			SetConvertedIntAttribute(nameKeys, AnimationEffectCollection.b("", 9), this.NamespaceURI, (int)value);
		}
	}

	public bool Enabled
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 16), this.NamespaceURI, false);
		}
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 16), this.NamespaceURI, value);
		}
	}

	public bool Locked2
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 11), this.NamespaceURI, value);
		}
	}

	public bool Selected
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI, false);
		}
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI, value);
		}
	}

	public bool Visible2
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 9), this.NamespaceURI, value);
		}
	}

	public bool Readonly
	{
		get
		{
			// Reads as true when the attribute is absent, whereas Readonly2 reads the same
			// attribute as false.
			return GetBoolAttribute(AnimationEffectCollection.b("", 5), this.NamespaceURI, true);
		}
	}

	public bool Readonly2
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 5), this.NamespaceURI, false);
		}
	}

	public bool Hover2
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 19), this.NamespaceURI, value);
		}
	}

	public bool Selected2
	{
		get
		{
			// Differs from Selected only in the absent-attribute result, which is true here
			// instead of false.
			return GetBoolAttribute(AnimationEffectCollection.b("", 10), this.NamespaceURI, true);
		}
	}

	public bool Visible
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 9), this.NamespaceURI, value);
		}
	}

	public bool Focused
	{
		get
		{
			// An absent attribute reads as true.
			return GetBoolAttribute(AnimationEffectCollection.b("", 6), this.NamespaceURI, true);
		}
	}

	public bool Pinned
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 17), this.NamespaceURI, value);
		}
	}

	public bool Dirty
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 2), this.NamespaceURI, false);
		}
	}

	public bool Hover
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 19), this.NamespaceURI, value);
		}
	}

	public bool Empty
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 4), this.NamespaceURI, false);
		}
	}

	public bool Locked
	{
		set
		{
			SetBoolAttribute(AnimationEffectCollection.b("", 11), this.NamespaceURI, value);
		}
	}

	public bool Active
	{
		get
		{
			return GetBoolAttribute(AnimationEffectCollection.b("", 1), this.NamespaceURI, false);
		}
	}

	public AlignmentKind5 Justification
	{
		get
		{
			// As with Alignment, a missing attribute gives value 0.
			return (AlignmentKind5)GetConvertedIntAttribute(nameKeys, AnimationEffectCollection.b("", 8), this.NamespaceURI, 0);
		}
		set
		{
			SetConvertedIntAttribute(nameKeys, AnimationEffectCollection.b("", 3), this.NamespaceURI, (int)value);
		}
	}

	static ChartPropertyBag()
	{
		string[] keys;
		keys = new string[2];
		keys[0] = AnimationEffectCollection.b("", 1);
		keys[1] = AnimationEffectCollection.b("", 1);
		nameKeys = new IndexedNames(keys);
		defaultName = AnimationEffectCollection.b("", 1);
	}
}
