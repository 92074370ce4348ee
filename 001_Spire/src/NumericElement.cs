/*
 * Exposes one attribute of an XML element, in the static valueKey namespace, as an int count with
 * default 0 or as a double ratio with default 0.0. Setters write through SetNumberAttribute.
 */
using System.Xml;
internal class NumericElement : DocumentNode
{
	internal static readonly string keyName;
	internal static readonly string valueKey;

	public NumericElement(string prefix, string localName, string namespaceURI, XmlDocument document) : base(prefix, localName, namespaceURI, document)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetCount()
	{
		int num = 2;
		return GetIntAttribute("" + num, valueKey, 0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetCount(int value)
	{
		int num = 12;
		SetNumberAttribute("" + num, valueKey, value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public double GetRatio()
	{
		int num = 14;
		return GetDoubleAttribute("" + num, valueKey, 0.0);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetRatio(double value)
	{
		int num = 0;
		SetNumberAttribute("" + num, valueKey, value);
	}

	static NumericElement()
	{
		// The static constructor fills both keys before any instance accessor can read valueKey.
		int num = 12;
		keyName = "" + num;
		valueKey = "" + num;
	}
}
