/*
 * Builds fixed AnimationEffectTables data for three presets, reads and writes three kinds of
 * binary record, and keeps a TextFont on an XML element node. Each preset method fills arrays of
 * adjusts, formula terms, adjust records, block entries and one track, then passes them with two
 * AdjustGuide values to the AnimationEffectTables constructor. Every record class pairs a parse
 * override taking (data, offset, size) with a write override taking (offset, buffer). Each writer
 * returns the same count that __n4e07408562bedb8b60ce05c1 reports. The font adapter fills its
 * TextFont field in Bind or Setup, and its third override uses that field, so one of those must
 * run first.
 */
using System;
using System.Drawing.Drawing2D;
using Spire.Presentation;
using Spire.Presentation.Collections;
internal class EffectPresetFactoryOne
{
	/// <summary>
	/// Returns a new AnimationEffectTables on every call. It is built from two adjusts that share
	/// the default 33333, nineteen formula terms, four adjust records, two block entries and one
	/// closed track.
	/// </summary>
	public static AnimationEffectTables BuildPresetOne()
	{
		// The same keyIndex goes to every AnimationEffectCollection.b call in this method, so
		// changing it changes all of them together.
		const int keyIndex = 9;
		ShapeAdjust[] adjusts = new ShapeAdjust[]
		{
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 33333L),
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 33333L)
		};
		// Only the last three terms pass true as the final flag. All three are MultiplyDivide on
		// the same first operand, with (1, 4), (1, 2) and (3, 4) as their second and third
		// operands.
		FormulaTerm[] formulas = new FormulaTerm[]
		{
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, 100000L, -27273042329602L, -27273042329604L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316902L, -27273042329612L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329613L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329603L, -27273042329614L, -27273042329602L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329603L, 0L, -27273042329615L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, 100000L, -27273042329616L, -27273042329604L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316901L, -27273042329617L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329618L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329619L, -27273042329602L, -27273042329603L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329614L, -27273042329603L, -27273042329602L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329622L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329614L, 1L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddDivide, -27273042329623L, -27273042329611L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddDivide, -27273042329621L, -27273042329610L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329619L, 1L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true)
		};
		AnimationEffectTables.AdjustRecord[] records = new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329626L, -27273042329627L, 0L),
			new AnimationEffectTables.AdjustRecord(-27273042329624L, -27273042329625L, -27273042329628L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329629L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329609L, -27273042329630L)
		};
		// Each entry sets one group of three slots and leaves the other group of three at
		// long.MaxValue. The first entry fills the second group and the second entry fills the
		// first.
		AnimationEffectTables.BlockEntry[] blocks = new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316901L, 0L, -27273042329617L, -27273042329608L, -27273042329619L),
			new AnimationEffectTables.BlockEntry(false, 27273042316902L, 0L, -27273042329612L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329614L, -27273042329609L)
		};
		// The connector list and the coordinate array must change together. Here six non-Close
		// commands (one MoveTo, five LineTo) sit beside twelve values, two per command, and Close
		// takes none.
		AnimationTrack[] tracks = new AnimationTrack[]{ new AnimationTrack(new ConnectorType[]{ ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[]{ -27273042329608L, -27273042329609L, -27273042329610L, -27273042329609L, -27273042329621L, -27273042329619L, -27273042329614L, -27273042329619L, -27273042329614L, -27273042329623L, -27273042329608L, -27273042329611L }, 0L, 0L, CodeKind.Normal, true, true) };
		return new AnimationEffectTables(adjusts, formulas, records, blocks, tracks, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
	}
	public EffectPresetFactoryOne()
	{
		
	}
}
internal class EffectPresetFactoryTwo
{
	/// <summary>
	/// Unlike the other presets, it passes an empty ShapeAdjust array and null where the block
	/// entries go. All five of its formula terms carry the true flag.
	/// </summary>
	public static AnimationEffectTables BuildPresetTwo()
	{
		const int keyIndex = 11;
		// The track has four non-Close commands with eight small literal coordinates, two per
		// command. It passes 5L, 5L after the coordinates, where the other presets pass 0L, 0L.
		AnimationEffectTables tables = new AnimationEffectTables(new ShapeAdjust[0], new FormulaTerm[]
		{
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329603L, 1L, 10L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329603L, 1L, 5L, true)
		}, new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329612L, -27273042329613L),
			new AnimationEffectTables.AdjustRecord(-27273042329608L, -27273042329607L, -27273042329614L),
			new AnimationEffectTables.AdjustRecord(-27273042329606L, -27273042329611L, -27273042329615L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329607L, 0L)
		}, null, new AnimationTrack[]{ new AnimationTrack(new ConnectorType[]{ ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.Close }, new long[]{ 0L, 1L, 5L, 0L, 5L, 5L, 0L, 5L }, 5L, 5L, CodeKind.Normal, true, true) }, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329616L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
		return tables;
	}
	public EffectPresetFactoryTwo()
	{
		
	}
}
internal class EffectPresetFactoryThree
{
	/// <summary>
	/// Builds the largest preset. It has four adjusts (three at 25000, one at 43750), twenty-six
	/// formula terms, four adjust records, four block entries and a twelve-command track with two
	/// ArcTo steps.
	/// </summary>
	public static AnimationEffectTables BuildPresetThree()
	{
		const int keyIndex = 14;
		// In the track, nine MoveTo and LineTo commands sit beside two ArcTo commands and 26
		// values. If the first kind take a pair each (18 values), the eight left over fall four to
		// each ArcTo.
		AnimationEffectTables tables = new AnimationEffectTables(new ShapeAdjust[]
		{
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 25000L),
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 25000L),
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 25000L),
			new ShapeAdjust(AnimationEffectCollection.b("", keyIndex), 43750L)
		}, new FormulaTerm[]
		{
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316902L, 50000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329612L, 2L, 1L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316901L, -27273042329613L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316903L, 50000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329614L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329612L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329616L, 1L, 2L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329617L, 0L, -27273042329618L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329615L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329611L, 0L, -27273042329619L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Minimum, -27273042329621L, -27273042329622L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, 100000L, -27273042329623L, -27273042329604L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Pin, 0L, 27273042316904L, -27273042329624L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329604L, -27273042329625L, 100000L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329626L, 0L, -27273042329616L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.Maximum, -27273042329627L, 0L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329616L, -27273042329628L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329610L, 0L, -27273042329620L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329619L, -27273042329616L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329631L, -27273042329619L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329619L, -27273042329626L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.AddSubtract, -27273042329631L, -27273042329628L, 0L, false),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 3L, 4L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 4L, true),
			new FormulaTerm(AnimationEffectCollection.b("", keyIndex), EffectKind.MultiplyDivide, -27273042329601L, 1L, 2L, true)
		}, new AnimationEffectTables.AdjustRecord[]
		{
			new AnimationEffectTables.AdjustRecord(-27273042329630L, -27273042329609L, -27273042329635L),
			new AnimationEffectTables.AdjustRecord(-27273042329630L, -27273042329632L, -27273042329636L),
			new AnimationEffectTables.AdjustRecord(-27273042329618L, -27273042329611L, -27273042329636L),
			new AnimationEffectTables.AdjustRecord(-27273042329610L, -27273042329617L, 0L)
		}, new AnimationEffectTables.BlockEntry[]
		{
			new AnimationEffectTables.BlockEntry(false, 27273042316901L, 0L, -27273042329613L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329616L, -27273042329611L),
			new AnimationEffectTables.BlockEntry(false, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, 27273042316902L, 0L, 50000L, -27273042329610L, -27273042329632L),
			new AnimationEffectTables.BlockEntry(false, 27273042316903L, 0L, 50000L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329630L, -27273042329609L),
			new AnimationEffectTables.BlockEntry(false, 27273042316904L, 0L, -27273042329624L, 9223372036854775807L, 9223372036854775807L, 9223372036854775807L, -27273042329626L, -27273042329609L)
		}, new AnimationTrack[]{ new AnimationTrack(new ConnectorType[]{ ConnectorType.MoveTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.LineTo, ConnectorType.ArcTo, ConnectorType.LineTo, ConnectorType.Close }, new long[]{ -27273042329608L, -27273042329611L, -27273042329608L, -27273042329633L, -27273042329626L, -27273042329626L, -27273042329637L, -27273042329636L, -27273042329630L, -27273042329619L, -27273042329630L, -27273042329609L, -27273042329610L, -27273042329617L, -27273042329630L, -27273042329632L, -27273042329630L, -27273042329631L, -27273042329629L, -27273042329631L, -27273042329628L, -27273042329628L, -27273042329635L, -5400000L, -27273042329616L, -27273042329611L }, 0L, 0L, CodeKind.Normal, true, true) }, new AnimationEffectTables.AdjustGuide(-27273042329608L, -27273042329609L), new AnimationEffectTables.AdjustGuide(-27273042329610L, -27273042329611L));
		return tables;
	}
	public EffectPresetFactoryThree()
	{
		
	}
}
/// <summary>
/// Carries a TextFont alongside the element node. Bind fills it from the node, Setup creates a new
/// one, and the third override hands the node back to it.
/// </summary>
internal class ShapeTextFontAdapter:ElementNode
{
	/// <summary>
	/// Null until Bind, Setup or the setter runs. The third override dereferences it without a
	/// check.
	/// </summary>
	private TextFont textFont;
	/// <summary>
	/// All four arguments go straight to ElementNode; the font field is not set here.
	/// </summary>
	public ShapeTextFontAdapter(string prefix, string localName, string namespaceUri, System.Xml.XmlDocument document):base((prefix), (localName), (namespaceUri), document)
	{
	}
	public TextFont TextFont
	{
		get
		{
			return textFont;
		}
		set
		{
			textFont = value;
		}
	}
	/// <summary>
	/// base.Bind runs before TextFont.acdj is given this node. Its result replaces any font set
	/// earlier, including one assigned through the property.
	/// </summary>
	internal override void Bind()
	{
		base.Bind();
		textFont = TextFont.acdj(this);
	}
	/// <summary>
	/// Creates a fresh TextFont after base setup and discards any existing one.
	/// </summary>
	internal override void Setup()
	{
		const int keyIndex = 15;
		base.Setup();
		textFont = new TextFont(AnimationEffectCollection.b("", keyIndex));
	}
	/// <summary>
	/// Runs the base step first, then passes this node to textFont.acdk. If textFont is still null,
	/// the call throws NullReferenceException.
	/// </summary>
	internal override void __nef2d127de37b942baad06145()
	{
		base.__nef2d127de37b942baad06145();
		textFont.acdk(this);
	}
}
/// <summary>
/// A fixed-layout record of 28 or 32 bytes. It holds a signature at 0, a word at 4, four ints at 8
/// to 20, a 16-bit mode at 24, a 16-bit word at 26 and an optional int at 28.
/// </summary>
internal class FileHeaderRecord:BinaryRecord
{
	/// <summary>
	/// The default constructor stores this same value in RecordType, and the parameterless override
	/// returns it.
	/// </summary>
	internal const int Id = 4085;
	/// <summary>
	/// Configure keeps this at 28 or 32, and the writer returns it as its byte count.
	/// </summary>
	private int length = 28;
	/// <summary>
	/// Used only for records built in code; parsing overwrites it.
	/// </summary>
	private uint signature = 256u;
	private int left;
	private int top;
	private int right;
	private int bottom;
	private FillFormat4 mode;
	/// <summary>
	/// Zero means no trailing int is written. Only Configure changes it.
	/// </summary>
	private int extra;
	internal FileHeaderRecord()
	{
		RecordType = 4085;
	}
	internal FileHeaderRecord(object owner, int recordType, int offset, int size, byte[] data):base((owner), (recordType), (offset), (size), data)
	{
		
	}
	/// <summary>
	/// Reads fields at fixed offsets but skips the words at 4 and 26, which the writer regenerates.
	/// Size 28 calls Configure(0). Size 32 calls Configure with the int at 28. Any other size
	/// throws ValidationException. A 32-byte record whose trailing int is 0 gets length 28, so it
	/// writes back four bytes shorter.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int size)
	{
		const int keyIndex = 15;
		// Configure overwrites this on both accepted sizes; it keeps the raw size only when the
		// method throws.
		length = size;
		signature = (uint)EndianBinaryCodec.ReadInt32At(data, offset);
		left = EndianBinaryCodec.ReadInt32At(data, offset + 8);
		top = EndianBinaryCodec.ReadInt32At(data, offset + 12);
		right = EndianBinaryCodec.ReadInt32At(data, offset + 16);
		bottom = EndianBinaryCodec.ReadInt32At(data, offset + 20);
		mode = (FillFormat4)EndianBinaryCodec.ReadInt16At(data, offset + 24);
		if(28 == size)
		{
			Configure(0);
		}
		else if(32 == size)
		{
			Configure(EndianBinaryCodec.ReadInt32At(data, offset + 28));
		}
		else
		{
			throw new ValidationException(AnimationEffectCollection.b("", keyIndex));
		}
	}
	/// <summary>
	/// Always writes the 28-byte body and adds the int at 28 only when extra is non-zero. That
	/// matches length as Configure set it: extra 7 writes 32 bytes and returns 32, while extra 0
	/// writes and returns 28. The buffer needs length free bytes from offset.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteInt32At(buffer, offset, (int)signature);
		// The word at 4 is not kept on parse; this constant is written in its place every time.
		EndianBinaryCodec.WriteInt32At(buffer, 4 + offset, 50335164);
		EndianBinaryCodec.WriteInt32At(buffer, 8 + offset, left);
		EndianBinaryCodec.WriteInt32At(buffer, 12 + offset, top);
		EndianBinaryCodec.WriteInt32At(buffer, 16 + offset, right);
		EndianBinaryCodec.WriteInt32At(buffer, 20 + offset, bottom);
		EndianBinaryCodec.WriteInt16At(buffer, 24 + offset, (short)mode);
		// The 16-bit word at 26 is likewise always written as 18, whatever the parsed data held.
		EndianBinaryCodec.WriteInt16At(buffer, 26 + offset, 18);
		if(0 != extra)
		{
			EndianBinaryCodec.WriteInt32At(buffer, 28 + offset, extra);
		}
		return __n4e07408562bedb8b60ce05c1();
	}
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return length;
	}
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 4085;
	}
	internal uint Signature
	{
		get
		{
			return signature;
		}
		set
		{
			signature = value;
		}
	}
	internal int Left
	{
		get
		{
			return left;
		}
		set
		{
			left = value;
		}
	}
	internal int Top
	{
		get
		{
			return top;
		}
		set
		{
			top = value;
		}
	}
	internal int Right
	{
		get
		{
			return right;
		}
		set
		{
			right = value;
		}
	}
	internal int Bottom
	{
		get
		{
			return bottom;
		}
		set
		{
			bottom = value;
		}
	}
	internal FillFormat4 Mode
	{
		get
		{
			return mode;
		}
		set
		{
			mode = value;
		}
	}
	/// <summary>
	/// Read-only. Change it through Configure so the length follows.
	/// </summary>
	public int Extra
	{
		get
		{
			return extra;
		}
	}
	/// <summary>
	/// Sets extra and keeps length in step: 0 gives 28, and any other value, negatives included,
	/// gives 32.
	/// </summary>
	public void Configure(int value)
	{
		if(0 == value)
		{
			length = 28;
		}
		else
		{
			length = 32;
		}
		extra = value;
	}
}
/// <summary>
/// Keeps a record body as a raw byte copy and writes it back unchanged under whatever RecordType it
/// holds.
/// </summary>
internal class ByteBlobRecord:BinaryRecord
{
	internal ByteBlobRecord(object owner, int recordType, int offset, int size, byte[] data):base((owner), (recordType), (offset), (size), data)
	{
		
	}
	/// <summary>
	/// Writes nothing and returns 0 when Data is null. Otherwise it copies all of Data and returns
	/// its length, the same count the size override gives.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		if(null != Data)
		{
			Array.Copy(Data, 0, buffer, offset, Data.Length);
		}
		return __n4e07408562bedb8b60ce05c1();
	}
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		if(null != Data)
		{
			return Data.Length;
		}
		return 0;
	}
	/// <summary>
	/// Copies exactly size bytes into a new array, so later changes to the source buffer do not
	/// reach Data. For example, size 12 at offset 40 copies data[40] to data[51], and DataLength
	/// becomes 12.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int size)
	{
		DataLength = size;
		Data = new byte[size];
		Array.Copy(data, offset, Data, 0, size);
	}
	/// <summary>
	/// Returns RecordType rather than a fixed id, so this class can stand for any record type.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return RecordType;
	}
}
/// <summary>
/// Holds eight unsigned 32-bit values at offsets 0 to 28 in steps of 4, 32 bytes in all. Only the
/// second value is exposed.
/// </summary>
internal class DigestRecord:BinaryRecord
{
	internal const int Id = 61735;
	/// <summary>
	/// value0 to value7 map in order to offsets 0, 4, and so on up to 28. A record built with the
	/// default constructor keeps them all zero.
	/// </summary>
	private uint value0;
	private uint value1;
	private uint value2;
	private uint value3;
	private uint value4;
	private uint value5;
	private uint value6;
	private uint value7;
	internal DigestRecord()
	{
		RecordType = 61735;
	}
	internal DigestRecord(object owner, int recordType, int offset, int size, byte[] data):base((owner), (recordType), (offset), (size), data)
	{
		
	}
	/// <summary>
	/// Ignores size and always reads 32 bytes, so data must hold at least offset + 32 bytes.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(byte[] data, int offset, int size)
	{
		value0 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset);
		value1 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 4);
		value2 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 8);
		value3 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 12);
		value4 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 16);
		value5 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 20);
		value6 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 24);
		value7 = (uint)EndianBinaryCodec.ReadUInt32At(data, offset + 28);
	}
	/// <summary>
	/// Writes the eight values in the same order they were read, then returns the fixed 32.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c(int offset, byte[] buffer)
	{
		EndianBinaryCodec.WriteUInt32At(buffer, offset, value0);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 4, value1);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 8, value2);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 12, value3);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 16, value4);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 20, value5);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 24, value6);
		EndianBinaryCodec.WriteUInt32At(buffer, offset + 28, value7);
		return __n4e07408562bedb8b60ce05c1();
	}
	/// <summary>
	/// Stays 32 whatever size was seen on parse.
	/// </summary>
	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 32;
	}
	/// <summary>
	/// Matches Id and the RecordType set by the default constructor.
	/// </summary>
	internal override int __n5feceb66ffc86f38d952786c()
	{
		return 61735;
	}
	/// <summary>
	/// The only accessor. The other seven values pass from parse to write unchanged.
	/// </summary>
	internal uint Value1
	{
		get
		{
			return value1;
		}
		set
		{
			value1 = value;
		}
	}
}
