/*
 * Declares only value types: enumerations numbered upward from zero unless a member sets its own
 * start, and one struct grouping two bytes with a byte array. The sbyte-backed enums can hold raw
 * values only from -128 to 127. No methods exist, so there is no call order or shared state.
 */
using System;
using System.Drawing;

/// <summary>
/// Kind0 through Kind7 take values 0 to 7. A cast from any other sbyte still compiles but matches
/// no named member.
/// </summary>
internal enum ShapeKind5 : sbyte { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7 }


internal enum FillMode3 : sbyte { Mode0, Mode1, Mode2, Mode3 }

internal enum ColorScheme4 : int { Scheme0, Scheme1, Scheme2, Scheme3, Scheme4, Scheme5, Scheme6, Scheme7 }

internal enum ShadowType : int { Shadow0, Shadow1, Shadow2, Shadow3, Shadow4, Shadow5, Shadow6 }


internal enum GradientKind : int { Gradient0, Gradient1, Gradient2, Gradient3 }

/// <summary>
/// Numbering starts at 1, so Arrow2 is 2 and the default value 0 has no named member.
/// </summary>
internal enum ArrowType2 : int { Arrow1 = 1, Arrow2 }

internal enum AlignmentMode3 : int { Mode0, Mode1 }
internal enum TabStopKind : int { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, Kind8, Kind9 }


internal enum ChartType2 : int { Type0, Type1, Type2, Type3, Type4, Type5 }


/// <summary>
/// The values -1, 0 and 1 follow a number's sign, so casting Math.Sign(x) gives a named member for
/// any non-NaN x.
/// </summary>
internal enum SignState : sbyte { Negative = -1, Zero, Positive }
internal enum SymbolSet : int { Symbol0, Symbol1, Symbol2, Symbol3, Symbol4, Symbol5, Symbol6, Symbol7, Symbol8, Symbol9, Symbol10, Symbol11, Symbol12, Symbol13, Symbol14, Symbol15, Symbol16, Symbol17, Symbol18, Symbol19, Symbol20, Symbol21, Symbol22, Symbol23, Symbol24, Symbol25, Symbol26, Symbol27, Symbol28, Symbol29, Symbol30, Symbol31, Symbol32, Symbol33, Symbol34, Symbol35, Symbol36, Symbol37, Symbol38, Symbol39, Symbol40, Symbol41, Symbol42, Symbol43, Symbol44, Symbol45, Symbol46, Symbol47, Symbol48, Symbol49, Symbol50, Symbol51, Symbol52, Symbol53, Symbol54, Symbol55, Symbol56, Symbol57, Symbol58, Symbol59, Symbol60, Symbol61, Symbol62, Symbol63, Symbol64, Symbol65, Symbol66, Symbol67, Symbol68, Symbol69, Symbol70, Symbol71, Symbol72 }
/// <summary>
/// None is -1, which makes Layer0 equal 0 and the default value Layer0, not None.
/// </summary>
internal enum LayerOrder : int { None = -1, Layer0, Layer1, Layer2, Layer3, Layer4, Layer5, Layer6 }

internal enum PresetShape : int { Shape0, Shape1, Shape2, Shape3, Shape4, Shape5, Shape6, Shape7, Shape8, Shape9, Shape10, Shape11, Shape12, Shape13, Shape14, Shape15, Shape16, Shape17, Shape18, Shape19, Shape20, Shape21, Shape22, Shape23, Shape24, Shape25, Shape26 }

internal enum ParagraphLevel : int { Level0, Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10, Level11, Level12, Level13, Level14, Level15, Level16, Level17, Level18 }





internal enum NumberingKind : sbyte { Kind0, Kind1, Kind2, Kind3, Kind4 }

internal enum BulletStyle2 : sbyte { Style0, Style1, Style2, Style3 }
internal enum HeaderFooterKind : int { Kind0, Kind1, Kind2, Kind3, Kind4, Kind5, Kind6, Kind7, Kind8, Kind9, Kind10 }

/// <summary>
/// The default value 0 has no named member here.
/// </summary>
internal enum ColumnSpan : int { Span1 = 1, Span2 }

internal enum ImageFitMode : int { Mode0, Mode1, Mode2 }

/// <summary>
/// Copying this struct copies Kind and Flags but shares one Data array, and a default instance has
/// Data null.
/// </summary>
internal struct ByteBlock {
   internal byte Kind; internal byte Flags; internal byte[] Data; 
}

internal enum CropMode : int { Mode1 = 1, Mode2, Mode3 }



internal enum SaveOption : int { Option0, Option1, Option2, Option3 }
internal enum LockState : int { State0, State1, State2 }
internal enum OutlineLevel : int { Level0, Level1, Level2 }


internal enum PrintRange : sbyte { Range0, Range1, Range2 }

internal enum TransitionKind : int { Kind0, Kind1, Kind2 }

/// <summary>
/// Each member is one distinct bit, so members combine with |. All twelve together give 0xFFF, and
/// 0 means no flag is set.
/// </summary>
[System.Flags]
internal enum ExtendedFlags : int { Flag0 = 0x1, Flag1 = 0x2, Flag2 = 0x4, Flag3 = 0x8, Flag4 = 0x10, Flag5 = 0x20, Flag6 = 0x40, Flag7 = 0x80, Flag8 = 0x100, Flag9 = 0x200, Flag10 = 0x400, Flag11 = 0x800 }
