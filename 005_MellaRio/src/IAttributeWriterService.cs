/*
 * Declares two writers: IAttributeWriter writes named typed attributes, covering
 * IAttributeReader's types except short, byte and flag, and IXmlValueWriter writes bytes, text,
 * objects and ints and hands out an XmlWriter for other output.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Xml;

internal interface IAttributeWriter
{
	void WriteFloat(string name, float value);

	void WriteDouble(string name, double value);

	void WriteInt(string name, int value);

	void WriteString(string name, string value);

	void WriteEnum(string name, Enum value);

	void WriteBool(string name, bool value);

	void WriteColor(string name, Color value);

	void WriteDate(string name, DateTime value);
}

internal interface IXmlValueWriter
{
	void WriteBytes(string name, byte[] data);

	void WriteText(string name, string text);

	void WriteObject(string name, object value);

	void WriteIntValue(string name, int value);

	[SpecialName]
	XmlWriter GetWriter();
}
