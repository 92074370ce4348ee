/*
 * Encrypts and decrypts a presentation held as a tree of named binary children, using one
 * CipherFactory derived from a password through the picture record's SignedPackage.
 * EncryptDocument makes three passes in a fixed order. It packs the two summary streams into one
 * encrypted archive, encrypts each persist object listed in the offset table, and then walks the
 * records in the blob stored under the summary name and encrypts each one piece by piece.
 * OpenEncryptedDocument finds the picture record through the offset table and checks the password.
 * It then runs the matching decrypt passes in the same order. Each pass looks up the child by
 * SummaryStreamName, so it works on whatever blob the pass before it left under that name.
 */
using Spire.Presentation;
using System;
using System.IO;

internal sealed class PresentationEncryptor
{
	/// <summary>
	/// Child names used to find, remove and re-add the two summary streams; their string lengths
	/// are also stored as CharCount in the archive entries.
	/// </summary>
	const string SummaryStreamName = "\x0005SummaryInformation";
	const string DocumentSummaryStreamName = "\x0005DocumentSummaryInformation";

	/// <summary>
	/// Returns the same file instance it was given, after changing it in place; the password is
	/// turned into ciphers only through the record's package.
	/// </summary>
	public static PresentationFile EncryptDocument(PresentationFile file, PictureRecord record, OffsetTableRecord offsets, string password)
	{
		SignedPackage package = record.Package;
		CipherFactory cipherFactory = package.CreateEntry(password);
		// Order matters: the later passes read the child named SummaryStreamName, which this step
		// may already have replaced with the archive blob.
		EncryptSummaryStreams(file, cipherFactory, package);
		EncryptPersistObjects(file, cipherFactory, record, offsets);
		EncryptBlipRecords(file, cipherFactory);
		return file;
	}

	/// <summary>
	/// Skipped entirely when the package index options are empty, which is also how
	/// OpenEncryptedDocument decides summaryEncrypted.
	/// </summary>
	static void EncryptSummaryStreams(PresentationFile file, CipherFactory cipherFactory, SignedPackage package)
	{
		if (package.Index.Options.IsEmpty())
			return;
		BinaryBlob2 summary = (BinaryBlob2)file.GetCurrentRecord().GetChild(SummaryStreamName);
		BinaryBlob2 documentSummary = (BinaryBlob2)file.GetCurrentRecord().GetChild(DocumentSummaryStreamName);
		ResourceArchive archive = new ResourceArchive();
		// The archive always holds exactly two entries: the summary stream and then the document
		// summary stream.
		archive.Entries = new NameRecord[2];
		archive.EntryCount = 2;
		NameRecord entry = new NameRecord();
		// Entry data offsets start at 8, and TotalLength below is payload plus 8, so 8 bytes come
		// before the payload.
		entry.FirstValue = 8;
		entry.SecondValue = (uint)summary.GetData().Length;
		entry.Size = 0;
		entry.CharCount = (byte)SummaryStreamName.Length;
		entry.Attributes = 1;
		entry.Name = SummaryStreamName;
		archive.Entries[0] = entry;
		// Each stream gets its own cipher keyed by its entry index, 0 for the summary and 1 for
		// the document summary.
		CipherWrapper cipher = cipherFactory.CreateCipher(0);
		byte[] encryptedSummary = cipher.Transform(summary.GetData());
		entry = new NameRecord();
		// The second entry starts right after the first stream's plaintext length; for a 200-byte
		// summary, FirstValue is 8 + 200 = 208.
		entry.FirstValue = (uint)(8 + summary.GetData().Length);
		entry.SecondValue = (uint)documentSummary.GetData().Length;
		entry.Size = 1;
		entry.CharCount = (byte)DocumentSummaryStreamName.Length;
		entry.Attributes = 1;
		entry.Name = DocumentSummaryStreamName;
		archive.Entries[1] = entry;
		cipher = cipherFactory.CreateCipher(1);
		byte[] encryptedDocumentSummary = cipher.Transform(documentSummary.GetData());
		// The payload is the two encrypted buffers joined end to end, in entry order.
		archive.Payload = new byte[encryptedSummary.Length + encryptedDocumentSummary.Length];
		Array.Copy(encryptedSummary, archive.Payload, encryptedSummary.Length);
		Array.Copy(encryptedDocumentSummary, 0, archive.Payload, encryptedSummary.Length, encryptedDocumentSummary.Length);
		archive.TotalLength = (uint)(archive.Payload.Length + 8);
		// Table length is 4 plus the serialized size of each entry.
		archive.TableLength = (uint)(4 + archive.Entries[0].GetSize() + archive.Entries[1].GetSize());
		BinaryBlob2 encryptedBlob = new BinaryBlob2(SummaryStreamName);
		encryptedBlob.SetData(archive.Serialize(cipherFactory));
		// The encrypted archive is added under the summary name before the originals are removed,
		// and the document summary is replaced by an empty package header.
		file.GetCurrentRecord().AddChild(encryptedBlob);
		file.GetCurrentRecord().RemoveChild(summary);
		file.GetCurrentRecord().RemoveChild(documentSummary);
		documentSummary = new BinaryBlob2(DocumentSummaryStreamName);
		documentSummary.SetData(PackageHeader.BuildEmpty(PackageHeader.ModeGuidB));
		file.GetCurrentRecord().AddChild(documentSummary);
	}

	/// <summary>
	/// Encrypts each persist object in place inside a MemoryStream over the summary-named blob's
	/// bytes, using the table key as the cipher block key.
	/// </summary>
	static void EncryptPersistObjects(PresentationFile file, CipherFactory cipherFactory, PictureRecord record, OffsetTableRecord offsets)
	{
		Stream stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().GetChild(SummaryStreamName)).GetData());
		for (int index = 0; index < offsets.OffsetByKey.Count; index++)
		{
			int offset = (int)offsets.OffsetByKey.GetByIndex(index);
			// The object whose key equals the picture record's Level is left in plaintext and is
			// not encrypted.
			if (record.Level == (int)offsets.OffsetByKey.GetKey(index))
				continue;

			stream.Seek(offset, SeekOrigin.Begin);
			byte[] header = EndianBinaryCodec.ReadBytesFromStream(stream, 8);
			int length = EndianBinaryCodec.ReadInt32At(header, 4);
			// The 8-byte header's length field is checked so that a negative or overlong length
			// cannot read past the stream; the long cast keeps the sum from overflowing.
			if (length < 0 || (long)offset + 8 + length > stream.Length)
				throw new ApplicationException("Invalid record length.");
			// Header and body are transformed together as one buffer of length + 8 bytes and
			// written back over the same range.
			byte[] data = new byte[length + 8];
			stream.Seek(offset, SeekOrigin.Begin);
			stream.Read(data, 0, length + 8);
			CipherWrapper cipher = cipherFactory.CreateCipher((int)offsets.OffsetByKey.GetKey(index));
			byte[] encrypted = cipher.Transform(data);
			stream.Seek(offset, SeekOrigin.Begin);
			stream.Write(encrypted, 0, length + 8);
		}
	}

	/// <summary>
	/// Walks records back to back from offset 0, each with an 8-byte header (options, type,
	/// length). Each record is encrypted as separate pieces: header, one or two 16-byte uids, a
	/// tail and the body. Each piece gets a new cipher keyed 0.
	/// </summary>
	static void EncryptBlipRecords(PresentationFile file, CipherFactory cipherFactory)
	{
		BinaryBlob2 blob = (BinaryBlob2)file.GetCurrentRecord().GetChild(SummaryStreamName);
		if (blob == null)
			return;
		Stream stream = new MemoryStream(blob.GetData());
		int offset = 0;

		// The loop stops when fewer than 8 bytes remain for a header.
		while (stream.Length >= offset + 8)
		{
			stream.Position = offset;
			byte[] header = EndianBinaryCodec.ReadBytesFromStream(stream, 8);
			// The header is encrypted now, but its plaintext copy is still parsed below, because
			// the fields must be read before they are overwritten.
			CipherWrapper cipher = cipherFactory.CreateCipher(0);
			byte[] encryptedHeader = cipher.Transform(header);
			ushort options = (ushort)EndianBinaryCodec.ReadInt16At(header, 0);
			ushort type = (ushort)EndianBinaryCodec.ReadInt16At(header, 2);
			int length = EndianBinaryCodec.ReadInt32At(header, 4);
			// A type outside the accepted ranges, or a record running past the stream, ends the
			// walk silently instead of throwing.
			if (type != 61447 && (type < 61464 || type > 61719))
				return;
			if (stream.Length < offset + length + 8)
				return;
			// Type 61447 and any in-range type that is in neither group below are rejected with
			// NotSupportedException.
			if (type == 61447)
				throw new NotSupportedException();

			bool isMetafile = type >= 61466 && type <= 61468;
			bool isBitmap = (type >= 61469 && type <= 61471) || type == 61481 || type == 61482;
			if (!isMetafile && !isBitmap)
				throw new NotSupportedException();

			bool hasSecondUid;
			int tailLength;
			// The options value decides whether a second 16-byte uid follows the first; the record
			// group fixes the tail length at 34 or 1.
			if (isMetafile)
			{
				hasSecondUid = options == 15696 || options == 981 || options == 8560 || options == 535 || options == 21552 || options == 1347;
				tailLength = 34;
			}
			else
			{
				hasSecondUid = options == 28176 || options == 1761 || options == 18096 || options == 1131 || options == 28208 || options == 1763 || options == 31376 || options == 1961 || options == 28240 || options == 1765;
				tailLength = 1;
			}

			stream.Position = offset + 8;
			byte[] uid = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
			cipher = cipherFactory.CreateCipher(0);
			byte[] encryptedUid = cipher.Transform(uid);
			int uidLength = 16;
			byte[] encryptedSecondUid = new byte[16];
			if (hasSecondUid)
			{
				stream.Position = offset + 8 + 16;
				byte[] secondUid = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
				cipher = cipherFactory.CreateCipher(0);
				encryptedSecondUid = cipher.Transform(secondUid);
				uidLength = 32;
			}

			stream.Position = offset + 8 + uidLength;
			byte[] tail = EndianBinaryCodec.ReadBytesFromStream(stream, tailLength);
			cipher = cipherFactory.CreateCipher(0);
			byte[] encryptedTail = cipher.Transform(tail);
			// Body length is what remains after the uids and tail; for a bitmap record with length
			// 100 and one uid, that is 100 - 16 - 1 = 83.
			int bodyLength = length - uidLength - tailLength;
			byte[] body = new byte[bodyLength];
			stream.Seek(offset + 8 + uidLength + tailLength, SeekOrigin.Begin);
			stream.Read(body, 0, bodyLength);
			cipher = cipherFactory.CreateCipher(0);
			byte[] encryptedBody = cipher.Transform(body);

			// All pieces are written back at the same offsets they were read from, so the record
			// layout stays unchanged.
			stream.Seek(offset, SeekOrigin.Begin);
			stream.Write(encryptedHeader, 0, 8);
			stream.Seek(offset + 8, SeekOrigin.Begin);
			stream.Write(encryptedUid, 0, 16);
			if (uidLength == 32)
			{
				stream.Seek(offset + 8 + 16, SeekOrigin.Begin);
				stream.Write(encryptedSecondUid, 0, 16);
			}
			stream.Seek(offset + 8 + uidLength, SeekOrigin.Begin);
			stream.Write(encryptedTail, 0, tailLength);
			stream.Seek(offset + 8 + uidLength + tailLength, SeekOrigin.Begin);
			stream.Write(encryptedBody, 0, bodyLength);

			// Moves to the next record: a record with length 100 at offset 0 puts the next header
			// at 108.
			offset += length + 8;
		}
	}

	/// <summary>
	/// Throws ValidationException wrapping the cause for any failure except a ProcessingException,
	/// which passes through unchanged. summaryEncrypted is set before the checkOnly return.
	/// </summary>
	public static PresentationFile OpenEncryptedDocument(PresentationFile file, FileHeaderRecord header, OffsetTableRecord offsets, string password, bool checkOnly, out bool summaryEncrypted)
	{
		try
		{
			if (password == null)
				throw new ApplicationException("Password is required.");

			Stream stream = new MemoryStream(((BinaryBlob2)file.GetCurrentRecord().GetChild(SummaryStreamName)).GetData());
			// The table entry keyed by header.Extra() gives the picture record's position;
			// PictureRecord then reads from that position in the same stream that is later
			// decrypted.
			int offset = FindOffset(header.Extra(), offsets);
			stream.Seek(offset, SeekOrigin.Begin);
			PictureRecord record = PictureRecord.ReadFrom(stream, null);
			SignedPackage package = record.Package;
			CipherFactory cipherFactory = package.CreateEntry(password);
			summaryEncrypted = !record.Package.Index.Options.IsEmpty();
			// With checkOnly the password is not validated and nothing is decrypted.
			if (checkOnly)
				return file;
			// Decryption runs only when the package accepts the derived ciphers; otherwise the
			// wrong-password case is reported as a missing encrypted part.
			if (package.Validate(cipherFactory))
			{
				DecryptSummaryStreams(file, package, cipherFactory);
				DecryptPersistObjects(header, offsets, stream, cipherFactory);
				DecryptBlipRecords(file, cipherFactory);
			}
			else
			{
				throw new ApplicationException("Encrypted part not found.");
			}

			return file;
		}
		catch (ProcessingException)
		{
			throw;
		}
		catch (Exception exception)
		{
			// Wraps any other failure, including a null password, as ValidationException and keeps
			// the original exception as the inner exception.
			throw new ValidationException("Decryption failed", exception);
		}
	}

	static void DecryptSummaryStreams(PresentationFile file, SignedPackage package, CipherFactory cipherFactory)
	{
		if (package.Index.Options.IsEmpty())
			return;
		NamedTreeNode node = file.GetCurrentRecord().GetChild(SummaryStreamName);
		Stream stream = new MemoryStream(((BinaryBlob2)node).GetData());
		ResourceArchive archive = ResourceArchive.Deserialize(stream, cipherFactory);
		// The last two archive entries are taken as summary and document summary, whatever
		// EntryCount is.
		byte[] summaryData = archive.ReadEntry(cipherFactory, (int)archive.EntryCount - 2);
		byte[] documentSummaryData = archive.ReadEntry(cipherFactory, (int)archive.EntryCount - 1);
		// The archive blob is removed before the decrypted streams are added back under the same
		// names.
		file.GetCurrentRecord().RemoveChild(node);
		BinaryBlob2 summary = new BinaryBlob2(SummaryStreamName);
		summary.SetData(summaryData);
		file.GetCurrentRecord().AddChild(summary);
		file.GetCurrentRecord().AddChild(SummaryStreamName);
		BinaryBlob2 documentSummary = new BinaryBlob2(DocumentSummaryStreamName);
		documentSummary.SetData(documentSummaryData);
		file.GetCurrentRecord().AddChild(documentSummary);
	}

	/// <summary>
	/// Decrypts the header first to learn the length, then decrypts the whole record with a new
	/// cipher for the same key. Each pass starts its own transform over a buffer that begins at the
	/// record offset.
	/// </summary>
	static void DecryptPersistObjects(FileHeaderRecord header, OffsetTableRecord offsets, Stream stream, CipherFactory cipherFactory)
	{
		int encryptionOffset = FindOffset(header.Extra(), offsets);
		for (int index = 0; index < offsets.OffsetByKey.Count; index++)
		{
			int offset = (int)offsets.OffsetByKey.GetByIndex(index);
			// The picture record's own position is skipped; if FindOffset returned -1, no offset
			// matches.
			if (offset == encryptionOffset)
				continue;

			stream.Seek(offset, SeekOrigin.Begin);
			byte[] encryptedHeader = EndianBinaryCodec.ReadBytesFromStream(stream, 8);
			CipherWrapper cipher = cipherFactory.CreateCipher((int)offsets.OffsetByKey.GetKey(index));
			byte[] recordHeader = cipher.Apply(encryptedHeader);
			int length = EndianBinaryCodec.ReadInt32At(recordHeader, 4);
			if (length < 0 || (long)offset + 8 + length > stream.Length)
				throw new ApplicationException("Invalid record length.");
			byte[] data = new byte[length + 8];
			stream.Seek(offset, SeekOrigin.Begin);
			stream.Read(data, 0, length + 8);
			cipher = cipherFactory.CreateCipher((int)offsets.OffsetByKey.GetKey(index));
			byte[] decrypted = cipher.Apply(data);
			stream.Seek(offset, SeekOrigin.Begin);
			stream.Write(decrypted, 0, length + 8);
		}

		// Drops the picture record's entry from the offset table once decryption is done.
		offsets.OffsetByKey.Remove(header.Extra());
	}

	/// <summary>
	/// Mirrors EncryptBlipRecords, except that the header is decrypted before its fields are parsed
	/// and the plaintext pieces are written back.
	/// </summary>
	static void DecryptBlipRecords(PresentationFile file, CipherFactory cipherFactory)
	{
		BinaryBlob2 blob = (BinaryBlob2)file.GetCurrentRecord().GetChild(SummaryStreamName);
		if (blob == null)
			return;
		Stream stream = new MemoryStream(blob.GetData());
		int offset = 0;

		while (stream.Length >= offset + 8)
		{
			stream.Position = offset;
			byte[] encryptedHeader = EndianBinaryCodec.ReadBytesFromStream(stream, 8);
			CipherWrapper cipher = cipherFactory.CreateCipher(0);
			// Type and length must come from the decrypted header; the encrypted bytes are not
			// meaningful until this point.
			byte[] header = cipher.Apply(encryptedHeader);
			ushort options = (ushort)EndianBinaryCodec.ReadInt16At(header, 0);
			ushort type = (ushort)EndianBinaryCodec.ReadInt16At(header, 2);
			int length = EndianBinaryCodec.ReadInt32At(header, 4);
			if (type != 61447 && (type < 61464 || type > 61719))
				return;
			if (stream.Length < offset + length + 8)
				return;
			if (type == 61447)
				throw new NotSupportedException();

			bool isMetafile = type >= 61466 && type <= 61468;
			bool isBitmap = (type >= 61469 && type <= 61471) || type == 61481 || type == 61482;
			if (!isMetafile && !isBitmap)
				throw new NotSupportedException();

			bool hasSecondUid;
			int tailLength;
			if (isMetafile)
			{
				hasSecondUid = options == 15696 || options == 981 || options == 8560 || options == 535 || options == 21552 || options == 1347;
				tailLength = 34;
			}
			else
			{
				hasSecondUid = options == 28176 || options == 1761 || options == 18096 || options == 1131 || options == 28208 || options == 1763 || options == 31376 || options == 1961 || options == 28240 || options == 1765;
				tailLength = 1;
			}

			stream.Position = offset + 8;
			byte[] encryptedUid = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
			cipher = cipherFactory.CreateCipher(0);
			byte[] uid = cipher.Apply(encryptedUid);
			int uidLength = 16;
			byte[] secondUid = new byte[16];
			if (hasSecondUid)
			{
				stream.Position = offset + 8 + 16;
				byte[] encryptedSecondUid = EndianBinaryCodec.ReadBytesFromStream(stream, 16);
				cipher = cipherFactory.CreateCipher(0);
				secondUid = cipher.Apply(encryptedSecondUid);
				uidLength = 32;
			}

			stream.Position = offset + 8 + uidLength;
			byte[] encryptedTail = EndianBinaryCodec.ReadBytesFromStream(stream, tailLength);
			cipher = cipherFactory.CreateCipher(0);
			byte[] tail = cipher.Apply(encryptedTail);
			int bodyLength = length - uidLength - tailLength;
			byte[] encryptedBody = new byte[bodyLength];
			stream.Seek(offset + 8 + uidLength + tailLength, SeekOrigin.Begin);
			stream.Read(encryptedBody, 0, bodyLength);
			cipher = cipherFactory.CreateCipher(0);
			byte[] body = cipher.Apply(encryptedBody);

			stream.Seek(offset, SeekOrigin.Begin);
			stream.Write(header, 0, 8);
			stream.Seek(offset + 8, SeekOrigin.Begin);
			stream.Write(uid, 0, 16);
			if (uidLength == 32)
			{
				stream.Seek(offset + 8 + 16, SeekOrigin.Begin);
				stream.Write(secondUid, 0, 16);
			}
			stream.Seek(offset + 8 + uidLength, SeekOrigin.Begin);
			stream.Write(tail, 0, tailLength);
			stream.Seek(offset + 8 + uidLength + tailLength, SeekOrigin.Begin);
			stream.Write(body, 0, bodyLength);

			offset += length + 8;
		}
	}

	/// <summary>
	/// Returns the offset stored for the key, or -1 when the table holds no value for it.
	/// </summary>
	static int FindOffset(int key, OffsetTableRecord offsets)
	{
		if (offsets.OffsetByKey[key] != null)
			return (int)offsets.OffsetByKey[key];
		else
			return -1;
	}
}
