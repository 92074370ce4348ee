/*
 * Holds cipher and hash settings and a salt, and round-trips them as attributes of a keyData XML
 * element. ReadXml overwrites only the attributes that are present and keeps the constructor's
 * defaults for the rest, while WriteXml always emits all eight attributes. The salt is kept as raw
 * bytes and travels as Base64 text.
 */
using System;
using System.Xml;

internal class EncryptionKeyData
{
	private int saltSize;

	private int blockSize;

	private int keyBits;

	private int hashSize;

	private string cipherAlgorithm;

	private string cipherChaining;

	private string hashAlgorithm;

	private byte[] saltValue;

	[System.Runtime.CompilerServices.SpecialName]
	internal byte[] GetSaltValue()
	{
		return this.saltValue;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSaltValue(byte[] value)
	{
		this.saltValue = value;
	}

	internal EncryptionKeyData()
	{
		this.saltSize = 16;
		this.blockSize = 16;
		this.keyBits = 128;
		this.hashSize = 20;
		this.cipherAlgorithm = "AES";
		this.cipherChaining = "ChainingModeCBC";
		this.hashAlgorithm = "SHA1";
	}

	/// <summary>
	/// The reader must be positioned on the keyData element. Each successful MoveToAttribute leaves
	/// the reader on that attribute, so it ends on the last attribute found. A non-numeric size
	/// makes Convert.ToInt32 throw FormatException.
	/// </summary>
	internal void ReadXml(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		if (reader.LocalName != "keyData")
		{
			throw new XmlException();
		}
		if (reader.MoveToAttribute("saltSize"))
		{
			this.saltSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("blockSize"))
		{
			this.blockSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("keyBits"))
		{
			this.keyBits = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("hashSize"))
		{
			this.hashSize = Convert.ToInt32(reader.Value);
		}
		if (reader.MoveToAttribute("cipherAlgorithm"))
		{
			this.cipherAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute("cipherChaining"))
		{
			this.cipherChaining = reader.Value;
		}
		if (reader.MoveToAttribute("hashAlgorithm"))
		{
			this.hashAlgorithm = reader.Value;
		}
		if (reader.MoveToAttribute("saltValue"))
		{
			string s = reader.Value;
			this.saltValue = Convert.FromBase64String(s);
		}
	}

	internal void WriteXml(XmlWriter writer)
	{
		if (writer == null)
		{
			throw new ArgumentNullException("writer");
		}
		writer.WriteStartElement("keyData");
		writer.WriteAttributeString("saltSize", this.saltSize.ToString());
		writer.WriteAttributeString("blockSize", this.blockSize.ToString());
		writer.WriteAttributeString("keyBits", this.keyBits.ToString());
		writer.WriteAttributeString("hashSize", this.hashSize.ToString());
		writer.WriteAttributeString("cipherAlgorithm", this.cipherAlgorithm.ToString());
		writer.WriteAttributeString("cipherChaining", this.cipherChaining.ToString());
		writer.WriteAttributeString("hashAlgorithm", this.hashAlgorithm.ToString());
		// Convert.ToBase64String throws ArgumentNullException if no salt was set by SetSaltValue
		// or ReadXml; by then the start element and the other attributes have already been
		// written.
		writer.WriteAttributeString("saltValue", Convert.ToBase64String(this.saltValue));
		writer.WriteEndElement();
	}
}
