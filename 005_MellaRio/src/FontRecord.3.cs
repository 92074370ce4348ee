using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

/// <summary>
/// FONT record: height, style flags, colour, weight, underline, family, charset and name of a font.
/// </summary>
[CLSCompliant(false)]
[RecordType(TBIFFRecord.Font)]
internal class FontRecord
	: BiffRecordRaw, IRecordStorage
{
	private const int HashNotCalculated = -1;
	private const int MinimumSize = 15;
	public const int DefaultColorIndex = 32767;

	[FieldLayout(0, 2)]
	private ushort height;

	[FieldLayout(2, 2)]
	private FontOptions options;

	[FieldLayout(4, 2)]
	private ushort colorIndex;

	[FieldLayout(6, 2)]
	private ushort weight;

	[FieldLayout(8, 2)]
	private ushort escapement;

	[FieldLayout(10, 1)]
	private byte underline;

	[FieldLayout(11, 1)]
	private byte family;

	[FieldLayout(12, 1)]
	private byte charset;

	[FieldLayout(13, 1)]
	private byte reserved;

	[FieldLayout(14, TFieldType.String)]
	private string fontName;

	private int hashCode;

	/// <summary>
	/// Option flags of the font.
	/// </summary>
	public ushort Options
	{
		get
		{
			return (ushort)options;
		}
	}

	/// <summary>
	/// Height of the font.
	/// </summary>
	public ushort Height
	{
		get
		{
			return height;
		}
		set
		{
			if (height != value)
			{
				height = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Index to the colour palette.
	/// </summary>
	public ushort ColorIndex
	{
		get
		{
			return colorIndex;
		}
		set
		{
			if (colorIndex != value)
			{
				colorIndex = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Weight of the font.
	/// </summary>
	public ushort Weight
	{
		get
		{
			return weight;
		}
		set
		{
			if (weight != value)
			{
				weight = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Superscript or subscript setting of the font.
	/// </summary>
	public FontVertialAlignmentType Escapement
	{
		get
		{
			return (FontVertialAlignmentType)escapement;
		}
		set
		{
			if (escapement != (ushort)value)
			{
				escapement = (ushort)value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Underline type of the font.
	/// </summary>
	public FontUnderlineType Underline
	{
		get
		{
			return (FontUnderlineType)underline;
		}
		set
		{
			if (underline != (byte)value)
			{
				underline = (byte)value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Family of the font.
	/// </summary>
	public byte Family
	{
		get
		{
			return family;
		}
		set
		{
			if (family != value)
			{
				family = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Character set.
	/// </summary>
	public byte Charset
	{
		get
		{
			return charset;
		}
		set
		{
			if (charset != value)
			{
				charset = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// Name of the font.
	/// </summary>
	public string FontName
	{
		get
		{
			return fontName;
		}
		set
		{
			if (!(fontName == value))
			{
				fontName = value;
				hashCode = -1;
			}
		}
	}

	/// <summary>
	/// True if characters are italic.
	/// </summary>
	public bool Italic
	{
		get
		{
			return (options & FontOptions.Italic) != 0;
		}
		set
		{
			if (value)
			{
				options |= FontOptions.Italic;
			}
			else
			{
				options &= ~FontOptions.Italic;
			}
			hashCode = -1;
		}
	}

	/// <summary>
	/// True if characters are struck out.
	/// </summary>
	public bool Strikeout
	{
		get
		{
			return (options & FontOptions.Strikeout) != 0;
		}
		set
		{
			if (value)
			{
				options |= FontOptions.Strikeout;
			}
			else
			{
				options &= ~FontOptions.Strikeout;
			}
			hashCode = -1;
		}
	}

	/// <summary>
	/// True if characters are outlined.
	/// </summary>
	public bool Outline
	{
		get
		{
			return (options & FontOptions.Outline) != 0;
		}
		set
		{
			if (value)
			{
				options |= FontOptions.Outline;
			}
			else
			{
				options &= ~FontOptions.Outline;
			}
			hashCode = -1;
		}
	}

	/// <summary>
	/// True if characters are shadowed.
	/// </summary>
	public bool Shadow
	{
		get
		{
			return (options & FontOptions.Shadow) != 0;
		}
		set
		{
			if (value)
			{
				options |= FontOptions.Shadow;
			}
			else
			{
				options &= ~FontOptions.Shadow;
			}
			hashCode = -1;
		}
	}

	/// <summary>
	/// Reserved byte.
	/// </summary>
	public byte Reserved
	{
		get
		{
			return reserved;
		}
	}

	public override int GetFixedStoreSize
	{
		get
		{
			return 16;
		}
	}

	[Flags]
	private enum FontOptions : ushort
	{
		Italic = 2,
		Strikeout = 8,
		Outline = 16,
		Shadow = 32,
		StyleMask = 58
	}

	/// <summary>
	/// Creates new instance of the record.
	/// </summary>
	public FontRecord()
	{
		height = 200;
		weight = 400;
		fontName = string.Empty;
		colorIndex = 32767;
		hashCode = -1;
	}

	public FontRecord(int recordLength)
		: base(recordLength)
	{
		height = 200;
		weight = 400;
		fontName = string.Empty;
		colorIndex = 32767;
		hashCode = -1;
	}

	public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
	{
		height = provider.ReadUInt16(offset);
		options = (FontOptions)provider.ReadUInt16(offset + 2);
		colorIndex = provider.ReadUInt16(offset + 4);
		weight = provider.ReadUInt16(offset + 6);
		escapement = provider.ReadUInt16(offset + 8);
		underline = provider.ReadByte(offset + 10);
		family = provider.ReadByte(offset + 11);
		charset = provider.ReadByte(offset + 12);
		reserved = provider.ReadByte(offset + 13);
		fontName = provider.ReadString8Bit(offset + 14, out length);
	}

	public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
	{
		m_iLength = GetStoreSize(version);
		provider.WriteUInt16(offset, height);
		offset += 2;
		provider.WriteUInt16(offset, (ushort)options);
		offset += 2;
		provider.WriteUInt16(offset, colorIndex);
		offset += 2;
		provider.WriteUInt16(offset, weight);
		offset += 2;
		provider.WriteUInt16(offset, escapement);
		offset += 2;
		provider.WriteByte(offset, underline);
		offset++;
		provider.WriteByte(offset, family);
		offset++;
		provider.WriteByte(offset, charset);
		offset++;
		provider.WriteByte(offset, reserved);
		offset++;
		int length = fontName.Length;
		provider.WriteByte(offset, (byte)length);
		offset++;
		if (length > 0)
		{
			provider.WriteStringNoLenUpdateOffset(ref offset, fontName);
		}
	}

	public override int GetStoreSize3(ExcelVersion version)
	{
		return 16 + fontName.Length * 2;
	}

	public override bool Equals(object obj)
	{
		FontRecord other;
		return (other = (obj as FontRecord)) != null && other.fontName == fontName && other.charset == charset && other.escapement == escapement && other.colorIndex == colorIndex && (other.options & FontOptions.StyleMask) == (options & FontOptions.StyleMask) && other.height == height && other.family == family && other.underline == underline && other.weight == weight;
	}

	public override int GetHashCode2()
	{
		if (hashCode == -1)
		{
			hashCode = height.GetHashCode() + (options & FontOptions.StyleMask).GetHashCode() + colorIndex.GetHashCode() + weight.GetHashCode() + escapement.GetHashCode() + underline.GetHashCode() + family.GetHashCode() + charset.GetHashCode() + fontName.GetHashCode();
		}
		return hashCode;
	}

	public override void CopyTo(BiffRecordRaw record)
	{
		FontRecord font = record as FontRecord;
		if (font == null)
		{
			throw new ArgumentNullException("Src");
		}
		font.height = height;
		font.options = options;
		font.colorIndex = colorIndex;
		font.weight = weight;
		font.escapement = escapement;
		font.underline = underline;
		font.family = family;
		font.charset = charset;
		font.fontName = fontName;
		font.hashCode = hashCode;
	}

	/// <summary>
	/// Compares the current instance with another object of the same type.
	/// </summary>
	/// <param name="other">An object to compare with this instance.</param>
	/// <returns>A 32-bit signed integer that indicates the relative order of the objects
	/// being compared. The return value has these meanings: 
	/// <para>Less than zero This instance is less than obj.</para>
	/// <para>Zero This instance is equal to obj.</para>
	/// <para>Greater than zero This instance is greater than obj.</para></returns>
	public int CompareWith(FontRecord other)
	{
		if (other == null)
		{
			return 1;
		}
		int num = GetHashCode() - other.GetHashCode();
		if (num != 0)
		{
			return num;
		}
		num = height - other.height;
		if (num != 0)
		{
			return num;
		}
		num = fontName.CompareTo(other.fontName);
		if (num != 0)
		{
			return num;
		}
		num = ((Enum)(options & FontOptions.StyleMask)).CompareTo(other.options & FontOptions.StyleMask);
		if (num != 0)
		{
			return num;
		}
		num = colorIndex - other.colorIndex;
		if (num != 0)
		{
			return num;
		}
		num = weight - other.weight;
		if (num != 0)
		{
			return num;
		}
		num = escapement - other.escapement;
		if (num != 0)
		{
			return num;
		}
		num = underline - other.underline;
		if (num != 0)
		{
			return num;
		}
		num = family - other.family;
		if (num != 0)
		{
			return num;
		}
		num = charset - other.charset;
		if (num != 0)
		{
			return num;
		}
		return 0;
	}
}
