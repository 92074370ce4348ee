/// <summary>
/// Implements the RC4 stream cipher. SetKey builds the 256-byte permutation and resets both
/// counters. Transform then XORs data with the keystream. The state carries over between Transform
/// calls, so consecutive calls continue one stream, and encrypting and decrypting are the same
/// operation. SetKey must run before any Transform.
/// </summary>
internal class Rc4Cipher
{
	private int _i;

	private int _j;

	private readonly byte[] _state = new byte[256];

	public void Transform(byte[] data)
	{
		Transform(data, 0, data.Length, data, 0);
	}

	public void Transform(byte[] input, byte[] output)
	{
		Transform(input, 0, input.Length, output, 0);
	}

	public void Transform(byte[] data, int offset, int count)
	{
		Transform(data, offset, count, data, offset);
	}

	/// <summary>
	/// output may be the input buffer at the same offset, which gives in-place transformation.
	/// </summary>
	public void Transform(byte[] input, int offset, int count, byte[] output, int outputOffset)
	{
		int end = count + offset;
		for (int k = offset; k < end; k++)
		{
			_i = (_i + 1) & 255;
			_j = (_state[_i] + _j) & 255;
			byte swap = _state[_i];
			_state[_i] = _state[_j];
			_state[_j] = swap;
			output[k - offset + outputOffset] = (byte)(input[k] ^ _state[(_state[_i] + _state[_j]) & 255]);
		}
	}

	public void SetKey(byte[] key)
	{
		SetKey(key, 0, key.Length);
	}

	/// <summary>
	/// Key bytes are reused cyclically through keyIndex modulo length, so length must be at least
	/// 1.
	/// </summary>
	public void SetKey(byte[] key, int offset, int length)
	{
		int keyIndex = 0;
		int j = 0;

		for (int c = 0; c < 256; c++)
		{
			_state[c] = (byte)c;
		}

		_i = 0;
		_j = 0;

		for (int i = 0; i < 256; i++)
		{
			j = (key[keyIndex + offset] + _state[i] + j) & 255;
			byte swap = _state[i];
			_state[i] = _state[j];
			_state[j] = swap;
			keyIndex = (keyIndex + 1) % length;
		}
	}
}
