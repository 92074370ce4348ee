using System;

internal class EncodedName
{
	internal string AlgorithmName;
	internal byte[] HashValue;
	internal byte[] SaltValue;
	internal int SpinCount = 100000;

	internal int GetCode()
	{
		if (AlgorithmName == null && HashValue != null)
		{
			return BitConverter.ToUInt16(HashValue, 0);
		}
		return 0;
	}

	internal void SetCode(int code)
	{
		// Only the low 16 bits are kept, stored little-endian-per-platform via BitConverter.
		HashValue = BitConverter.GetBytes((ushort)code);
		AlgorithmName = null;
		SaltValue = null;
	}

	internal void CopyFrom(EncodedName other)
	{
		AlgorithmName = other.AlgorithmName;
		HashValue = other.HashValue;
		SaltValue = other.SaltValue;
		SpinCount = other.SpinCount;
	}

	internal bool MatchesName(string password)
	{
		if (AlgorithmName != null)
		{
			// A non-null AlgorithmName selects the salted, iterated hash path.
			return ProtectedStore.VerifyHashChain(password, AlgorithmName, HashValue, SaltValue, SpinCount);
		}
		// An empty or missing password matches only when no checksum is stored, since GetCode
		// returns 0 both for a null HashValue and for a hashed entry.
		int code = GetCode();
		if (password == null || password == "")
		{
			return code == 0;
		}
		if (code == (ushort)PasswordHashing.ComputeChecksum(password))
		{
			return true;
		}
		return false;
	}
}
