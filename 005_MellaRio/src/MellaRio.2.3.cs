/*
 * Models chart formatting and linking pieces: a fixed 16-byte chart area fill record that parses
 * and writes its colors, pattern, option bits and palette indexes in one field order, a format
 * token that always emits a percent sign, and two shape objects. ChartLinkGroup keeps no fields of
 * its own and reads and writes six values through the host's property table. ChartElementLink
 * keeps an alignment state and pushes it into an evaluation context when data is attached.
 * ParseStructure and InfillInternalData must stay in step with the BiffField offsets, because both
 * walk the same layout by hand.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using MellaRio;
using MellaRio.Core.FormatParser;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Specifies the fill pattern and the colors of a chart area.
/// </summary>
[BiffRecord(TBIFFRecord.ChartAreaFormat)]
internal partial class ChartAreaFormatRecord : BiffRecordRaw, IRecordStorage
{
	/// <summary>
	/// Sum of the field widths: two 4-byte colors at 0 and 4, then 2-byte pattern, options,
	/// foreground index and background index at 8, 10, 12 and 14, ending at 16.
	/// </summary>
	public const int RecordSize = 0x10;

	[BiffField(0, 4, true)]
	private int m_foregroundColor;

	[BiffField(4, 4, true)]
	private int m_backgroundColor;

	[BiffField(8, 2)]
	private ushort m_pattern;

	[BiffField(10, 2)]
	private ushort m_options;

	/// <summary>
	/// Bits 0 and 1 of the options word at offset 10 are also kept as separate flags, and
	/// ParseStructure and InfillInternalData read and write them at that same offset.
	/// </summary>
	[BiffField(10, 0, TFieldType.Bit)]
	private bool m_isOpaque = true;

	[BiffField(10, 0x0001, TFieldType.Bit)]
	private bool m_isInverted;

	[BiffField(12, 2)]
	private ushort m_foregroundColorIndex;

	[BiffField(14, 2)]
	private ushort m_backgroundColorIndex;

	/// <summary>
	/// Gets and sets the argb value of the foreground color.
	/// </summary>
	public int ForegroundArgb
	{
		get
		{
			return m_foregroundColor;
		}

		set
		{
			// The raw value is stored without masking, so unlike BackgroundColor any alpha bits
			// are kept.
			if (value != m_foregroundColor) { m_foregroundColor = value; }
		}
	}

	/// <summary>
	/// Gets and sets the background color.
	/// </summary>
	public Color BackgroundColor
	{
		get
		{
			return ColorHelper.FromInt(m_backgroundColor);
		}

		set
		{
			// Drops the alpha byte and keeps only the RGB bits, e.g. 0xFF336699 becomes 0x336699,
			// and the field is written only when that result differs.
			int num = value.ToArgb() & 0xFFFFFF;
			if (num != m_backgroundColor)
			{
				m_backgroundColor = num;
			}
		}
	}

	/// <summary>
	/// Gets and sets the fill pattern.
	/// </summary>
	public ExcelPatternType Pattern
	{
		get
		{
			return (ExcelPatternType)m_pattern; ;
		}

		set
		{
			m_pattern = (ushort)value;
		}
	}

	public ushort Options
	{
		get
		{
			return m_options;
		}
	}

	public ExcelColors ForegroundColorIndex
	{
		get
		{
			return (ExcelColors)m_foregroundColorIndex;
		}

		set
		{
			if (value != (ExcelColors)m_foregroundColorIndex)
			{
				m_foregroundColorIndex = (ushort)value;
			}
		}
	}

	public ExcelColors BackgroundColorIndex
	{
		get
		{
			return (ExcelColors)m_backgroundColorIndex;
		}

		set
		{
			if (value != (ExcelColors)m_backgroundColorIndex)
			{
				m_backgroundColorIndex = (ushort)value;
			}
		}
	}

	public bool IsOpaque
	{
		get
		{
			return m_isOpaque;
		}

		set
		{
			m_isOpaque = value;
		}
	}

	public bool IsInverted
	{
		get
		{
			return m_isInverted;
		}

		set
		{
			m_isInverted = value;
		}
	}

	public override int ComputeLength
	{
		get
		{
			return RecordSize;
		}
	}

	public override int ComputeCapacity
	{
		get
		{
			return RecordSize;
		}
	}

	public ChartAreaFormatRecord()
		: base()
	{
	}

	public ChartAreaFormatRecord(Stream stream, out int itemSize)
		: base(stream, out itemSize)
	{
	}

	public ChartAreaFormatRecord(int size)
		: base(size)
	{
	}

	/// <summary>
	/// Returns storage size of the record
	/// </summary>
	public override int GetStoreSize(ExcelVersion version)
	{
		return RecordSize;
	}

	int IRecordStorage.GetStoreSize(ExcelVersion version)
	{
		return GetStoreSize(version);
	}

	/// <summary>
	/// Reads the fields in layout order, moving iOffset by hand; iLength is not checked, so the
	/// provider must hold 16 bytes from iOffset.
	/// </summary>
	public override void ParseStructure(DataProvider provider, int iOffset, int iLength, ExcelVersion version)
	{
		m_foregroundColor = ReadColor(provider, ref iOffset);
		m_backgroundColor = ReadColor(provider, ref iOffset);
		m_pattern = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_options = provider.ReadUInt16(iOffset);
		// Both flags come from the options word just read, before the offset moves past it.
		m_isOpaque = provider.ReadBit(iOffset, 0);
		m_isInverted = provider.ReadBit(iOffset, 1);
		iOffset += 2;
		m_foregroundColorIndex = provider.ReadUInt16(iOffset);
		iOffset += 2;
		m_backgroundColorIndex = provider.ReadUInt16(iOffset);
	}

	public override void InfillInternalData(DataProvider provider, int iOffset, ExcelVersion version)
	{
		// Clears every options bit above bit 1, e.g. 0x0106 becomes 0x0002, before bits 0 and 1
		// are written from IsOpaque and IsInverted.
		m_options &= 0x3;
		// The stored length is set to the fixed size before any bytes are written.
		m_iLength = GetStoreSize(version);
		WriteColor(provider, ref iOffset, m_foregroundColor);
		WriteColor(provider, ref iOffset, m_backgroundColor);
		provider.WriteUInt16(iOffset, m_pattern);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_options);
		provider.WriteBit(iOffset, m_isOpaque, 0);
		provider.WriteBit(iOffset, m_isInverted, 1);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_foregroundColorIndex);
		iOffset += 2;
		provider.WriteUInt16(iOffset, m_backgroundColorIndex);
	}

	/// <summary>
	/// Read from provider color of element and return argb color.
	/// </summary>
	/// <param name="provider">Data locales.</param>
	/// <param name="offset">Base record offset.</param>
	/// <returns>Return readed color.</returns>
	private int ReadColor(DataProvider provider, ref int offset)
	{
		// Takes three bytes as red, green and blue and forces alpha to 255, so the result is
		// always an opaque ARGB value; e.g. bytes 10, 20, 30 give 0xFF0A141E.
		int color = Color.FromArgb
			(
				255,
				provider.ReadByte(offset++),
				provider.ReadByte(offset++),
				provider.ReadByte(offset++)
			).ToArgb();
		// Skips the fourth byte of the 4-byte color slot, which is ignored on read.
		offset++;
		return color;
	}

	/// <summary>
	/// Write color of element of chart to data locales.
	/// </summary>
	/// <param name="provider">Data locales.</param>
	/// <param name="offset">Base record offset.</param>
	/// <param name="value">Color of element.</param>
	private void WriteColor(DataProvider provider, ref int offset, int value)
	{
		// Only the R, G and B components are written, followed by a zero pad byte, so the slot
		// stays four bytes and any alpha is dropped.
		Color color = ColorHelper.FromInt(value);

		provider.WriteByte(offset++, color.R);
		provider.WriteByte(offset++, color.G);
		provider.WriteByte(offset++, color.B);
		provider.WriteByte(offset++, 0);
	}
}

/// <summary>
/// A format token class that represents percent.
/// </summary>
internal class PercentFormatToken : FormatToken2
{
	/// <summary>
	/// The '%' literal.
	/// </summary>
	private const char PercentSymbol = '%';

	/// <summary>
	/// Initializes a new instance of the <see cref="PercentFormatToken"/> class.
	/// </summary>
	public PercentFormatToken()
		: base()
	{
	}

	public override string Format(ref double value, bool showReservedSymbols, CultureInfo culture, FormatContext section)
	{
		// Emits the percent sign whatever the value; value is passed by ref but left unchanged
		// here.
		return '%'.ToString();
	}

	public override string FormatText(string value, bool showReservedSymbols)
	{
		// A percent token adds nothing when a text value is formatted.
		return string.Empty;
	}

	/// <summary>
	/// Gets token type.
	/// </summary>
	internal override FormatTokens.TokenType TokenKind
	{
		get
		{
			return FormatTokens.TokenType.Percent;
		}
	}

	/// <summary>
	/// Gets the symbol.
	/// </summary>
	/// <value>The symbol.</value>
	public override char Symbol
	{
		get
		{
			return '%';
		}
	}
}

/// <summary>
/// Shape object whose six properties live in the host's property table rather than in fields;
/// getters pass 0 for kinds and 1 for flags and styles as the second argument.
/// </summary>
internal class ChartLinkGroup : ShapeObject
{
	internal ChartLinkGroup(ChartEnvironment environment)
		: base(
		environment,
		RecordKind2.LinkGroup,
		environment)
	{
	}

	internal void CopyFrom(ChartLinkGroup source, CopyContext context)
	{
		base.CopyFrom(
			source,
			context);
	}

	/// <summary>
	/// First and second parts use paired keys: kind 464 and 465, flag 466 and 468, style 467 and
	/// 469, and every setter writes at LevelCode.Default.
	/// </summary>
	public PrintKind FirstPartKind
	{
		get
		{
			return (PrintKind)GetHost().GetProperties().GetValue(464, 0);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(464, LevelCode.Default, (int)value);
		}
	}

	public ChartPartFlag FirstPartFlag
	{
		get
		{
			return (ChartPartFlag)base.GetHost().GetProperties().GetValue(466, 1);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(466, LevelCode.Default, (int)value);
		}
	}

	public ChartPartStyle FirstPartStyle
	{
		get
		{
			return (ChartPartStyle)GetHost().GetProperties().GetValue(467, 1);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(467, LevelCode.Default, (int)value);
		}
	}

	public PrintKind SecondPartKind
	{
		get
		{
			return (PrintKind)base.GetHost().GetProperties().GetValue(465, 0);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(465, LevelCode.Default, (int)value);
		}
	}

	public ChartPartFlag SecondPartFlag
	{
		get
		{
			return (ChartPartFlag)base.GetHost().GetProperties().GetValue(468, 1);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(468, LevelCode.Default, (int)value);
		}
	}

	public ChartPartStyle SecondPartStyle
	{
		get
		{
			return (ChartPartStyle)base.GetHost().GetProperties().GetValue(469, 1);
		}

		set
		{
			base.GetHost().GetProperties().SetValue(469, LevelCode.Default, (int)value);
		}
	}
}

/// <summary>
/// Shape object holding an alignment state that also serves as a link mode, plus an enabled flag,
/// and owning a TextLayout assigned to Chart.
/// </summary>
internal class ChartElementLink : ShapeObject
{
	private HAlignment2 m_state;

	private bool m_isEnabled;

	internal ChartElementLink(ChartEnvironment environment)
		: base(
		environment,
		RecordKind2.ElementLink,
		environment)
	{
		Chart = new TextLayout(this);
	}

	public bool IsLinked
	{
		get
		{
			// Only Center counts as linked, so Left and Right both read as false.
			return m_state == HAlignment2.Center;
		}

		set
		{
			if (value)
			{
				ApplyState(HAlignment2.Center);
			}
			else
			{
				// Clearing the link always chooses Left, so an earlier Right state is replaced.
				ApplyState(HAlignment2.Left);
			}
		}
	}

	public HAlignment2 State
	{
		get
		{
			return m_state;
		}

		set
		{
			ApplyState(value);
		}
	}

	public HAlignment2 ResolvedState
	{
		get
		{
			// With data attached, UpdateData runs first so the returned state reflects it; without
			// data the stored state is returned as is.
			if (Data != null)
			{
				UpdateData();
			}

			return m_state;
		}
	}

	public void ApplyState(HAlignment2 value)
	{
		// The state is stored before the checks, so it is kept even when no data or evaluation
		// context exists to receive it.
		m_state = value;

		if (Data == null)
		{
			return;
		}

		EvaluationContext context = ResolveValue();
		if (context == null)
		{
			return;
		}

		if (value == HAlignment2.Center)
		{
			context.SetLinked(true);
		}
		else if (value == HAlignment2.Right)
		{
			// Right sets a formula from RecordTableEnumerator.Decode instead of changing the
			// linked flag.
			context.SetFormula(RecordTableEnumerator.Decode("", 13));
		}
		else
		{
			// Left and every value other than Center and Right unlink.
			context.SetLinked(false);
		}
	}

	internal void SetStateInternal(HAlignment2 value)
	{
		// Sets the state without touching the evaluation context, unlike ApplyState.
		m_state = value;
	}

	internal HAlignment2 GetStateInternal()
	{
		return m_state;
	}

	public bool IsEnabled2
	{
		get
		{
			return m_isEnabled;
		}
	}

	/// <summary>
	/// Write-only counterpart of IsEnabled2; both share m_isEnabled.
	/// </summary>
	public bool IsEnabled
	{
		set
		{
			m_isEnabled = value;
		}
	}

	internal void CopyFrom(ChartElementLink source, CopyContext context)
	{
		m_isEnabled = source.m_isEnabled;
		m_state = source.m_state;
		// Fields are copied directly, so ApplyState does not run and the copy's evaluation context
		// is not updated.
		base.CopyFrom(source, context);
	}
}
