/*
 * Keeps four integer sizes, three text settings and a byte payload, and copies them to and from
 * one XML element. The constructor seeds defaults, and ReadXml replaces only the values whose
 * attributes appear on the reader's current element, so any absent attribute leaves the earlier
 * value in place. WriteXml writes all eight attributes in a fixed order, with integers turned to
 * text by ToString and the payload turned to Base64.
 */
using System;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class EncryptionParameters
{
	private int saltSize;
	private int blockSize;
	private int keyBits;
	private int hashSize;
	private string cipherAlgorithm;

	private string cipherChaining;

	private string hashAlgorithm;

	/// <summary>
	/// Null until SetPayload or ReadXml sets it, and WriteXml needs it non-null because
	/// Convert.ToBase64String throws on null. GetPayload returns this same array, so a caller's
	/// changes to it show up here.
	/// </summary>
	private byte[] payload;
	
	internal byte[] GetPayload()
	{
		return payload;
	}
	
	internal void SetPayload(byte[] value)
	{
		payload = value;
	}

	internal EncryptionParameters()
	{
		int loc = 17;
		saltSize = 16;
		blockSize = 16;
		keyBits = 128;
		hashSize = 20;
		cipherAlgorithm = RecordTableEnumerator.b("", loc);
		cipherChaining = RecordTableEnumerator.b("", loc);
		hashAlgorithm = RecordTableEnumerator.b("", loc);
	}

	/// <summary>
	/// The reader must be on the expected element, or an XmlException is thrown. On return the
	/// reader may be left on an attribute rather than on the element.
	/// </summary>
	internal void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		if (reader.LocalName != RecordTableEnumerator.b("", 15))
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			// Convert.ToInt32 throws FormatException on empty or non-numeric text and
			// OverflowException outside the int range, and any fields read before that point stay
			// changed.
			saltSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			blockSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			keyBits = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			hashSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			cipherAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			cipherChaining = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			hashAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("", 15)))
		{
			string loc = reader.Value;
			// Text that is not valid Base64 throws FormatException, and an empty value gives an
			// empty array.
			payload = Convert.FromBase64String(loc);
		}
	}
	
	internal void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 1));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), saltSize.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), blockSize.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), keyBits.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), hashSize.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), cipherAlgorithm.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), cipherChaining.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), hashAlgorithm.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 1), Convert.ToBase64String(payload));
		writer.WriteEndElement();
	}
}
