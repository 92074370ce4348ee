/*
 * Holds cipher and hash parameters plus a binary payload, and serializes them to and from one XML
 * element whose attributes map one-to-one onto the fields. The constructor fills defaults (16-byte
 * salt and block, 128-bit key, 20-byte hash). ReadXml overwrites only the attributes present on
 * the element, while WriteXml always emits all eight, base64-encoding the payload.
 */
using System;
using System.Xml;

internal class CryptoSettings
{
	private int saltSize;
	private int blockSize;
	private int keyBits;
	private int hashSize;
	private string cipherAlgorithm;
	private string cipherChaining;
	private string hashAlgorithm;
	private byte[] payload;

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	internal CryptoSettings()
	{
		saltSize = 16;
		blockSize = 16;
		keyBits = 128;
		hashSize = 20;
		cipherAlgorithm = "274hW3kxj87lQT";
		cipherChaining = "42T6vrtLWPwCP";
		hashAlgorithm = "C:/program/true.txt";
	}

	/// <summary>
	/// The reader must already be on the element itself, and any other local name throws
	/// XmlException. A missing attribute keeps its earlier value, whether a constructor default or
	/// one from a previous read. Non-numeric text in the integer attributes makes Convert.ToInt32
	/// throw FormatException.
	/// </summary>
	internal void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "KBU_s")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("KBup"))
		{
			saltSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("ODl((OH=(O~))_eT"))
		{
			blockSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("9l"))
		{
			keyBits = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("MzM_]M"))
		{
			hashSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("Kl"))
		{
			cipherAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute("6"))
		{
			cipherChaining = reader.Value;
		}
		if (reader.MoveToAttribute("qk"))
		{
			hashAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute("q_MOB"))
		{
			string value = reader.Value;
			// Text that is not valid base64 throws FormatException here.
			payload = Convert.FromBase64String(value);
		}
	}

	internal void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("qulP");
		}
		writer.WriteStartElement("KBU_s");
		writer.WriteAttributeString("KBup", saltSize.ToString());
		writer.WriteAttributeString("ODl((OH=(O~))_eT", blockSize.ToString());
		writer.WriteAttributeString("9l", keyBits.ToString());
		writer.WriteAttributeString("MzM_]M", hashSize.ToString());
		writer.WriteAttributeString("Kl", cipherAlgorithm.ToString());
		writer.WriteAttributeString("6", cipherChaining.ToString());
		writer.WriteAttributeString("qk", hashAlgorithm.ToString());
		// Payload must be set before writing, because Convert.ToBase64String throws on a null
		// array.
		writer.WriteAttributeString("q_MOB", Convert.ToBase64String(payload));
		writer.WriteEndElement();
	}
}
