/// <summary>
/// Reads and writes bit fields over fourteen boolean flags and two ushort fields. State maps the
/// flags to bits 1 through 4096 plus 16384, and no flag uses 8192; setting it clears every flag
/// first, so any bit missing from the value turns its flag off. Kind is the low four bits of
/// packedKindTag and Tag is the bits from 6 up, so 0x0145 gives Kind 5 and Tag 5. Locked reads bit
/// 0x400 of maskBits, which starts at 1024, and is separate from the isLocked flag. Mask returns
/// the low ten bits of maskBits, or 0xFFFE when they exceed 255; setting Mask only ORs bits in.
/// </summary>
internal class PackedFlags
{
	internal ushort packedKindTag;

	internal bool isBold;

	internal bool isItalic;

	internal bool isUnderlined;

	internal bool isStrikeout;

	internal bool isKerned;

	internal bool isWrapped;

	internal bool isHidden;

	internal bool isPinned;

	internal bool isDirty;

	internal bool isSelected;

	internal bool isLocked;

	internal bool isVisible;

	internal bool isEnabled;

	internal bool isHighlighted;

	internal ushort maskBits = 1024;

	internal System.Collections.ArrayList items = new System.Collections.ArrayList();

	private void ClearFlags()
	{
		isBold = false;
		isItalic = false;
		isUnderlined = false;
		isStrikeout = false;
		isKerned = false;
		isWrapped = false;
		isHidden = false;
		isPinned = false;
		isDirty = false;
		isSelected = false;
		isLocked = false;
		isVisible = false;
		isEnabled = false;
		isHighlighted = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort get_State()
	{
		ushort state = 0;
		checked
		{
			if (isBold)
			{
				state |= 1;
			}
			if (isItalic)
			{
				state |= 2;
			}
			if (isUnderlined)
			{
				state |= 4;
			}
			if (isStrikeout)
			{
				state |= 8;
			}
			if (isKerned)
			{
				state |= 16;
			}
			if (isWrapped)
			{
				state |= 32;
			}
			if (isHidden)
			{
				state |= 64;
			}
			if (isPinned)
			{
				state |= 128;
			}
			if (isDirty)
			{
				state |= 256;
			}
			if (isSelected)
			{
				state |= 512;
			}
			if (isLocked)
			{
				state |= 1024;
			}
			if (isVisible)
			{
				state |= 2048;
			}
			if (isEnabled)
			{
				state |= 4096;
			}
			if (isHighlighted)
			{
				state |= 16384;
			}
			return state;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_State(ushort value)
	{
		ClearFlags();
		if ((value & 1) > 0)
		{
			isBold = true;
		}
		if ((value & 2) > 0)
		{
			isItalic = true;
		}
		if ((value & 4) > 0)
		{
			isUnderlined = true;
		}
		if ((value & 8) > 0)
		{
			isStrikeout = true;
		}
		if ((value & 0x10) > 0)
		{
			isKerned = true;
		}
		if ((value & 0x20) > 0)
		{
			isWrapped = true;
		}
		if ((value & 0x40) > 0)
		{
			isHidden = true;
		}
		if ((value & 0x80) > 0)
		{
			isPinned = true;
		}
		if ((value & 0x100) > 0)
		{
			isDirty = true;
		}
		if ((value & 0x200) > 0)
		{
			isSelected = true;
		}
		if ((value & 0x400) > 0)
		{
			isLocked = true;
		}
		if ((value & 0x800) > 0)
		{
			isVisible = true;
		}
		if ((value & 0x1000) > 0)
		{
			isEnabled = true;
		}
		if ((value & 0x4000) > 0)
		{
			isHighlighted = true;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ushort get_Mask()
	{
		ushort num = (ushort)(maskBits & 0x3FF);
		if (num > 255)
		{
			short num2 = -2;
			return (ushort)num2;
		}
		return num;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Mask(ushort value)
	{
		maskBits |= (ushort)(value & 0x3FF);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte get_Kind()
	{
		checked
		{
			return (byte)(packedKindTag & 0xF);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Kind(byte value)
	{
		packedKindTag = (ushort)((packedKindTag & 0xFFF0) | value);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal byte get_Tag()
	{
		return (byte)((packedKindTag & 0xFFC0) >> 6);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Tag(byte value)
	{
		checked
		{
			packedKindTag = (ushort)((packedKindTag & 0x3F) | (value << 6));
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool get_Locked()
	{
		return (maskBits & 0x400) > 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void set_Locked(bool value)
	{
		if (value)
		{
			maskBits |= 1024;
			return;
		}
		int num = -1025;
		maskBits &= (ushort)num;
	}
}
