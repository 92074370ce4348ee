using System;

internal class BlockCipherSession
{
	private byte[] _salt;
	private CipherHandle _rc5;
	private DigestHandle _md5;

	public BlockCipherSession()
	{
		_rc5 = CipherFactory.agfb(CipherAlgorithm.Rc4, CipherPadding.None);
		_md5 = DigestEngine.axxk(DigestAlgorithm.Md5);
		_salt = new byte[16];
	}

	public void ComputeWordMac(ushort[] password, byte[] docValue)
	{
		byte[] array = new byte[64];
		int num = 0;
		for (; num < 16; num++)
		{
			if (password[num] == 0)
			{
				break;
			}
			array[2 * num] = (byte)(password[num] & 0xFF);
			array[2 * num + 1] = (byte)(password[num] >> 8 & 0xFF);
		}
		array[2 * num] = 128;
		array[56] = (byte)(num << 4);
		DigestEngine.axxk(_md5, array, 0u, (uint)array.Length);
		DigestEngine.axxk(_md5, array, 16u);
		for (num = 0; num < 16; num++)
		{
			DigestEngine.axxk(_md5, array, 0u, 5u);
			DigestEngine.axxk(_md5, docValue, 0u, 16u);
		}
		array[16] = 128;
		Array.Clear(array, 17, array.Length - 17);
		array[56] = 128;
		array[57] = 10;
		DigestEngine.axxk(_md5, array, 16u, (uint)(array.Length - 16));
		DigestEngine.axxk(_md5, _salt, (uint)_salt.Length);
	}

	public void VerifyMac(byte[] verifier, byte[] value)
	{
		SetCounter(0u);
		byte[] array = new byte[16];
		byte[] array2 = new byte[64];
		CipherFactory.agfc(_rc5, verifier, 0u, 16u, array2, 0u, (uint)array2.Length);
		array2[16] = 128;
		Array.Clear(array2, 17, array2.Length - 17);
		array2[56] = 128;
		DigestEngine.axxk(_md5, array2, 0u, (uint)array2.Length);
		DigestEngine.axxk(_md5, array, (uint)array.Length);
		CipherFactory.agfc(_rc5, value, 0u, 16u, array2, 0u, (uint)array2.Length);
		if (!ConstantTimeComparer.axxj(array2, array, (uint)array.Length))
		{
			throw new ApplicationException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("氮争欐渱紳稵\ue2f6\ue0f8敺坻䱾", 16));
		}
	}

	public void ComputeMac(byte[] verifier, out byte[] value, out byte[] prot)
	{
		byte[] array = ByteTransformer.adsf(verifier);
		value = new byte[16];
		SetCounter(0u);
		CipherFactory.agfd(_rc5, array, 0u, 16u, value, 0u, 16u);
		byte[] array2 = new byte[64];
		Array.Copy(verifier, 0, array2, 0, verifier.Length);
		array2[16] = 128;
		Array.Clear(array2, 17, array2.Length - 17);
		array2[56] = 128;
		byte[] array3 = new byte[16];
		DigestEngine.axxk(_md5, array2, 0u, (uint)array2.Length);
		DigestEngine.axxk(_md5, array3, (uint)array3.Length);
		CipherFactory.agfd(_rc5, array3, 0u, (uint)array3.Length, array2, 0u, (uint)array2.Length);
		value = null;
		prot = null;
	}

	public bool SetCounter(uint flags)
	{
		byte[] array = new byte[64];
		Array.Copy(_salt, array, 5);
		array[5] = (byte)(flags & 0xFF);
		array[6] = (byte)((flags >> 8) & 0xFF);
		array[7] = (byte)((flags >> 16) & 0xFF);
		array[8] = (byte)((flags >> 24) & 0xFF);
		array[9] = 128;
		array[56] = 72;
		_rc5 = CipherFactory.agfb(CipherAlgorithm.Rc4, CipherPadding.None);
		_md5 = DigestEngine.axxk(DigestAlgorithm.Md5);
		DigestEngine.axxk(_md5, array, 0u, (uint)array.Length);
		DigestEngine.axxk(_md5, array, 16u);
		CipherResult result = CipherFactory.agfc(_rc5, CipherOperation.Encrypt, array, 16u, null, 0u);
		return result == CipherResult.Success;
	}

	public bool TryEncryptBlock(byte[] data, uint offset, uint length, byte[] obfuscatedData, uint obfuscatedOffset, uint obfuscatedLength)
	{
		CipherResult obj = CipherFactory.agfc(_rc5, data, offset, length, obfuscatedData, obfuscatedOffset, obfuscatedLength);
		return CipherResult.Success == obj;
	}

	public bool TryDecryptBlock(byte[] data, uint offset, uint length, byte[] deobfuscatedData, uint deobfuscatedOffset, uint deobfuscatedLength)
	{
		CipherResult obj = CipherFactory.agfd(_rc5, data, offset, length, deobfuscatedData, deobfuscatedOffset, deobfuscatedLength);
		return CipherResult.Success == obj;
	}

	public bool TryProcessStream(uint size)
	{
		byte[] data = new byte[1024];
		uint num = size;
		bool result = true;
		while (result && num != 0)
		{
			uint num2 = (uint)Math.Min((long)num, data.Length);
			result = TryEncryptBlock(data, 0u, num2, data, 0u, num2);
			num -= num2;
		}
		return result;
	}
}
