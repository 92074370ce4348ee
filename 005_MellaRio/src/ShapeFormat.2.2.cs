/*
 * Holds a shape's fill settings as a mode plus at most one fill-detail object, and builds them
 * from a shape record or from raw property chunks. SetMode is the single point that creates, keeps
 * or drops the detail object, and each typed getter lazily creates one only while the matching
 * mode is active. Populate maps record fill types, angles and focus values onto a mode, a gradient
 * style and a variant, then hands them to the Apply methods. Any change that affects output should
 * be followed by ResetFormat, which marks the owning BaseSettings dirty. ReadProperties and
 * CopyComplexData decode a property table whose complex values may span several byte chunks.
 */
using System;

internal class ShapeFormat
{
	/// <summary>
	/// Holds a SolidFill, ColumnBuffer, ShadowFormat or GradientElement, matching mode, or null for
	/// Auto, None or an unset mode.
	/// </summary>
	private object fillObject;

	internal Workbook2 Workbook;

	/// <summary>
	/// May be any object; only a BaseSettings owner is ever marked dirty or returned by
	/// GetSheetNode.
	/// </summary>
	private object owner;

	private AlignmentKind mode;

	/// <summary>
	/// Set only by Populate, when a Background record is filled but its fill is not supported.
	/// </summary>
	internal bool IsDisposed;

	public AlignmentKind Mode()
	{
		return mode;
	}

	/// <summary>
	/// The mode is stored before the switch, so even values with no case are kept, and they leave
	/// fillObject unchanged. If the current detail object already has the right type, it is kept
	/// and the owner is marked dirty. Otherwise a fresh object bound to owner and Workbook replaces
	/// it without marking the owner dirty.
	/// </summary>
	public void SetMode(AlignmentKind value)
	{
		mode = value;
		switch (value)
		{
		default:
			return;
		case AlignmentKind.Auto:
			fillObject = null;
			break;
		case AlignmentKind.Solid:
			if (fillObject is SolidFill)
			{
				ResetFormat();
				break;
			}
			fillObject = new SolidFill(owner, Workbook);
			break;
		case AlignmentKind.None:
			fillObject = null;
			break;
		case AlignmentKind.Texture:
			if (fillObject is ColumnBuffer)
			{
				ResetFormat();
			}
			else
			{
				fillObject = new ColumnBuffer(owner, Workbook);
			}
			break;
		case AlignmentKind.Pattern:
			if (fillObject is ShadowFormat)
			{
				ResetFormat();
				break;
			}
			fillObject = new ShadowFormat(owner, Workbook);
			break;
		case AlignmentKind.Gradient:
			if (fillObject is GradientElement)
			{
				ResetFormat();
				break;
			}
			fillObject = new GradientElement(owner, Workbook);
			break;
		}
	}

	internal BaseSettings GetSheetNode()
	{
		if (owner == null)
		{
			return null;
		}
		if (owner is BaseSettings)
		{
			return (BaseSettings)owner;
		}
		return null;
	}

	internal object GetOwner()
	{
		return owner;
	}

	internal ShapeFormat(object owner, Workbook2 workbook)
	{
		this.owner = owner;
		Workbook = workbook;
	}

	internal ShapeFormat(ShapeRecord record, object owner, Workbook2 workbook, bool force)
	{
		this.owner = owner;
		Workbook = workbook;
		Populate(record, force);
	}

	/// <summary>
	/// Both Solid and None report FillKind.None, so reading the kind and writing it back through
	/// SetFillKind turns a solid fill into no fill.
	/// </summary>
	public FillKind GetColorKind()
	{
		switch (Mode())
		{
		default:
			return FillKind.None;
		case AlignmentKind.None:
			return FillKind.None;
		case AlignmentKind.Solid:
			return FillKind.None;
		case AlignmentKind.Gradient:
			return FillKind.Gradient;
		case AlignmentKind.Texture:
			return FillKind.Texture;
		case AlignmentKind.Pattern:
			return FillKind.Pattern;
		}
	}

	/// <summary>
	/// FillKind values without a case are ignored, and no FillKind value selects Solid or Auto.
	/// </summary>
	public void SetFillKind(FillKind value)
	{
		switch (value)
		{
		case FillKind.None:
			SetMode(AlignmentKind.None);
			break;
		case FillKind.Gradient:
			SetMode(AlignmentKind.Gradient);
			break;
		case FillKind.Texture:
			SetMode(AlignmentKind.Texture);
			break;
		case FillKind.Pattern:
			SetMode(AlignmentKind.Pattern);
			break;
		}
	}

	internal object GetFormatObject()
	{
		return fillObject;
	}

	/// <summary>
	/// The four typed getters share one pattern: null while another mode is active, otherwise the
	/// existing detail object, or a new one if the slot holds something else.
	/// </summary>
	public GradientElement GetFillFormat()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			return null;
		}
		if (!(fillObject is GradientElement))
		{
			fillObject = new GradientElement(owner, Workbook);
		}
		return (GradientElement)fillObject;
	}

	public ColumnBuffer GetTextFormat()
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return null;
		}
		if (!(fillObject is ColumnBuffer))
		{
			fillObject = new ColumnBuffer(owner, Workbook);
		}
		return (ColumnBuffer)fillObject;
	}

	public SolidFill GetLineFormat()
	{
		if (Mode() != AlignmentKind.Solid)
		{
			return null;
		}
		if (!(fillObject is SolidFill))
		{
			fillObject = new SolidFill(owner, Workbook);
		}
		return (SolidFill)fillObject;
	}

	public ShadowFormat GetShadowFormat()
	{
		if (Mode() != AlignmentKind.Pattern)
		{
			return null;
		}
		if (!(fillObject is ShadowFormat))
		{
			fillObject = new ShadowFormat(owner, Workbook);
		}
		return (ShadowFormat)fillObject;
	}

	/// <summary>
	/// Does not clear any fill data; it only marks a BaseSettings owner dirty and does nothing for
	/// other owners or null.
	/// </summary>
	internal void ResetFormat()
	{
		if (owner != null && owner is BaseSettings)
		{
			((BaseSettings)owner).MarkDirty();
		}
	}

	/// <summary>
	/// The gradient-only accessors below throw FormulaException with InvalidOperation whenever the
	/// mode is not Gradient, instead of returning a default.
	/// </summary>
	public ColorKind3 GetRecordKey()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		return GetFillFormat().GetShadeMode();
	}

	public StyleKind GetRecordOrientation()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		return GetFillFormat().GetStyleKind();
	}

	public System.Drawing.Color GetForeColor()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		ColorKind3 colorKind = GetFillFormat().GetShadeMode();
		// A shade mode equal to the enum's zero value has no start colour to report, so it throws
		// like a non-gradient fill.
		if (colorKind != 0)
		{
			return GetFillFormat().ResolveStartColor();
		}
		throw new FormulaException(ErrorCode2.InvalidOperation, "");
	}

	public System.Drawing.Color GetBackColor()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		ColorKind3 colorKind = GetFillFormat().GetShadeMode();
		// Preset and one-colour gradients have no separate end colour; every other shade mode
		// resolves one.
		switch (colorKind)
		{
		default:
			return GetFillFormat().ResolveEndColor();
		case ColorKind3.Preset:
		case ColorKind3.OneColor:
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
	}

	public double GetGradientOffset()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		ColorKind3 colorKind = GetFillFormat().GetShadeMode();
		// Only one-colour gradients carry a sweep; all other shade modes report 0.0.
		if (colorKind != ColorKind3.OneColor)
		{
			return 0.0;
		}
		return GetFillFormat().GetSweep();
	}

	public int GetRecordIndex()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		return GetFillFormat().GetStyleIndex();
	}

	public ColorIndex2 GetColorIndex()
	{
		if (Mode() != AlignmentKind.Gradient)
		{
			throw new FormulaException(ErrorCode2.InvalidOperation, "");
		}
		return GetFillFormat().GetSizeMode();
	}

	public void ApplyFill(System.Drawing.Color color, double degree, StyleKind style, int variant)
	{
		// The owner is marked dirty before the mode switch, and SetMode marks it again when the
		// mode was already Gradient.
		ResetFormat();
		SetMode(AlignmentKind.Gradient);
		GetFillFormat().SetSolidGradient(color, degree, style, variant);
	}

	public void ApplyGradient(System.Drawing.Color foreColor, System.Drawing.Color backColor, StyleKind style, int variant)
	{
		ResetFormat();
		SetMode(AlignmentKind.Gradient);
		GetFillFormat().SetTwoColorGradient(foreColor, backColor, style, variant);
	}

	public void ApplyColorIndex(ColorIndex2 preset, StyleKind style, int variant)
	{
		// The Error preset is the marker for raw gradient data (see Populate), so it is ignored
		// here and leaves the fill untouched.
		if (preset == ColorIndex2.Error)
		{
			return;
		}
		ResetFormat();
		SetMode(AlignmentKind.Gradient);
		GetFillFormat().Initialize(preset, style, variant);
	}

	public BorderStyle6 GetBorderStyle()
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return BorderStyle6.Error;
		}
		return GetTextFormat().GetBorderStyle();
	}

	public void SetBorderStyle(BorderStyle6 value)
	{
		// Error is the value GetBorderStyle reports for non-texture fills, so setting it is a
		// no-op rather than a switch to Texture.
		if (value != BorderStyle6.Error)
		{
			SetMode(AlignmentKind.Texture);
			GetTextFormat().SetBorderStyle(value);
			ResetFormat();
		}
	}

	public LineStyle4 GetLineStyle()
	{
		if (Mode() != AlignmentKind.Pattern)
		{
			return LineStyle4.None;
		}
		return GetShadowFormat().GetLineStyle();
	}

	public void SetLineStyle(LineStyle4 value)
	{
		// None is the non-pattern sentinel from GetLineStyle; setting it changes nothing.
		if (value != LineStyle4.None)
		{
			SetMode(AlignmentKind.Pattern);
			GetShadowFormat().SetLineStyle(value);
			ResetFormat();
		}
	}

	internal void CopyFrom(ShapeFormat source)
	{
		// The source's typed getters lazily create a detail object in the source itself if it has
		// none, so copying can mutate the source.
		SetMode(source.mode);
		switch (mode)
		{
		case AlignmentKind.Solid:
			GetLineFormat().CopyFrom(source.GetLineFormat());
			break;
		case AlignmentKind.Texture:
			GetTextFormat().CopyFrom(source.GetTextFormat());
			break;
		case AlignmentKind.Pattern:
			GetShadowFormat().CopyFrom(source.GetShadowFormat());
			break;
		case AlignmentKind.Gradient:
			GetFillFormat().CopyFrom(source.GetFillFormat());
			break;
		default:
			fillObject = null;
			break;
		}
	}

	public BorderStyle2 GetPropertyKey()
	{
		// The cell format is optional even for textures; without one the defaults are
		// BorderStyle2.Default here and 100.0 opacity below.
		if (Mode() == AlignmentKind.Texture && GetTextFormat().GetCellFormat() != null)
		{
			return GetTextFormat().GetCellFormat().GetPropertyKey();
		}
		return BorderStyle2.Default;
	}

	public void SetPropertyKey(BorderStyle2 value)
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return;
		}
		// Setters create the cell format on first use, but only while the mode is Texture;
		// otherwise the value is dropped.
		if (GetTextFormat().GetCellFormat() == null)
		{
			GetTextFormat().SetCellFormat(new CellFormat4());
		}
		GetTextFormat().GetCellFormat().SetPropertyKey(value);
	}

	public double GetOpacity()
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return 100.0;
		}
		if (GetTextFormat().GetCellFormat() == null)
		{
			return 100.0;
		}
		return GetTextFormat().GetCellFormat().GetOpacity();
	}

	public void SetOpacity(double value)
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return;
		}
		if (GetTextFormat().GetCellFormat() == null)
		{
			GetTextFormat().SetCellFormat(new CellFormat4());
		}
		GetTextFormat().GetCellFormat().SetOpacity(value);
	}

	public byte[] GetRawData()
	{
		if (Mode() != AlignmentKind.Texture)
		{
			return null;
		}
		return GetTextFormat().GetImageData();
	}

	public void SetRawData(byte[] data)
	{
		// Unlike the getter, this forces Texture mode, discarding any other fill kind.
		SetMode(AlignmentKind.Texture);
		GetTextFormat().SetImageData(data);
		ResetFormat();
	}

	internal void Populate(ShapeRecord record, bool force)
	{
		// Unless force is set, a record whose property bag is already defined leaves this format
		// as it is.
		if (record.Properties.IsDefined() && !force)
		{
			return;
		}
		if (record == null)
		{
			return;
		}
		StyleKind style = StyleKind.Title;
		// Casting truncates the angle, so only whole-degree angles listed below match a gradient
		// direction.
		int angle = (int)record.GetAngle();
		RecordFillType fillType = record.GetFillType();
		switch (fillType)
		{
		case RecordFillType.Solid:
			if (record.IsFilled())
			{
				SetMode(AlignmentKind.Solid);
				GetLineFormat().SetForeColor(record.GetForeColor());
				GetLineFormat().SetBackColor(record.GetBackColor());
				GetLineFormat().SetTransparency(record.GetOpacity());
			}
			else
			{
				SetMode(AlignmentKind.None);
			}
			return;
		case RecordFillType.Pattern:
			// Pattern mode comes from SetLineStyle, which ignores LineStyle4.None.
			SetLineStyle(record.GetPatternStyle());
			GetShadowFormat().SetForeColor(record.GetForeColor());
			GetShadowFormat().SetBackColor(record.GetBackColor());
			return;
		case RecordFillType.Texture:
			// Texture records resolve their image before it is read, and unlike Picture records
			// they also get a DefaultGradient.
			record.ResolveImage();
			SetMode(AlignmentKind.Texture);
			GetTextFormat().SetImage(record.GetImage());
			GetTextFormat().SetTransparency(record.GetOpacity());
			GetTextFormat().SetGradient(new DefaultGradient());
			return;
		case RecordFillType.Picture:
			SetMode(AlignmentKind.Texture);
			GetTextFormat().SetImage(record.GetImage());
			GetTextFormat().SetTransparency(record.GetOpacity());
			return;
		case RecordFillType.Shade:
		case RecordFillType.ShadeScale:
			// For example, angle 90 gives Horizontal and -45 gives DiagonalDown; any other angle
			// returns without changing the fill.
			switch (angle)
			{
			case -45:
			case 135:
				style = StyleKind.DiagonalDown;
				break;
			case -135:
			case 45:
				style = StyleKind.DiagonalUp;
				break;
			case 0:
			case 180:
				style = StyleKind.Vertical;
				break;
			case -90:
			case 90:
			case 270:
				style = StyleKind.Horizontal;
				break;
			default:
				return;
			}
			break;
		case RecordFillType.ShadeCenter:
			style = StyleKind.FromCorner;
			break;
		case RecordFillType.ShadeShape:
			style = StyleKind.FromCenter;
			break;
		default:
			if (fillType != RecordFillType.Background)
			{
				return;
			}
			if (!record.IsFilled())
			{
				SetMode(AlignmentKind.None);
				return;
			}
			if (!record.IsFillSupported())
			{
				// A filled but unsupported background becomes Auto, which clears the detail
				// object, and is flagged through IsDisposed.
				SetMode(AlignmentKind.Auto);
				IsDisposed = true;
				return;
			}
			SetMode(AlignmentKind.Solid);
			GetLineFormat().SetForeColor(record.GetForeColor());
			GetLineFormat().SetBackColor(record.GetBackColor());
			GetLineFormat().SetTransparency(record.GetOpacity());
			return;
		}
		// Reached only by the Shade, ShadeScale, ShadeCenter and ShadeShape cases. Variant stays 0
		// unless focus is exactly 1, 0, 0.5 or -0.5.
		SetMode(AlignmentKind.Gradient);
		float focus = record.GetFocus();
		int variant = 0;
		if (focus == 1f)
		{
			variant = 1;
			if (style == StyleKind.FromCorner)
			{
				// A FromCorner fill whose four fill-to values all equal 0.5 becomes FromCenter.
				// Otherwise the top and left values pick the corner variant: top 0 and left 0
				// gives 1, top 0 and left nonzero gives 3, top nonzero and left 0 gives 2.
				if (record.GetFillToTop() == 0.5 && record.GetFillToLeft() == 0.5 && record.GetFillToRight() == 0.5 && record.GetFillToBottom() == 0.5)
				{
					style = StyleKind.FromCenter;
					if (record.IsPreset() && record.GetPresetIndex() == ColorIndex2.Error)
					{
						variant = 2;
					}
				}
				else if (record.GetFillToTop() == 0.0)
				{
					variant = (record.GetFillToLeft() != 0.0) ? 3 : 1;
				}
				else
				{
					variant = (record.GetFillToLeft() != 0.0) ? 4 : 2;
				}
			}
		}
		else if (focus == 0f)
		{
			variant = 2;
		}
		else if (focus == 0.5f)
		{
			// For Horizontal, zero-valued and DiagonalUp styles the sign of the angle flips the
			// variant. For example, focus 0.5 with angle 90 gives 3 and with angle -90 gives 4,
			// unless the record holds raw preset data. The -0.5 branch mirrors this.
			if (style == StyleKind.Horizontal || style == 0 || style == StyleKind.DiagonalUp)
			{
				if (angle >= 0)
				{
					variant = 3;
				}
				else
				{
					variant = 4;
					if (record.IsPreset() && record.GetPresetIndex() == ColorIndex2.Error)
					{
						variant = 3;
					}
				}
			}
			else
			{
				variant = 3;
			}
		}
		else if (focus == -0.5f)
		{
			if (style == StyleKind.Horizontal || style == 0 || style == StyleKind.DiagonalUp)
			{
				if (angle >= 0)
				{
					variant = 4;
				}
				else
				{
					variant = 3;
					if (record.IsPreset() && record.GetPresetIndex() == ColorIndex2.Error)
					{
						variant = 4;
					}
				}
			}
			else
			{
				variant = 4;
			}
		}
		System.Drawing.Color foreColor = record.GetForeColor();
		// The custom case needs every bit of the mask set in the shade flags.
		if (record.GetShadeType() == FillType2.OneColor || (record.GetShadeType() == FillType2.Custom && (record.GetShadeFlags() & 268435696) == 268435696))
		{
			int flags = record.GetShadeFlags();
			double degree;
			// Bits 16-23 are divided by 512, giving 0 up to about 0.498. When bit 0x100 is clear
			// the result is inverted. For example, a field of 128 gives 0.25 with the bit set and
			// 0.75 without it.
			if ((flags & 0x100) == 0)
			{
				degree = 1.0 - ((flags & 0xFF0000) >> 16) / 512.0;
			}
			else
			{
				degree = ((flags & 0xFF0000) >> 16) / 512.0;
			}
			ApplyFill(foreColor, degree, style, variant);
			return;
		}
		if (record.IsPreset())
		{
			ColorIndex2 preset = record.GetPresetIndex();
			// The Error preset means the colours come from the record's raw gradient bytes. That
			// path goes straight to the gradient object, since ApplyColorIndex would ignore it.
			if (preset == ColorIndex2.Error)
			{
				GetFillFormat().InitializeFromBytes(record.GetGradientData(), style, variant);
				return;
			}
			ApplyColorIndex(preset, style, variant);
			return;
		}
		ApplyGradient(foreColor, record.GetBackColor(), style, variant);
	}

	internal ShapeRecord CreateRecord(System.Collections.ArrayList chunks)
	{
		// Null or empty input yields no record. Otherwise the bag is filled after the record has
		// been built around it.
		if (chunks == null || chunks.Count == 0)
		{
			return null;
		}
		PropertyBag2 properties = new PropertyBag2(this);
		ShapeRecord result = new ShapeRecord(null, properties, Workbook);
		ReadProperties(chunks, properties);
		return result;
	}

	internal static void ReadProperties(System.Collections.ArrayList chunks, PropertyBag2 properties)
	{
		// The first two bytes, shifted right by 4, give the entry count. The 6-byte entries start
		// at offset 8, and complex data follows the table. For example, a leading value of 0x30
		// gives 3 entries and data starting at 26.
		byte[] header = (byte[])chunks[0];
		int position = 0;
		int count = BitConverter.ToInt16(header, position) >> 4;
		position += 8;
		int dataOffset = position + count * 6;
		int chunkIndex = 0;
		for (int i = 0; i < count; i++)
		{
			ushort id = BitConverter.ToUInt16(header, position);
			int value = BitConverter.ToInt32(header, position + 2);
			// With the high bit clear, the 32-bit value is the property itself. With it set, the
			// value is the byte length of data stored after the table.
			if ((id & 0x8000) == 0)
			{
				properties.SetProperty(id, LevelCode.Simple, value);
			}
			else if (value != 0)
			{
				// A negative length or one past the bytes that remain stops decoding. Later
				// entries are dropped rather than read from misaligned data.
				if (value < 0 || value > GetAvailableLength(chunks, dataOffset, chunkIndex))
				{
					break;
				}
				byte[] data = new byte[value];
				int[] state = CopyComplexData(data, dataOffset, chunks, chunkIndex);
				// The returned offset and chunk index carry the read position into the next
				// complex property.
				dataOffset = state[0];
				chunkIndex = state[1];
				properties.SetProperty(id, LevelCode.Complex, data);
			}
			position += 6;
		}
	}

	private static long GetAvailableLength(System.Collections.ArrayList chunks, int offset, int chunkIndex)
	{
		// Sums the bytes from the current offset to the end of the last chunk, in a long so that
		// large chunk totals cannot overflow.
		long total = -(long)offset;
		for (int i = chunkIndex; i < chunks.Count; i++)
		{
			total += ((byte[])chunks[i]).Length;
		}
		return total;
	}

	internal static int[] CopyComplexData(byte[] target, int offset, System.Collections.ArrayList chunks, int chunkIndex)
	{
		int position = 0;
		while (chunkIndex < chunks.Count)
		{
			byte[] chunk = (byte[])chunks[chunkIndex];
			int count = chunk.Length - offset;
			// If the rest of the target fits in this chunk, the copy ends inside it and the offset
			// moves past the copied bytes. For example, 10 bytes needed with 4 left in the chunk
			// copies 4, moves to the next chunk at offset 0, copies 6, and returns offset 6. An
			// exact fit stays on the same chunk with its offset at the chunk's end.
			if (target.Length - position <= count)
			{
				count = target.Length - position;
				Array.Copy(chunk, offset, target, position, count);
				offset += count;
				break;
			}
			Array.Copy(chunk, offset, target, position, count);
			offset = 0;
			position += count;
			chunkIndex++;
		}
		return new int[2] { offset, chunkIndex };
	}
}
