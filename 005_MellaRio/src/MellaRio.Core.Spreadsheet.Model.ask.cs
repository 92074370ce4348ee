/*
 * Builds a record whose payload is an entry-based archive written in memory. Every non-directory
 * entry from an embedded packed resource is copied, then an XML entry produced by ContentWriter
 * from the style sheet is added. If the finished archive fits, it is stored after a 16-byte prefix
 * in RecordData, and WriteRecordHeader later writes the code, length and payload.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;

internal partial class SpreadsheetWriter : PacketBase
{
	internal SpreadsheetWriter()
	{
		SetRecordCode((short)2198);
	}

	private static XmlTextWriter CreateXmlWriter(string name, OutputTarget target)
	{
		ImageEntry entry = target.CreateEntry(name);
		entry.SetModifiedTime(DateTime.Now);
		// The writer wraps the target itself, so its UTF-8 output goes into the entry that was
		// just created.
		return new XmlTextWriter(target, Encoding.UTF8)
		{
			Formatting = Formatting.Indented
		};
	}

	private void CopyEntries(ConvertOptions options, OutputTarget target)
	{
		foreach (ImageEntry item in options)
		{
			if (item.IsDirectory())
			{
				continue;
			}
			CopyEntry(item, item.GetName(), options, target);
		}
	}

	private void CopyEntry(ImageEntry source, string name, ConvertOptions options, OutputTarget target)
	{
		ImageEntry entry = target.CreateEntry(name);
		entry.SetModifiedTime(DateTime.Now);
		byte[] buffer = new byte[1024];
		int num = 0;
		Stream stream = options.OpenEntry(source);
		// The final zero-length read is also written before the loop stops.
		do
		{
			num = stream.Read(buffer, 0, buffer.Length);
			target.Write(buffer, 0, num);
		}
		while (num > 0);
		target.Flush();
	}

	internal void WriteWorkbook(StyleSheet styleSheet)
	{
		MemoryStream memoryStream = new MemoryStream();
		OutputTarget target = new OutputTarget(memoryStream);
		MemoryStream stream = new MemoryStream();
		byte[] buffer = ResourceLoader.ReadPackedResourceEight();
		stream.Write(buffer, 0, buffer.Length);
		// The stream is rewound so that FromStream reads the resource from the start.
		stream.Seek(0L, SeekOrigin.Begin);
		ConvertOptions options = ConvertOptions.FromStream(stream);
		CopyEntries(options, target);
		XmlTextWriter xmlTextWriter = CreateXmlWriter(string.Empty, target);
		new ContentWriter(styleSheet).Write(xmlTextWriter);
		xmlTextWriter.Flush();
		// The archive is finished before its length is measured, so the length covers all entries.
		target.Finish();
		// The archive plus its 16-byte prefix must not exceed 8224. For example, 8000 bytes gives
		// a length of 8016, while 8300 bytes stores nothing.
		if (memoryStream.Length + 16 <= 8224L)
		{
			SetDataLength((short)(memoryStream.Length + 16));
			RecordData = new byte[GetDataLength()];
			RecordData[0] = 150;
			RecordData[1] = 8;
			// GetBuffer can be longer than the stream, so only Length bytes are copied. Bytes 2–15
			// of the prefix stay zero.
			Array.Copy(memoryStream.GetBuffer(), 0, RecordData, 16, (int)memoryStream.Length);
		}
	}

	internal void WriteRecordHeader(ByteSink sink)
	{
		if (GetDataLength() == 0)
		{
			return;
		}
		// The 4-byte header holds two bytes of the code, then two bytes of the length, in
		// BitConverter's platform byte order.
		byte[] array = new byte[4];
		Array.Copy(BitConverter.GetBytes(GetRecordCode()), 0, array, 0, 2);
		Array.Copy(BitConverter.GetBytes(GetDataLength()), 0, array, 2, 2);
		sink.WriteBytes(array);
		sink.WriteBytes(RecordData);
	}
}
