/*
 * Keeps one single-precision value as raw bytes in BinaryRecord2 and decodes it lazily: the float
 * constructor stores the value's bytes, while Value decodes the bytes from qon() through ReadValue
 * on first access and caches the result in m_value.
 */
using System;

/// <summary>
/// Holds a single-precision value stored as raw bytes.
/// </summary>
internal class FloatRecord : BinaryRecord2
{
	/// <summary>
	/// Null until ReadValue runs, so the first read of Value decodes.
	/// </summary>
	private float? m_value;

	public FloatRecord(object owner, int rawLineSpace, int rawLineWidth, int rawLineStyle, byte[] rawData):base(owner, rawLineSpace, rawLineWidth, rawLineStyle, rawData)
	{
		__n5feceb66ffc86f38d952786c(StorageMode.Dirty);
	}

	public FloatRecord(float spacing)
	{
		uint res = BitConverter.ToUInt32(BitConverter.GetBytes(spacing), 0);
		__n5feceb66ffc86f38d952786c(BitConverter.GetBytes(res));
		__n5feceb66ffc86f38d952786c(StorageMode.Dirty);
	}

	#region Methods
	protected override void ReadValue()
	{
		m_value = BitConverter.ToSingle(qon(), 0);
	}
	#endregion

	#region Properties
	public float Value
	{
		get
		{
			if (!m_value.HasValue)
			{
				ReadValue();
			}
			return m_value.Value;
		}
	}
	#endregion
}
