/*
 * Exposes boolean and string attributes of an XML element in the element's own namespace. Boolean
 * getters go through drn with false as the third argument, and boolean setters go through dro.
 * String getters go through drn with an empty string as the third argument, and string setters use
 * SetAttribute. Every attribute name comes from TextLineFormatCollection.b.
 */
using Spire.Presentation.Collections;
using System.Xml;

internal class FlagAttributes : XmlElementBase
{
	/// <summary>
	/// Static string filled from TextLineFormatCollection.b when the type is first used.
	/// </summary>
	internal static readonly string FlagLabel;

	public FlagAttributes(string prefix, string localName, string namespaceUri, XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetHidden()
	{
		// Boolean reads and writes go through the base helpers drn and dro rather than
		// GetAttribute and SetAttribute, so any conversion between text and bool is done by them.
		return base.drn(TextLineFormatCollection.b("", 8), this.NamespaceURI, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetHidden(bool value)
	{
		// dro takes the bool directly, so callers never format the value as text themselves.
		base.dro(TextLineFormatCollection.b("", 19), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetLocked()
	{
		return base.drn(TextLineFormatCollection.b("", 0), this.NamespaceURI, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetEnabled(bool value)
	{
		base.dro(TextLineFormatCollection.b("", 17), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetEnabled()
	{
		return base.drn(TextLineFormatCollection.b("", 18), this.NamespaceURI, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLocked(bool value)
	{
		base.dro(TextLineFormatCollection.b("", 12), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetColorName()
	{
		// drn is overloaded: this call passes a string as the third argument and gets a string
		// back, so the result type follows that argument.
		return base.drn(TextLineFormatCollection.b("", 11), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStyleName(string value)
	{
		// String setters skip dro and call SetAttribute with the element's own namespace.
		base.SetAttribute(TextLineFormatCollection.b("", 2), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetSizeName()
	{
		return base.drn(TextLineFormatCollection.b("", 3), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetSizeName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 8), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetWeightName()
	{
		return base.drn(TextLineFormatCollection.b("", 15), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetWeightName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 11), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetStyleName()
	{
		return base.drn(TextLineFormatCollection.b("", 14), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTrackName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 2), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFontName()
	{
		return base.drn(TextLineFormatCollection.b("", 14), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetColorName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 18), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTrackName()
	{
		return base.drn(TextLineFormatCollection.b("", 5), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFontName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 3), this.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetFrameName()
	{
		return base.drn(TextLineFormatCollection.b("", 7), this.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFrameName(string value)
	{
		base.SetAttribute(TextLineFormatCollection.b("", 7), this.NamespaceURI, value);
	}

	/// <summary>
	/// Runs once before the type is first used, assigning FlagLabel.
	/// </summary>
	static FlagAttributes()
	{
		FlagAttributes.FlagLabel = TextLineFormatCollection.b("", 13);
	}
}
