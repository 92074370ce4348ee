/*
 * Models the fixed 28-byte header of a content record, made of two 32-bit version values and a
 * 20-byte class identifier. Parse fills the fields from a buffer, EncodeHeader writes fixed values
 * into a buffer, and WriteTo sends the current fields to a writer.
 */
using System;

internal partial class ContentRecord
{
	private partial class HeaderBlock : spr1077
	{
		internal override int DataSize
		{
			get
			{
				// Each version value takes four bytes and the identifier takes twenty, so the
				// total is 4 + 4 + 20 = 28.
				return 28;
			}
		}

		internal HeaderBlock()
		{
			majorVersion = -131071;
			minorVersion = 2563;
			classIdBytes = new byte[20];
		}

		internal override void Parse(byte[] data, int offset)
		{
			majorVersion = spr1077.lek(data, ref offset);
			minorVersion = spr1077.lek(data, ref offset);
			classIdBytes = spr1077.__n5feceb66ffc86f38d952786c(data, 20, ref offset);
		}

		internal override int EncodeHeader(byte[] data, int offset)
		{
			spr1077.__n5feceb66ffc86f38d952786c(data, ref offset, -131071);
			spr1077.__n5feceb66ffc86f38d952786c(data, ref offset, 2563);
			classIdBytes = new byte[]
			{
				255,
				255,
				255,
				255,
				101,
				202,
				1,
				184,
				252,
				161,
				208,
				17,
				133,
				173,
				68,
				69,
				83,
				84,
				0,
				0
			};
			spr1077.__n5feceb66ffc86f38d952786c(data, ref offset, classIdBytes);
			// The returned offset points just past the 28 bytes written, so the caller can keep
			// encoding from there.
			return offset;
		}

		internal void WriteTo(spr7280 writer)
		{
			byte[] bytes = BitConverter.GetBytes(majorVersion);
			writer.Write(bytes, 0, 4);
			bytes = BitConverter.GetBytes(minorVersion);
			writer.Write(bytes, 0, 4);
			if (classIdBytes != null)
			{
				writer.Write(classIdBytes, 0, 20);
				return;
			}
			// A null identifier is written as 20 zero bytes, so the header stays 28 bytes long.
			writer.Write(new byte[20], 0, 20);
		}
	}
}
