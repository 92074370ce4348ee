/*
 * An AutoFitBase subclass built either around an XmlReader or with no arguments.
 */
using System.Xml;

internal class XmlPartReader : AutoFitBase
{
	public XmlPartReader(XmlReader reader) : base(reader)
	{
	}

	public XmlPartReader()
	{
	}

	internal void Reset()
	{
	}
}
