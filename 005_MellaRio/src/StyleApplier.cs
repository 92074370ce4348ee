/*
 * Holds a fill-like style for a target object and keeps at most one helper writer matching its
 * current stage, replacing it when the stage changes. The stage is set directly, through the
 * StageResult mapping, or by ApplyFormat, which reads a FormatRecord's kind, angle and focus to
 * pick a stage, a FillMode6 and a variant number before handing colors to the matching writer.
 * Per-stage getters return a default, return null or throw when the stage doesn't match.
 * BuildFormat and the static ReadRecords turn a list of byte chunks into entries on a
 * StyleContext: 6-byte headers come from the first chunk, and variable-length data may span later
 * chunks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal class StyleApplier
{
	/// <summary>
	/// The active helper: FontWriter for Solid, ValueWriter for Gradient, ShapeWriter for Picture,
	/// TextWriter for Pattern, null for None and Automatic. It is typed as object, so every
	/// accessor type-checks it and replaces it when the type is wrong.
	/// </summary>
	private object writer;

	internal Workbook2 workbook;

	/// <summary>
	/// When this is a FormulaRecord2, FlushWriter notifies it and GetFlushTarget returns it; for
	/// any other object both do nothing.
	/// </summary>
	private object target;

	private PatternKind stage;

	/// <summary>
	/// Set only by ApplyFormat, when an Automatic-kind format yields stage None.
	/// </summary>
	internal bool Completed;

	public PatternKind GetStage()
	{
		return stage;
	}

	/// <summary>
	/// A writer that already has the right type is kept, so setting the same stage again preserves
	/// its data. A writer of another type is discarded and rebuilt empty. Every stage except None
	/// and Automatic then flushes the target.
	/// </summary>
	public void SetStage(PatternKind value)
	{
		stage = value;
		switch (value)
		{
		case PatternKind.None:
		case PatternKind.Automatic:
			writer = null;
			break;
		case PatternKind.Solid:
			if (!(writer is FontWriter))
			{
				writer = new FontWriter(target, workbook);
			}
			FlushWriter();
			break;
		case PatternKind.Gradient:
			if (!(writer is ValueWriter))
			{
				writer = new ValueWriter(target, workbook);
			}
			FlushWriter();
			break;
		case PatternKind.Picture:
			if (!(writer is ShapeWriter))
			{
				writer = new ShapeWriter(target, workbook);
			}
			FlushWriter();
			break;
		case PatternKind.Pattern:
			if (!(writer is TextWriter))
			{
				writer = new TextWriter(target, workbook);
			}
			FlushWriter();
			break;
		}
	}

	internal FormulaRecord2 GetFlushTarget()
	{
		if (target is FormulaRecord2)
		{
			return (FormulaRecord2)target;
		}
		return null;
	}

	internal object GetTarget()
	{
		return target;
	}

	internal StyleApplier(object target, Workbook2 workbook)
	{
		this.target = target;
		this.workbook = workbook;
	}

	/// <summary>
	/// The format is applied at once; force is passed through to bypass ApplyFormat's early return.
	/// </summary>
	internal StyleApplier(FormatRecord format, object target, Workbook2 workbook, bool force)
	{
		this.target = target;
		this.workbook = workbook;
		ApplyFormat(format, force);
	}

	/// <summary>
	/// Solid has no StageResult of its own and maps to None. A round trip through SetStageResult
	/// therefore turns Solid into Automatic.
	/// </summary>
	public StageResult GetStageResult()
	{
		return GetStage() switch
		{
			PatternKind.Gradient => StageResult.Gradient, 
			PatternKind.Picture => StageResult.Picture, 
			PatternKind.Pattern => StageResult.Pattern, 
			_ => StageResult.None, 
		};
	}

	public void SetStageResult(StageResult value)
	{
		switch (value)
		{
		case StageResult.None:
			SetStage(PatternKind.Automatic);
			break;
		case StageResult.Gradient:
			SetStage(PatternKind.Gradient);
			break;
		case StageResult.Picture:
			SetStage(PatternKind.Picture);
			break;
		case StageResult.Pattern:
			SetStage(PatternKind.Pattern);
			break;
		}
	}

	internal object GetCurrentWriter()
	{
		return writer;
	}

	/// <summary>
	/// These typed accessors return null unless the stage matches, so callers must set the stage
	/// first.
	/// </summary>
	public ValueWriter GetValueWriter()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			return null;
		}
		if (!(writer is ValueWriter))
		{
			writer = new ValueWriter(target, workbook);
		}
		return (ValueWriter)writer;
	}

	public ShapeWriter GetShapeWriter()
	{
		if (GetStage() != PatternKind.Picture)
		{
			return null;
		}
		if (!(writer is ShapeWriter))
		{
			writer = new ShapeWriter(target, workbook);
		}
		return (ShapeWriter)writer;
	}

	public FontWriter GetFontWriter()
	{
		if (GetStage() != PatternKind.Solid)
		{
			return null;
		}
		if (!(writer is FontWriter))
		{
			writer = new FontWriter(target, workbook);
		}
		return (FontWriter)writer;
	}

	public TextWriter GetTextWriter()
	{
		if (GetStage() != PatternKind.Pattern)
		{
			return null;
		}
		if (!(writer is TextWriter))
		{
			writer = new TextWriter(target, workbook);
		}
		return (TextWriter)writer;
	}

	internal void FlushWriter()
	{
		if (target is FormulaRecord2)
		{
			((FormulaRecord2)target).mwy();
		}
	}

	/// <summary>
	/// Gradient getters throw SpreadsheetException with InvalidOperation on a wrong stage, whereas
	/// the picture and pattern getters return defaults.
	/// </summary>
	public BorderStyle GetValueColor()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 12));
		}
		return GetValueWriter().ryt();
	}

	public FillMode6 GetHAlignment()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 8));
		}
		return GetValueWriter().ryw();
	}

	/// <summary>
	/// A foreground color exists only when the writer's BorderStyle is not None; otherwise the same
	/// error as a wrong stage is thrown.
	/// </summary>
	public Color GetForeColor()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 0));
		}
		BorderStyle borderStyle = GetValueWriter().ryt();
		if (borderStyle != BorderStyle.None)
		{
			return GetValueWriter().ryr();
		}
		throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 0));
	}

	/// <summary>
	/// A back color needs a style other than None and OneColor.
	/// </summary>
	public Color GetBackColor()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
		}
		BorderStyle borderStyle = GetValueWriter().ryt();
		switch (borderStyle)
		{
		case BorderStyle.None:
		case BorderStyle.OneColor:
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
		default:
			return GetValueWriter().ryh();
		}
	}

	/// <summary>
	/// The scale is read only for OneColor; any other style yields 0.0 instead of throwing.
	/// </summary>
	public double GetPatternScale()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
		}
		BorderStyle borderStyle = GetValueWriter().ryt();
		if (borderStyle != BorderStyle.OneColor)
		{
			return 0.0;
		}
		return GetValueWriter().rys();
	}

	public int GetIndent()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 16));
		}
		return GetValueWriter().ryv();
	}

	public ThemeColorIndex GetThemeColor()
	{
		if (GetStage() != PatternKind.Gradient)
		{
			throw new SpreadsheetException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 7));
		}
		return GetValueWriter().ryu();
	}

	/// <summary>
	/// The target is flushed here and again inside SetStage, but the ryh call comes after both, so
	/// the written gradient data is not flushed by this method.
	/// </summary>
	public void WriteGradientStyle(Color color, double degree, FillMode6 fillMode, int variant)
	{
		FlushWriter();
		SetStage(PatternKind.Gradient);
		GetValueWriter().ryh(color, degree, fillMode, variant);
	}

	public void WriteBicolorStyle(Color foreColor, Color backColor, FillMode6 fillMode, int variant)
	{
		FlushWriter();
		SetStage(PatternKind.Gradient);
		GetValueWriter().ryh(foreColor, backColor, fillMode, variant);
	}

	/// <summary>
	/// ThemeColorIndex.None is ignored entirely, leaving the stage and writer as they were.
	/// </summary>
	public void WriteThemeColorStyle(ThemeColorIndex themeColor, FillMode6 fillMode, int variant)
	{
		if (themeColor != ThemeColorIndex.None)
		{
			FlushWriter();
			SetStage(PatternKind.Gradient);
			GetValueWriter().ryh(themeColor, fillMode, variant);
		}
	}

	public BorderStyle2 GetBorderStyle()
	{
		if (GetStage() != PatternKind.Picture)
		{
			return BorderStyle2.None;
		}
		return GetShapeWriter().adul();
	}

	/// <summary>
	/// None is ignored; otherwise the stage becomes Picture and the target is flushed after the
	/// write.
	/// </summary>
	public void SetBorderStyle(BorderStyle2 value)
	{
		if (value != BorderStyle2.None)
		{
			SetStage(PatternKind.Picture);
			GetShapeWriter().aduj(value);
			FlushWriter();
		}
	}

	public Phase GetFillPattern()
	{
		if (GetStage() != PatternKind.Pattern)
		{
			return Phase.None;
		}
		return GetTextWriter().ytj();
	}

	public void SetFillPattern(Phase value)
	{
		if (value != Phase.None)
		{
			SetStage(PatternKind.Pattern);
			GetTextWriter().ytj(value);
			FlushWriter();
		}
	}

	/// <summary>
	/// The stage is copied first so this instance holds a writer of the same type as other, whose
	/// own getters then return its writer for the content copy.
	/// </summary>
	internal void CopyFrom(StyleApplier other)
	{
		SetStage(other.stage);
		switch (stage)
		{
		case PatternKind.Solid:
			GetFontWriter().arly(other.GetFontWriter());
			break;
		case PatternKind.Gradient:
			GetValueWriter().ryh(other.GetValueWriter());
			break;
		case PatternKind.Picture:
			GetShapeWriter().aduj(other.GetShapeWriter());
			break;
		case PatternKind.Pattern:
			GetTextWriter().ytj(other.GetTextWriter());
			break;
		default:
			writer = null;
			break;
		}
	}

	/// <summary>
	/// The Picture stage with no style data yields RichTextRun.None.
	/// </summary>
	public RichTextRun GetRichText()
	{
		return GetStage() switch
		{
			PatternKind.Picture => ((GetShapeWriter().aduj() == null) ? RichTextRun.None : GetShapeWriter().aduj().fsx()), 
			_ => RichTextRun.None, 
		};
	}

	/// <summary>
	/// DefaultStyleData is created when absent so a fresh picture writer can take the value; for
	/// other stages the call does nothing.
	/// </summary>
	public void SetRichText(RichTextRun value)
	{
		if (GetStage() != PatternKind.Picture)
		{
			return;
		}
		if (GetShapeWriter().aduj() == null)
		{
			GetShapeWriter().aduj(new DefaultStyleData());
		}
		GetShapeWriter().aduj().fsw(value);
	}

	/// <summary>
	/// 100.0 is returned when the stage isn't Picture or no style data exists.
	/// </summary>
	public double GetRotation()
	{
		if (GetStage() != PatternKind.Picture || GetShapeWriter().aduj() == null)
		{
			return 100.0;
		}
		return GetShapeWriter().aduj().fsy();
	}

	public void SetRotation(double value)
	{
		if (GetStage() != PatternKind.Picture)
		{
			return;
		}
		if (GetShapeWriter().aduj() == null)
		{
			GetShapeWriter().aduj(new DefaultStyleData());
		}
		GetShapeWriter().aduj().fsw(value);
	}

	public byte[] GetPictureData()
	{
		if (GetStage() == PatternKind.Picture)
		{
			return GetShapeWriter().adum();
		}
		return null;
	}

	/// <summary>
	/// Unlike SetBorderStyle, there is no guard here, so the stage always becomes Picture.
	/// </summary>
	public void SetPictureData(byte[] value)
	{
		SetStage(PatternKind.Picture);
		GetShapeWriter().aduj(value);
		FlushWriter();
	}

	/// <summary>
	/// Returns without touching the stage when format is null, or when format.hln.adbx() holds and
	/// force is false.
	/// </summary>
	internal void ApplyFormat(FormatRecord format, bool force)
	{
		if (format == null)
		{
			return;
		}
		if (format.hln.adbx() && !force)
		{
			return;
		}
		FillMode6 fillMode;
		// The switch below needs exact values after the cast to int. For example, 45 and -135 give
		// DiagonalUp, while 30 returns with the stage unchanged.
		int angle = (int)format.hmb();
		ShapeKind3 kind = format.hlp();
		switch (kind)
		{
		// Solid is chosen with three color writes only when hpa() is true; otherwise the stage
		// becomes Automatic.
		case ShapeKind3.Solid:
			if (format.hpa())
			{
				SetStage(PatternKind.Solid);
				GetFontWriter().arlx(format.hlr());
				GetFontWriter().arly(format.hlw());
				GetFontWriter().arly(format.hlt());
			}
			else
			{
				SetStage(PatternKind.Automatic);
			}
			return;
		case ShapeKind3.Pattern:
			SetFillPattern(format.hmr());
			GetTextWriter().ytj(format.hlr());
			GetTextWriter().ytl(format.hlw());
			return;
		// This follows the Picture case but also calls hoo() first and passes an EmptyFormat to
		// aduj afterwards.
		case ShapeKind3.Texture:
			format.hoo();
			SetStage(PatternKind.Picture);
			GetShapeWriter().adui(format.hmn());
			GetShapeWriter().aduj(format.hlt());
			GetShapeWriter().aduj(new EmptyFormat());
			return;
		case ShapeKind3.Picture:
			SetStage(PatternKind.Picture);
			GetShapeWriter().adui(format.hmn());
			GetShapeWriter().aduj(format.hlt());
			return;
		case ShapeKind3.Shade:
		case ShapeKind3.ShadeScale:
			switch (angle)
			{
			case 135:
			case -45:
				fillMode = FillMode6.DiagonalDown;
				break;
			case 45:
			case -135:
				fillMode = FillMode6.DiagonalUp;
				break;
			case 0:
			case 180:
				fillMode = FillMode6.Horizontal;
				break;
			case 90:
			case 270:
			case -90:
				fillMode = FillMode6.Vertical;
				break;
			default:
				return;
			}
			break;
		case ShapeKind3.ShadeCenter:
			fillMode = FillMode6.FromCorner;
			break;
		case ShapeKind3.ShadeShape:
			fillMode = FillMode6.FromCenter;
			break;
		// If hpa() is false, the stage becomes Automatic. If hpa() is true and hmc() false, it
		// becomes None and Completed is set. If both are true, it handles like the Solid case.
		case ShapeKind3.Automatic:
			if (!format.hpa())
			{
				SetStage(PatternKind.Automatic);
				return;
			}
			if (!format.hmc())
			{
				SetStage(PatternKind.None);
				Completed = true;
				return;
			}
			SetStage(PatternKind.Solid);
			GetFontWriter().arlx(format.hlr());
			GetFontWriter().arly(format.hlw());
			GetFontWriter().arly(format.hlt());
			return;
		default:
			return;
		}
		// Only the shade kinds reach this point, each with fillMode assigned.
		SetStage(PatternKind.Gradient);
		float focus = format.hme();
		int variant = 0;
		// Horizontal is excluded. For linear modes, a negative angle swaps variants 3 and 4 below.
		bool linear = fillMode == FillMode6.Vertical || fillMode == FillMode6.DiagonalDown || fillMode == FillMode6.DiagonalUp;
		// The variant comes from exact float matches on focus: 1 gives 1, 0 gives 2, 0.5 gives 3,
		// -0.5 gives 4, and anything else leaves 0.
		if (focus == 1f)
		{
			variant = 1;
			// If hmf, hmg, hmi and hmk all equal 0.5, the mode becomes FromCenter with variant 1,
			// or 2 under the how()/None theme test. Otherwise hmf 0 gives 1, or 3 if hmg is
			// nonzero, and any other hmf gives 2, or 4 if hmg is nonzero.
			if (fillMode == FillMode6.FromCorner)
			{
				if (format.hmf() == 0.5 && format.hmg() == 0.5 && format.hmi() == 0.5 && format.hmk() == 0.5)
				{
					fillMode = FillMode6.FromCenter;
					if (format.how() && format.hor() == ThemeColorIndex.None)
					{
						variant = 2;
					}
				}
				else if (format.hmf() == 0.0)
				{
					variant = ((format.hmg() != 0.0) ? 3 : 1);
				}
				else
				{
					variant = ((format.hmg() != 0.0) ? 4 : 2);
				}
			}
		}
		else if (focus == 0f)
		{
			variant = 2;
		}
		else if (focus == 0.5f)
		{
			variant = 3;
			// Example: ShadeScale at angle -45 gives DiagonalDown, which is linear, and focus 0.5
			// then gives variant 4. The how()/None theme test turns it back to 3.
			if (linear && angle < 0)
			{
				variant = 4;
				if (format.how() && format.hor() == ThemeColorIndex.None)
				{
					variant = 3;
				}
			}
		}
		else if (focus == -0.5f)
		{
			variant = 4;
			if (linear && angle < 0)
			{
				variant = 3;
				if (format.how() && format.hor() == ThemeColorIndex.None)
				{
					variant = 4;
				}
			}
		}
		Color foreColor = format.hlr();
		Color backColor = Color.Empty;
		// The single-color gradient is used for hoy() Gradient, or for GradientPreset when every
		// bit of mask 0x100000F0 is set in hlx().
		if (format.hoy() == ObjectFlags.Gradient || (format.hoy() == ObjectFlags.GradientPreset && (format.hlx() & 0x100000F0) == 0x100000F0))
		{
			double degree;
			int flags = format.hlx();
			if ((flags & 0x100) == 0)
			{
				// Bits 16–23 divided by 512; a clear 0x100 bit inverts the result. Example: flags
				// 0x00800000 gives 128/512 = 0.25, then 0.75, while 0x00800100 stays 0.25.
				degree = 1.0 - ((flags & 0xFF0000) >> 16) / 512.0;
			}
			else
			{
				degree = ((flags & 0xFF0000) >> 16) / 512.0;
			}
			WriteGradientStyle(foreColor, degree, fillMode, variant);
			return;
		}
		if (format.how())
		{
			ThemeColorIndex themeColor = format.hor();
			if (themeColor == ThemeColorIndex.None)
			{
				// The stage is already Gradient here, so hov() goes straight to the writer without
				// the flushes WriteThemeColorStyle would do.
				GetValueWriter().ryh(format.hov(), fillMode, variant);
				return;
			}
			WriteThemeColorStyle(themeColor, fillMode, variant);
			return;
		}
		// The fallback is two colors, taken from hlr() and hlw().
		backColor = format.hlw();
		WriteBicolorStyle(foreColor, backColor, fillMode, variant);
	}

	/// <summary>
	/// Returns null for a null or empty list. The FormatRecord is built around the context before
	/// ReadRecords fills that context.
	/// </summary>
	internal FormatRecord BuildFormat(ArrayList chunks)
	{
		if (chunks == null || chunks.Count == 0)
		{
			return null;
		}
		StyleContext context = new StyleContext(this);
		FormatRecord result = new FormatRecord(null, context, workbook);
		ReadRecords(chunks, context);
		return result;
	}

	internal static void ReadRecords(ArrayList chunks, StyleContext context)
	{
		byte[] array = (byte[])chunks[0];
		int offset = 0;
		// The header's first 16-bit value shifted right by 4 is the entry count. After the 8-byte
		// header come 6-byte entries, each a 2-byte id and a 4-byte value, and the count is
		// clamped to what fits in chunk 0. Example: a 50-byte chunk with header 0x0050 gives count
		// 5, which is at most 7, so dataOffset is 8 + 30 = 38.
		int count = BitConverter.ToInt16(array, offset) >> 4;
		offset += 8;
		count = Math.Min(count, Math.Max(0, (array.Length - offset) / 6));
		int dataOffset = offset + count * 6;
		int chunkIndex = 0;
		int index = 0;
		while (index < count)
		{
			if (offset + 6 > array.Length)
			{
				break;
			}
			ushort id = BitConverter.ToUInt16(array, offset);
			int value = BitConverter.ToInt32(array, offset + 2);
			// A set high bit marks an entry whose value is the byte length of data read, in order,
			// from the data area.
			if ((id & 0x8000) != 0)
			{
				// A zero length skips the entry without advancing index, so reading goes on until
				// count nonzero entries are handled or chunk 0 runs out.
				if (value == 0)
				{
					offset += 6;
					continue;
				}
				// A negative length, or one beyond the bytes left across all chunks, stops
				// reading. Entries already passed stay in the context.
				if (value < 0 || value > GetAvailableLength(chunks, chunkIndex, dataOffset))
				{
					break;
				}
				byte[] data = new byte[value];
				// The returned offset and chunk index let the next complex entry continue where
				// this one ended.
				int[] position = CopyChunk(data, dataOffset, chunks, chunkIndex);
				dataOffset = position[0];
				chunkIndex = position[1];
				context.axqi(id, RecordKind.Complex, (object)data);
			}
			else
			{
				context.axqi(id, RecordKind.Simple, (object)value);
			}
			offset += 6;
			index++;
		}
	}

	/// <summary>
	/// Sums the lengths of every chunk from chunkIndex on, then subtracts the bytes already used in
	/// the current chunk. Example: chunks of 50 and 100 bytes with index 0 and offset 38 give 112.
	/// </summary>
	private static long GetAvailableLength(ArrayList chunks, int chunkIndex, int dataOffset)
	{
		long total = -dataOffset;
		for (int i = chunkIndex; i < chunks.Count; i++)
		{
			total += ((byte[])chunks[i]).Length;
		}
		return total;
	}

	/// <summary>
	/// Fills the destination across chunk boundaries and returns the offset in the last chunk used
	/// and that chunk's index. Example: 20 bytes wanted with 12 left in chunk 0 copies 12, then 8
	/// from chunk 1, and returns {8, 1}.
	/// </summary>
	internal static int[] CopyChunk(byte[] destination, int sourceOffset, ArrayList chunks, int chunkIndex)
	{
		int num = 0;
		while (chunkIndex < chunks.Count)
		{
			byte[] chunk = (byte[])chunks[chunkIndex];
			int length = chunk.Length - sourceOffset;
			// When the data ends exactly at a chunk's end, the index stays put with offset equal
			// to that chunk's length; a later call then copies 0 bytes from it and moves on.
			if (destination.Length - num <= length)
			{
				length = destination.Length - num;
				Array.Copy(chunk, sourceOffset, destination, num, length);
				sourceOffset += length;
				break;
			}
			Array.Copy(chunk, sourceOffset, destination, num, length);
			sourceOffset = 0;
			num += length;
			chunkIndex++;
		}
		return new int[2] { sourceOffset, chunkIndex };
	}
}
