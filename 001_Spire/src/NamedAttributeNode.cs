/*
 * Element node with two string properties, TextValue and DisplayValue. Each getter and setter
 * forwards to the base class's attribute helpers, passing its own name from the string table
 * together with the shared AttributeName.
 */
using System.Xml;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using spire.license;
using spire.license.utilities;
using System.Runtime;
using Spire.Presentation.Collections;

internal class NamedAttributeNode : XmlElementBase
{
	/// <summary>
	/// Both static names are assigned once, in the static constructor, before any instance can be
	/// created.
	/// </summary>
	internal static readonly string ElementName;
	internal static readonly string AttributeName;

	/// <summary>
	/// The constructor does no work of its own and passes the prefix, local name, namespace and
	/// owning document straight to the base element.
	/// </summary>
	public NamedAttributeNode(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document) : base(prefix, localName, namespaceUri, document)
	{
	}

	public string TextValue
	{
		get
		{
			return ReadAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 15), AttributeName, "");
		}
		set
		{
			SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 18), AttributeName, value);
		}
	}

	public string DisplayValue
	{
		get
		{
			return ReadAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 5), AttributeName, "");
		}
		set
		{
			SetAttribute(Spire.Presentation.Collections.TextLineFormatCollection.b("", 8), AttributeName, value);
		}
	}

	static NamedAttributeNode()
	{
		ElementName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
		AttributeName = Spire.Presentation.Collections.TextLineFormatCollection.b("", 0);
	}
}
