/*
 * Keeps the fill settings of an owner object: a fill-kind value plus at most one matching fill
 * object (pattern, gradient, picture or texture), which is created lazily for that kind. Setting
 * the kind keeps the current fill object if its type already matches and replaces it otherwise,
 * then tells an Annotation owner that it changed. The typed getters return that object only while
 * the kind matches. ApplyShape copies a decoded ShapeData into these settings, picking a gradient
 * style and variant from the shape's angle, focus and color values. DecodeRecords and ReadRecords
 * parse a property table from a list of byte chunks and feed each property to a ShapeBuilder.
 */
using System;
using System.Collections;
using System.Drawing;

internal class FillFormat3
{
	/// <summary>
	/// Fill object for the current kind. It is null for kinds const_0 and const_1, and the typed
	/// getters create it when it is missing.
	/// </summary>
	private object activeFill;

	internal Workbook2 context;

	private object target;

	private FillKind2 fillType;

	/// <summary>
	/// Set only by ApplyShape, in the ShapeType.const_10 branch where the shape has a fill but
	/// method_17 is false, so the kind is left as const_0.
	/// </summary>
	internal bool isDeferred;

	
	[System.Runtime.CompilerServices.SpecialName]
	public FillKind2 get_FillType()
	{
		return fillType;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_FillType(FillKind2 value)
	{
		// An existing fill object of the required type is kept, so setting the same kind again
		// keeps its settings. Kinds const_0 and const_1 drop it. Only the four kinds that have
		// fill objects notify the owner. Any other value is stored but leaves activeFill as it is.
		fillType = value;
		switch (value)
		{
		case FillKind2.const_0:
			activeFill = null;
			break;
		case FillKind2.const_1:
			activeFill = null;
			break;
		case FillKind2.const_2:
			if (activeFill == null || !(activeFill is EffectColorRef))
			{
				activeFill = new EffectColorRef(target, context);
			}
			NotifyTargetChanged();
			break;
		case FillKind2.const_3:
			if (activeFill == null || !(activeFill is GradientFill2))
			{
				activeFill = new GradientFill2(target, context);
			}
			NotifyTargetChanged();
			break;
		case FillKind2.const_4:
			if (activeFill == null || !(activeFill is PictureFill))
			{
				activeFill = new PictureFill(target, context);
			}
			NotifyTargetChanged();
			break;
		case FillKind2.const_5:
			if (activeFill == null || !(activeFill is TextureFill))
			{
				activeFill = new TextureFill(target, context);
			}
			NotifyTargetChanged();
			break;
		}
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	internal Annotation GetShapeTarget()
	{
		// Returns the owner only when it is an Annotation; any other owner gives null.
		if (target != null && target is Annotation)
		{
			return (Annotation)target;
		}
		return null;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	internal object get_Target()
	{
		return target;
	}

	internal FillFormat3(object owner, Workbook2 workbook)
	{
		target = owner;
		context = workbook;
	}

	/// <summary>
	/// target and context are assigned before ApplyShape because the fill objects it creates are
	/// built from them.
	/// </summary>
	internal FillFormat3(ShapeData shape, object owner, Workbook2 workbook, bool force)
	{
		target = owner;
		context = workbook;
		ApplyShape(shape, force);
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public FillMode3 get_FillMode()
	{
		// Kinds const_0, const_2 and any unlisted value also read as FillMode3.const_0. Writing
		// that mode back sets kind const_1, so a pattern fill read and written back becomes kind
		// const_1.
		return get_FillType() switch
		{
			FillKind2.const_1 => FillMode3.const_0, 
			FillKind2.const_3 => FillMode3.const_1, 
			FillKind2.const_4 => FillMode3.const_2, 
			FillKind2.const_5 => FillMode3.const_3, 
			_ => FillMode3.const_0, 
		};
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_FillMode(FillMode3 value)
	{
		// Mode values outside the four listed leave the kind unchanged.
		switch (value)
		{
		case FillMode3.const_0:
			set_FillType(FillKind2.const_1);
			break;
		case FillMode3.const_1:
			set_FillType(FillKind2.const_3);
			break;
		case FillMode3.const_2:
			set_FillType(FillKind2.const_4);
			break;
		case FillMode3.const_3:
			set_FillType(FillKind2.const_5);
			break;
		}
	}

	internal object GetActiveFill()
	{
		return activeFill;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public GradientFill2 GetGradient()
	{
		// Returns null unless the kind is gradient. If the kind is gradient but the stored object
		// is missing or of another type, a new GradientFill2 replaces it, so the caller gets a
		// non-null object. The picture, pattern and texture getters below follow the same pattern.
		if (get_FillType() == FillKind2.const_3)
		{
			if (activeFill != null && activeFill is GradientFill2)
			{
				if (activeFill != null && activeFill is GradientFill2)
				{
					return (GradientFill2)activeFill;
				}
			}
			else
			{
				activeFill = new GradientFill2(target, context);
				return (GradientFill2)activeFill;
			}
		}
		return null;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public PictureFill GetPicture()
	{
		if (get_FillType() == FillKind2.const_4)
		{
			if (activeFill != null && activeFill is PictureFill)
			{
				if (activeFill != null && activeFill is PictureFill)
				{
					return (PictureFill)activeFill;
				}
			}
			else
			{
				activeFill = new PictureFill(target, context);
				return (PictureFill)activeFill;
			}
		}
		return null;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public EffectColorRef GetPattern()
	{
		if (get_FillType() == FillKind2.const_2)
		{
			if (activeFill != null && activeFill is EffectColorRef)
			{
				if (activeFill != null && activeFill is EffectColorRef)
				{
					return (EffectColorRef)activeFill;
				}
			}
			else
			{
				activeFill = new EffectColorRef(target, context);
				return (EffectColorRef)activeFill;
			}
		}
		return null;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public TextureFill GetTexture()
	{
		if (get_FillType() == FillKind2.const_5)
		{
			if (activeFill != null && activeFill is TextureFill)
			{
				if (activeFill != null && activeFill is TextureFill)
				{
					return (TextureFill)activeFill;
				}
			}
			else
			{
				activeFill = new TextureFill(target, context);
				return (TextureFill)activeFill;
			}
		}
		return null;
	}

	/// <summary>
	/// Only Annotation owners are notified, through method_3. Other owners get no notification.
	/// </summary>
	internal void NotifyTargetChanged()
	{
		if (target != null && target is Annotation)
		{
			((Annotation)target).method_3();
		}
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public ColorKind get_Color1Kind()
	{
		// Every gradient getter throws FormulaException when the kind is not gradient, instead of
		// returning a default.
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		return GetGradient().method_27();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public GradientStyle2 get_GradientStyle()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		return GetGradient().method_31();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public Color get_Color1()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		// Color 1 needs a color kind other than const_0.
		if (GetGradient().method_27() == ColorKind.const_0)
		{
			throw new FormulaException(ErrorCode2.const_7, "The gradient color 1 is not set.");
		}
		return GetGradient().method_14();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public Color get_Color2()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		ColorKind kind = GetGradient().method_27();
		// Color 2 also needs the color kind to be neither const_0 nor const_1.
		if (kind == ColorKind.const_0 || kind == ColorKind.const_1)
		{
			throw new FormulaException(ErrorCode2.const_7, "The gradient color 2 is not set.");
		}
		return GetGradient().method_17();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public double get_GradientPosition()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		// The stored position is read only for color kind const_1. Every other color kind reports
		// 0.0.
		if (GetGradient().method_27() != ColorKind.const_1)
		{
			return 0.0;
		}
		return GetGradient().method_20();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public int get_GradientRotation()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		return GetGradient().method_30();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public PresetKind get_GradientShapeType()
	{
		if (get_FillType() != FillKind2.const_3)
		{
			throw new FormulaException(ErrorCode2.const_7, "Gradient option is not set.");
		}
		return GetGradient().method_28();
	}

	
	public void SetGradientSingleColor(Color color, double degree, GradientStyle2 style, int variant)
	{
		// The owner is notified here, and set_FillType notifies it again once the kind is
		// gradient.
		NotifyTargetChanged();
		set_FillType(FillKind2.const_3);
		GetGradient().method_23(color, degree, style, variant);
	}

	
	public void SetGradientTwoColors(Color color1, Color color2, GradientStyle2 style, int variant)
	{
		NotifyTargetChanged();
		set_FillType(FillKind2.const_3);
		GetGradient().method_24(color1, color2, style, variant);
	}

	
	public void SetGradientPreset(PresetKind preset, GradientStyle2 style, int variant)
	{
		// Preset const_24 is ignored: the method returns before notifying or changing the kind.
		if (preset == PresetKind.const_24)
		{
			return;
		}
		NotifyTargetChanged();
		set_FillType(FillKind2.const_3);
		GetGradient().method_21(preset, style, variant);
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public GradientTextureKind get_PictureAlignment()
	{
		// Returns the sentinel const_24 when the kind is not picture. The setter ignores that same
		// value, so writing back such a read does nothing.
		if (get_FillType() != FillKind2.const_4)
		{
			return GradientTextureKind.const_24;
		}
		return GetPicture().method_3();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PictureAlignment(GradientTextureKind value)
	{
		if (value != GradientTextureKind.const_24)
		{
			set_FillType(FillKind2.const_4);
			GetPicture().method_4(value);
			NotifyTargetChanged();
		}
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public PatternKind get_TextureType()
	{
		// Same sentinel scheme as the picture alignment: const_50 is returned for non-texture
		// fills and ignored by the setter.
		if (get_FillType() != FillKind2.const_5)
		{
			return PatternKind.const_50;
		}
		return GetTexture().method_0();
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_TextureType(PatternKind value)
	{
		if (value != PatternKind.const_50)
		{
			set_FillType(FillKind2.const_5);
			GetTexture().method_1(value);
			NotifyTargetChanged();
		}
	}

	internal void CopyFrom(FillFormat3 source)
	{
		// The kind is set first so that the typed getters below return an object of the right
		// type. The source getter may itself create a fresh object in source if it had none.
		set_FillType(source.fillType);
		switch (fillType)
		{
		default:
			activeFill = null;
			break;
		case FillKind2.const_2:
			GetPattern().method_12(source.GetPattern());
			break;
		case FillKind2.const_3:
			GetGradient().method_0(source.GetGradient());
			break;
		case FillKind2.const_4:
			GetPicture().method_24(source.GetPicture());
			break;
		case FillKind2.const_5:
			GetTexture().method_18(source.GetTexture());
			break;
		}
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public PictureMode get_PictureMode()
	{
		// With no picture fill, or with no PictureSettings, mode reads as const_0 and scale as
		// 100.0. Their setters do nothing unless the kind is already picture, and they create
		// PictureSettings on demand.
		if (get_FillType() == FillKind2.const_4 && GetPicture().method_9() != null)
		{
			return GetPicture().method_9().method_2();
		}
		return PictureMode.const_0;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PictureMode(PictureMode value)
	{
		if (get_FillType() != FillKind2.const_4)
		{
			return;
		}
		if (GetPicture().method_9() == null)
		{
			GetPicture().method_10(new PictureSettings());
		}
		GetPicture().method_9().method_3(value);
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public double get_PictureScale()
	{
		if (get_FillType() == FillKind2.const_4 && GetPicture().method_9() != null)
		{
			return GetPicture().method_9().method_4();
		}
		return 100.0;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PictureScale(double value)
	{
		if (get_FillType() != FillKind2.const_4)
		{
			return;
		}
		if (GetPicture().method_9() == null)
		{
			GetPicture().method_10(new PictureSettings());
		}
		GetPicture().method_9().method_5(value);
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public byte[] get_PictureData()
	{
		if (get_FillType() == FillKind2.const_4)
		{
			return GetPicture().method_5();
		}
		return null;
	}

	
	[System.Runtime.CompilerServices.SpecialName]
	public void set_PictureData(byte[] value)
	{
		// Unlike the mode and scale setters, this switches the kind to picture unconditionally.
		set_FillType(FillKind2.const_4);
		GetPicture().method_6(value);
		NotifyTargetChanged();
	}

	internal void ApplyShape(ShapeData shape, bool force)
	{
		if (shape == null)
		{
			return;
		}
		// When the shape's IsCalcAutomatic is true and force is false, the current settings are
		// kept unchanged.
		if (shape.class1580_0.IsCalcAutomatic() && !force)
		{
			return;
		}
		GradientStyle2 style = GradientStyle2.const_6;
		int angle = (int)shape.method_15();
		// Non-gradient shape types finish inside this switch. Gradient types only choose a style
		// here and continue below it.
		switch (shape.method_1())
		{
		case ShapeType.const_0:
			if (!shape.method_60())
			{
				set_FillType(FillKind2.const_1);
				return;
			}
			set_FillType(FillKind2.const_2);
			GetPattern().method_1(shape.method_3());
			GetPattern().method_5(shape.method_9());
			GetPattern().method_11(shape.method_5());
			return;
		case ShapeType.const_10:
			if (!shape.method_60())
			{
				set_FillType(FillKind2.const_1);
				return;
			}
			if (shape.method_17())
			{
				set_FillType(FillKind2.const_2);
				GetPattern().method_1(shape.method_3());
				GetPattern().method_5(shape.method_9());
				GetPattern().method_11(shape.method_5());
				return;
			}
			set_FillType(FillKind2.const_0);
			isDeferred = true;
			return;
		case ShapeType.const_1:
			set_FillType(FillKind2.const_5);
			set_TextureType(shape.method_40());
			GetTexture().method_7(shape.method_3());
			GetTexture().method_3(shape.method_9());
			return;
		case ShapeType.const_2:
			shape.method_41();
			set_FillType(FillKind2.const_4);
			GetPicture().method_1(shape.method_31());
			GetPicture().method_23(shape.method_5());
			GetPicture().method_13(new LayoutMetrics());
			return;
		case ShapeType.const_3:
			set_FillType(FillKind2.const_4);
			GetPicture().method_1(shape.method_31());
			GetPicture().method_23(shape.method_5());
			return;
		case ShapeType.const_5:
			style = GradientStyle2.const_3;
			break;
		case ShapeType.const_6:
			style = GradientStyle2.const_2;
			break;
		case ShapeType.const_4:
		case ShapeType.const_7:
			// The angle maps to a style. For example, 45 or -135 gives const_1 and 0 or 180 gives
			// const_4. An unlisted angle such as 30 returns and leaves the fill unchanged.
			switch (angle)
			{
			case -135:
			case 45:
				style = GradientStyle2.const_1;
				break;
			case -90:
			case 90:
			case 270:
				style = GradientStyle2.const_5;
				break;
			case 0:
			case 180:
				style = GradientStyle2.const_4;
				break;
			case -45:
			case 135:
				style = GradientStyle2.const_0;
				break;
			default:
				return;
			}
			break;
		default:
			return;
		}
		set_FillType(FillKind2.const_3);
		float focus = shape.method_19();
		int variant = 0;
		// The variant is derived from focus. For example, focus 0 gives 2. Focus 1 with style
		// const_3 and all four shape values at 0.5 switches the style to const_2 with variant 1,
		// or variant 2 when preset const_24 is in use.
		if (focus == 1f)
		{
			variant = 1;
			if (style == GradientStyle2.const_3)
			{
				if (shape.method_21() == 0.5 && shape.method_23() == 0.5 && shape.method_25() == 0.5 && shape.method_27() == 0.5)
				{
					style = GradientStyle2.const_2;
					if (shape.method_53() && shape.method_45() == PresetKind.const_24)
					{
						variant = 2;
					}
				}
				else if (shape.method_21() != 0.0)
				{
					// For example, method_21 = 0.3 and method_23 = 0 gives variant 2; both nonzero
					// gives 4.
					variant = ((shape.method_23() != 0.0) ? 4 : 2);
				}
				else
				{
					variant = ((shape.method_23() != 0.0) ? 3 : 1);
				}
			}
		}
		else if (focus == 0f)
		{
			variant = 2;
		}
		else if ((double)focus == 0.5)
		{
			// Focus 0.5 gives variant 3, except that diagonal and const_5 styles with a negative
			// angle give 4 (3 again when preset const_24 is in use). Focus -0.5 mirrors this with
			// 3 and 4 swapped.
			switch (style)
			{
			case GradientStyle2.const_0:
			case GradientStyle2.const_1:
			case GradientStyle2.const_5:
				if (angle < 0)
				{
					variant = 4;
					if (shape.method_53() && shape.method_45() == PresetKind.const_24)
					{
						variant = 3;
					}
				}
				else
				{
					variant = 3;
				}
				break;
			default:
				variant = 3;
				break;
			}
		}
		else if ((double)focus == -0.5)
		{
			switch (style)
			{
			case GradientStyle2.const_0:
			case GradientStyle2.const_1:
			case GradientStyle2.const_5:
				if (angle < 0)
				{
					variant = 3;
					if (shape.method_53() && shape.method_45() == PresetKind.const_24)
					{
						variant = 4;
					}
				}
				else
				{
					variant = 4;
				}
				break;
			default:
				variant = 4;
				break;
			}
		}
		else if ((double)focus == -2.1474836E+07 && style == GradientStyle2.const_4)
		{
			// get_Color1Kind does not throw here because the kind was set to gradient above. It
			// reads whatever color kind the current gradient object holds.
			variant = ((get_Color1Kind() != ColorKind.const_2) ? 3 : 4);
		}
		Color color = shape.method_3();
		Color color2 = Color.Empty;
		switch (shape.method_55())
		{
		case AccessFlags3.Code8:
		// The second case applies only when method_11 has every bit of mask 0x100000F0 set.
		case AccessFlags3.Code1073741835 when (shape.method_11() & 0x100000F0) == 0x100000F0:
		{
			double ratio = 0.5;
			int flags = shape.method_11();
			// The ratio is bits 16-23 of flags divided by 512, taken directly when bit 0x100 is
			// set and as one minus that otherwise. For example, flags 0x00800100 gives 128/512 =
			// 0.25, and 0x00800000 gives 0.75.
			ratio = (((flags & 0x100) != 0) ? ((double)((flags & 0xFF0000) >> 16) / 512.0) : (1.0 - (double)((flags & 0xFF0000) >> 16) / 512.0));
			SetGradientSingleColor(color, ratio, style, variant);
			break;
		}
		default:
			if (shape.method_53())
			{
				PresetKind preset = shape.method_45();
				if (preset == PresetKind.const_24)
				{
					// SetGradientPreset would return early for const_24, so the gradient is filled
					// directly from method_51, without notifying the owner first.
					GetGradient().method_22(shape.method_51(), style, variant);
				}
				else
				{
					SetGradientPreset(preset, style, variant);
				}
			}
			else
			{
				color2 = shape.method_9();
				SetGradientTwoColors(color, color2, style, variant);
			}
			break;
		}
	}

	internal ShapeData DecodeRecords(ArrayList records)
	{
		// A null or empty list yields null without creating a builder.
		if (records == null || records.Count == 0)
		{
			return null;
		}
		// The ShapeData wraps the builder before the records are read, so the properties reach it
		// through the builder.
		ShapeBuilder builder = new ShapeBuilder(this);
		ShapeData shape = new ShapeData(null, builder, context);
		ReadRecords(records, builder);
		return shape;
	}

	internal static void ReadRecords(ArrayList records, ShapeBuilder builder)
	{
		// The first chunk holds the header. Its first Int16, shifted right by 4, is the property
		// count. Six-byte entries (a 16-bit id and a 32-bit value) start at offset 8, and complex
		// data follows the table. For example, 3 entries occupy bytes 8-25 and the data starts at
		// 26.
		byte[] header = (byte[])records[0];
		int count = BitConverter.ToInt16(header, 0) >> 4;
		int position = 8;
		int dataOffset = 8 + count * 6;
		int chunkIndex = 0;
		ushort propertyId = 0;
		int value = 0;
		for (int i = 0; i < count; i++)
		{
			propertyId = BitConverter.ToUInt16(header, position);
			value = BitConverter.ToInt32(header, position + 2);
			// An id with bit 0x8000 set marks complex data whose byte length is the value. A
			// length that is zero, negative or larger than the bytes left is skipped without
			// moving dataOffset.
			if ((propertyId & 0x8000) != 0)
			{
				if (value == 0 || value < 0 || value > RemainingBytes(records, dataOffset, chunkIndex))
				{
					position += 6;
					continue;
				}
				byte[] data = new byte[value];
				// The returned offset and chunk index let the next complex property continue where
				// this one ended, possibly in a later chunk.
				int[] state = CopyChunk(data, dataOffset, records, chunkIndex);
				dataOffset = state[0];
				chunkIndex = state[1];
				builder.method_10(propertyId, SeverityLevel.Code4, data);
			}
			else
			{
				builder.method_10(propertyId, SeverityLevel.Code0, value);
			}
			position += 6;
		}
	}

	private static long RemainingBytes(ArrayList records, int offset, int index)
	{
		// Sums the bytes from offset in the chunk at index through all later chunks. Null chunks
		// count as zero.
		long total = 0;
		for (int i = index; i < records.Count; i++)
		{
			byte[] chunk = (byte[])records[i];
			int available = (chunk == null) ? 0 : chunk.Length - ((i == index) ? offset : 0);
			if (available > 0)
			{
				total += available;
			}
		}
		return total;
	}

	internal static int[] CopyChunk(byte[] buffer, int offset, ArrayList records, int index)
	{
		int copied = 0;
		int length;
		for (; index < records.Count; index++)
		{
			byte[] chunk = (byte[])records[index];
			// If the rest of the buffer fits in the current chunk, it is copied, offset advances
			// and the index stays on this chunk. Otherwise the whole remainder of the chunk is
			// copied and the loop moves to the next chunk at offset 0. For example, a 10-byte
			// buffer with 4 bytes left in the chunk copies 4, then 6 from the next chunk, and
			// returns offset 6 with the next index.
			int available = chunk.Length - offset;
			if (buffer.Length - copied <= chunk.Length - offset)
			{
				length = buffer.Length - copied;
				Array.Copy(chunk, offset, buffer, copied, length);
				offset += length;
				break;
			}
			Array.Copy(chunk, offset, buffer, copied, available);
			offset = 0;
			copied += available;
		}
		return new int[2]
		{
			offset,
			index
		};
	}
}
