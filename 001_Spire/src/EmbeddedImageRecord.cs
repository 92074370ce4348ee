/*
 * An image record with a 16-byte Uid, an extra 16-byte ImageId when bit 0 of Tag.Level is set, and
 * a raw Payload. ReadBody and WriteBody handle these in that same order. ToBytes does not return
 * Payload: it loads and caches the bytes of an embedded assembly resource, and RenderImage decodes
 * those cached bytes into a cached Image.
 */
using System;
using System.Drawing.Imaging;
using System.Reflection;
using Spire.Presentation.Collections;
using System.Drawing;
using System.IO;

internal partial class EmbeddedImageRecord : ImageRecord2
{
	public EmbeddedImageRecord()
	{
	}

	public EmbeddedImageRecord(EmbeddedImageRecord pd)
	{
		Tag.Index = pd.Tag.Index;
		Tag.Level = pd.Tag.Level;
		byte[] data = new byte[pd.Payload.Length];
		Array.Copy(pd.Payload, data, data.Length);
		Payload = data;
		// A Guid always serialises to 16 bytes, so this sum holds even before Uid is copied. For
		// example, a 100-byte payload with bit 0 set gives 16 + 100 + 16 = 132.
		Tag.Size = Uid.ToByteArray().Length + data.Length;
		Uid = new Guid(pd.Uid.ToByteArray());
		if ((Tag.Level & 1) > 0)
		{
			Tag.Size += 16;
			ImageId = new Guid(pd.ImageId.ToByteArray());
		}
	}

	internal override void WriteTo(Stream stream)
	{
		stream.Write(Payload, 0, Payload.Length);
	}

	internal override byte[] ToBytes()
	{
		if (cachedBytes == null)
		{
			Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(AnimationEffectCollection.b("౨౨౻ಸ೩ಱ౿౛ౣ౛", 4));

			using (MemoryStream stream = new MemoryStream())
			{
				byte[] buffer = new byte[4096];
				int count;

				while ((count = resource.Read(buffer, 0, buffer.Length)) > 0)
				{
					stream.Write(buffer, 0, count);
				}
				cachedBytes = stream.ToArray();
			}
		}

		return cachedBytes;
	}

	internal override Image RenderImage(SizeF sizeFriend)
	{
		if (cachedImage == null)
		{
			using (MemoryStream stream = new MemoryStream(ToBytes()))
			{
				cachedImage = Image.FromStream(stream);
			}
		}

		return cachedImage;
	}

	internal override int GetSize()
	{
		// Counts 24 bytes plus the payload, and 16 more for the optional ImageId, matching the bit
		// test used in ReadBody and WriteBody.
		int length = 24 + Payload.Length;

		if ((Tag.Level & 1) > 0)
		{
			length += 16;
		}

		return length;
	}

	protected override void ReadBody(BinaryReader reader)
	{
		int size;

		Uid = ImageRecord2.ReadUid(reader);
		// The payload is whatever remains of Tag.Size after the Uid and, when present, the
		// ImageId.
		size = Tag.Size - 16;

		if ((Tag.Level & 1) > 0)
		{
			ImageId = ImageRecord2.ReadUid(reader);
			size = size - 16;
		}

		Payload = reader.ReadBytes(size);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		writer.Write(Uid.ToByteArray());

		if ((Tag.Level & 1) > 0)
		{
			writer.Write(ImageId.ToByteArray());
		}

		writer.Write(Payload);
	}
}
