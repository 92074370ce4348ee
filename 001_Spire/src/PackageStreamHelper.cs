/*
 * Wraps a document stream in a password-encrypted archive and unwraps it again. WritePackage
 * stores the cipher info, the encrypted content and any header parts as archive streams.
 * ReadPackage pulls the info and data back out, and DecryptPackage picks the scheme from the info
 * bytes and checks the password before it decrypts.
 */
using System;
using System.IO;
using System.Text;
using Spire.Presentation;
using Spire.Presentation.Collections;

internal class PackageStreamHelper
{
	internal static void WritePackage(Stream source, string password, Stream output, Font2 headers)
	{
		ArchiveWriter writer = new ArchiveWriter();
		Cipher cipher = new Cipher(password, 128);
		writer.AddStream(AnimationEffectCollection.GetString("", 10), cipher.GetInfo());
		writer.AddStream(AnimationEffectCollection.GetString("", 10), cipher.Transform(source));
		if (headers != null)
		{
			writer.AddStream(AnimationEffectCollection.GetString("", 10), new MemoryStream(headers.SecondPart.GetBytes()));
			writer.AddStream(AnimationEffectCollection.GetString("", 10), new MemoryStream(headers.FirstPart.GetBytes()));
		}

		ArchiveReader reader = new ArchiveReader(writer);
		reader.Save(output);
	}

	internal static MemoryStream ReadPackage(Stream stream, string password)
	{
		MemoryStream info;
		MemoryStream data;
		try
		{
			ArchiveReader reader = new ArchiveReader(stream);
			info = reader.GetRoot().GetStream(AnimationEffectCollection.GetString("", 12));
			data = reader.GetRoot().GetStream(AnimationEffectCollection.GetString("", 12));
		}
		catch (InvalidOperationException)
		{
			throw new DocumentReadException(AnimationEffectCollection.GetString("", 12));
		}

		return DecryptPackage(data, info, password);
	}

	private static MemoryStream DecryptPackage(MemoryStream data, MemoryStream info, string password)
	{
		byte[] header = new byte[(int)info.Length];
		info.Read(header, 0, header.Length);
		// When bytes 0 and 2 both equal 4, the SignatureVerifier path is taken with the password
		// as UTF-16 bytes; any other header falls through to Cipher.
		if (header[0] == 4 && header[2] == 4)
		{
			SignatureVerifier verifier = new SignatureVerifier(header, Encoding.Unicode.GetBytes(password));
			if (!verifier.Verify())
			{
				throw new DocumentReadException(AnimationEffectCollection.GetString("", 8));
			}

			return verifier.Decrypt(data);
		}

		// Only the Cipher path replaces a null or empty password with a fixed string.
		if (string.IsNullOrEmpty(password))
		{
			password = AnimationEffectCollection.GetString("", 8);
		}

		Cipher cipher = new Cipher(header, password);
		if (!cipher.Verify())
		{
			throw new DocumentReadException(AnimationEffectCollection.GetString("", 8));
		}

		return cipher.Transform(data);
	}
}
