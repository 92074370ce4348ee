/*
 * Reads and writes an encryption info stream made of two ints, versionCode and reserved, followed
 * by a body whose form versionCode picks. When versionCode is 262148, the body is an XML document
 * parsed into key data, data integrity and key encryptor parts. Otherwise the body is a binary
 * EncryptionHeader followed by an EncryptedVerifier. Only the parts for the chosen form are filled
 * from the stream, so the other parts keep their defaults or stay null.
 */
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Security;

internal partial class EncryptionInfo
{
	private int versionCode;

	private int reserved;

	private EncryptedKeyInfo keyInfo;

	private DataIntegrity dataIntegrity;

	private EncryptionKeyData keyData;

	private EncryptionHeader header = new EncryptionHeader();

	private EncryptedVerifier verifier = new EncryptedVerifier();

	internal EncryptedKeyInfo KeyInfo()
	{
		return keyInfo;
	}

	internal void SetKeyInfo(EncryptedKeyInfo value)
	{
		keyInfo = value;
	}

	internal DataIntegrity DataIntegrity()
	{
		return dataIntegrity;
	}

	internal void SetDataIntegrity(DataIntegrity value)
	{
		dataIntegrity = value;
	}

	internal EncryptionKeyData KeyData()
	{
		return keyData;
	}

	internal void SetKeyData(EncryptionKeyData value)
	{
		keyData = value;
	}

	public int VersionCode()
	{
		return versionCode;
	}

	public void SetVersionCode(int value)
	{
		versionCode = value;
	}

	public int Reserved()
	{
		return reserved;
	}

	public void SetReserved(int value)
	{
		reserved = value;
	}

	public EncryptionHeader Header()
	{
		return header;
	}

	public EncryptedVerifier Verifier()
	{
		return verifier;
	}

	public EncryptionInfo()
	{
		keyInfo = new EncryptedKeyInfo();
		dataIntegrity = new DataIntegrity();
		keyData = new EncryptionKeyData();
	}

	public EncryptionInfo(Stream stream)
	{
		byte[] buffer = new byte[4];
		versionCode = BinaryHelper2.smethod_0(stream, buffer);
		reserved = BinaryHelper2.smethod_0(stream, buffer);
		if (versionCode == 262148)
		{
			XmlReader reader = UtilityMethods.smethod_12(stream);
			// Each Read moves the reader one node forward, so this sequence assumes a fixed node
			// order: the root, then keyData, then dataIntegrity.
			reader.Read();
			keyData = new EncryptionKeyData();
			keyData.ReadXml(reader);
			reader.Read();
			dataIntegrity = new DataIntegrity();
			dataIntegrity.ReadXml(reader);
			// Three more reads step from dataIntegrity into the key encryptor elements before
			// keyInfo reads them.
			reader.Read();
			reader.Read();
			reader.Read();
			keyInfo = new EncryptedKeyInfo();
			keyInfo.method_0(reader);
		}
		else
		{
			header.Read(stream);
			verifier.Read(stream);
		}
	}

	public void Save(Stream stream)
	{
		BinaryHelper2.smethod_3(stream, versionCode);
		BinaryHelper2.smethod_3(stream, reserved);
		if (versionCode == 262148)
		{
			// The XML is built in memory first and then copied to the stream after the two ints.
			MemoryStream memoryStream = new MemoryStream();
			XmlWriter xmlWriter = UtilityMethods.smethod_13(memoryStream, Encoding.UTF8);
			xmlWriter.WriteStartDocument();
			xmlWriter.WriteStartElement("encryption", "http://schemas.microsoft.com/office/2006/encryption");
			xmlWriter.WriteAttributeString("xmlns", "p", null, "http://schemas.microsoft.com/office/2006/keyEncryptor/password");
			// keyData and keyInfo must be set here, because an instance read through the binary
			// path has both null.
			keyData.WriteXml(xmlWriter);
			// dataIntegrity is optional on write; a null value just leaves the element out.
			if (dataIntegrity != null)
			{
				dataIntegrity.WriteXml(xmlWriter);
			}
			xmlWriter.WriteStartElement("keyEncryptors");
			keyInfo.method_1(xmlWriter);
			xmlWriter.WriteEndElement();
			// WriteEndDocument also closes the encryption root element, which is still open.
			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();
			memoryStream.Position = 0L;
			byte[] array = new byte[memoryStream.Length];
			memoryStream.Read(array, 0, array.Length);
			memoryStream.Close();
			stream.Write(array, 0, array.Length);
		}
		else
		{
			header.Write(stream);
			verifier.Write(stream);
		}
	}
}
