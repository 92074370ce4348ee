/*
 * Holds the version pair and the encryption descriptor parts, and reads or writes them in one of
 * two layouts chosen by majorVersion. When majorVersion equals 262148, the body after the two
 * version integers is XML, read and written as header, key data and key info in that order.
 * Otherwise, PrimaryPart and SecondaryPart handle a binary body. The stream constructor fills only
 * the parts of its own layout, while the parameterless constructor creates empty XML parts.
 */
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;

internal partial class EncryptionInfo
{
	private int majorVersion, minorVersion;
	private EncryptedKeyInfo keyInfo;

	internal EncryptedKeyInfo KeyInfo
	{
		get { return keyInfo; }
		set { keyInfo = value; }
	}

	private KeyData keyData;

	internal KeyData KeyDataSection
	{
		get { return keyData; }
		set { keyData = value; }
	}

	private CryptoSettings header;

	internal CryptoSettings HeaderSection
	{
		get { return header; }
		set { header = value; }
	}

	public int MajorVersion
	{
		get { return majorVersion; }
		set { majorVersion = value; }
	}

	public int MinorVersion
	{
		get { return minorVersion; }
		set { minorVersion = value; }
	}

	private PrimaryPart primaryBlock = new PrimaryPart();

	public PrimaryPart PrimaryBlock
	{
		get { return primaryBlock; }
	}

	private SecondaryPart secondaryBlock = new SecondaryPart();

	public SecondaryPart SecondaryBlock
	{
		get { return secondaryBlock; }
	}

	public EncryptionInfo()
	{
		keyInfo = new EncryptedKeyInfo();
		keyData = new KeyData();
		header = new CryptoSettings();
	}

	public EncryptionInfo(Stream stream)
	{
		byte[] buffer = new byte[4];
		majorVersion = BinaryIO.awkz(stream, buffer);
		minorVersion = BinaryIO.awkz(stream, buffer);
		if (majorVersion == 262148)
		{
			XmlReader reader = UtilityMethods.buq(stream);
			// The Read calls move the reader past the nodes between sections, so the sequence of
			// header, key data and key info must stay in this order.
			reader.Read();
			header = new CryptoSettings();
			header.ReadXml(reader);
			reader.Read();
			keyData = new KeyData();
			keyData.ansg(reader);
			reader.Read();
			reader.Read();
			reader.Read();
			keyInfo = new EncryptedKeyInfo();
			keyInfo.bez(reader);
		}
		else
		{
			primaryBlock.nje(stream);
			secondaryBlock.nik(stream);
		}
	}

	public void Write(Stream stream)
	{
		BinaryIO.awkz(stream, majorVersion);
		BinaryIO.awkz(stream, minorVersion);
		if (majorVersion == 262148)
		{
			// The XML is built in a MemoryStream, flushed and rewound, then copied whole into the
			// target stream after the two version integers.
			MemoryStream stream2 = new MemoryStream();
			XmlWriter writer = UtilityMethods.buq(stream2, Encoding.UTF8);
			writer.WriteStartDocument();
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13), null, RecordTableEnumerator.b("", 13));
			header.WriteXml(writer);
			// Key data is optional when writing and is left out when null.
			if (keyData != null)
			{
				keyData.ansg(writer);
			}
			writer.WriteStartElement(RecordTableEnumerator.b("", 13));
			keyInfo.bez(writer);
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Flush();
			stream2.Position = 0L;
			byte[] buffer = new byte[stream2.Length];
			stream2.Read(buffer, 0, buffer.Length);
			stream2.Close();
			stream.Write(buffer, 0, buffer.Length);
		}
		else
		{
			primaryBlock.njf(stream);
			secondaryBlock.nim(stream);
		}
	}

}
