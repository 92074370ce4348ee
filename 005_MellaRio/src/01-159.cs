/*
 * Declares only enumerations, with no methods or shared state; System is imported for the Flags
 * and CLSCompliant attributes. Most members count up from zero. Several enums set explicit starts,
 * gaps, a byte or uint underlying type, or Flags, and these fix the integer each member converts
 * to. Implicit values are positional, so inserting or reordering a member shifts every later
 * implicit value wherever these numbers are stored, compared or cast.
 */
using System;

internal enum StepState
{
    Item0,
    Item1
}

internal enum PhaseKind
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum ViewMode3
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum ZoomLevel2
{
    Item0,
    Item1,
    Item2
}

internal enum ErrorKind2
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}

internal enum AlignMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum ToggleState2
{
    Item0,
    Item1
}

internal enum ChannelId
{
    /// <summary>
    /// Numbering starts at 1, so default(ChannelId), which is 0, matches no member; Item0 through
    /// Item46 run from 1 to 47.
    /// </summary>
    Item0 = 1,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6,
    Item7,
    Item8,
    Item9,
    Item10,
    Item11,
    Item12,
    Item13,
    Item14,
    Item15,
    Item16,
    Item17,
    Item18,
    Item19,
    Item20,
    Item21,
    Item22,
    Item23,
    Item24,
    Item25,
    Item26,
    Item27,
    Item28,
    Item29,
    Item30,
    Item31,
    Item32,
    Item33,
    Item34,
    Item35,
    Item36,
    Item37,
    Item38,
    Item39,
    Item40,
    Item41,
    Item42,
    Item43,
    Item44,
    Item45,
    Item46,
    /// <summary>
    /// The explicit 50 skips 48 and 49, and the implicit run continues up to Item65 = 68.
    /// </summary>
    Item47 = 50,
    Item48,
    Item49,
    Item50,
    Item51,
    Item52,
    Item53,
    Item54,
    Item55,
    Item56,
    Item57,
    Item58,
    Item59,
    Item60,
    Item61,
    Item62,
    Item63,
    Item64,
    Item65
}

internal enum BufferSize
{
    /// <summary>
    /// Values run from 1 to 4, so a zero-initialised field holds no named member.
    /// </summary>
    Item0 = 1,
    Item1,
    Item2,
    Item3
}

/// <summary>
/// Flags makes ToString print a combined value as a comma-separated list of member names when its
/// bits can be matched.
/// </summary>
[Flags]
internal enum AccessFlags
{
    /// <summary>
    /// Option0 through Option11 take 0 to 11 in sequence rather than separate bits, so Option3 (3)
    /// equals Option1 | Option2.
    /// </summary>
    Option0,
    Option1,
    Option2,
    Option3,
    Option4,
    Option5,
    Option6,
    Option7,
    Option8,
    Option9,
    Option10,
    Option11,
    /// <summary>
    /// The sequence resumes at 16, so Option12 to Option45 cover 16 to 49.
    /// </summary>
    Option12 = 16,
    Option13,
    Option14,
    Option15,
    Option16,
    Option17,
    Option18,
    Option19,
    Option20,
    Option21,
    Option22,
    Option23,
    Option24,
    Option25,
    Option26,
    Option27,
    Option28,
    Option29,
    Option30,
    Option31,
    Option32,
    Option33,
    Option34,
    Option35,
    Option36,
    Option37,
    Option38,
    Option39,
    Option40,
    Option41,
    Option42,
    Option43,
    Option44,
    Option45,
    /// <summary>
    /// Option46 (32768) and Option47 (16384) are the top two bits of the low 16-bit word, declared
    /// high bit first.
    /// </summary>
    Option46 = 32768,
    Option47 = 16384,
    /// <summary>
    /// 65280 is 0xFF00, bits 8 through 15, so it contains both Option46 and Option47;
    /// HasFlag(Option48) is true only when all eight bits are set.
    /// </summary>
    Option48 = 65280
}

internal enum PriorityLevel
{
    /// <summary>
    /// Values run from 1 to 6, and 0 is not a named member.
    /// </summary>
    Item0 = 1,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum RetryPolicy
{
    /// <summary>
    /// Same 1-based layout as PriorityLevel, values 1 to 6.
    /// </summary>
    Item0 = 1,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum ConnectionState
{
    Item0,
    Item1,
    Item2
}

internal enum DisplayKind
{
    Item0,
    Item1,
    Item2
}

internal enum TransferMode
{
    Item0,
    Item1,
    Item2
}

internal enum LayoutStyle
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum DefaultKind
{
    Item0
}

internal enum TextAlign
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum BorderStyle
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum CursorKind
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6
}

internal enum KeyCode
{
    /// <summary>
    /// Item0 is 255, above every other member, and 0 is unused. The rest are explicit with gaps at
    /// 9–19, 27–29, 31–39 and 44, so these values cannot serve as indexes.
    /// </summary>
    Item0 = 255,
    Item1 = 1,
    Item2 = 2,
    Item3 = 3,
    Item4 = 4,
    Item5 = 5,
    Item6 = 6,
    Item7 = 7,
    Item8 = 8,
    Item9 = 20,
    Item10 = 21,
    Item11 = 22,
    Item12 = 23,
    Item13 = 24,
    Item14 = 25,
    Item15 = 26,
    Item16 = 30,
    Item17 = 40,
    Item18 = 41,
    Item19 = 42,
    Item20 = 43,
    Item21 = 45,
    Item22 = 46,
    Item23 = 47
}

internal enum LogLevel
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum CompressionMode
{
    Item0,
    Item1,
    Item2
}

/// <summary>
/// The uint underlying type is not CLS-compliant, hence the attribute. Every member after Item1
/// exceeds int.MaxValue, so these values would not fit an int.
/// </summary>
[CLSCompliant(false)]
internal enum RawStatusFlags : uint
{
    Item0,
    Item1,
    Item2 = 2147500037u,
    Item3 = 2147483649u,
    Item4 = 2147942487u,
    Item5 = 2147549183u,
    Item6 = 2147745892u,
    Item7 = 2147745795u
}

internal enum SyncState
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum VisibilityState
{
    Item0,
    Item1
}

internal enum EnableState
{
    Item0,
    Item1
}

internal enum ScanMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum PlaybackState
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum PowerState
{
    Item0,
    Item1
}

internal enum InputSource
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum OutputTarget
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum ProtocolVersion
{
    /// <summary>
    /// Values run from 1 to 4.
    /// </summary>
    Item0 = 1,
    Item1,
    Item2,
    Item3
}

internal enum EventCode
{
    /// <summary>
    /// Values start at 2, so Item17 is 19. Item18 jumps to 1000, and Item32 ends at 1014.
    /// </summary>
    Item0 = 2,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5,
    Item6,
    Item7,
    Item8,
    Item9,
    Item10,
    Item11,
    Item12,
    Item13,
    Item14,
    Item15,
    Item16,
    Item17,
    Item18 = 1000,
    Item19,
    Item20,
    Item21,
    Item22,
    Item23,
    Item24,
    Item25,
    Item26,
    Item27,
    Item28,
    Item29,
    Item30,
    Item31,
    Item32
}

internal enum TimeUnit
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum ColorScheme
{
    Item0,
    Item1,
    Item2
}

internal enum ResponseCode
{
    /// <summary>
    /// Values are 100, 101 and 102.
    /// </summary>
    Item0 = 100,
    Item1,
    Item2
}

internal enum FilterMode
{
    Item0,
    Item1,
    Item2
}

internal enum RoundingMode
{
    Item0,
    Item1,
    Item2
}

internal enum ThemeKind
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum OnOffSwitch
{
    Item0,
    Item1
}

internal enum ShadowMode
{
    Item0,
    Item1
}

internal enum MarkerKind
{
    Item0,
    Item1
}

internal enum GuideMode
{
    Item0,
    Item1
}

internal enum ReadMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum WriteMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum AccessMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum LockState
{
    Item0,
    Item1,
    Item2
}

internal enum HoldState
{
    Item0,
    Item1,
    Item2
}

internal enum TrackState
{
    Item0,
    Item1,
    Item2
}

internal enum MeasureUnit
{
    Item0,
    Item1,
    Item2
}

internal enum DockSide
{
    Item0,
    Item1
}

internal enum SplitMode
{
    Item0,
    Item1
}

internal enum FormatKind
{
    Item0,
    Item1,
    Item2
}

internal enum PixelFormatKind
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum WrapMode
{
    Item0,
    Item1
}

internal enum ScaleMode
{
    Item0,
    Item1,
    Item2
}

internal enum StretchMode
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum FillMode2
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4
}

internal enum ChecksumMode
{
    Item0,
    Item1
}

internal enum EndianMode
{
    Item0,
    Item1
}

internal enum DigestKind
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum FrameRate
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum SampleRate
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum ChannelMode
{
    Item0,
    Item1,
    Item2
}

internal enum MixMode
{
    Item0,
    Item1,
    Item2
}

internal enum GainMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum PanMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum MuteState
{
    Item0,
    Item1
}

internal enum EchoMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum ReverbMode
{
    Item0,
    Item1,
    Item2,
    Item3
}

internal enum FilterShape
{
    Item0,
    Item1,
    Item2,
    Item3
}

/// <summary>
/// Backed by byte, so each value occupies one byte and must stay within 0 to 255.
/// </summary>
internal enum SmallCode : byte
{
    Item0,
    Item1,
    Item2
}

internal enum AlignEdge
{
    Item0,
    Item1,
    Item2
}

internal enum SnapMode
{
    Item0,
    Item1,
    Item2
}

internal enum GridMode
{
    Item0,
    Item1,
    Item2
}

internal enum RulerMode
{
    Item0,
    Item1,
    Item2
}

internal enum ColorMask
{
    /// <summary>
    /// High parts are Item10 = 0x10000 and Item11 = 0x20000, and low parts 1 to 4 are
    /// Item13–Item16. Item1 = 65537 is Item10 | Item13, and Item8 = 131076 is Item11 | Item16.
    /// </summary>
    Item0 = 0,
    Item1 = 65537,
    Item2 = 65538,
    Item3 = 65539,
    Item4 = 65540,
    Item5 = 131073,
    Item6 = 131074,
    Item7 = 131075,
    Item8 = 131076,
    /// <summary>
    /// Item9 = 0xFF0000 selects bits 16 to 23, and Item12 = 0xFFFF selects the low 16 bits. Masking
    /// Item7 (131075) with Item12 gives 3, and masking it with Item9 gives 0x20000.
    /// </summary>
    Item9 = 16711680,
    Item10 = 65536,
    Item11 = 131072,
    Item12 = 65535,
    Item13 = 1,
    Item14 = 2,
    Item15 = 3,
    Item16 = 4
}

internal enum SpeedLevel
{
    Item0,
    Item1,
    Item2,
    Item3,
    Item4,
    Item5
}

internal enum TinyCode : byte
{
    /// <summary>
    /// Byte-backed like SmallCode, with the same three values 0 to 2.
    /// </summary>
    Item0,
    Item1,
    Item2
}
