/*
 * Holds a header, a payload size, an index record and an encryption trailer. It writes them to a
 * byte buffer and reads them from a stream. A password is checked through a CipherFactory built by
 * CreateEntry and passed to Validate.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Spire.Presentation.Collections;

namespace Spire.Presentation
{
	internal class SignedPackage
	{
		public UShortPair Header;
		public uint PayloadSize;
		public LabelRecord Index;
		public EncryptionHeader Trailer;

		public uint Checksum
		{
			get
			{
				return Index.Header.tph;
			}
		}

		internal SignedPackage()
		{
		}

		internal SignedPackage(string password)
		{
			Header = new UShortPair();
			Header.First = 2;
			Header.Second = 2;
			Index = new LabelRecord();
			PayloadSize = Index.Capacity;
			Trailer = new EncryptionHeader(password, Index.DataOffset);
		}

		/// <summary>
		/// Twelve bytes precede the index: the header pair at offset 0, the checksum at 4 and the
		/// payload size at 8.
		/// </summary>
		internal int ComputeSize()
		{
			return 12 + Index.GetSize() + Trailer.GetSize();
		}

		internal void WriteTo(int offset, byte[] buffer)
		{
			Header.Write(offset, buffer);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 4, (int)Checksum);
			EndianBinaryCodec.WriteInt32At(buffer, offset + 8, (int)PayloadSize);
			Index.WriteTo(offset + 12, buffer);
			// The trailer goes after PayloadSize bytes of index space, not after Index.GetSize(),
			// so the index must fit within PayloadSize.
			Trailer.WriteTo(offset + 12 + (int)PayloadSize, buffer);
		}

		public static SignedPackage Read(Stream stream)
		{
			SignedPackage package = new SignedPackage();
			package.Header = UShortPair.Read(stream);
			// The stored checksum is read and discarded; Checksum is taken from the index header.
			EndianBinaryCodec.ReadInt32FromStream(stream);
			package.PayloadSize = (uint)EndianBinaryCodec.ReadInt32FromStream(stream);
			package.Index = LabelRecord.Read(stream, package.PayloadSize);
			package.Trailer = EncryptionHeader.Read(stream, 20);
			return package;
		}

		public CipherFactory CreateEntry(string password)
		{
			int num = 14;
			if (password.Length > 255)
			{
				throw new ApplicationException(AnimationEffectCollection.b("", num));
			}
			if (!Index.IsValid())
			{
				throw new ApplicationException(AnimationEffectCollection.b("", num));
			}
			return new CipherFactory(password, Trailer.Salt, Index.DataOffset);
		}

		public bool Validate(CipherFactory factory)
		{
			// Decrypts the verifier and its hash together as one block and hashes the decrypted
			// verifier with SHA-1. It then compares the 20 hash bytes with the decrypted bytes
			// that follow the verifier, returning false on the first mismatch.
			CipherWrapper cipher = factory.jxx(0);
			byte[] encrypted = new byte[Trailer.Verifier.Length + Trailer.VerifierHash.Length];
			Array.Copy(Trailer.Verifier, encrypted, Trailer.Verifier.Length);
			Array.Copy(Trailer.VerifierHash, 0, encrypted, Trailer.Verifier.Length, Trailer.VerifierHash.Length);
			byte[] decrypted = cipher.Apply(encrypted);
			byte[] verifier = new byte[Trailer.Verifier.Length];
			Array.Copy(decrypted, verifier, verifier.Length);
			byte[] hash = (new SHA1CryptoServiceProvider()).ComputeHash(verifier);
			for (int i = 0; i < hash.Length; i++)
			{
				if (hash[i] != decrypted[verifier.Length + i])
				{
					return false;
				}
			}
			return true;
		}
	}
}
