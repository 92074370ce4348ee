/*
 * Builds a keyed block-cipher session from a password of 1 to 15 characters and three 16-byte
 * arrays (key, verifier and verifier hash), then returns transformed copies of byte ranges taken
 * from a buffer. The stream is split into 1024-byte blocks. Before each transform, the session is
 * moved to the offset the segment reports: it resets the counter when the block changes and skips
 * keystream bytes within a block. The last offset reached is stored, so back-to-back ranges
 * continue without seeking again.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class CredentialInfo
{
	private bool initialized;

	/// <summary>
	/// Last stream offset the cipher reached; it starts at uint.MaxValue so ordinary offsets differ
	/// from it on the first sync.
	/// </summary>
	private ulong position;

	private ushort currentSegment;

	private BlockCipherSession cipherSession;

	private ushort[] passwordWords;

	private byte[] key;

	private ByteSegment segment;

	internal byte[] verifierBytes;

	internal byte[] verifierHashBytes;

	internal string password;

    public CredentialInfo(string A_0, byte[] A_1, byte[] A_2, byte[] A_3)
	{
		if (A_1.Length != 16)
		{
			throw new ArgumentException();
		}
		if (A_2.Length != 16)
		{
			throw new ArgumentException();
		}
		if (A_3.Length != 16)
		{
			throw new ArgumentException();
		}
		if (A_0.Length == 0 || A_0.Length > 15)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 14));
		}
		currentSegment = 0;
		initialized = false;
		position = uint.MaxValue;
		segment = new ByteSegment();
		passwordWords = new ushort[16];
		key = new byte[16];
		cipherSession = new BlockCipherSession();
		Initialize(A_0, A_1, A_2, A_3);
    }

    private void SyncPosition(ByteSegment A_0, ushort A_1)
	{
		if (initialized)
		{
			uint num = A_0.GetEndOffset();
			if (position != num || currentSegment != A_1)
			{
				Seek(position, num, A_1);
				position = num;
				currentSegment = A_1;
			}
		}
	}

    internal byte[] TransformSegment(byte[] A_0, ushort A_1, ushort A_2, uint A_3)
	{
		if (A_0 == null || A_2 <= 0 || A_1 + A_2 > A_0.Length)
		{
			throw new ArgumentException();
		}
		byte[] result = new byte[A_2];
		segment.SetBuffer(A_0, A_1, A_3);
		if (!initialized)
		{
			// When not initialized, the bytes are copied out unchanged.
			segment.Read(result, 0, (uint)A_2);
			return result;
		}
		SyncPosition(segment, currentSegment);
		EncryptSegment(segment, result, A_2);
		position = segment.GetEndOffset();
		return result;
    }

    private void Seek(ulong A_0, ulong A_1, ushort A_2)
	{
		if (A_1 != A_0)
		{
			uint num = GetBlockIndex(A_0);
			ushort num2 = GetBlockOffset(A_0);
			uint num3 = GetBlockIndex(A_1);
			ushort num4 = GetBlockOffset(A_1);
			// A new block, or a backward move inside the same block, sets the counter to the
			// target block and restarts from its offset 0. For example, moving from 1030 to 1025
			// stays in block 1 with offsets 6 and 1, so the counter is set to 1 and 1 byte is
			// skipped.
			if (num3 != num || num4 < num2)
			{
				cipherSession.SetCounter(num3);
				num2 = 0;
			}
			if (num4 > num2)
			{
				cipherSession.TryProcessStream((uint)(num4 - num2));
			}
		}
	}

	private ushort EncryptSegment(ByteSegment A_0, byte[] A_1, ushort A_2)
	{
		ushort result = 0;
		ushort num = 0;
		ushort num2 = A_2;
		while (num2 > 0)
		{
			// Chunks stop at the next 1024 boundary, so at offset 1000 a 100-byte request is split
			// into 24 and 76.
			ushort num3 = (ushort)(1024 - GetBlockOffset(A_0.GetEndOffset()));
			ushort num4 = Math.Min(num2, num3);
			result += (ushort)A_0.Read(A_1, num, (uint)num4);
			cipherSession.TryEncryptBlock(A_1, num, (uint)num4, A_1, num, (uint)num4);
			// Landing exactly on a block boundary sets the counter to the new block index.
			if (GetBlockOffset(A_0.GetEndOffset()) == 0)
			{
				cipherSession.SetCounter(GetBlockIndex(A_0.GetEndOffset()));
			}
			num += num4;
			num2 -= num4;
		}
		return result;
	}

    private void Initialize(string A_0, byte[] A_1, byte[] A_2, byte[] A_3)
	{
		int num = A_0.Length;
		Array.Clear(passwordWords, 0, passwordWords.Length);
		for (int i = 0; i < num; i++)
		{
			// Each char is stored as its 16-bit UTF-16 code unit, and the unused slots stay zero.
			passwordWords[i] = A_0[i];
		}
		Array.Copy(A_1, key, A_1.Length);
		cipherSession.ComputeWordMac(passwordWords, key);
		cipherSession.VerifyMac(A_2, A_3);
		initialized = true;
		verifierBytes = A_2;
		verifierHashBytes = A_3;
		password = A_0;
	}
	private uint GetBlockIndex(ulong A_0)
	{
		return (uint)(A_0 / 1024);
		}

	private ushort GetBlockOffset(ulong A_0)
	{
		return (ushort)(A_0 % 1024);
	}
	
	internal byte[] Key()
	{
		return key;
	}
}
