/*
 * Encodes a file path as a two-byte mode tag (0, 1 or 2) followed by fields that depend on the
 * path's mode. Mode None writes a RecordTableEnumerator string and a 0xFF slot. Mode Remote writes
 * the two split parts. Any other mode writes a RecordTableEnumerator string and the drive part.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class StringRecord6 : SerializableRecord
{
	internal StringRecord6()
	{
		Kind = 360;
	}

	internal void EncodeString(FilePath path)
	{
		int size = 2;
		if (path.Mode == ValueKind6.None)
		{
			size += 12;
			size += 4;
			Payload = new byte[size];
			byte[] empty = new byte[4] { 255, 255, 255, 255 };
			Array.Copy(BitConverter.GetBytes((short)0), 0, Payload, 0, 2);
			int offset = 2;
			BinarySerializer.WriteString(Payload, ref offset, RecordTableEnumerator.b("", 0));
			Array.Copy(empty, 0, Payload, offset, 4);
			return;
		}
		if (path.Mode == ValueKind6.Remote)
		{
			path.SplitPath(out var first, out var second);
			// Adds eight bytes plus two per character of each part. The second part is written
			// before the first.
			size += 8 + second.Length * 2 + first.Length * 2;
			Payload = new byte[size];
			Array.Copy(BitConverter.GetBytes((short)1), 0, Payload, 0, 2);
			int offset = 2;
			BinarySerializer.WriteString(Payload, ref offset, second);
			BinarySerializer.WriteString(Payload, ref offset, first);
			return;
		}
		// Every mode other than None or Remote reaches this point and is tagged 2.
		path.SplitDrivePath(out var drivePath, out var rest);
		size += 16 + drivePath.Length * 2;
		Payload = new byte[size];
		Array.Copy(BitConverter.GetBytes((short)2), 0, Payload, 0, 2);
		int position = 2;
		BinarySerializer.WriteString(Payload, ref position, RecordTableEnumerator.b("", 0));
		BinarySerializer.WriteString(Payload, ref position, drivePath);
	}
}
