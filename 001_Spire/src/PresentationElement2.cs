/*
 * Wraps an XML element and exposes typed getters and setters over its child elements and
 * attributes, delegating all XML access to inherited XmlElementBase helpers. Every name comes from
 * TextLineFormatCollection.b. Most accessors pass AttributeKey as the namespace argument, while
 * the integer accessors and the owner pair pass the element's own NamespaceURI.
 */
using System;
using System.Xml;
using Spire.Presentation;
using Spire.Presentation.Collections;
internal class PresentationElement2 : XmlElementBase
{
	internal static readonly string SharedKey;

	/// <summary>
	/// Namespace argument used by the child-element lookups and by the string and bool accessors.
	/// </summary>
	internal static readonly string AttributeKey;

	/// <summary>
	/// Runs once, before the type is first used, so both keys are set before any accessor reads
	/// them.
	/// </summary>
	static PresentationElement2()
	{
		SharedKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 12);
		AttributeKey = Spire.Presentation.Collections.TextLineFormatCollection.b("", 12);
	}

	/// <summary>
	/// All four arguments go unchanged to the XmlElementBase constructor, and this type adds no
	/// per-instance state.
	/// </summary>
	public PresentationElement2(string A_0, string A_1, string A_2, System.Xml.XmlDocument A_3)
		: base (A_0, A_1, A_2, A_3)
	{
	}

	public BulletStyleFormat ParentElement()
	{
		// The explicit cast throws InvalidCastException if drp finds an element that is not a
		// BulletStyleFormat, and a missing element yields null.
		XmlElementBase val = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("", 11), AttributeKey);
		if (val != null)
		{
			return (BulletStyleFormat)val;
		}
		return null;
	}

	public IndentFormat NextElement()
	{
		// As with ParentElement, a missing element yields null and an element of another type
		// makes the cast throw.
		XmlElementBase val = drp(Spire.Presentation.Collections.TextLineFormatCollection.b("", 2), AttributeKey);
		if (val != null)
		{
			return (IndentFormat)val;
		}
		return null;
	}

	public string Title()
	{
		// drn is called with "" as its third argument in the string getters and with false in
		// IsHidden.
		return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 13), AttributeKey, "");
	}

	public void Caption(string A_0)
	{
		SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), AttributeKey, A_0);
	}

	public bool IsHidden()
	{
		return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), AttributeKey, false);
	}

	public void SetHidden(bool A_0)
	{
		drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), AttributeKey, A_0);
	}

	public string Description()
	{
		return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 6), AttributeKey, "");
	}

	public void SetTag(string A_0)
	{
		SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), AttributeKey, A_0);
	}

	public string Name()
	{
		return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), AttributeKey, "");
	}

	public void SetKind(string A_0)
	{
		SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), AttributeKey, A_0);
	}

	/// <summary>
	/// The integer getters all pass 1 as the third argument and use NamespaceURI instead of
	/// AttributeKey.
	/// </summary>
	public int Level()
	{
		return drq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), NamespaceURI, 1);
	}

	public void SetLevel(int A_0)
	{
		drq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 4), NamespaceURI, A_0);
	}

	public int Index()
	{
		return drq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 1), NamespaceURI, 1);
	}

	public void SetIndex(int A_0)
	{
		// Unlike the other integer accessors, this setter writes through dro.
		dro(Spire.Presentation.Collections.TextLineFormatCollection.b("", 12), NamespaceURI, A_0);
	}

	public int Ordinal()
	{
		return drq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), NamespaceURI, 1);
	}

	public void SetOrdinal(int A_0)
	{
		drq(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), NamespaceURI, A_0);
	}

	public string Owner()
	{
		return drn(Spire.Presentation.Collections.TextLineFormatCollection.b("", 7), NamespaceURI, "");
	}

	public void SetOwner(string A_0)
	{
		// The write is scoped to NamespaceURI, matching the namespace Owner reads from.
		SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 3), NamespaceURI, A_0);
	}
}
