/*
 * Converts a presentation document's summary streams and persist records between plain and
 * transformed form, changing A_0 in place and returning it. WritePropertySet gets a stream object
 * from the reader's storage and then processes summary streams, persist records and pictures, in
 * that order. ReadPropertySet seeks to the property set's offset, parses it, and unless A_4 is set
 * runs the inverse steps in the same order. Each persist record is an 8-byte header, whose 32-bit
 * value at byte 4 gives the body length, followed by that body; each record is transformed by an
 * object looked up by its table key.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Collections.Generic;
using Spire.Presentation.Collections;

internal sealed partial class SummaryStreamEditor 
{
	private const string SummaryInformationName = "\x5SummaryInformation";
	private const string DocumentSummaryInformationName = "\u0005DocumentSummaryInformation";

	public static PresentationDocument2 WritePropertySet(PresentationDocument2 A_0, PropertySetReader A_1, PropertyIndexTable A_2, string A_3)
	{
		PropertyStorage storage = A_1.ᜁ;
		PropertyStream stream = storage.ᜀ(A_3);
		EncryptSummaryStreams(A_0, stream, storage);
		EncryptPersistRecords(A_0, stream, A_1, A_2);
		EncryptPictures(A_0, stream);
		return A_0;
	}

	private static void EncryptSummaryStreams(PresentationDocument2 A_0, PropertyStream A_1, PropertyStorage A_2)
	{
		// When this flag is set the summary streams are left as they are; ReadPropertySet reports
		// the negation of the same flag through A_5.
		if(A_2.ᜂ.znc.ᜅ())
			return;

		StorageEntry name = (StorageEntry)A_0.ᜄ().ᜂ(GradientStopDataCollection.b("", 12));
		StorageEntry id = (StorageEntry)A_0.ᜄ().ᜂ(GradientStopDataCollection.b("", 12));

		// The header gets exactly two descriptors, indexes 0 and 1, one per summary stream, and
		// each body is transformed with the stream object for that index.
		PropertySetHeader next = new PropertySetHeader();
		next.ᜄ = new PropertyDescriptor[2];
		next.ᜃ = 2;

		PropertyDescriptor sys = new PropertyDescriptor();
		sys.acke = 8;
		sys.ackf = (uint)name.ᜂ().Length;
		sys.ᜂ = 0;
		sys.ᜃ = (byte)GradientStopDataCollection.b("", 12).Length;
		sys.ᜄ = 1;
		sys.ᜆ = GradientStopDataCollection.b("", 12);
		next.ᜄ[0] = sys;
		ByteTransform add = A_1.ᜀ(0);
		byte[] f = add.ᜀ(name.ᜂ());

		sys = new PropertyDescriptor();
		// The second body starts right after the first, with offsets counted from 8; a first
		// stream of 100 bytes puts the second at 108.
		sys.acke = (uint)(8 + name.ᜂ().Length);
		sys.ackf = (uint)id.ᜂ().Length;
		sys.ᜂ = 1;
		sys.ᜃ = (byte)GradientStopDataCollection.b("", 12).Length;
		sys.ᜄ = 1;
		sys.ᜆ = GradientStopDataCollection.b("", 12);
		next.ᜄ[1] = sys;
		add = A_1.ᜀ(1);
		byte[] field = add.ᜀ(id.ᜂ());

		// The bodies are joined in descriptor order, and uwp is their total size plus 8, so bodies
		// of 100 and 60 bytes give 168.
		next.ᜂ = new byte[f.Length + field.Length];
		Array.Copy(f, next.ᜂ, f.Length);
		Array.Copy(field, 0, next.ᜂ, f.Length, field.Length);
		next.uwp = (uint)(next.ᜂ.Length + 8);
		next.ᜁ = (uint)(4 + next.ᜄ[0].ᜀ() + next.ᜄ[1].ᜀ());

		StorageEntry age = new StorageEntry(GradientStopDataCollection.b("", 12));
		age.ᜀ(next.ᜀ(A_1));
		A_0.ᜄ().ᜀ((StorageItem)age);

		// The two source entries are removed only after the combined entry has been added.
		A_0.ᜄ().ᜁ((StorageItem)name);
		A_0.ᜄ().ᜁ((StorageItem)id);

		id = new StorageEntry(GradientStopDataCollection.b("", 12));
		id.ᜀ(StreamNameCodec.ᜀ(StreamNameCodec.ᜊ));
		A_0.ᜄ().ᜀ((StorageItem)id);
	}

	private static void EncryptPersistRecords(PresentationDocument2 A_0, PropertyStream A_1, PropertySetReader A_2, PropertyIndexTable A_3)
	{
		StorageEntry id = (StorageEntry)A_0.ᜄ().ᜂ(GradientStopDataCollection.b("", 19));
		MemoryStream mem = new MemoryStream(id.ᜂ());

		// Each table row maps a key to a record offset, and the row whose key equals A_2.ᜟ() is
		// skipped.
		for(int i = 0; i < A_3.ᜂ.Count; i++) {
			int offset = (int)A_3.ᜂ.GetByIndex(i);
			if(A_2.ᜟ() == (int)A_3.ᜂ.GetKey(i))
				continue;

			mem.Seek(offset, SeekOrigin.Begin);
			byte[] guilabel = BinaryDecoder.ᜀ(mem, 8);
			int @char = BinaryDecoder.ᜅ(guilabel, 4);
			// The length is checked against the bytes left after the 8-byte header, so a corrupt
			// length throws before any buffer is allocated.
			if(@char < 0 || @char > mem.Length - offset - 8)
				throw new InvalidDataException();

			byte[] field = new byte[@char + 8];
			mem.Seek(offset, SeekOrigin.Begin);
			// The whole record, header included, is transformed and written back over the same
			// bytes, so the output must keep the record's length.
			mem.Read(field, 0, @char + 8);

			ByteTransform add = A_1.ᜀ((int)A_3.ᜂ.GetKey(i));
			byte[] async = add.ᜀ(field);

			mem.Seek(offset, SeekOrigin.Begin);
			mem.Write(async, 0, @char + 8);
		}
	}

	public static PresentationDocument2 ReadPropertySet(PresentationDocument2 A_0, PropertyIndex A_1, PropertyIndexTable A_2, string A_3, bool A_4, out bool A_5)
	{
		// Any failure other than InvalidShapeException is rethrown as a PropertySetException that
		// holds the original as its inner exception.
		try {
			if(A_3 == null)
				throw new ApplicationException(GradientStopDataCollection.b("", 9));

			MemoryStream memory = new MemoryStream(((StorageEntry)A_0.ᜄ().ᜂ(GradientStopDataCollection.b("", 9))).ᜂ());
			int num = SummaryStreamEditor.GetOffset(A_1.ᜇ(), A_2);
			memory.Seek(num, SeekOrigin.Begin);
			PropertySetReader operatingSystem = PropertySetReader.ᜀ(memory, null);
			PropertyStorage i = operatingSystem.ᜁ;
			PropertyStream str = i.ᜀ(A_3);

			// A_5 is set before the A_4 check, so it is reported even when no decryption runs.
			A_5 = !operatingSystem.ᜁ.ᜂ.znc.ᜅ();
			if(!A_4) {
				// A false result here throws before the document is changed.
				if(!i.ᜀ(str))
					throw new ApplicationException(GradientStopDataCollection.b("", 9));

				SummaryStreamEditor.DecryptSummaryStreams(A_0, i, str);
				SummaryStreamEditor.DecryptPersistRecords(A_1, A_2, memory, str);
				SummaryStreamEditor.DecryptPictures(A_0, str);
			}
		} catch(InvalidShapeException) {
			throw;
		} catch(Exception over) {
			throw new PropertySetException(GradientStopDataCollection.b("", 9), over);
		}

		return A_0;
	}

	private static void DecryptSummaryStreams(PresentationDocument2 A_0, PropertyStorage A_1, PropertyStream A_2)
	{
		if(A_1.ᜂ.znc.ᜅ())
			return;

		StorageItem era = A_0.ᜄ().ᜂ(GradientStopDataCollection.b("", 9));
		MemoryStream mem = new MemoryStream(((StorageEntry)era).ᜂ());
		PropertySetHeader header = PropertySetHeader.ᜀ(mem, A_2);
		// The last two descriptors hold the two summary stream bodies, and the second-to-last one
		// is read first.
		byte[] name = header.ᜀ(A_2, (int)header.ᜃ - 2);
		byte[] id = header.ᜀ(A_2, (int)header.ᜃ - 1);

		// The combined entry is removed before the two restored entries are added.
		A_0.ᜄ().ᜁ(era);

		StorageEntry item = new StorageEntry(GradientStopDataCollection.b("", 9));
		item.ᜀ(name);
		A_0.ᜄ().ᜀ((StorageItem)item);

		A_0.ᜄ().ᜀ(GradientStopDataCollection.b("", 9));

		item = new StorageEntry(GradientStopDataCollection.b("", 9));
		item.ᜀ(id);
		A_0.ᜄ().ᜀ((StorageItem)item);
	}

	private static void DecryptPersistRecords(PropertyIndex A_0, PropertyIndexTable A_1, Stream A_2, PropertyStream A_3)
	{
		int num2;

		int num = SummaryStreamEditor.GetOffset(A_0.ᜇ(), A_1);
		for(int index = 0; index < A_1.ᜂ.Count; index++) {
			num2 = (int)A_1.ᜂ.GetByIndex(index);
			if(num2 == num)
				continue;

			A_2.Seek(num2, SeekOrigin.Begin);
			byte[] guilabel = BinaryDecoder.ᜀ(A_2, 8);
			ByteTransform current = A_3.ᜀ((int)A_1.ᜂ.GetKey(index));
			// Only the header is transformed first, so that its length can be read; the full
			// record is then read from its start and transformed with a new object for the same
			// key.
			byte[] async = current.ᜁ(guilabel);
			int num3 = BinaryDecoder.ᜅ(async, 4);
			if(num3 < 0 || num3 > A_2.Length - num2 - 8)
				throw new InvalidDataException();
			byte[] buffer = new byte[num3 + 8];

			A_2.Seek(num2, SeekOrigin.Begin);
			A_2.Read(buffer, 0, num3 + 8);

			current = A_3.ᜀ((int)A_1.ᜂ.GetKey(index));
			byte[] bytes = current.ᜁ(buffer);

			A_2.Seek(num2, SeekOrigin.Begin);
			A_2.Write(bytes, 0, num3 + 8);
		}

		// After decryption the property set's own row is removed from the table.
		A_1.ᜂ.Remove(A_0.ᜇ());
	}

	/// <summary>
	/// Returns -1 when the key has no table entry, and seeking a MemoryStream to -1 throws, which
	/// ReadPropertySet wraps.
	/// </summary>
	private static int GetOffset(int A_0, PropertyIndexTable A_1)
	{
		if(A_1.ᜂ[A_0] != null)
			return (int)A_1.ᜂ[A_0];
		return -1;
	}
}
