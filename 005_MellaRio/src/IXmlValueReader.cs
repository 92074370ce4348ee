/*
 * Reads an XML node's name, type, attributes, text, bytes and typed values, and hands out an
 * XmlReader and an IAttributeReader.
 */
using System.Xml;
using System;
using System.Runtime.CompilerServices;

internal interface IXmlValueReader
{
	[SpecialName]
	string GetName();

	[SpecialName]
	XmlNodeType GetNodeType();

	string ReadAttribute(string name);

	bool TryReadEnum(Type type, out Enum value);

	bool IsEqualTo(object value);

	object ReadValue(Type type);

	string ReadText();

	byte[] ReadBytes();

	[SpecialName]
	XmlReader GetReader();

	[SpecialName]
	IAttributeReader GetAttributes();
}
