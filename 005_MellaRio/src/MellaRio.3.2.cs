/*
 * Declares shared contracts with no logic and no state: integer-backed enums, two bit-mask enums,
 * interfaces for lists, styled text, content writers, indexed records and named items, and one
 * struct of file times, identifiers and sizes. Each type only fixes names, numbers or members that
 * other code must match. Changing an enum member's number or an interface member's signature
 * changes what every caller and implementer sees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices.ComTypes;

internal enum SlotKind2 : int
{
Slot0 = 0,
Slot1 = 1,
Slot2 = 2,
Slot3 = 3,
Slot4 = 4,
Slot5 = 5,
Slot6 = 6,
Slot7 = 7,
}

internal enum OptionKind : int
{
Option0 = 0,
Option1 = 1,
Option2 = 2,
}

internal enum LevelKind : int
{
Level0 = 0,
Level1 = 1,
Level2 = 2,
}

/// <summary>
/// All members are zero or negative and are not evenly spaced (0, -2, -3, -6, -9, -12), so stepping
/// through member order is not the same as stepping through the numbers.
/// </summary>
internal enum StepOffset : int
{
StepZero = 0,
StepMinus2 = -2,
StepMinus3 = -3,
StepMinus6 = -6,
StepMinus9 = -9,
StepMinus12 = -12,
}

/// <summary>
/// The element type is the core ISparklineGroup interface, but both added Add overloads use the
/// concrete MellaRio.SparklineGroup. The parameterless overload returns an item instead of taking
/// one.
/// </summary>
internal interface ISparklineGroupList : IList<MellaRio.Core.Spreadsheet.ISparklineGroup>
{
void Add(MellaRio.SparklineGroup item);
MellaRio.SparklineGroup Add();
}

internal interface IRangeItem : IDisposable
{
FillSink Fill { get; }
StepOffset Position { get; }
string Title { get; }
int Order { get; }
TextAlignment Start { get; }
TextAlignment End { get; }
bool IsHidden { get; set; }
}

/// <summary>
/// The uint fields are not CLS-compliant types, which is why the attribute is needed. Because a
/// struct's default layout is sequential, reordering these fields changes its memory layout.
/// </summary>
[CLSCompliant(false)]
internal struct FileMetadata
{
public FILETIME CreationTime;
public Guid ClassId;
public FILETIME AccessTime;
public uint Attributes;
public Guid TypeId;
public uint Length;
public FILETIME WriteTime;
}

internal enum StageKind2 : int
{
Stage0 = 0,
Stage1 = 1,
Stage2 = 2,
Stage3 = 3,
Stage4 = 4,
Stage5 = 5,
Stage6 = 6,
}

/// <summary>
/// Each member is a single bit, 2^n for n from 0 to 47. The enum is long-backed because Bit31
/// (2147483648) and every higher member exceed the int range, and the members combine by bitwise OR
/// into one 64-bit value.
/// </summary>
internal enum FeatureFlags : long
{
Bit0 = 1L,
Bit1 = 2L,
Bit2 = 4L,
Bit3 = 8L,
Bit4 = 16L,
Bit5 = 32L,
Bit6 = 64L,
Bit7 = 128L,
Bit8 = 256L,
Bit9 = 512L,
Bit10 = 1024L,
Bit11 = 2048L,
Bit12 = 4096L,
Bit13 = 8192L,
Bit14 = 16384L,
Bit15 = 32768L,
Bit16 = 65536L,
Bit17 = 131072L,
Bit18 = 262144L,
Bit19 = 524288L,
Bit20 = 1048576L,
Bit21 = 2097152L,
Bit22 = 4194304L,
Bit23 = 8388608L,
Bit24 = 16777216L,
Bit25 = 33554432L,
Bit26 = 67108864L,
Bit27 = 134217728L,
Bit28 = 268435456L,
Bit29 = 536870912L,
Bit30 = 1073741824L,
Bit31 = 2147483648L,
Bit32 = 4294967296L,
Bit33 = 8589934592L,
Bit34 = 17179869184L,
Bit35 = 34359738368L,
Bit36 = 68719476736L,
Bit37 = 137438953472L,
Bit38 = 274877906944L,
Bit39 = 549755813888L,
Bit40 = 1099511627776L,
Bit41 = 2199023255552L,
Bit42 = 4398046511104L,
Bit43 = 8796093022208L,
Bit44 = 17592186044416L,
Bit45 = 35184372088832L,
Bit46 = 70368744177664L,
Bit47 = 140737488355328L,
}

internal enum PartKind : int
{
Part0 = 0,
Part1 = 1,
Part2 = 2,
}

internal enum ChoiceKind2 : int
{
Choice0 = 0,
Choice1 = 1,
Choice2 = 2,
Choice3 = 3,
}

internal enum EntryKind : int
{
Entry0 = 0,
Entry1 = 1,
Entry2 = 2,
Entry3 = 3,
Entry4 = 4,
Entry5 = 5,
Entry6 = 6,
Entry7 = 7,
Entry8 = 8,
}

internal partial interface ITextStyle : IDisposable
{
/// <summary>
/// Font is write-only, so its value cannot be read back through this interface. Width, IsDefault
/// and Enabled are read-only.
/// </summary>
Font Font { set; }
Color Color { get; set; }
string Text { get; set; }
bool IsDefault { get; }
int Height { get; set; }
int Width { get; }
bool Visible { get; set; }
bool Enabled { get; }
}

internal enum ItemKind : int
{
Kind0 = 0,
Kind1 = 1,
Kind2 = 2,
Kind3 = 3,
}

internal interface IContentWriter : IDisposable
{
ContentBody Body { get; }
void Save();
void Save(Stream stream);
}

internal interface IStyledCell : IDisposable
{
RunKind Kind { get; set; }
string Caption { get; set; }
Font Font { get; set; }
Color ForeColor { get; set; }
}

/// <summary>
/// The ushort members limit Index, Count and SetLevel's argument to 0 through 65535, and ushort is
/// not CLS-compliant, hence the attribute. Implementers must also provide Clone through ICloneable.
/// </summary>
[CLSCompliant(false)]
internal interface IIndexedRecord : ICloneable
{
ushort Index { get; set; }
bool IsEnabled { get; }
void SetLevel(ushort value);
ushort Count { get; set; }
}

/// <summary>
/// Numbering starts at 1 and skips 48 and 49, so default(CodeKind3) and casts of 0, 48 or 49 give
/// values with no name.
/// </summary>
internal enum CodeKind3 : int
{
Code1 = 1,
Code2 = 2,
Code3 = 3,
Code4 = 4,
Code5 = 5,
Code6 = 6,
Code7 = 7,
Code8 = 8,
Code9 = 9,
Code10 = 10,
Code11 = 11,
Code12 = 12,
Code13 = 13,
Code14 = 14,
Code15 = 15,
Code16 = 16,
Code17 = 17,
Code18 = 18,
Code19 = 19,
Code20 = 20,
Code21 = 21,
Code22 = 22,
Code23 = 23,
Code24 = 24,
Code25 = 25,
Code26 = 26,
Code27 = 27,
Code28 = 28,
Code29 = 29,
Code30 = 30,
Code31 = 31,
Code32 = 32,
Code33 = 33,
Code34 = 34,
Code35 = 35,
Code36 = 36,
Code37 = 37,
Code38 = 38,
Code39 = 39,
Code40 = 40,
Code41 = 41,
Code42 = 42,
Code43 = 43,
Code44 = 44,
Code45 = 45,
Code46 = 46,
Code47 = 47,
Code50 = 50,
Code51 = 51,
Code52 = 52,
Code53 = 53,
Code54 = 54,
Code55 = 55,
Code56 = 56,
Code57 = 57,
Code58 = 58,
Code59 = 59,
Code60 = 60,
Code61 = 61,
Code62 = 62,
Code63 = 63,
Code64 = 64,
Code65 = 65,
Code66 = 66,
Code67 = 67,
Code68 = 68,
Code69 = 69,
Code70 = 70,
Code71 = 71,
Code72 = 72,
Code73 = 73,
Code74 = 74,
Code75 = 75,
Code76 = 76,
Code77 = 77,
Code78 = 78,
Code79 = 79,
Code80 = 80,
Code81 = 81,
Code82 = 82,
Code83 = 83,
Code84 = 84,
Code85 = 85,
Code86 = 86,
Code87 = 87,
Code88 = 88,
Code89 = 89,
Code90 = 90,
Code91 = 91,
Code92 = 92,
Code93 = 93,
Code94 = 94,
Code95 = 95,
Code96 = 96,
Code97 = 97,
Code98 = 98,
Code99 = 99,
Code100 = 100,
Code101 = 101,
Code102 = 102,
Code103 = 103,
Code104 = 104,
Code105 = 105,
Code106 = 106,
Code107 = 107,
Code108 = 108,
Code109 = 109,
Code110 = 110,
Code111 = 111,
Code112 = 112,
Code113 = 113,
Code114 = 114,
Code115 = 115,
Code116 = 116,
Code117 = 117,
Code118 = 118,
}

/// <summary>
/// Byte-backed, so a stored value takes one byte, and only 0 through 5 have names.
/// </summary>
internal enum TagKind : byte
{
Tag0 = 0,
Tag1 = 1,
Tag2 = 2,
Tag3 = 3,
Tag4 = 4,
Tag5 = 5,
}

internal interface INamedItem : MellaRio.Core.Interfaces.INamedObject
{
string Name { get; set; }
int RealIndex { get; set; }
}

internal interface ITintedColor
{
Color Color { get; set; }
float Opacity { get; set; }
}

/// <summary>
/// There is no zero member, so the enum's default value of 0 has no name.
/// </summary>
internal enum ModeKind3 : int
{
Mode1 = 1,
Mode2 = 2,
}

internal enum ToggleKind : int
{
Toggle0 = 0,
Toggle1 = 1,
}

/// <summary>
/// Joins both base contracts and adds a lookup that returns a Ptg for a Rectangle.
/// </summary>
internal interface IPtgResolver : FormulaToken2, IBoundsProvider
{
MellaRio.Core.Parser.Biff_Records.Formula.Ptg GetPtgAt(Rectangle bounds);
}

internal enum SettingKind : int
{
Setting0 = 0,
Setting1 = 1,
Setting2 = 2,
}

/// <summary>
/// Four single-bit members whose combinations run from 0 to 15, for example Bit0 | Bit2 = 5, all
/// within the low four bits of the byte.
/// </summary>
[Flags]
internal enum MaskFlags : byte
{
Bit0 = 1,
Bit1 = 2,
Bit2 = 4,
Bit3 = 8,
}
