/*
 * Holds two byte arrays and moves them to and from a dataIntegrity XML element as base64
 * attributes. ReadXml expects the reader to be on that element, and it leaves an array unchanged
 * when its attribute is missing.
 */
using System;
using System.Xml;

internal class DataIntegrity
{
	private byte[] encryptedHmacKey;
	private byte[] encryptedHmacValue;
	internal byte[] EncryptedHmacKey()
	{
		return encryptedHmacKey;
	}

	internal void SetEncryptedHmacKey(byte[] value)
	{
		encryptedHmacKey = value;
	}

	internal byte[] EncryptedHmacValue()
	{
		return encryptedHmacValue;
	}

	internal void SetEncryptedHmacValue(byte[] value)
	{
		encryptedHmacValue = value;
	}

	internal void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "dataIntegrity")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("encryptedHmacKey"))
		{
			encryptedHmacKey = Convert.FromBase64String(reader.Value);
		}
		if (reader.MoveToAttribute("encryptedHmacValue"))
		{
			encryptedHmacValue = Convert.FromBase64String(reader.Value);
		}
	}

	internal void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("dataIntegrity");
		// Both arrays must be set before writing, because Convert.ToBase64String throws
		// ArgumentNullException on null.
		writer.WriteAttributeString("encryptedHmacKey", Convert.ToBase64String(encryptedHmacKey));
		writer.WriteAttributeString("encryptedHmacValue", Convert.ToBase64String(encryptedHmacValue));
		writer.WriteEndElement();
	}
}
