/*
 * Wraps an XML element whose accessors map attributes and child nodes to typed values. Most
 * accessors use the static lookupKey namespace. The index, order, depth and description accessors
 * use the element's own NamespaceURI instead. The defaults passed are empty strings, false, or 1
 * for the integer accessors.
 */
using System.Xml;
internal class PropertyElement : DocumentNode
{
	internal static readonly string attributeKey;
	internal static readonly string lookupKey;

	public PropertyElement(string prefix, string localName, string namespaceURI, XmlDocument document) : base(prefix, localName, namespaceURI, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public BulletFormat3 GetFormatElement()
	{
		int num = 5;
		DocumentNode node = GetChildNode("" + num, lookupKey);
		// Returns null when the child is absent; a child of another node type makes the explicit
		// cast throw InvalidCastException.
		if (node != null)
		{
			return (BulletFormat3)node;
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public MarginElement GetBulletElement()
	{
		int num = 1;
		DocumentNode node = GetChildNode("" + num, lookupKey);
		if (node != null)
		{
			// Same rule as GetFormatElement: null when absent, and the cast throws if the child
			// has another type.
			return (MarginElement)node;
		}
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetTextValue()
	{
		return GetStringAttribute("" + 19, lookupKey, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTextValue(string value)
	{
		int num = 8;
		SetAttribute("" + num, lookupKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool GetFlag()
	{
		int num = 7;
		return GetBoolAttribute("" + num, lookupKey, false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetFlag(bool value)
	{
		int num = 13;
		GetBoolAttribute("" + num, lookupKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetLabel()
	{
		int num = 12;
		return GetStringAttribute("" + num, lookupKey, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetName(string value)
	{
		int num = 2;
		SetAttribute("" + num, lookupKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetName()
	{
		int num = 7;
		return GetStringAttribute("" + num, lookupKey, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string value)
	{
		int num = 6;
		SetAttribute("" + num, lookupKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetIndex()
	{
		int num = 1;
		// Passes 1 as the default, where NumericElement's count passes 0.
		return GetIntAttribute("" + num, base.NamespaceURI, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIndex(int value)
	{
		int num = 10;
		GetIntAttribute("" + num, base.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetOrder()
	{
		int num = 18;
		return GetIntAttribute("" + num, base.NamespaceURI, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetOrder(int value)
	{
		int num = 8;
		// Writes through SetNumberAttribute in the element's own namespace, the same namespace
		// GetOrder reads from.
		SetNumberAttribute("" + num, base.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetDepth()
	{
		int num = 18;
		return GetIntAttribute("" + num, base.NamespaceURI, 1);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDepth(int value)
	{
		int num = 12;
		GetIntAttribute("" + num, base.NamespaceURI, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public string GetDescription()
	{
		int num = 9;
		return GetStringAttribute("" + num, base.NamespaceURI, "");
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetDescription(string value)
	{
		int num = 4;
		SetAttribute("" + num, base.NamespaceURI, value);
	}

	/// <summary>
	/// Both keys are set once here, before any accessor can read lookupKey.
	/// </summary>
	static PropertyElement()
	{
		attributeKey = "" + 12;
		lookupKey = "" + 12;
	}
}
