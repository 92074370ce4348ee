/// <summary>
/// Stores a cell's formatting as fourteen presence flags and two packed 16-bit words. PackedFlags
/// folds the flags into one ushort and UnpackFlags restores them, so both must use the same bit for
/// each flag. PackedData keeps a 10-bit value below a styled bit at 1024, and PackedAttributes
/// keeps a horizontal alignment in bits 0–3 and a format code from bit 6 up. The getters read these
/// words by masking and shifting.
/// </summary>
internal class CellFormat
{
	public  CellFormat()
	{
	}

	private void ClearFlags()
	{
		this.HasBorder = false;
		this.HasDecimal = false;
		this.HasFont = false;
		this.HasWrap = false;
		this.HasShrink = false;
		this.HasRotation = false;
		this.HasIndent = false;
		this.HasProtection = false;
		this.HasNumberFormat = false;
		this.HasStyleId = false;
		this.HasPattern = false;
		this.HasColor = false;
		this.HasMerge = false;
		this.HasBorderColor = false;
	}

	internal ushort PackedFlags
	{
		get
		{
			// Each set flag adds its own bit, doubling from 1 for HasBorder up to 4096 for
			// HasMerge, then 16384 for HasBorderColor; bit 8192 stays clear. HasBorder and HasFont
			// alone give 1 | 4 = 5.
			ushort result = 0;
			if (this.HasBorder)
				result |= 1;
			if (this.HasDecimal)
				result |= 2;
			if (this.HasFont)
				result |= 4;
			if (this.HasWrap)
				result |= 8;
			if (this.HasShrink)
				result |= 16;
			if (this.HasRotation)
				result |= 32;
			if (this.HasIndent)
				result |= 64;
			if (this.HasProtection)
				result |= 128;
			if (this.HasNumberFormat)
				result |= 256;
			if (this.HasStyleId)
				result |= 512;
			if (this.HasPattern)
				result |= 1024;
			if (this.HasColor)
				result |= 2048;
			if (this.HasMerge)
				result |= 4096;
			if (this.HasBorderColor)
				result |= 16384;
			return result;
		}
	}

	internal void UnpackFlags(ushort value)
	{
		this.ClearFlags();
		// Each flag becomes true when its bit is set in value, so 5 restores HasBorder and HasFont
		// only.
		this.HasBorder = ((value & 1) > 0);
		this.HasDecimal = ((value & 2) > 0);
		this.HasFont = ((value & 4) > 0);
		this.HasWrap = ((value & 8) > 0);
		this.HasShrink = ((value & 16) > 0);
		this.HasRotation = ((value & 32) > 0);
		this.HasIndent = ((value & 64) > 0);
		this.HasProtection = ((value & 128) > 0);
		this.HasNumberFormat = ((value & 256) > 0);
		this.HasStyleId = ((value & 512) > 0);
		this.HasPattern = ((value & 1024) > 0);
		this.HasColor = ((value & 2048) > 0);
		this.HasMerge = ((value & 4096) > 0);
		this.HasBorderColor = ((value & 16384) > 0);
	}

	internal ushort Value
	{
		get
		{
			// Takes the low 10 bits of PackedData, and anything above 255 reads as 65534, so a
			// stored 300 gives 65534 while 200 gives 200.
			ushort num = (ushort)(this.PackedData & 1023);
			if (255 < (int)num)
			{
				return unchecked((ushort)-2);
			}
			return num;
		}
	}

	internal void SetValue(ushort value)
	{     
  this.PackedData |= (ushort) (value & 1023);
 }

	internal byte HorizontalAlign
	{
		get
		{
			return (byte)(this.PackedAttributes & 15);
		}
	}

	internal void SetHorizontalAlign(byte value)
	{     
  this.PackedAttributes |= (ushort) value;
 }

	internal byte Format
	{
		get
		{
			// Mask 65472 keeps bits 6–15, and after the shift the byte cast keeps only bits 6–13.
			return (byte)((this.PackedAttributes & 65472) >> 6);
		}
	}

	internal void SetFormat(byte value)
	{     
  this.PackedAttributes |= (ushort) (value << 6);
 }

	internal bool IsStyled
	{
		get
		{
			return (this.PackedData & 1024) > 0;
		}
	}

	internal void SetStyled(bool value)
	{     
if (value)
  this.PackedData |= (ushort) 1024;
 else
  this.PackedData &= unchecked((ushort) ~1024);
 }

	/// <summary>
	/// Starts at 1024, so a new instance reports IsStyled true and Value 0.
	/// </summary>
	internal ushort PackedData = 1024;

	internal System.Collections.ArrayList Extras = new System.Collections.ArrayList();

	internal ushort PackedAttributes;

	internal bool HasBorder;

	internal bool HasDecimal;

	internal bool HasFont;

	internal bool HasWrap;

	internal bool HasShrink;

	internal bool HasRotation;

	internal bool HasIndent;

	internal bool HasProtection;

	internal bool HasNumberFormat;

	internal bool HasStyleId;

	internal bool HasPattern;

	internal bool HasColor;

	internal bool HasMerge;

	internal bool HasBorderColor;
}
