/*
 * Holds one cell style as two text strings, an optional array of colors and three 32-bit words of
 * packed fields, each reached through a get/set pair that masks its bits and shifts them into
 * place. A new style starts with primary nibble 5 set to 1 and the 12-bit tertiary high field
 * filled with the default 4095. The copy constructor, Clone and CopyFrom copy the color array
 * element by element, so the copy never shares the source's array. Two equality tests exist:
 * EqualsIgnoringHighField compares colors by content and skips the tertiary high field, while
 * Equals compares every flag bit, both texts and the owner.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.Serialization;
using Spire.Spreadsheet.Forms;

internal class CellStyleInfo : ISerializable
{
	private Spreadsheet owner;
	private string primaryText;
	private string secondaryText;
	private uint primaryFlags;
	private static uint primaryBit0Mask;
	private static uint primaryBit1Mask;
	private static uint primaryBit2Mask;
	private static uint primaryBit3Mask;
	private static uint primaryBit4Mask;
	private static uint primaryBit5Mask;
	private static uint primaryByte1Mask;
	private static uint primaryNibble4Mask;
	private static uint primaryNibble5Mask;
	private static uint primaryByte3Mask;
	private uint secondaryFlags;
	private static uint secondaryNibble0Mask;
	private static uint secondaryBits4To5Mask;
	private static uint secondaryNibble2Mask;
	private static uint secondaryNibble3Mask;
	private static uint secondaryNibble4Mask;
	private static uint secondaryNibble5Mask;
	private static uint secondaryNibble6Mask;
	private uint tertiaryFlags;
	private static uint tertiaryByte0Mask;
	private static uint tertiaryBit8Mask;
	private static uint tertiaryBit9Mask;
	private static uint tertiaryBit10Mask;
	private static uint tertiaryBit11Mask;
	private static uint tertiaryBit12Mask;
	private static uint tertiaryBit13Mask;
	private static uint tertiaryHighFieldMask;
	public Color[] Colors;
	public static int Value0;
	public static int Value1;
	public static int Value2;
	public static int Value3;
	public static int Value4;
	public static int Value5;
	public static int Value6;
	public static int Value7;
	private static int defaultHighField;

	public Spreadsheet GetOwner()
	{
		return owner;
	}
	public string GetPrimaryText()
	{
		return primaryText;
	}
	public void SetPrimaryText(string value)
	{
		primaryText = value;
	}
	public string GetSecondaryText()
	{
		return secondaryText;
	}
	public void SetSecondaryText(string value)
	{
		secondaryText = value;
	}
	public CellStyleInfo(Spreadsheet spreadsheet)
	{
		owner = spreadsheet;
		primaryFlags = 0u;
		// 1048576 is 0x100000, bit 20, so primary nibble 5 (bits 20 to 23) starts at 1 and every
		// other primary field starts at 0.
		primaryFlags |= 1048576u;
		secondaryFlags = 0u;
		tertiaryFlags = 0u;
		// 4095 shifted left by 14 gives 0x3FFC000, which sets every bit of the high field (bits 14
		// to 25). The static constructor always runs before the first instance is built, so
		// defaultHighField is already 4095 here.
		tertiaryFlags |= (uint)(defaultHighField << 14);
	}
	public CellStyleInfo(CellStyleInfo source)
	{
		owner = source.owner;
		primaryText = source.primaryText;
		secondaryText = source.secondaryText;
		primaryFlags = source.primaryFlags;
		secondaryFlags = source.secondaryFlags;
		tertiaryFlags = source.tertiaryFlags;
		// A null source array leaves Colors null in the copy.
		if (source.Colors != null)
		{
			Colors = new Color[source.Colors.Length];
			for (int i = 0; i < Colors.Length; i++)
			{
				Colors[i] = source.Colors[i];
			}
		}
	}
	public void CopyFrom(CellStyleInfo source)
	{
		if (source.Colors != null)
		{
			// An existing array of the right length is reused and overwritten in place; otherwise
			// a new array of the source's length replaces it.
			if (Colors == null || Colors.Length != source.Colors.Length)
			{
				Colors = new Color[source.Colors.Length];
			}
			for (int i = 0; i < Colors.Length; i++)
			{
				Colors[i] = source.Colors[i];
			}
		}
		else
		{
			// A null source array also clears this array, so after the call both sides hold the
			// same null or non-null state.
			Colors = null;
		}
		primaryText = source.primaryText;
		secondaryText = source.secondaryText;
		primaryFlags = source.primaryFlags;
		secondaryFlags = source.secondaryFlags;
		tertiaryFlags = source.tertiaryFlags;
	}
	public object Clone()
	{
		// Goes through the copy constructor, so the clone has its own color array and the same
		// owner reference.
		return new CellStyleInfo(this);
	}
	public bool EqualsIgnoringHighField(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		if (obj == null)
		{
			return false;
		}
		// Any CellStyleInfo matches here, subclasses included, unlike Equals, which demands the
		// exact same type.
		if (obj is CellStyleInfo)
		{
			CellStyleInfo other = (CellStyleInfo)obj;
			if (primaryFlags != other.primaryFlags)
			{
				return false;
			}
			if (secondaryFlags != other.secondaryFlags)
			{
				return false;
			}
			// 0x3FFC000 covers bits 14 to 25, so those bits drop out of the test. Two styles whose
			// high fields hold 4095 and 10 but that agree everywhere else still compare equal.
			uint ownBits = tertiaryFlags & ~0x3FFC000u;
			uint otherBits = other.tertiaryFlags & ~0x3FFC000u;
			if (ownBits != otherBits)
			{
				return false;
			}
			// The string operator compares contents, and two null texts count as equal.
			if (primaryText != other.primaryText)
			{
				return false;
			}
			if (secondaryText != other.secondaryText)
			{
				return false;
			}
			// This also catches two null arrays, which are equal.
			if (Colors == other.Colors)
			{
				return true;
			}
			if (Colors == null)
			{
				if (other.Colors != null)
				{
					return false;
				}
			}
			else if (other.Colors == null)
			{
				return false;
			}
			// Both arrays are non-null once this point is reached.
			if (Colors.Length != other.Colors.Length)
			{
				return false;
			}
			// The loop returns true after every element matches. The first mismatch breaks out to
			// the final return false.
			int i = 0;
			while (true)
			{
				if (i < Colors.Length)
				{
					if (!Colors[i].Equals(other.Colors[i]))
					{
						break;
					}
					i++;
					continue;
				}
				return true;
			}
		}
		return false;
	}
	public bool GetPrimaryBit0()
	{
		return (primaryFlags & 1u) != 0;
	}
	/// <summary>
	/// Each bool setter first clears its bit and then ORs in 1 or 0 shifted to that position.
	/// Setting false therefore leaves the bit cleared, and all other bits keep their values.
	/// </summary>
	public void SetPrimaryBit0(bool value)
	{
		primaryFlags &= ~(1u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)bit;
	}
	public bool GetPrimaryBit1()
	{
		return (primaryFlags & 2u) != 0;
	}
	public void SetPrimaryBit1(bool value)
	{
		primaryFlags &= ~(2u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)(bit << 1);
	}
	public bool GetPrimaryBit2()
	{
		return (primaryFlags & 4u) != 0;
	}
	public void SetPrimaryBit2(bool value)
	{
		primaryFlags &= ~(4u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)(bit << 2);
	}
	public bool GetPrimaryBit3()
	{
		return (primaryFlags & 8u) != 0;
	}
	public void SetPrimaryBit3(bool value)
	{
		primaryFlags &= ~(8u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)(bit << 3);
	}
	public bool GetPrimaryBit4()
	{
		return (primaryFlags & 0x10) != 0;
	}
	public void SetPrimaryBit4(bool value)
	{
		primaryFlags &= ~(16u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)(bit << 4);
	}
	public bool GetPrimaryBit5()
	{
		return (primaryFlags & 0x20) != 0;
	}
	public void SetPrimaryBit5(bool value)
	{
		primaryFlags &= ~(32u);
		uint cleared = primaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		primaryFlags = cleared | (uint)(bit << 5);
	}
	public int GetPrimaryByte1()
	{
		// For flags 0x00123456 the mask keeps 0x3400, and the shift gives 0x34.
		return (int)((primaryFlags & 0xFF00) >> 8);
	}
	public void SetPrimaryByte1(int value)
	{
		primaryFlags &= ~0xFF00u;
		// The value is not range-checked. 0x1FF shifted by 8 is 0x1FF00, which also sets bit 16,
		// the low bit of nibble 4.
		primaryFlags |= (uint)(value << 8);
	}
	public int GetPrimaryNibble4()
	{
		return (int)((primaryFlags & 0xF0000) >> 16);
	}
	public void SetPrimaryNibble4(int value)
	{
		primaryFlags &= ~0xF0000u;
		// Only values 0 to 15 stay within bits 16 to 19. Larger values spill into nibble 5.
		primaryFlags |= (uint)(value << 16);
	}
	public int GetPrimaryNibble5()
	{
		return (int)((primaryFlags & 0xF00000) >> 20);
	}
	public void SetPrimaryNibble5(int value)
	{
		primaryFlags &= ~0xF00000u;
		primaryFlags |= (uint)(value << 20);
	}
	public int GetPrimaryByte3()
	{
		return (int)(primaryFlags & 0xFF000000u) >> 24;
	}
	public void SetPrimaryByte3(int value)
	{
		primaryFlags &= ~0xFF000000u;
		primaryFlags |= (uint)(value << 24);
	}
	public int GetSecondaryNibble0()
	{
		return (int)(secondaryFlags & 0xF);
	}
	public void SetSecondaryNibble0(int value)
	{
		secondaryFlags &= ~0xFu;
		// The value is ORed in without a shift, so anything above 15 also sets bits of the
		// bits-4-to-5 field or higher.
		secondaryFlags |= (uint)value;
	}
	public int GetSecondaryBits4To5()
	{
		// A two-bit field holding 0 to 3.
		return (int)((secondaryFlags & 0x30) >> 4);
	}
	public void SetSecondaryBits4To5(int value)
	{
		secondaryFlags &= ~0x30u;
		secondaryFlags |= (uint)(value << 4);
	}
	public int GetSecondaryNibble2()
	{
		return (int)((secondaryFlags & 0xF00) >> 8);
	}
	public void SetSecondaryNibble2(int value)
	{
		secondaryFlags &= ~0xF00u;
		secondaryFlags |= (uint)(value << 8);
	}
	public int GetSecondaryNibble3()
	{
		return (int)((secondaryFlags & 0xF000) >> 12);
	}
	public void SetSecondaryNibble3(int value)
	{
		secondaryFlags &= ~0xF000u;
		secondaryFlags |= (uint)(value << 12);
	}
	public int GetSecondaryNibble4()
	{
		return (int)((secondaryFlags & 0xF0000) >> 16);
	}
	public void SetSecondaryNibble4(int value)
	{
		secondaryFlags &= ~0xF0000u;
		secondaryFlags |= (uint)(value << 16);
	}
	public int GetSecondaryNibble5()
	{
		return (int)((secondaryFlags & 0xF00000) >> 20);
	}
	public void SetSecondaryNibble5(int value)
	{
		secondaryFlags &= ~0xF00000u;
		secondaryFlags |= (uint)(value << 20);
	}
	public int GetSecondaryNibble6()
	{
		// Bits 24 to 27. Bits 28 to 31 of the secondary word have no accessor here.
		return (int)((secondaryFlags & 0xF000000) >> 24);
	}
	public void SetSecondaryNibble6(int value)
	{
		secondaryFlags &= ~0xF000000u;
		secondaryFlags |= (uint)(value << 24);
	}
	public int GetTertiaryByte0()
	{
		// Bits 0 to 7, directly below the six single-bit tertiary flags at bits 8 to 13.
		return (int)(tertiaryFlags & 0xFF);
	}
	public void SetTertiaryByte0(int value)
	{
		tertiaryFlags &= ~0xFFu;
		tertiaryFlags |= (uint)value;
	}
	public int GetTertiaryHighField()
	{
		// A 12-bit field at bits 14 to 25, range 0 to 4095. EqualsIgnoringHighField masks these
		// same bits out.
		return (int)((tertiaryFlags & 0x3FFC000) >> 14);
	}
	public void SetTertiaryHighField(int value)
	{
		tertiaryFlags &= ~0x3FFC000u;
		// Values above 4095 spill past bit 25 into bits 26 and up, which both equality tests
		// compare.
		tertiaryFlags |= (uint)(value << 14);
	}
	public bool GetTertiaryBit8()
	{
		return (tertiaryFlags & 0x100) != 0;
	}
	public void SetTertiaryBit8(bool value)
	{
		// Bits 8 to 13 use the same clear-then-OR pattern as the primary bit setters.
		tertiaryFlags &= ~0x100u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 8);
	}
	public bool GetTertiaryBit9()
	{
		return (tertiaryFlags & 0x200) != 0;
	}
	public void SetTertiaryBit9(bool value)
	{
		tertiaryFlags &= ~0x200u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 9);
	}
	public bool GetTertiaryBit10()
	{
		return (tertiaryFlags & 0x400) != 0;
	}
	public void SetTertiaryBit10(bool value)
	{
		tertiaryFlags &= ~0x400u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 10);
	}
	public bool GetTertiaryBit11()
	{
		return (tertiaryFlags & 0x800) != 0;
	}
	public void SetTertiaryBit11(bool value)
	{
		tertiaryFlags &= ~0x800u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 11);
	}
	public bool GetTertiaryBit12()
	{
		return (tertiaryFlags & 0x1000) != 0;
	}
	public void SetTertiaryBit12(bool value)
	{
		tertiaryFlags &= ~0x1000u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 12);
	}
	public bool GetTertiaryBit13()
	{
		return (tertiaryFlags & 0x2000) != 0;
	}
	public void SetTertiaryBit13(bool value)
	{
		tertiaryFlags &= ~0x2000u;
		uint cleared = tertiaryFlags;
		int bit;
		if (value)
		{
			bit = 1;
		}
		else
		{
			bit = 0;
		}
		tertiaryFlags = cleared | (uint)(bit << 13);
	}
	public override int GetHashCode()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(primaryFlags);
		arrayList.Add(secondaryFlags);
		arrayList.Add(tertiaryFlags);
		if (Colors != null)
		{
			arrayList.AddRange(Colors);
		}
		arrayList.Add(owner);
		arrayList.Add(secondaryText);
		return arrayList.GetHashCode();
	}
	public override bool Equals(object obj)
	{
		if (obj == this)
		{
			return true;
		}
		if (obj == null)
		{
			return false;
		}
		// An exact runtime type match is required, so a subclass instance never equals a base
		// instance here.
		if (GetType() != obj.GetType())
		{
			return false;
		}
		CellStyleInfo other = (CellStyleInfo)obj;
		if (primaryFlags != other.primaryFlags)
		{
			return false;
		}
		if (secondaryFlags != other.secondaryFlags)
		{
			return false;
		}
		// Unlike EqualsIgnoringHighField, the whole tertiary word is compared, including the high
		// field.
		if (tertiaryFlags != other.tertiaryFlags)
		{
			return false;
		}
		// The texts are compared with Equals called on this instance's strings, so their contents
		// must match.
		if (!primaryText.Equals(other.primaryText))
		{
			return false;
		}
		if (!secondaryText.Equals(other.secondaryText))
		{
			return false;
		}
		if (!owner.Equals(other.owner))
		{
			return false;
		}
		// Unlike EqualsIgnoringHighField, the color arrays match here only when both fields hold
		// the same array or both are null.
		if (Colors == other.Colors)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads back the same keys that GetObjectData writes. The "colors" entry is cast back to
	/// Color[] and may be null.
	/// </summary>
	protected CellStyleInfo(SerializationInfo info, StreamingContext context)
	{
		primaryText = info.GetString("primaryText");
		secondaryText = info.GetString("secondaryText");
		primaryFlags = info.GetUInt32("primaryFlags");
		secondaryFlags = info.GetUInt32("secondaryFlags");
		tertiaryFlags = info.GetUInt32("tertiaryFlags");
		Colors = (Color[])info.GetValue("colors", typeof(Color[]));
	}

	/// <summary>
	/// The key strings must stay identical to those in the deserializing constructor, or reading
	/// fails to find the entries.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("primaryText", primaryText);
		info.AddValue("secondaryText", secondaryText);
		info.AddValue("primaryFlags", primaryFlags);
		info.AddValue("secondaryFlags", secondaryFlags);
		info.AddValue("tertiaryFlags", tertiaryFlags);
		info.AddValue("colors", Colors);
	}
	/// <summary>
	/// These values equal the literal masks in the accessors, for example 65280 is 0xFF00 and
	/// 67092480 is 0x3FFC000.
	/// </summary>
	static CellStyleInfo()
	{
		primaryBit0Mask = 1u;
		primaryBit1Mask = 2u;
		primaryBit2Mask = 4u;
		primaryBit3Mask = 8u;
		primaryBit4Mask = 16u;
		primaryBit5Mask = 32u;
		primaryByte1Mask = 65280u;
		primaryNibble4Mask = 983040u;
		primaryNibble5Mask = 15728640u;
		primaryByte3Mask = 4278190080u;
		secondaryNibble0Mask = 15u;
		secondaryBits4To5Mask = 48u;
		secondaryNibble2Mask = 3840u;
		secondaryNibble3Mask = 61440u;
		secondaryNibble4Mask = 983040u;
		secondaryNibble5Mask = 15728640u;
		secondaryNibble6Mask = 251658240u;
		tertiaryByte0Mask = 255u;
		tertiaryBit8Mask = 256u;
		tertiaryBit9Mask = 512u;
		tertiaryBit10Mask = 1024u;
		tertiaryBit11Mask = 2048u;
		tertiaryBit12Mask = 4096u;
		tertiaryBit13Mask = 8192u;
		tertiaryHighFieldMask = 67092480u;
		Value0 = 0;
		Value1 = 1;
		Value2 = 2;
		Value3 = 3;
		Value4 = 4;
		Value5 = 5;
		Value6 = 6;
		Value7 = 7;
		// 4095 is the largest value the 12-bit high field holds.
		defaultHighField = 4095;
	}
}
