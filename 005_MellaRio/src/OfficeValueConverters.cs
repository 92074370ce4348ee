/*
 * Converts between office XML attribute tokens and compact byte codes, between those byte codes
 * and several internal enums, and to and from System.Drawing hatch styles. Most conversions come
 * as Parse/Format twins: a switch maps each known token to a fixed code and back, with a fallback
 * code or string for anything unlisted, so string input, null included, always lands on some
 * branch. The From/To pairs translate enum members to byte codes, often through a fixed
 * permutation, and their defaults decide what an unmapped member or out-of-range byte turns into.
 * Every method is static and keeps no state. The only changeable data are the unit factors at the
 * end, and their initializers depend on the order in which they are declared.
 */
using System.Drawing.Drawing2D;

/// <summary>
/// The class holds only static members plus an empty public constructor, so an instance adds
/// nothing that the static calls do not already give.
/// </summary>
internal class OfficeValueConverters
{
	/// <summary>
	/// Byte constants are grouped in runs, and each run restarts its own numbering, so the same
	/// number appears under several names. The run prefix, not the value, tells which set a
	/// constant belongs to.
	/// </summary>
	internal const byte FirstRunValue0 = 0;

	internal const byte FirstRunValue1 = 1;

	internal const byte FirstRunValue2 = 2;

	internal const byte FirstRunValue3 = 3;

	internal const byte FirstRunValue4 = 4;

	internal const byte SecondRunValue0 = 0;

	internal const byte SecondRunValue1 = 1;

	internal const byte SecondRunValue2 = 2;

	internal const byte SecondRunValue3 = 3;

	internal const byte SecondRunValue4 = 4;

	internal const byte SecondRunValue5 = 5;

	internal const byte SecondRunValue6 = 6;

	internal const byte ThirdRunValue0 = 0;

	internal const byte ThirdRunValue1 = 1;

	internal const byte ThirdRunValue2 = 2;

	internal const byte ThirdRunValue3 = 3;

	internal const byte ThirdRunValue4 = 4;

	internal const byte ThirdRunValue5 = 5;

	internal const byte ThirdRunValue6 = 6;

	internal const byte ThirdRunValue7 = 7;

	/// <summary>
	/// This run starts at 8 and continues without gaps up to 30, unlike the runs around it, which
	/// start at 0.
	/// </summary>
	internal const byte FourthRunValue8 = 8;

	internal const byte FourthRunValue9 = 9;

	internal const byte FourthRunValue10 = 10;

	internal const byte FourthRunValue11 = 11;

	internal const byte FourthRunValue12 = 12;

	internal const byte FourthRunValue13 = 13;

	internal const byte FourthRunValue14 = 14;

	internal const byte FourthRunValue15 = 15;

	internal const byte FourthRunValue16 = 16;

	internal const byte FourthRunValue17 = 17;

	internal const byte FourthRunValue18 = 18;

	internal const byte FourthRunValue19 = 19;

	internal const byte FourthRunValue20 = 20;

	internal const byte FourthRunValue21 = 21;

	internal const byte FourthRunValue22 = 22;

	internal const byte FourthRunValue23 = 23;

	internal const byte FourthRunValue24 = 24;

	internal const byte FourthRunValue25 = 25;

	internal const byte FourthRunValue26 = 26;

	internal const byte FourthRunValue27 = 27;

	internal const byte FourthRunValue28 = 28;

	internal const byte FourthRunValue29 = 29;

	internal const byte FourthRunValue30 = 30;

	internal const byte FifthRunValue0 = 0;

	internal const byte FifthRunValue1 = 1;

	internal const byte FifthRunValue2 = 2;

	internal const byte SixthRunValue0 = 0;

	internal const byte SixthRunValue1 = 1;

	internal const byte SixthRunValue2 = 2;

	internal const byte SeventhRunValue0 = 0;

	internal const byte SeventhRunValue1 = 1;

	internal const byte SeventhRunValue2 = 2;

	internal const byte SeventhRunValue3 = 3;

	internal const byte SeventhRunValue4 = 4;

	internal const byte SeventhRunValue5 = 5;

	internal const byte SeventhRunValue6 = 6;

	internal const byte EighthRunValue0 = 0;

	internal const byte EighthRunValue1 = 1;

	/// <summary>
	/// This run jumps from 1 straight to 24 and has no constants for 2 through 23.
	/// </summary>
	internal const byte EighthRunValue24 = 24;

	internal const byte NinthRunValue0 = 0;

	internal const byte NinthRunValue1 = 1;

	internal const byte NinthRunValue2 = 2;

	internal const byte TenthRunValue0 = 0;

	internal const byte TenthRunValue1 = 1;

	internal const byte TenthRunValue2 = 2;

	internal const byte TenthRunValue3 = 3;

	internal const byte EleventhRunValue0 = 0;

	internal const byte EleventhRunValue1 = 1;

	internal const byte EleventhRunValue2 = 2;

	internal const byte TwelfthRunValue0 = 0;

	internal const byte TwelfthRunValue1 = 1;

	internal const byte TwelfthRunValue2 = 2;

	internal const byte TwelfthRunValue3 = 3;

	internal const byte ThirteenthRunValue0 = 0;

	internal const byte ThirteenthRunValue1 = 1;

	internal const byte ThirteenthRunValue2 = 2;

	internal const byte ThirteenthRunValue3 = 3;

	internal const byte ThirteenthRunValue4 = 4;

	internal const byte ThirteenthRunValue5 = 5;

	internal const byte FourteenthRunValue0 = 0;

	internal const byte FourteenthRunValue1 = 1;

	internal const byte FourteenthRunValue2 = 2;

	internal const byte FourteenthRunValue3 = 3;

	internal const byte FourteenthRunValue4 = 4;

	internal const byte FourteenthRunValue5 = 5;

	internal const byte FourteenthRunValue6 = 6;

	internal const byte FourteenthRunValue7 = 7;

	internal const byte FourteenthRunValue8 = 8;

	internal const byte FourteenthRunValue9 = 9;

	internal const byte FifteenthRunValue0 = 0;

	internal const byte FifteenthRunValue1 = 1;

	internal const byte FifteenthRunValue2 = 2;

	internal const byte FifteenthRunValue3 = 3;

	internal const byte FifteenthRunValue4 = 4;

	internal const byte FifteenthRunValue5 = 5;

	internal const byte FifteenthRunValue6 = 6;

	internal const byte SixteenthRunValue0 = 0;

	internal const byte SixteenthRunValue1 = 1;

	internal const byte SixteenthRunValue2 = 2;

	internal const byte SixteenthRunValue3 = 3;

	/// <summary>
	/// Turns a code from 0 to 10 into its token and is the inverse of ParseColorMode: 4 gives "clr"
	/// and 10 gives "white". Any other byte yields an empty string rather than a token, so a caller
	/// that writes the result out should check for empty first.
	/// </summary>
	internal static string FormatColorMode(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "";
			break;
		case 0:
			result = "auto";
			break;
		case 1:
			result = "black";
			break;
		case 2:
			result = "blackGray";
			break;
		case 3:
			result = "blackWhite";
			break;
		case 4:
			result = "clr";
			break;
		case 5:
			result = "gray";
			break;
		case 6:
			result = "grayWhite";
			break;
		case 7:
			result = "hidden";
			break;
		case 8:
			result = "invGray";
			break;
		case 9:
			result = "ltGray";
			break;
		case 10:
			result = "white";
			break;
		}
		return result;
	}

	/// <summary>
	/// Matches tokens case-sensitively, as every string switch in this class does, so "Minor" with
	/// a capital falls to the default. Null also reaches the default branch, because a C# string
	/// switch with no case null sends it there, and the result is 0, the same code as "major".
	/// </summary>
	internal static byte ParseMajorMinorNone(string value)
	{
		byte result;
		switch (value)
		{
		case "major":
			result = 0;
			break;
		case "minor":
			result = 1;
			break;
		case "none":
			result = 2;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ParseMajorMinorNone. Bytes above 2 format as "major", which is also what
	/// ParseMajorMinorNone returns for unknown input, so a bad value settles on code 0 in both
	/// directions. FormatEmphasisLevel writes the same tokens but returns null instead.
	/// </summary>
	internal static string FormatMajorMinorNone(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "major";
			break;
		case 0:
			result = "major";
			break;
		case 1:
			result = "minor";
			break;
		case 2:
			result = "none";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes follow the order of the case list, from 0 for "clear" to 14 for "warmMatte". Unknown
	/// text and null give 0, the "clear" code.
	/// </summary>
	internal static byte ParseMaterialPreset(string value)
	{
		byte result;
		switch (value)
		{
		case "clear":
			result = 0;
			break;
		case "dkEdge":
			result = 1;
			break;
		case "flat":
			result = 2;
			break;
		case "legacyMatte":
			result = 3;
			break;
		case "legacyMetal":
			result = 4;
			break;
		case "legacyPlastic":
			result = 5;
			break;
		case "legacyWireframe":
			result = 6;
			break;
		case "matte":
			result = 7;
			break;
		case "metal":
			result = 8;
			break;
		case "plastic":
			result = 9;
			break;
		case "powder":
			result = 10;
			break;
		case "softEdge":
			result = 11;
			break;
		case "softmetal":
			result = 12;
			break;
		case "translucentPowder":
			result = 13;
			break;
		case "warmMatte":
			result = 14;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ParseMaterialPreset: 12 gives "softmetal", and parsing that string yields 12 again.
	/// Bytes from 15 up come out as "clear", matching the parser's fallback of 0.
	/// </summary>
	internal static string FormatMaterialPreset(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "clear";
			break;
		case 0:
			result = "clear";
			break;
		case 1:
			result = "dkEdge";
			break;
		case 2:
			result = "flat";
			break;
		case 3:
			result = "legacyMatte";
			break;
		case 4:
			result = "legacyMetal";
			break;
		case 5:
			result = "legacyPlastic";
			break;
		case 6:
			result = "legacyWireframe";
			break;
		case 7:
			result = "matte";
			break;
		case 8:
			result = "metal";
			break;
		case 9:
			result = "plastic";
			break;
		case 10:
			result = "powder";
			break;
		case 11:
			result = "softEdge";
			break;
		case 12:
			result = "softmetal";
			break;
		case 13:
			result = "translucentPowder";
			break;
		case 14:
			result = "warmMatte";
			break;
		}
		return result;
	}

	/// <summary>
	/// Assigns codes 0 to 11 in case order. Code 0 is also the result for every token not listed,
	/// null included.
	/// </summary>
	internal static byte ParseBevelPreset(string value)
	{
		byte result;
		switch (value)
		{
		case "angelo":
			result = 0;
			break;
		case "artDeco":
			result = 1;
			break;
		case "circle":
			result = 2;
			break;
		case "convex":
			result = 3;
			break;
		case "coolSlant":
			result = 4;
			break;
		case "cross":
			result = 5;
			break;
		case "divot":
			result = 6;
			break;
		case "hardEdge":
			result = 7;
			break;
		case "relaxedInset":
			result = 8;
			break;
		case "riblet":
			result = 9;
			break;
		case "slope":
			result = 10;
			break;
		case "softRound":
			result = 11;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes 0 to 11 produce the listed tokens, and any larger byte produces the same token as code
	/// 0.
	/// </summary>
	internal static string FormatBevelPreset(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "angle";
			break;
		case 0:
			result = "angle";
			break;
		case 1:
			result = "artDeco";
			break;
		case 2:
			result = "circle";
			break;
		case 3:
			result = "convex";
			break;
		case 4:
			result = "coolSlant";
			break;
		case 5:
			result = "cross";
			break;
		case 6:
			result = "divot";
			break;
		case 7:
			result = "hardEdge";
			break;
		case 8:
			result = "relaxedInset";
			break;
		case 9:
			result = "riblet";
			break;
		case 10:
			result = "slope";
			break;
		case 11:
			result = "softRound";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 26 follow the case list. Each legacy group takes four consecutive codes, so
	/// "legacyHarsh1" is 13 and "legacyHarsh3" is 13 + 2 = 15. Unknown text gives 0, the "balanced"
	/// code.
	/// </summary>
	internal static byte ParseLightRig(string value)
	{
		byte result;
		switch (value)
		{
		case "balanced":
			result = 0;
			break;
		case "brightRoom":
			result = 1;
			break;
		case "chilly":
			result = 2;
			break;
		case "constrasting":
			result = 3;
			break;
		case "flat":
			result = 4;
			break;
		case "flood":
			result = 5;
			break;
		case "freezing":
			result = 6;
			break;
		case "glow":
			result = 7;
			break;
		case "harsh":
			result = 8;
			break;
		case "legacyFlat1":
			result = 9;
			break;
		case "legacyFlat2":
			result = 10;
			break;
		case "legacyFlat3":
			result = 11;
			break;
		case "legacyFlat4":
			result = 12;
			break;
		case "legacyHarsh1":
			result = 13;
			break;
		case "legacyHarsh2":
			result = 14;
			break;
		case "legacyHarsh3":
			result = 15;
			break;
		case "legacyHarsh4":
			result = 16;
			break;
		case "legacyNormal1":
			result = 17;
			break;
		case "legacyNormal2":
			result = 18;
			break;
		case "legacyNormal3":
			result = 19;
			break;
		case "legacyNormal4":
			result = 20;
			break;
		case "morning":
			result = 21;
			break;
		case "soft":
			result = 22;
			break;
		case "sunrise":
			result = 23;
			break;
		case "sunset":
			result = 24;
			break;
		case "threePt":
			result = 25;
			break;
		case "twoPt":
			result = 26;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse table for ParseLightRig. Bytes above 26 format as "balanced", matching the parser's
	/// fallback of 0, so a bad code and a bad token end up as the same value.
	/// </summary>
	internal static string FormatLightRig(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "balanced";
			break;
		case 0:
			result = "balanced";
			break;
		case 1:
			result = "brightRoom";
			break;
		case 2:
			result = "chilly";
			break;
		case 3:
			result = "constrasting";
			break;
		case 4:
			result = "flat";
			break;
		case 5:
			result = "flood";
			break;
		case 6:
			result = "freezing";
			break;
		case 7:
			result = "glow";
			break;
		case 8:
			result = "harsh";
			break;
		case 9:
			result = "legacyFlat1";
			break;
		case 10:
			result = "legacyFlat2";
			break;
		case 11:
			result = "legacyFlat3";
			break;
		case 12:
			result = "legacyFlat4";
			break;
		case 13:
			result = "legacyHarsh1";
			break;
		case 14:
			result = "legacyHarsh2";
			break;
		case 15:
			result = "legacyHarsh3";
			break;
		case 16:
			result = "legacyHarsh4";
			break;
		case 17:
			result = "legacyNormal1";
			break;
		case 18:
			result = "legacyNormal2";
			break;
		case 19:
			result = "legacyNormal3";
			break;
		case 20:
			result = "legacyNormal4";
			break;
		case 21:
			result = "morning";
			break;
		case 22:
			result = "soft";
			break;
		case 23:
			result = "sunrise";
			break;
		case 24:
			result = "sunset";
			break;
		case 25:
			result = "threePt";
			break;
		case 26:
			result = "twoPt";
			break;
		}
		return result;
	}

	/// <summary>
	/// Sixty-two tokens map to codes 0 to 61 in case order. Related presets take consecutive
	/// blocks: the nine legacyOblique tokens are 20 to 28 and the nine legacyPerspective tokens are
	/// 29 to 37. Unknown text yields 0.
	/// </summary>
	internal static byte ParseCameraPreset(string value)
	{
		byte result;
		switch (value)
		{
		case "isometricBottomDown":
			result = 0;
			break;
		case "isometricBottomUp":
			result = 1;
			break;
		case "isometrcLeftDown":
			result = 2;
			break;
		case "isometrcLeftUp":
			result = 3;
			break;
		case "isometricOffAxis1Left":
			result = 4;
			break;
		case "isometricOffAxis1Right":
			result = 5;
			break;
		case "isometricOffAxis1Top":
			result = 6;
			break;
		case "isometricOffAxis2Left":
			result = 7;
			break;
		case "isometricOffAxis2Right":
			result = 8;
			break;
		case "isometricOffAxis2Top":
			result = 9;
			break;
		case "isometricOffAxis3Bottom":
			result = 10;
			break;
		case "isometricOffAxis3Left":
			result = 11;
			break;
		case "isometricOffAxis3Right":
			result = 12;
			break;
		case "isometricOffAxis4Bottom":
			result = 13;
			break;
		case "isometricOffAxis4Left":
			result = 14;
			break;
		case "isometricOffAxis4Right":
			result = 15;
			break;
		case "isometricRightDown":
			result = 16;
			break;
		case "isometricRightUp":
			result = 17;
			break;
		case "isometricTopDown":
			result = 18;
			break;
		case "isometricTopUp":
			result = 19;
			break;
		case "legacyObliqueBottom":
			result = 20;
			break;
		case "legacyObliqueBottomLeft":
			result = 21;
			break;
		case "legacyObliqueBottomRight":
			result = 22;
			break;
		case "legacyObliqueFront":
			result = 23;
			break;
		case "legacyObliqueLeft":
			result = 24;
			break;
		case "legacyObliqueRight":
			result = 25;
			break;
		case "legacyObliqueTop":
			result = 26;
			break;
		case "legacyObliqueTopLeft":
			result = 27;
			break;
		case "legacyObliqueTopRight":
			result = 28;
			break;
		case "legacyPerspectiveBottom":
			result = 29;
			break;
		case "legacyPerspectiveBottomLeft":
			result = 30;
			break;
		case "legacyPerspectiveBottomRight":
			result = 31;
			break;
		case "legacyPerspectiveFront":
			result = 32;
			break;
		case "legacyPerspectiveLeft":
			result = 33;
			break;
		case "legacyPerspectiveRight":
			result = 34;
			break;
		case "legacyPerspectiveTop":
			result = 35;
			break;
		case "legacyPerspectiveTopLeft":
			result = 36;
			break;
		case "legacyPerspectiveTopRight":
			result = 37;
			break;
		case "obliqueBottom":
			result = 38;
			break;
		case "obliqueBottomLeft":
			result = 39;
			break;
		case "obliqueBottomRight":
			result = 40;
			break;
		case "obliqueLeft":
			result = 41;
			break;
		case "obliqueRight":
			result = 42;
			break;
		case "obliqueTop":
			result = 43;
			break;
		case "obliqueTopLeft":
			result = 44;
			break;
		case "obliqueTopRight":
			result = 45;
			break;
		case "orthographicFront":
			result = 46;
			break;
		case "perspectiveAbove":
			result = 47;
			break;
		case "perspectiveAboveLeftFacing":
			result = 48;
			break;
		case "perspectiveAboveRightFacing":
			result = 49;
			break;
		case "perspectiveBelow":
			result = 50;
			break;
		case "perspectiveContrastingLeftFacing":
			result = 51;
			break;
		case "perspectiveContrastingRightFacing":
			result = 52;
			break;
		case "perspectiveFront":
			result = 53;
			break;
		case "perspectiveHeroicExtremeLeftFacing":
			result = 54;
			break;
		case "perspectiveHeroicExtremeRightFacing":
			result = 55;
			break;
		case "perspectiveHeroicLeftFacing":
			result = 56;
			break;
		case "perspectiveHeroicRightFacing":
			result = 57;
			break;
		case "perspectiveLeft":
			result = 58;
			break;
		case "perspectiveRelaxed":
			result = 59;
			break;
		case "perspectiveRelaxedModerately":
			result = 60;
			break;
		case "perspectiveRight":
			result = 61;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes from 62 up format as the token for code 0. This table and ParseCameraPreset have to be
	/// edited together, because a round trip depends on both using the same numbering.
	/// </summary>
	internal static string FormatCameraPreset(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "isometricBottomDown";
			break;
		case 0:
			result = "isometricBottomDown";
			break;
		case 1:
			result = "isometricBottomUp";
			break;
		case 2:
			result = "isometrcLeftDown";
			break;
		case 3:
			result = "isometrcLeftUp";
			break;
		case 4:
			result = "isometricOffAxis1Left";
			break;
		case 5:
			result = "isometricOffAxis1Right";
			break;
		case 6:
			result = "isometricOffAxis1Top";
			break;
		case 7:
			result = "isometricOffAxis2Left";
			break;
		case 8:
			result = "isometricOffAxis2Right";
			break;
		case 9:
			result = "isometricOffAxis2Top";
			break;
		case 10:
			result = "isometricOffAxis3Bottom";
			break;
		case 11:
			result = "isometricOffAxis3Left";
			break;
		case 12:
			result = "isometricOffAxis3Right";
			break;
		case 13:
			result = "isometricOffAxis4Bottom";
			break;
		case 14:
			result = "isometricOffAxis4Left";
			break;
		case 15:
			result = "isometricOffAxis4Right";
			break;
		case 16:
			result = "isometricRightDown";
			break;
		case 17:
			result = "isometricRightUp";
			break;
		case 18:
			result = "isometricTopDown";
			break;
		case 19:
			result = "isometricTopUp";
			break;
		case 20:
			result = "legacyObliqueBottom";
			break;
		case 21:
			result = "legacyObliqueBottomLeft";
			break;
		case 22:
			result = "legacyObliqueBottomRight";
			break;
		case 23:
			result = "legacyObliqueFront";
			break;
		case 24:
			result = "legacyObliqueLeft";
			break;
		case 25:
			result = "legacyObliqueRight";
			break;
		case 26:
			result = "legacyObliqueTop";
			break;
		case 27:
			result = "legacyObliqueTopLeft";
			break;
		case 28:
			result = "legacyObliqueTopRight";
			break;
		case 29:
			result = "legacyPerspectiveBottom";
			break;
		case 30:
			result = "legacyPerspectiveBottomLeft";
			break;
		case 31:
			result = "legacyPerspectiveBottomRight";
			break;
		case 32:
			result = "legacyPerspectiveFront";
			break;
		case 33:
			result = "legacyPerspectiveLeft";
			break;
		case 34:
			result = "legacyPerspectiveRight";
			break;
		case 35:
			result = "legacyPerspectiveTop";
			break;
		case 36:
			result = "legacyPerspectiveTopLeft";
			break;
		case 37:
			result = "legacyPerspectiveTopRight";
			break;
		case 38:
			result = "obliqueBottom";
			break;
		case 39:
			result = "obliqueBottomLeft";
			break;
		case 40:
			result = "obliqueBottomRight";
			break;
		case 41:
			result = "obliqueLeft";
			break;
		case 42:
			result = "obliqueRight";
			break;
		case 43:
			result = "obliqueTop";
			break;
		case 44:
			result = "obliqueTopLeft";
			break;
		case 45:
			result = "obliqueTopRight";
			break;
		case 46:
			result = "orthographicFront";
			break;
		case 47:
			result = "perspectiveAbove";
			break;
		case 48:
			result = "perspectiveAboveLeftFacing";
			break;
		case 49:
			result = "perspectiveAboveRightFacing";
			break;
		case 50:
			result = "perspectiveBelow";
			break;
		case 51:
			result = "perspectiveContrastingLeftFacing";
			break;
		case 52:
			result = "perspectiveContrastingRightFacing";
			break;
		case 53:
			result = "perspectiveFront";
			break;
		case 54:
			result = "perspectiveHeroicExtremeLeftFacing";
			break;
		case 55:
			result = "perspectiveHeroicExtremeRightFacing";
			break;
		case 56:
			result = "perspectiveHeroicLeftFacing";
			break;
		case 57:
			result = "perspectiveHeroicRightFacing";
			break;
		case 58:
			result = "perspectiveLeft";
			break;
		case 59:
			result = "perspectiveRelaxed";
			break;
		case 60:
			result = "perspectiveRelaxedModerately";
			break;
		case 61:
			result = "perspectiveRight";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 4 follow the case list, and unknown text gives 0, the "darken" code.
	/// </summary>
	internal static byte ParseBlendMode(string value)
	{
		byte result;
		switch (value)
		{
		case "darken":
			result = 0;
			break;
		case "lighten":
			result = 1;
			break;
		case "mult":
			result = 2;
			break;
		case "over":
			result = 3;
			break;
		case "screen":
			result = 4;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlike most pairs here, the fallback does not match the parser's: a byte above 4 formats as
	/// "screen" (code 4), while unknown text parses to 0 ("darken").
	/// </summary>
	internal static string FormatBlendMode(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "screen";
			break;
		case 0:
			result = "darken";
			break;
		case 1:
			result = "lighten";
			break;
		case 2:
			result = "mult";
			break;
		case 3:
			result = "over";
			break;
		case 4:
			result = "screen";
			break;
		}
		return result;
	}

	/// <summary>
	/// The token "shdwN" maps to N - 1, so "shdw10" gives 9. Anything else, including "shdw0" and
	/// "shdw21", gives 0.
	/// </summary>
	internal static byte ParseShadowPreset(string value)
	{
		byte result;
		switch (value)
		{
		case "shdw1":
			result = 0;
			break;
		case "shdw2":
			result = 1;
			break;
		case "shdw3":
			result = 2;
			break;
		case "shdw4":
			result = 3;
			break;
		case "shdw5":
			result = 4;
			break;
		case "shdw6":
			result = 5;
			break;
		case "shdw7":
			result = 6;
			break;
		case "shdw8":
			result = 7;
			break;
		case "shdw9":
			result = 8;
			break;
		case "shdw10":
			result = 9;
			break;
		case "shdw11":
			result = 10;
			break;
		case "shdw12":
			result = 11;
			break;
		case "shdw13":
			result = 12;
			break;
		case "shdw14":
			result = 13;
			break;
		case "shdw15":
			result = 14;
			break;
		case "shdw16":
			result = 15;
			break;
		case "shdw17":
			result = 16;
			break;
		case "shdw18":
			result = 17;
			break;
		case "shdw19":
			result = 18;
			break;
		case "shdw20":
			result = 19;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes code N as "shdw" followed by N + 1 for codes 0 to 19, so 19 gives "shdw20". Larger
	/// bytes become "shdw1".
	/// </summary>
	internal static string FormatShadowPreset(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "shdw1";
			break;
		case 0:
			result = "shdw1";
			break;
		case 1:
			result = "shdw2";
			break;
		case 2:
			result = "shdw3";
			break;
		case 3:
			result = "shdw4";
			break;
		case 4:
			result = "shdw5";
			break;
		case 5:
			result = "shdw6";
			break;
		case 6:
			result = "shdw7";
			break;
		case 7:
			result = "shdw8";
			break;
		case 8:
			result = "shdw9";
			break;
		case 9:
			result = "shdw10";
			break;
		case 10:
			result = "shdw11";
			break;
		case 11:
			result = "shdw12";
			break;
		case 12:
			result = "shdw13";
			break;
		case 13:
			result = "shdw14";
			break;
		case 14:
			result = "shdw15";
			break;
		case 15:
			result = "shdw16";
			break;
		case 16:
			result = "shdw17";
			break;
		case 17:
			result = "shdw18";
			break;
		case 18:
			result = "shdw19";
			break;
		case 19:
			result = "shdw20";
			break;
		}
		return result;
	}

	/// <summary>
	/// Unlike most parsers here, the fallback is not 0: unknown text and null give 7, the "tl"
	/// code. FormatRectAlignment also falls back to "tl", so both directions agree on that token.
	/// </summary>
	internal static byte ParseRectAlignment(string value)
	{
		byte result;
		switch (value)
		{
		case "b":
			result = 0;
			break;
		case "bl":
			result = 1;
			break;
		case "br":
			result = 2;
			break;
		case "ctr":
			result = 3;
			break;
		case "l":
			result = 4;
			break;
		case "r":
			result = 5;
			break;
		case "t":
			result = 6;
			break;
		case "tl":
			result = 7;
			break;
		case "tr":
			result = 8;
			break;
		default:
			result = 7;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes follow the alphabetical order of the tokens, from 0 for "b" to 8 for "tr", and any
	/// byte above 8 gives "tl".
	/// </summary>
	internal static string FormatRectAlignment(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "tl";
			break;
		case 0:
			result = "b";
			break;
		case 1:
			result = "bl";
			break;
		case 2:
			result = "br";
			break;
		case 3:
			result = "ctr";
			break;
		case 4:
			result = "l";
			break;
		case 5:
			result = "r";
			break;
		case 6:
			result = "t";
			break;
		case 7:
			result = "tl";
			break;
		case 8:
			result = "tr";
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 10 name dash patterns in alphabetical order, so "solid" sits at 6 rather than 0.
	/// Bytes above 10 become "dash".
	/// </summary>
	internal static string FormatDashStyle(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "dash";
			break;
		case 0:
			result = "dash";
			break;
		case 1:
			result = "dashDot";
			break;
		case 2:
			result = "dot";
			break;
		case 3:
			result = "lgDash";
			break;
		case 4:
			result = "lgDashDot";
			break;
		case 5:
			result = "lgDashDotDot";
			break;
		case 6:
			result = "solid";
			break;
		case 7:
			result = "sysDash";
			break;
		case 8:
			result = "sysDashDot";
			break;
		case 9:
			result = "sysDashDotDot";
			break;
		case 10:
			result = "sysDot";
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirrors FormatDashStyle. Unknown text yields 0 ("dash"), not the "solid" code 6.
	/// </summary>
	internal static byte ParseDashStyle(string value)
	{
		byte result;
		switch (value)
		{
		case "dash":
			result = 0;
			break;
		case "dashDot":
			result = 1;
			break;
		case "dot":
			result = 2;
			break;
		case "lgDash":
			result = 3;
			break;
		case "lgDashDot":
			result = 4;
			break;
		case "lgDashDotDot":
			result = 5;
			break;
		case "solid":
			result = 6;
			break;
		case "sysDash":
			result = 7;
			break;
		case "sysDashDot":
			result = 8;
			break;
		case "sysDashDotDot":
			result = 9;
			break;
		case "sysDot":
			result = 10;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Code 0 is "none", and any byte above 5 also formats as "none".
	/// </summary>
	internal static string FormatArrowType(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "none";
			break;
		case 0:
			result = "none";
			break;
		case 1:
			result = "arrow";
			break;
		case 2:
			result = "diamond";
			break;
		case 3:
			result = "oval";
			break;
		case 4:
			result = "stealth";
			break;
		case 5:
			result = "triangle";
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown tokens and null become 0, the same code as "none", so an unrecognised arrow type
	/// reads back as no arrow.
	/// </summary>
	internal static byte ParseArrowType(string value)
	{
		byte result;
		switch (value)
		{
		case "none":
			result = 0;
			break;
		case "arrow":
			result = 1;
			break;
		case "diamond":
			result = 2;
			break;
		case "oval":
			result = 3;
			break;
		case "stealth":
			result = 4;
			break;
		case "triangle":
			result = 5;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// The order is "lg", "med", "sm" for 0, 1, 2, and unknown bytes give "lg".
	/// </summary>
	internal static string FormatArrowSize(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "lg";
			break;
		case 0:
			result = "lg";
			break;
		case 1:
			result = "med";
			break;
		case 2:
			result = "sm";
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown text gives 0, which matches FormatArrowSize's fallback of "lg".
	/// </summary>
	internal static byte ParseArrowSize(string value)
	{
		byte result;
		switch (value)
		{
		case "lg":
			result = 0;
			break;
		case "med":
			result = 1;
			break;
		case "sm":
			result = 2;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes are alphabetical, so "dbl" is 0 and "sng" is 1. Unknown text gives 0, the "dbl" code,
	/// not the "sng" one.
	/// </summary>
	internal static byte ParseCompoundLine(string value)
	{
		byte result;
		switch (value)
		{
		case "dbl":
			result = 0;
			break;
		case "sng":
			result = 1;
			break;
		case "thickThin":
			result = 2;
			break;
		case "thinThick":
			result = 3;
			break;
		case "tri":
			result = 4;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 4 format as "dbl", matching the parser's fallback.
	/// </summary>
	internal static string FormatCompoundLine(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "dbl";
			break;
		case 0:
			result = "dbl";
			break;
		case 1:
			result = "sng";
			break;
		case 2:
			result = "thickThin";
			break;
		case 3:
			result = "thinThick";
			break;
		case 4:
			result = "tri";
			break;
		}
		return result;
	}

	/// <summary>
	/// "flat", "rnd" and "sq" map to 0, 1 and 2, and unknown text gives 0.
	/// </summary>
	internal static byte ParseLineCap(string value)
	{
		byte result;
		switch (value)
		{
		case "flat":
			result = 0;
			break;
		case "rnd":
			result = 1;
			break;
		case "sq":
			result = 2;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 2 format as "flat", matching the parser's fallback of 0.
	/// </summary>
	internal static string FormatLineCap(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "flat";
			break;
		case 0:
			result = "flat";
			break;
		case 1:
			result = "rnd";
			break;
		case 2:
			result = "sq";
			break;
		}
		return result;
	}

	internal static string FormatGeometryOperator(int value)
	{
		string result;
		switch (value)
		{
		default:
			result = "*/";
			break;
		case 0:
			result = "*/";
			break;
		case 1:
			result = "+-";
			break;
		case 2:
			result = "+/";
			break;
		case 3:
			result = "?:";
			break;
		case 4:
			result = "abs";
			break;
		case 5:
			result = "at2";
			break;
		case 6:
			result = "cat2";
			break;
		case 7:
			result = "cos";
			break;
		case 8:
			result = "max";
			break;
		case 9:
			result = "mod";
			break;
		case 10:
			result = "pin";
			break;
		case 11:
			result = "sat2";
			break;
		case 12:
			result = "sin";
			break;
		case 13:
			result = "sqrt";
			break;
		case 14:
			result = "tan";
			break;
		case 15:
			result = "val";
			break;
		case 16:
			result = "min";
			break;
		}
		return result;
	}

	/// <summary>
	/// Produces the codes that ToHatchStyle turns into HatchStyle members. For example, "dnDiag"
	/// gives 12, which ToHatchStyle maps to BackwardDiagonal, and "upDiag" gives 47, which it maps
	/// to ForwardDiagonal. Codes follow plain string order, so "pct5" lands at 32, after "pct40".
	/// Unknown text gives 0, the "cross" code.
	/// </summary>
	internal static byte ParsePatternFill(string value)
	{
		byte result;
		switch (value)
		{
		case "cross":
			result = 0;
			break;
		case "dashDnDiag":
			result = 1;
			break;
		case "dashHorz":
			result = 2;
			break;
		case "dashUpDiag":
			result = 3;
			break;
		case "dashVert":
			result = 4;
			break;
		case "diagBrick":
			result = 5;
			break;
		case "diagCross":
			result = 6;
			break;
		case "divot":
			result = 7;
			break;
		case "dkDnDiag":
			result = 8;
			break;
		case "dkHorz":
			result = 9;
			break;
		case "dkUpDiag":
			result = 10;
			break;
		case "dkVert":
			result = 11;
			break;
		case "dnDiag":
			result = 12;
			break;
		case "dotDmnd":
			result = 13;
			break;
		case "dotGrid":
			result = 14;
			break;
		case "horz":
			result = 15;
			break;
		case "horzBrick":
			result = 16;
			break;
		case "lgCheck":
			result = 17;
			break;
		case "lgConfetti":
			result = 18;
			break;
		case "lgGrid":
			result = 19;
			break;
		case "ltDnDiag":
			result = 20;
			break;
		case "ltHorz":
			result = 21;
			break;
		case "ltUpDiag":
			result = 22;
			break;
		case "ltVert":
			result = 23;
			break;
		case "narHorz":
			result = 24;
			break;
		case "narVert":
			result = 25;
			break;
		case "openDmnd":
			result = 26;
			break;
		case "pct10":
			result = 27;
			break;
		case "pct20":
			result = 28;
			break;
		case "pct25":
			result = 29;
			break;
		case "pct30":
			result = 30;
			break;
		case "pct40":
			result = 31;
			break;
		case "pct5":
			result = 32;
			break;
		case "pct50":
			result = 33;
			break;
		case "pct60":
			result = 34;
			break;
		case "pct70":
			result = 35;
			break;
		case "pct75":
			result = 36;
			break;
		case "pct80":
			result = 37;
			break;
		case "pct90":
			result = 38;
			break;
		case "plaid":
			result = 39;
			break;
		case "shingle":
			result = 40;
			break;
		case "smCheck":
			result = 41;
			break;
		case "smConfetti":
			result = 42;
			break;
		case "smGrid":
			result = 43;
			break;
		case "solidDmnd":
			result = 44;
			break;
		case "sphere":
			result = 45;
			break;
		case "trellis":
			result = 46;
			break;
		case "upDiag":
			result = 47;
			break;
		case "vert":
			result = 48;
			break;
		case "wave":
			result = 49;
			break;
		case "wdDnDiag":
			result = 50;
			break;
		case "wdUpDiag":
			result = 51;
			break;
		case "weave":
			result = 52;
			break;
		case "zigZag":
			result = 53;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// "circle", "rect" and "shape" give 0, 1 and 2. Unknown text gives 0, the same as "circle".
	/// </summary>
	internal static byte ParseShapeKind(string value)
	{
		byte result;
		switch (value)
		{
		case "circle":
			result = 0;
			break;
		case "rect":
			result = 1;
			break;
		case "shape":
			result = 2;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// The code for "xy" is 3, which equals the x code 1 combined with the y code 2 by bitwise or,
	/// and "none" is 0. Unknown text also gives 0.
	/// </summary>
	internal static byte ParseAxisSelection(string value)
	{
		byte result;
		switch (value)
		{
		case "none":
			result = 0;
			break;
		case "x":
			result = 1;
			break;
		case "y":
			result = 2;
			break;
		case "xy":
			result = 3;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps two namespace prefixes to their full namespace strings. Any other prefix, and null,
	/// gives an empty string, so an empty result means the prefix was not recognised.
	/// </summary>
	internal static string ResolveNamespaceUri(string value)
	{
		string result;
		switch (value)
		{
		case "a":
			result = "http://schemas.openxmlformats.org/drawingml/2006/main";
			break;
		case "w14":
			result = "http://schemas.microsoft.com/office/word/2010/wordml";
			break;
		default:
			result = "";
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns a fixed six-digit lowercase hex string for each system colour name, without reading
	/// the machine's current colours. Several names share a value. Unknown names and null give
	/// "000000", the same as "windowText", so a caller cannot tell a missing name from a black one.
	/// </summary>
	internal static string ResolveSystemColorHex(string value)
	{
		string result;
		switch (value)
		{
		case "inactiveBorder":
			result = "fcf7f4";
			break;
		case "grayText":
			result = "6d6d6d";
			break;
		case "gradientInactiveCaption":
			result = "f2e4d7";
			break;
		case "highlight":
			result = "ff9933";
			break;
		case "infoText":
			result = "000000";
			break;
		case "menuBar":
			result = "f0f0f0";
			break;
		case "windowFrame":
			result = "646464";
			break;
		case "inactiveCaption":
			result = "dbcdbf";
			break;
		case "activeBorder":
			result = "b4b4b4";
			break;
		case "activeCaption":
			result = "d1b499";
			break;
		case "background":
			result = "000000";
			break;
		case "windowText":
			result = "000000";
			break;
		case "3dDkShadow":
			result = "696969";
			break;
		case "btnface":
			result = "f0f0f0";
			break;
		case "menuHightlight":
			result = "ff9933";
			break;
		case "btnShadow":
			result = "a0a0a0";
			break;
		case "scrollBar":
			result = "c8c8c8";
			break;
		case "captionText":
			result = "000000";
			break;
		case "btnText":
			result = "000000";
			break;
		case "btnHighlight":
			result = "ffffff";
			break;
		case "menu":
			result = "f0f0f0";
			break;
		case "window":
			result = "ffffff";
			break;
		case "infoBk":
			result = "e1ffff";
			break;
		case "gradientActiveCaption":
			result = "ead1b9";
			break;
		case "hotLight":
			result = "cc6600";
			break;
		case "3dLight":
			result = "e3e3e3";
			break;
		case "menuText":
			result = "000000";
			break;
		case "inactiveCaptionText":
			result = "544e43";
			break;
		case "appWorkspace":
			result = "ababab";
			break;
		case "highlightText":
			result = "f2e4d7";
			break;
		default:
			result = "000000";
			break;
		}
		return result;
	}

	/// <summary>
	/// Uses an if-chain rather than a switch but works as a table: "b" gives 0, "ctr" 1, "dist" 2,
	/// "just" 3, and both "t" and any other text give 4. Null fails every == test and also lands on
	/// 4.
	/// </summary>
	internal static byte ParseDistributionAlignment(string value)
	{
		byte result;
		if (!(value == "t"))
		{
			if (!(value == "ctr"))
			{
				if (!(value == "dist"))
				{
					if (!(value == "just"))
					{
						if (!(value == "b"))
						{
							result = 4;
						}
						else
						{
							result = 0;
						}
					}
					else
					{
						result = 3;
					}
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			result = 4;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 40 follow the case list, and unknown text gives 0, the "textArchDown" code. The
	/// list goes from "textWave2" at 39 straight to "textWave4" at 40.
	/// </summary>
	internal static byte ParseTextWarp(string value)
	{
		byte result;
		switch (value)
		{
		case "textArchDown":
			result = 0;
			break;
		case "textArchDownPour":
			result = 1;
			break;
		case "textArchUp":
			result = 2;
			break;
		case "textArchPour":
			result = 3;
			break;
		case "textButton":
			result = 4;
			break;
		case "textButtonPour":
			result = 5;
			break;
		case "textCanDown":
			result = 6;
			break;
		case "textCanUp":
			result = 7;
			break;
		case "textCascadeDown":
			result = 8;
			break;
		case "textCascadeUp":
			result = 9;
			break;
		case "textChvron":
			result = 10;
			break;
		case "textChevronInverted":
			result = 11;
			break;
		case "textCircle":
			result = 12;
			break;
		case "textCirclePour":
			result = 13;
			break;
		case "textCircleDown":
			result = 14;
			break;
		case "textCurveUp":
			result = 15;
			break;
		case "textDeflate":
			result = 16;
			break;
		case "textDeflateBottom":
			result = 17;
			break;
		case "textDeflateInflate":
			result = 18;
			break;
		case "textDeflateInflateDeflate":
			result = 19;
			break;
		case "textDeflateTop":
			result = 20;
			break;
		case "textDoubleWavel":
			result = 21;
			break;
		case "textFadeDown":
			result = 22;
			break;
		case "textFadeLeft":
			result = 23;
			break;
		case "textFadeRight":
			result = 24;
			break;
		case "textFadeUp":
			result = 25;
			break;
		case "textInflate":
			result = 26;
			break;
		case "textInflateBottom":
			result = 27;
			break;
		case "textInflateTop":
			result = 28;
			break;
		case "textNoshape":
			result = 29;
			break;
		case "textPlain":
			result = 30;
			break;
		case "textRingOutside":
			result = 31;
			break;
		case "textRingInside":
			result = 32;
			break;
		case "textSlantDown":
			result = 33;
			break;
		case "textSlanUp":
			result = 34;
			break;
		case "textStop":
			result = 35;
			break;
		case "textTriangle":
			result = 36;
			break;
		case "textTriangleInverted":
			result = 37;
			break;
		case "textWave1":
			result = 38;
			break;
		case "textWave2":
			result = 39;
			break;
		case "textWave4":
			result = 40;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Unknown text and null give 4, the "vert270" code, rather than 0. The listed tokens take 0 to
	/// 6 in case order.
	/// </summary>
	internal static byte ParseTextVertical(string value)
	{
		byte result;
		switch (value)
		{
		case "eaVert":
			result = 0;
			break;
		case "horz":
			result = 1;
			break;
		case "mongolianVert":
			result = 2;
			break;
		case "vert":
			result = 3;
			break;
		case "vert270":
			result = 4;
			break;
		case "wordArtVert":
			result = 5;
			break;
		case "wordArtVertRtl":
			result = 6;
			break;
		default:
			result = 4;
			break;
		}
		return result;
	}

	/// <summary>
	/// "clip" gives 0, "ellipsis" 1 and "overflow" 2. Null and unknown text give 0, the same as
	/// "clip".
	/// </summary>
	internal static byte ParseTextOverflow(string value)
	{
		byte result;
		if (!(value == "clip"))
		{
			if (!(value == "ellipsis"))
			{
				if (!(value == "overflow"))
				{
					result = 0;
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Unknown text gives 9, the "obj" code, rather than 0. The other tokens take codes 0 to 15 in
	/// case order.
	/// </summary>
	internal static byte ParsePlaceholderType(string value)
	{
		byte result;
		switch (value)
		{
		case "body":
			result = 0;
			break;
		case "chart":
			result = 1;
			break;
		case "clipArt":
			result = 2;
			break;
		case "ctrTitle":
			result = 3;
			break;
		case "dgm":
			result = 4;
			break;
		case "dt":
			result = 5;
			break;
		case "ftr":
			result = 6;
			break;
		case "hdr":
			result = 7;
			break;
		case "media":
			result = 8;
			break;
		case "obj":
			result = 9;
			break;
		case "pic":
			result = 10;
			break;
		case "sldImg":
			result = 11;
			break;
		case "sldNum":
			result = 12;
			break;
		case "subTitle":
			result = 13;
			break;
		case "tbl":
			result = 14;
			break;
		case "title":
			result = 15;
			break;
		default:
			result = 9;
			break;
		}
		return result;
	}

	/// <summary>
	/// "half" gives 1 and "quarter" 2. "full", unknown text and null all give 0.
	/// </summary>
	internal static byte ParseScale(string value)
	{
		byte result;
		if (!(value == "half"))
		{
			if (!(value == "quarter"))
			{
				if (!(value == "full"))
				{
					result = 0;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 2;
			}
		}
		else
		{
			result = 1;
		}
		return result;
	}

	internal static byte ParseGeometryOperator(string value)
	{
		byte result;
		switch (value)
		{
		case "*/":
			result = 0;
			break;
		case "+-":
			result = 1;
			break;
		case "+/":
			result = 2;
			break;
		case "?:":
			result = 3;
			break;
		case "abs":
			result = 4;
			break;
		case "at2":
			result = 5;
			break;
		case "cat2":
			result = 6;
			break;
		case "cos":
			result = 7;
			break;
		case "max":
			result = 8;
			break;
		case "mod":
			result = 9;
			break;
		case "pin":
			result = 10;
			break;
		case "sat2":
			result = 11;
			break;
		case "sin":
			result = 12;
			break;
		case "sqrt":
			result = 13;
			break;
		case "tan":
			result = 14;
			break;
		case "val":
			result = 15;
			break;
		case "min":
			result = 16;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns directly from each case. Text outside the eleven tokens gives 0, the "auto" code,
	/// whereas FormatColorMode turns an unknown byte into an empty string.
	/// </summary>
	internal static byte ParseColorMode(string value)
	{
		switch (value)
		{
		case "auto":
			return 0;
		case "black":
			return 1;
		case "blackGray":
			return 2;
		case "blackWhite":
			return 3;
		case "clr":
			return 4;
		case "gray":
			return 5;
		case "grayWhite":
			return 6;
		case "hidden":
			return 7;
		case "invGray":
			return 8;
		case "ltGray":
			return 9;
		case "white":
			return 10;
		}
		return 0;
	}

	/// <summary>
	/// Turns a pattern code from ParsePatternFill into a System.Drawing HatchStyle. The codes
	/// follow the token order there, not the enum's order, so each case names its member. Bytes
	/// above 53 give Cross, the same as code 0.
	/// </summary>
	internal static HatchStyle ToHatchStyle(byte value)
	{
		switch (value)
		{
		default:
			return HatchStyle.Cross;
		case 0:
			return HatchStyle.Cross;
		case 1:
			return HatchStyle.DashedDownwardDiagonal;
		case 2:
			return HatchStyle.DashedHorizontal;
		case 3:
			return HatchStyle.DashedUpwardDiagonal;
		case 4:
			return HatchStyle.DashedVertical;
		case 5:
			return HatchStyle.DiagonalBrick;
		case 6:
			return HatchStyle.DiagonalCross;
		case 7:
			return HatchStyle.Divot;
		case 8:
			return HatchStyle.DarkDownwardDiagonal;
		case 9:
			return HatchStyle.DarkHorizontal;
		case 10:
			return HatchStyle.DarkUpwardDiagonal;
		case 11:
			return HatchStyle.DarkVertical;
		case 12:
			return HatchStyle.BackwardDiagonal;
		case 13:
			return HatchStyle.DottedDiamond;
		case 14:
			return HatchStyle.DottedGrid;
		case 15:
			return HatchStyle.Horizontal;
		case 16:
			return HatchStyle.HorizontalBrick;
		case 17:
			return HatchStyle.LargeCheckerBoard;
		case 18:
			return HatchStyle.LargeConfetti;
		// In System.Drawing, HatchStyle.LargeGrid has the same underlying value as
		// HatchStyle.Cross, so this returns the same value as code 0.
		case 19:
			return HatchStyle.LargeGrid;
		case 20:
			return HatchStyle.LightDownwardDiagonal;
		case 21:
			return HatchStyle.LightHorizontal;
		case 22:
			return HatchStyle.LightUpwardDiagonal;
		case 23:
			return HatchStyle.LightVertical;
		case 24:
			return HatchStyle.NarrowHorizontal;
		case 25:
			return HatchStyle.NarrowVertical;
		case 26:
			return HatchStyle.OutlinedDiamond;
		case 27:
			return HatchStyle.Percent10;
		case 28:
			return HatchStyle.Percent20;
		case 29:
			return HatchStyle.Percent25;
		case 30:
			return HatchStyle.Percent30;
		case 31:
			return HatchStyle.Percent40;
		case 32:
			return HatchStyle.Percent05;
		case 33:
			return HatchStyle.Percent50;
		case 34:
			return HatchStyle.Percent60;
		case 35:
			return HatchStyle.Percent70;
		case 36:
			return HatchStyle.Percent75;
		case 37:
			return HatchStyle.Percent80;
		case 38:
			return HatchStyle.Percent90;
		case 39:
			return HatchStyle.Plaid;
		case 40:
			return HatchStyle.Shingle;
		case 41:
			return HatchStyle.SmallCheckerBoard;
		case 42:
			return HatchStyle.SmallConfetti;
		case 43:
			return HatchStyle.SmallGrid;
		case 44:
			return HatchStyle.SolidDiamond;
		case 45:
			return HatchStyle.Sphere;
		case 46:
			return HatchStyle.Trellis;
		case 47:
			return HatchStyle.ForwardDiagonal;
		case 48:
			return HatchStyle.Vertical;
		case 49:
			return HatchStyle.Wave;
		case 50:
			return HatchStyle.WideDownwardDiagonal;
		case 51:
			return HatchStyle.WideUpwardDiagonal;
		case 52:
			return HatchStyle.Weave;
		case 53:
			return HatchStyle.ZigZag;
		}
	}

	/// <summary>
	/// Reverse of ToHatchStyle, keyed by enum member. There is no LargeGrid case because that
	/// member shares Cross's value, and a second case label for it would not compile; the Cross
	/// case handles both and returns 0. Members without a case, and values outside the enum, also
	/// return 0.
	/// </summary>
	internal static byte FromHatchStyle(HatchStyle hatchStyle)
	{
		switch (hatchStyle)
		{
		default:
			return 0;
		case HatchStyle.Horizontal:
			return 15;
		case HatchStyle.Vertical:
			return 48;
		case HatchStyle.ForwardDiagonal:
			return 47;
		case HatchStyle.BackwardDiagonal:
			return 12;
		case HatchStyle.Cross:
			return 0;
		case HatchStyle.DiagonalCross:
			return 6;
		case HatchStyle.Percent05:
			return 32;
		case HatchStyle.Percent10:
			return 27;
		case HatchStyle.Percent20:
			return 28;
		case HatchStyle.Percent25:
			return 29;
		case HatchStyle.Percent30:
			return 30;
		case HatchStyle.Percent40:
			return 31;
		case HatchStyle.Percent50:
			return 33;
		case HatchStyle.Percent60:
			return 34;
		case HatchStyle.Percent70:
			return 35;
		case HatchStyle.Percent75:
			return 36;
		case HatchStyle.Percent80:
			return 37;
		case HatchStyle.Percent90:
			return 38;
		case HatchStyle.LightDownwardDiagonal:
			return 20;
		case HatchStyle.LightUpwardDiagonal:
			return 22;
		case HatchStyle.DarkDownwardDiagonal:
			return 8;
		case HatchStyle.DarkUpwardDiagonal:
			return 10;
		case HatchStyle.WideDownwardDiagonal:
			return 50;
		case HatchStyle.WideUpwardDiagonal:
			return 51;
		case HatchStyle.LightVertical:
			return 23;
		case HatchStyle.LightHorizontal:
			return 21;
		case HatchStyle.NarrowVertical:
			return 25;
		case HatchStyle.NarrowHorizontal:
			return 24;
		case HatchStyle.DarkVertical:
			return 11;
		case HatchStyle.DarkHorizontal:
			return 9;
		case HatchStyle.DashedDownwardDiagonal:
			return 1;
		case HatchStyle.DashedUpwardDiagonal:
			return 3;
		case HatchStyle.DashedHorizontal:
			return 2;
		case HatchStyle.DashedVertical:
			return 4;
		case HatchStyle.SmallConfetti:
			return 42;
		case HatchStyle.LargeConfetti:
			return 18;
		case HatchStyle.ZigZag:
			return 53;
		case HatchStyle.Wave:
			return 49;
		case HatchStyle.DiagonalBrick:
			return 5;
		case HatchStyle.HorizontalBrick:
			return 16;
		case HatchStyle.Weave:
			return 52;
		case HatchStyle.Plaid:
			return 39;
		case HatchStyle.Divot:
			return 7;
		case HatchStyle.DottedGrid:
			return 14;
		case HatchStyle.DottedDiamond:
			return 13;
		case HatchStyle.Shingle:
			return 40;
		case HatchStyle.Trellis:
			return 46;
		case HatchStyle.Sphere:
			return 45;
		case HatchStyle.SmallGrid:
			return 43;
		case HatchStyle.SmallCheckerBoard:
			return 41;
		case HatchStyle.LargeCheckerBoard:
			return 17;
		case HatchStyle.OutlinedDiamond:
			return 26;
		case HatchStyle.SolidDiamond:
			return 44;
		}
	}

	/// <summary>
	/// Gives the long names for codes 0 to 16, and code 14 gives "none". Any int outside 0 to 16,
	/// negatives included, gives "accent1".
	/// </summary>
	internal static string FormatThemeColorName(int value)
	{
		string result;
		switch (value)
		{
		default:
			result = "accent1";
			break;
		case 0:
			result = "accent1";
			break;
		case 1:
			result = "accent2";
			break;
		case 2:
			result = "accent3";
			break;
		case 3:
			result = "accent4";
			break;
		case 4:
			result = "accent5";
			break;
		case 5:
			result = "accent6";
			break;
		case 6:
			result = "background1";
			break;
		case 7:
			result = "background2";
			break;
		case 8:
			result = "dark1";
			break;
		case 9:
			result = "dark2";
			break;
		case 10:
			result = "followedHyperlink";
			break;
		case 11:
			result = "hyperlink";
			break;
		case 12:
			result = "light1";
			break;
		case 13:
			result = "light2";
			break;
		case 14:
			result = "none";
			break;
		case 15:
			result = "text1";
			break;
		case 16:
			result = "text2";
			break;
		}
		return result;
	}

	/// <summary>
	/// Accepts the long names and also the short aliases "bg1", "bg2", "tx1" and "tx2", so either
	/// form of those four maps to the same code. Other short forms such as "dk1" or "phClr" are not
	/// listed and give 0.
	/// </summary>
	internal static byte ParseThemeColorName(string value)
	{
		switch (value)
		{
		case "accent1":
			return 0;
		case "accent2":
			return 1;
		case "accent3":
			return 2;
		case "accent4":
			return 3;
		case "accent5":
			return 4;
		case "accent6":
			return 5;
		case "background1":
		case "bg1":
			return 6;
		case "background2":
		case "bg2":
			return 7;
		case "dark1":
			return 8;
		case "dark2":
			return 9;
		case "followedHyperlink":
			return 10;
		case "hyperlink":
			return 11;
		case "light1":
			return 12;
		case "light2":
			return 13;
		case "none":
			return 14;
		case "text1":
		case "tx1":
			return 15;
		case "text2":
		case "tx2":
			return 16;
		}
		return 0;
	}

	/// <summary>
	/// Uses the same codes as FormatThemeColorName but writes short tokens: 8 gives "dk1" rather
	/// than "dark1", and 14 gives "phClr" where the long table has "none".
	/// </summary>
	internal static string FormatShortThemeColorName(int value)
	{
		string result;
		switch (value)
		{
		default:
			result = "accent1";
			break;
		case 0:
			result = "accent1";
			break;
		case 1:
			result = "accent2";
			break;
		case 2:
			result = "accent3";
			break;
		case 3:
			result = "accent4";
			break;
		case 4:
			result = "accent5";
			break;
		case 5:
			result = "accent6";
			break;
		case 6:
			result = "bg1";
			break;
		case 7:
			result = "bg2";
			break;
		case 8:
			result = "dk1";
			break;
		case 9:
			result = "dk2";
			break;
		case 10:
			result = "folHlink";
			break;
		case 11:
			result = "hlink";
			break;
		case 12:
			result = "lt1";
			break;
		case 13:
			result = "lt2";
			break;
		case 14:
			result = "phClr";
			break;
		case 15:
			result = "tx1";
			break;
		case 16:
			result = "tx2";
			break;
		}
		return result;
	}

	/// <summary>
	/// Accepts every short token that FormatShortThemeColorName writes, plus some long names
	/// ("background2", "light1", "light2", "text1", "text2"), and unlisted text gives 0. Any code
	/// from 0 to 16 formatted short therefore parses back to itself here, and both "tx2" and
	/// "text2" give 16.
	/// </summary>
	internal static byte ParseShortThemeColorName(string value)
	{
		switch (value)
		{
		case "accent1":
			return 0;
		case "accent2":
			return 1;
		case "accent3":
			return 2;
		case "accent4":
			return 3;
		case "accent5":
			return 4;
		case "accent6":
			return 5;
		case "bg1":
			return 6;
		case "background2":
		case "bg2":
			return 7;
		case "dk1":
			return 8;
		case "dk2":
			return 9;
		case "folHlink":
			return 10;
		case "hlink":
			return 11;
		case "light1":
		case "lt1":
			return 12;
		case "light2":
		case "lt2":
			return 13;
		case "phClr":
			return 14;
		case "text1":
		case "tx1":
			return 15;
		case "text2":
		case "tx2":
			return 16;
		}
		return 0;
	}

	/// <summary>
	/// Codes are "bottomLeft" 0, "bottomRight" 1, "topLeft" 2 and "topRight" 3. Unknown text and
	/// null give 3, the "topRight" code.
	/// </summary>
	internal static byte ParseCorner(string value)
	{
		byte result;
		if (!(value == "topLeft"))
		{
			if (!(value == "topRight"))
			{
				if (!(value == "bottomLeft"))
				{
					if (!(value == "bottomRight"))
					{
						result = 3;
					}
					else
					{
						result = 1;
					}
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				result = 3;
			}
		}
		else
		{
			result = 2;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 3 give "topRight", so both directions of this pair fall back to code 3.
	/// </summary>
	internal static string FormatCorner(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "topRight";
			break;
		case 0:
			result = "bottomLeft";
			break;
		case 1:
			result = "bottomRight";
			break;
		case 2:
			result = "topLeft";
			break;
		case 3:
			result = "topRight";
			break;
		}
		return result;
	}

	/// <summary>
	/// "array" gives 0, "dataTable" 1, "normal" 2 and "shared" 3. Unknown text gives 0, the "array"
	/// code, whereas FormatFormulaType writes unknown bytes as "shared".
	/// </summary>
	internal static byte ParseFormulaType(string value)
	{
		byte result;
		if (!(value == "array"))
		{
			if (!(value == "dataTable"))
			{
				if (!(value == "normal"))
				{
					if (!(value == "shared"))
					{
						result = 0;
					}
					else
					{
						result = 3;
					}
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 3 give "shared", while ParseFormulaType's fallback is 0 ("array").
	/// </summary>
	internal static string FormatFormulaType(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "shared";
			break;
		case 0:
			result = "array";
			break;
		case 1:
			result = "dataTable";
			break;
		case 2:
			result = "normal";
			break;
		case 3:
			result = "shared";
			break;
		}
		return result;
	}

	/// <summary>
	/// Uses the ParseCellType numbering but writes only five tokens. Codes 3 and 6 (parsed from
	/// "inlineStr" and "str") have no case and come out as "n", as do bytes above 6.
	/// </summary>
	internal static string FormatShortCellType(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "n";
			break;
		case 0:
			result = "b";
			break;
		case 1:
			result = "d";
			break;
		case 2:
			result = "e";
			break;
		case 4:
			result = "n";
			break;
		case 5:
			result = "s";
			break;
		}
		return result;
	}

	/// <summary>
	/// Members const_0, const_1, const_2, const_4 and const_5 keep their numbers as codes. Every
	/// other member, const_3 among them, gets 6 from the initializer. Passed to
	/// FormatShortCellType, these codes give "b", "d", "e", "n" and "s", and 6 gives "n".
	/// </summary>
	internal static byte ToFillStyleCode(CellValueType value)
	{
		byte result = 6;
		switch (value)
		{
		case CellValueType.const_0:
			result = 0;
			break;
		case CellValueType.const_1:
			result = 1;
			break;
		case CellValueType.const_2:
			result = 2;
			break;
		case CellValueType.const_4:
			result = 4;
			break;
		case CellValueType.const_5:
			result = 5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Swaps the first two positions: byte 0 gives const_1 and byte 1 gives const_0, while 2 maps
	/// straight to const_2. Any other byte keeps the initial const_1, the same as 0.
	/// </summary>
	internal static FillPattern ToTriStateOption(byte value)
	{
		FillPattern result = FillPattern.const_1;
		switch (value)
		{
		case 0:
			result = FillPattern.const_1;
			break;
		case 1:
			result = FillPattern.const_0;
			break;
		case 2:
			result = FillPattern.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToTriStateOption: const_0 gives 1, const_1 gives 0, const_2 gives 2, and any
	/// other member gives 0. As a round trip, byte 1 gives const_0, which gives 1 again.
	/// </summary>
	internal static byte FromTriStateOption(FillPattern value)
	{
		byte result = 0;
		switch (value)
		{
		case FillPattern.const_0:
			result = 1;
			break;
		case FillPattern.const_1:
			result = 0;
			break;
		case FillPattern.const_2:
			result = 2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Rotates the first three members (const_0 gives 1, const_1 gives 2, const_2 gives 0), while
	/// const_3 keeps 3. Members outside these four give 0.
	/// </summary>
	internal static byte FromGradientDirection(GradientDirection value)
	{
		byte result = 0;
		switch (value)
		{
		case GradientDirection.const_0:
			result = 1;
			break;
		case GradientDirection.const_1:
			result = 2;
			break;
		case GradientDirection.const_2:
			result = 0;
			break;
		case GradientDirection.const_3:
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromGradientDirection. Bytes above 3 give const_2, the same member as byte 0.
	/// </summary>
	internal static GradientDirection ToGradientDirection(byte value)
	{
		GradientDirection result = GradientDirection.const_2;
		switch (value)
		{
		case 0:
			result = GradientDirection.const_2;
			break;
		case 1:
			result = GradientDirection.const_0;
			break;
		case 2:
			result = GradientDirection.const_1;
			break;
		case 3:
			result = GradientDirection.const_3;
			break;
		}
		return result;
	}

	internal static byte ParseCellType(string value)
	{
		byte result;
		switch (value)
		{
		case "b":
			result = 0;
			break;
		case "d":
			result = 1;
			break;
		case "e":
			result = 2;
			break;
		case "inlineStr":
			result = 3;
			break;
		case "n":
			result = 4;
			break;
		case "s":
			result = 5;
			break;
		case "str":
			result = 6;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	internal static string FormatCellType(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "b";
			break;
		case 0:
			result = "b";
			break;
		case 1:
			result = "d";
			break;
		case 2:
			result = "e";
			break;
		case 3:
			result = "inlineStr";
			break;
		case 4:
			result = "n";
			break;
		case 5:
			result = "s";
			break;
		case 6:
			result = "str";
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps const_0 to const_2 onto 0 to 2 unchanged. Any other member yields 0.
	/// </summary>
	internal static byte FromCompressionMode(CalculationMode value)
	{
		byte result = 0;
		switch (value)
		{
		case CalculationMode.const_0:
			result = 0;
			break;
		case CalculationMode.const_1:
			result = 1;
			break;
		case CalculationMode.const_2:
			result = 2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 2 fall back to const_0, so they come back as 0.
	/// </summary>
	internal static CalculationMode ToCompressionMode(byte value)
	{
		CalculationMode result = CalculationMode.const_0;
		switch (value)
		{
		case 0:
			result = CalculationMode.const_0;
			break;
		case 1:
			result = CalculationMode.const_1;
			break;
		case 2:
			result = CalculationMode.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Spreads the six members const_0 to const_5 over codes 1 to 6 in a fixed shuffle (const_0
	/// gives 5, const_4 gives 6). Code 0 is left for every other member, const_6 included.
	/// </summary>
	internal static byte FromPictureCropMode(ConditionOperator value)
	{
		byte result = 0;
		switch (value)
		{
		case ConditionOperator.const_0:
			result = 5;
			break;
		case ConditionOperator.const_1:
			result = 4;
			break;
		case ConditionOperator.const_2:
			result = 1;
			break;
		case ConditionOperator.const_3:
			result = 2;
			break;
		case ConditionOperator.const_4:
			result = 6;
			break;
		case ConditionOperator.const_5:
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses FromPictureCropMode for codes 1 to 6. Byte 0 and anything above 6 give const_6, so
	/// const_6 goes to 0 and comes back as const_6.
	/// </summary>
	internal static ConditionOperator ToPictureCropMode(byte value)
	{
		ConditionOperator result = ConditionOperator.const_6;
		switch (value)
		{
		case 1:
			result = ConditionOperator.const_2;
			break;
		case 2:
			result = ConditionOperator.const_3;
			break;
		case 3:
			result = ConditionOperator.const_5;
			break;
		case 4:
			result = ConditionOperator.const_1;
			break;
		case 5:
			result = ConditionOperator.const_0;
			break;
		case 6:
			result = ConditionOperator.const_4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Shifts members below 22 up by one, which keeps code 0 free, so member 5 gives 6. Member 22
	/// itself takes code 0, and members above 22 keep their own number, so 30 stays 30.
	/// ToProjectionType undoes each branch.
	/// </summary>
	internal static byte FromProjectionType(DynamicFilterMode value)
	{
		byte result = 0;
		if ((byte)value < 22)
		{
			result = (byte)((int)value + 1);
		}
		else if ((byte)value > 22)
		{
			result = (byte)value;
		}
		return result;
	}

	/// <summary>
	/// The reverse shift: code n from 1 to 22 gives member n-1.
	/// </summary>
	internal static DynamicFilterMode ToProjectionType(byte value)
	{
		// Code 0 lands on this initial value, const_22, which is the member FromProjectionType
		// encodes as 0.
		DynamicFilterMode result = DynamicFilterMode.const_22;
		if (value > 0 && value <= 22)
		{
			result = (DynamicFilterMode)(value - 1);
		}
		else if (value > 22)
		{
			result = (DynamicFilterMode)value;
		}
		return result;
	}

	/// <summary>
	/// Maps the ten ImageFormat2 options onto codes 1 to 10 in a fixed shuffle (Option0 gives 9,
	/// Option5 gives 10). Code 0 is left for any value outside those ten.
	/// </summary>
	internal static byte FromShapeKind(ImageFormat2 value)
	{
		byte result = 0;
		switch (value)
		{
		case ImageFormat2.Option0:
			result = 9;
			break;
		case ImageFormat2.Option1:
			result = 2;
			break;
		case ImageFormat2.Option2:
			result = 1;
			break;
		case ImageFormat2.Option3:
			result = 5;
			break;
		case ImageFormat2.Option4:
			result = 6;
			break;
		case ImageFormat2.Option5:
			result = 10;
			break;
		case ImageFormat2.Option6:
			result = 3;
			break;
		case ImageFormat2.Option7:
			result = 8;
			break;
		case ImageFormat2.Option8:
			result = 7;
			break;
		case ImageFormat2.Option9:
			result = 4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses FromShapeKind. Byte 0 and bytes above 10 give Option8, the same member as code 7,
	/// so code 0 read here and encoded again becomes 7.
	/// </summary>
	internal static ImageFormat2 ToShapeKind(byte value)
	{
		ImageFormat2 result = ImageFormat2.Option8;
		switch (value)
		{
		case 1:
			result = ImageFormat2.Option2;
			break;
		case 2:
			result = ImageFormat2.Option1;
			break;
		case 3:
			result = ImageFormat2.Option6;
			break;
		case 4:
			result = ImageFormat2.Option9;
			break;
		case 5:
			result = ImageFormat2.Option3;
			break;
		case 6:
			result = ImageFormat2.Option4;
			break;
		case 7:
			result = ImageFormat2.Option8;
			break;
		case 8:
			result = ImageFormat2.Option7;
			break;
		case 9:
			result = ImageFormat2.Option0;
			break;
		case 10:
			result = ImageFormat2.Option5;
			break;
		}
		return result;
	}

	/// <summary>
	/// const_0 gives 1, const_1 gives 2 and const_2 gives 0. Other members also give 0.
	/// </summary>
	internal static byte FromOrientationKind(EmptyCellsKind value)
	{
		byte result = 0;
		switch (value)
		{
		case EmptyCellsKind.const_0:
			result = 1;
			break;
		case EmptyCellsKind.const_1:
			result = 2;
			break;
		case EmptyCellsKind.const_2:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromOrientationKind. Bytes above 2 give const_1, the member for code 2.
	/// </summary>
	internal static EmptyCellsKind ToOrientationKind(byte value)
	{
		EmptyCellsKind result = EmptyCellsKind.const_1;
		switch (value)
		{
		case 0:
			result = EmptyCellsKind.const_2;
			break;
		case 1:
			result = EmptyCellsKind.const_0;
			break;
		case 2:
			result = EmptyCellsKind.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Packs two settings of the cell into one code from 0 to 11: the CellKind4 returned by
	/// method_27 and the CellFlag field enum615_0. The flag is read only when the kind is const_0.
	/// Kinds const_8, const_9, const_10 and const_11 give 2, 10, 3 and 0 whatever the flag.
	/// ApplyFillCode reverses this.
	/// </summary>
	internal static byte GetFillCode(Cell4 cell)
	{
		byte result = 0;
		switch (cell.method_27())
		{
		case CellKind4.const_0:
			// Within kind const_0, flag const_6 and any unlisted flag keep the initial 0.
			// ApplyFillCode reads 0 back as kind const_11, not const_0.
			switch (cell.enum615_0)
			{
			case CellFlag.const_0:
				result = 1;
				break;
			case CellFlag.const_1:
				result = 4;
				break;
			case CellFlag.const_2:
				result = 5;
				break;
			case CellFlag.const_3:
				result = 6;
				break;
			case CellFlag.const_4:
				result = 7;
				break;
			case CellFlag.const_5:
				result = 8;
				break;
			case CellFlag.const_7:
				result = 9;
				break;
			case CellFlag.const_8:
				result = 11;
				break;
			}
			break;
		case CellKind4.const_8:
			result = 2;
			break;
		case CellKind4.const_9:
			result = 10;
			break;
		case CellKind4.const_10:
			result = 3;
			break;
		case CellKind4.const_11:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Splits a code from GetFillCode back into a kind and a flag and writes both to the cell: the
	/// kind first through method_28, then the flag through method_17. Codes 0, 2, 3 and 10 set a
	/// kind other than const_0 and leave the flag at const_6. The other codes keep kind const_0 and
	/// choose a flag: code 9 sets const_0 and const_7, and GetFillCode then returns 9. A code above
	/// 11 writes const_0 with const_6, which reads back as 0.
	/// </summary>
	internal static void ApplyFillCode(byte value, Cell4 cell)
	{
		CellFlag fillFlag = CellFlag.const_6;
		CellKind4 fillKind = CellKind4.const_0;
		switch (value)
		{
		case 0:
			fillKind = CellKind4.const_11;
			break;
		case 1:
			fillFlag = CellFlag.const_0;
			break;
		case 2:
			fillKind = CellKind4.const_8;
			break;
		case 3:
			fillKind = CellKind4.const_10;
			break;
		case 4:
			fillFlag = CellFlag.const_1;
			break;
		case 5:
			fillFlag = CellFlag.const_2;
			break;
		case 6:
			fillFlag = CellFlag.const_3;
			break;
		case 7:
			fillFlag = CellFlag.const_4;
			break;
		case 8:
			fillFlag = CellFlag.const_5;
			break;
		case 9:
			fillFlag = CellFlag.const_7;
			break;
		case 10:
			fillKind = CellKind4.const_9;
			break;
		case 11:
			fillFlag = CellFlag.const_8;
			break;
		}
		cell.method_28(fillKind);
		cell.method_17(fillFlag);
	}

	/// <summary>
	/// A permutation of the eighteen members const_0 to const_17 onto codes 0 to 17, for example
	/// const_0 gives 2 and const_17 gives 0. Members outside those eighteen give 0, the same code
	/// as const_17.
	/// </summary>
	internal static byte FromFillKind(CellKind4 value)
	{
		byte result = 0;
		switch (value)
		{
		case CellKind4.const_0:
			result = 2;
			break;
		case CellKind4.const_1:
			result = 9;
			break;
		case CellKind4.const_2:
			result = 3;
			break;
		case CellKind4.const_3:
			result = 7;
			break;
		case CellKind4.const_4:
			result = 10;
			break;
		case CellKind4.const_5:
			result = 15;
			break;
		case CellKind4.const_6:
			result = 16;
			break;
		case CellKind4.const_7:
			result = 8;
			break;
		case CellKind4.const_8:
			result = 6;
			break;
		case CellKind4.const_9:
			result = 13;
			break;
		case CellKind4.const_10:
			result = 1;
			break;
		case CellKind4.const_11:
			result = 17;
			break;
		case CellKind4.const_12:
			result = 4;
			break;
		case CellKind4.const_13:
			result = 11;
			break;
		case CellKind4.const_14:
			result = 5;
			break;
		case CellKind4.const_15:
			result = 12;
			break;
		case CellKind4.const_16:
			result = 14;
			break;
		case CellKind4.const_17:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromFillKind. Bytes above 17 give const_0, which FromFillKind turns into 2.
	/// </summary>
	internal static CellKind4 ToFillKind(byte value)
	{
		CellKind4 result = CellKind4.const_0;
		switch (value)
		{
		case 0:
			result = CellKind4.const_17;
			break;
		case 1:
			result = CellKind4.const_10;
			break;
		case 2:
			result = CellKind4.const_0;
			break;
		case 3:
			result = CellKind4.const_2;
			break;
		case 4:
			result = CellKind4.const_12;
			break;
		case 5:
			result = CellKind4.const_14;
			break;
		case 6:
			result = CellKind4.const_8;
			break;
		case 7:
			result = CellKind4.const_3;
			break;
		case 8:
			result = CellKind4.const_7;
			break;
		case 9:
			result = CellKind4.const_1;
			break;
		case 10:
			result = CellKind4.const_4;
			break;
		case 11:
			result = CellKind4.const_13;
			break;
		case 12:
			result = CellKind4.const_15;
			break;
		case 13:
			result = CellKind4.const_9;
			break;
		case 14:
			result = CellKind4.const_16;
			break;
		case 15:
			result = CellKind4.const_5;
			break;
		case 16:
			result = CellKind4.const_6;
			break;
		case 17:
			result = CellKind4.const_11;
			break;
		}
		return result;
	}

	/// <summary>
	/// Members const_0 to const_5 pass through as their underlying numbers, while const_6 and
	/// const_7 swap to 7 and 6. Anything else gives 0.
	/// </summary>
	internal static byte FromBlipFillMode(ConditionValueKind value)
	{
		byte result = 0;
		switch (value)
		{
		case ConditionValueKind.const_0:
		case ConditionValueKind.const_1:
		case ConditionValueKind.const_2:
		case ConditionValueKind.const_3:
		case ConditionValueKind.const_4:
		case ConditionValueKind.const_5:
			result = (byte)value;
			break;
		case ConditionValueKind.const_6:
			result = 7;
			break;
		case ConditionValueKind.const_7:
			result = 6;
			break;
		}
		return result;
	}

	/// <summary>
	/// Mirror of FromBlipFillMode: bytes 0 to 5 cast straight to the member, 6 gives const_7, 7
	/// gives const_6, and larger bytes give const_0.
	/// </summary>
	internal static ConditionValueKind ToBlipFillMode(byte value)
	{
		ConditionValueKind result = ConditionValueKind.const_0;
		switch (value)
		{
		case 0:
		case 1:
		case 2:
		case 3:
		case 4:
		case 5:
			result = (ConditionValueKind)value;
			break;
		case 6:
			result = ConditionValueKind.const_7;
			break;
		case 7:
			result = ConditionValueKind.const_6;
			break;
		}
		return result;
	}

	/// <summary>
	/// Every member becomes its own underlying number except const_17, const_18 and const_19, which
	/// rotate to 18, 19 and 17.
	/// </summary>
	internal static byte FromTextureKind(IconSetKind value)
	{
		byte result = 0;
		switch (value)
		{
		default:
			result = (byte)value;
			break;
		case IconSetKind.const_17:
			result = 18;
			break;
		case IconSetKind.const_18:
			result = 19;
			break;
		case IconSetKind.const_19:
			result = 17;
			break;
		}
		return result;
	}

	/// <summary>
	/// Undoes the rotation: 17 gives const_19, 18 gives const_17 and 19 gives const_18. Any other
	/// byte is cast directly, so 5 gives the member whose value is 5.
	/// </summary>
	internal static IconSetKind ToTextureKind(byte value)
	{
		IconSetKind result = IconSetKind.const_20;
		switch (value)
		{
		default:
			result = (IconSetKind)value;
			break;
		case 17:
			result = IconSetKind.const_19;
			break;
		case 18:
			result = IconSetKind.const_17;
			break;
		case 19:
			result = IconSetKind.const_18;
			break;
		}
		return result;
	}

	/// <summary>
	/// A permutation of const_0 to const_7 onto codes 0 to 7: const_0 stays 0, const_1 gives 7 and
	/// const_7 gives 1. Other members give 0.
	/// </summary>
	internal static byte FromLineJoinKind(CellDataKind value)
	{
		byte result = 0;
		switch (value)
		{
		case CellDataKind.const_0:
			result = 0;
			break;
		case CellDataKind.const_1:
			result = 7;
			break;
		case CellDataKind.const_2:
			result = 3;
			break;
		case CellDataKind.const_3:
			result = 4;
			break;
		case CellDataKind.const_4:
			result = 2;
			break;
		case CellDataKind.const_5:
			result = 6;
			break;
		case CellDataKind.const_6:
			result = 5;
			break;
		case CellDataKind.const_7:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromLineJoinKind. Bytes above 7 give const_0, the member for code 0.
	/// </summary>
	internal static CellDataKind ToLineJoinKind(byte value)
	{
		CellDataKind result = CellDataKind.const_0;
		switch (value)
		{
		case 0:
			result = CellDataKind.const_0;
			break;
		case 1:
			result = CellDataKind.const_7;
			break;
		case 2:
			result = CellDataKind.const_4;
			break;
		case 3:
			result = CellDataKind.const_2;
			break;
		case 4:
			result = CellDataKind.const_3;
			break;
		case 5:
			result = CellDataKind.const_6;
			break;
		case 6:
			result = CellDataKind.const_5;
			break;
		case 7:
			result = CellDataKind.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Item0 gives 2, Item1 gives 0 and Item2 gives 1. Other members give 0.
	/// </summary>
	internal static byte FromAlignmentKind(GridMode value)
	{
		byte result = 0;
		switch (value)
		{
		case GridMode.Item0:
			result = 2;
			break;
		case GridMode.Item1:
			result = 0;
			break;
		case GridMode.Item2:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromAlignmentKind. Bytes above 2 give Item0, which encodes back as 2.
	/// </summary>
	internal static GridMode ToAlignmentKind(byte value)
	{
		GridMode result = GridMode.Item0;
		switch (value)
		{
		case 0:
			result = GridMode.Item1;
			break;
		case 1:
			result = GridMode.Item2;
			break;
		case 2:
			result = GridMode.Item0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Covers the same eight CellFlag members as GetFillCode but numbers them 0 to 7 in a different
	/// order (const_7 gives 1, const_2 gives 6). const_6 has no case and shares code 0 with
	/// const_0.
	/// </summary>
	internal static byte FromFillPresetKind(CellFlag value)
	{
		byte result = 0;
		switch (value)
		{
		case CellFlag.const_0:
			result = 0;
			break;
		case CellFlag.const_1:
			result = 2;
			break;
		case CellFlag.const_2:
			result = 6;
			break;
		case CellFlag.const_3:
			result = 7;
			break;
		case CellFlag.const_4:
			result = 4;
			break;
		case CellFlag.const_5:
			result = 5;
			break;
		case CellFlag.const_7:
			result = 1;
			break;
		case CellFlag.const_8:
			result = 3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 7 give const_6. Code 0 gives const_0, so const_6 encoded and then decoded comes
	/// back as const_0.
	/// </summary>
	internal static CellFlag ToFillPresetKind(byte value)
	{
		CellFlag result = CellFlag.const_6;
		switch (value)
		{
		case 0:
			result = CellFlag.const_0;
			break;
		case 1:
			result = CellFlag.const_7;
			break;
		case 2:
			result = CellFlag.const_1;
			break;
		case 3:
			result = CellFlag.const_8;
			break;
		case 4:
			result = CellFlag.const_4;
			break;
		case 5:
			result = CellFlag.const_5;
			break;
		case 6:
			result = CellFlag.const_2;
			break;
		case 7:
			result = CellFlag.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// A permutation of const_0 to const_5 onto 0 to 5, in which const_5 gives 0 and const_3 gives
	/// 1. Other members give 0.
	/// </summary>
	internal static byte FromParagraphSpacingKind(DateGroupingMode value)
	{
		byte result = 0;
		switch (value)
		{
		case DateGroupingMode.const_0:
			result = 2;
			break;
		case DateGroupingMode.const_1:
			result = 3;
			break;
		case DateGroupingMode.const_2:
			result = 4;
			break;
		case DateGroupingMode.const_3:
			result = 1;
			break;
		case DateGroupingMode.const_4:
			result = 5;
			break;
		case DateGroupingMode.const_5:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromParagraphSpacingKind. Bytes above 5 give const_0, which encodes again as 2.
	/// </summary>
	internal static DateGroupingMode ToParagraphSpacingKind(byte value)
	{
		DateGroupingMode result = DateGroupingMode.const_0;
		switch (value)
		{
		case 0:
			result = DateGroupingMode.const_5;
			break;
		case 1:
			result = DateGroupingMode.const_3;
			break;
		case 2:
			result = DateGroupingMode.const_0;
			break;
		case 3:
			result = DateGroupingMode.const_1;
			break;
		case 4:
			result = DateGroupingMode.const_2;
			break;
		case 5:
			result = DateGroupingMode.const_4;
			break;
		}
		return result;
	}

	/// <summary>
	/// The token "storke" gives 0 and "pinYin" gives 1. "none", any other text and null all give 2.
	/// </summary>
	internal static byte ParseStrokeKind(string value)
	{
		byte result;
		if (!(value == "storke"))
		{
			if (!(value == "pinYin"))
			{
				if (!(value == "none"))
				{
					result = 2;
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 2 give "none", which agrees with the parser's fallback code 2.
	/// </summary>
	internal static string FormatStrokeKind(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "none";
			break;
		case 0:
			result = "storke";
			break;
		case 1:
			result = "pinYin";
			break;
		case 2:
			result = "none";
			break;
		}
		return result;
	}

	/// <summary>
	/// Code0 gives 2, Code1 gives 0 and Code2 gives 1. The initial value 2 also covers any other
	/// member.
	/// </summary>
	internal static byte FromBorderBreakKind(GradientKind value)
	{
		byte result = 2;
		switch (value)
		{
		case GradientKind.Code0:
			result = 2;
			break;
		case GradientKind.Code1:
			result = 0;
			break;
		case GradientKind.Code2:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromBorderBreakKind. Bytes above 2 give Code0, the member for code 2.
	/// </summary>
	internal static GradientKind ToBorderBreakKind(byte value)
	{
		GradientKind result = GradientKind.Code0;
		switch (value)
		{
		case 0:
			result = GradientKind.Code1;
			break;
		case 1:
			result = GradientKind.Code2;
			break;
		case 2:
			result = GradientKind.Code0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Writes the same three tokens as FormatMajorMinorNone, but a byte above 2 returns null
	/// instead of "major", so a caller can detect an out-of-range code.
	/// </summary>
	internal static string FormatEmphasisLevel(byte value)
	{
		string result = null;
		switch (value)
		{
		case 0:
			result = "major";
			break;
		case 1:
			result = "minor";
			break;
		case 2:
			result = "none";
			break;
		}
		return result;
	}

	/// <summary>
	/// const_2 gives 0, const_4 gives 1, const_0 gives 2, const_1 gives 3 and const_3 gives 4. Any
	/// other member gives 2, the const_0 code.
	/// </summary>
	internal static byte FromEmphasisKind(UnderlineKind value)
	{
		byte result = 2;
		switch (value)
		{
		default:
			result = 2;
			break;
		case UnderlineKind.const_0:
			result = 2;
			break;
		case UnderlineKind.const_1:
			result = 3;
			break;
		case UnderlineKind.const_2:
			result = 0;
			break;
		case UnderlineKind.const_3:
			result = 4;
			break;
		case UnderlineKind.const_4:
			result = 1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromEmphasisKind. Bytes above 4 give const_0.
	/// </summary>
	internal static UnderlineKind ToEmphasisKind(byte value)
	{
		UnderlineKind result = UnderlineKind.const_0;
		switch (value)
		{
		case 0:
			result = UnderlineKind.const_2;
			break;
		case 1:
			result = UnderlineKind.const_4;
			break;
		case 2:
			result = UnderlineKind.const_0;
			break;
		case 3:
			result = UnderlineKind.const_1;
			break;
		case 4:
			result = UnderlineKind.const_3;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps the fourteen ModifierKey members Code0 to Code13 onto codes 0 to 13. The cases are not
	/// in code order, for example Code2 gives 6 and Code0 gives 10. Any other member gives 2, the
	/// same code as Code3.
	/// </summary>
	internal static byte FromColorTransformKind(ModifierKey value)
	{
		byte result = 2;
		switch (value)
		{
		default:
			result = 2;
			break;
		case ModifierKey.Code9:
			result = 0;
			break;
		case ModifierKey.Code11:
			result = 1;
			break;
		case ModifierKey.Code3:
			result = 2;
			break;
		case ModifierKey.Code4:
			result = 3;
			break;
		case ModifierKey.Code6:
			result = 4;
			break;
		case ModifierKey.Code7:
			result = 5;
			break;
		case ModifierKey.Code10:
			result = 7;
			break;
		case ModifierKey.Code12:
			result = 8;
			break;
		case ModifierKey.Code8:
			result = 9;
			break;
		case ModifierKey.Code0:
			result = 10;
			break;
		case ModifierKey.Code2:
			result = 6;
			break;
		case ModifierKey.Code13:
			result = 11;
			break;
		case ModifierKey.Code5:
			result = 12;
			break;
		case ModifierKey.Code1:
			result = 13;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FromColorTransformKind. Bytes above 13 give Code0, which FromColorTransformKind
	/// encodes as 10.
	/// </summary>
	internal static ModifierKey ToColorTransformKind(byte value)
	{
		ModifierKey result = ModifierKey.Code0;
		switch (value)
		{
		case 0:
			result = ModifierKey.Code9;
			break;
		case 1:
			result = ModifierKey.Code11;
			break;
		case 2:
			result = ModifierKey.Code3;
			break;
		case 3:
			result = ModifierKey.Code4;
			break;
		case 4:
			result = ModifierKey.Code6;
			break;
		case 5:
			result = ModifierKey.Code7;
			break;
		case 6:
			result = ModifierKey.Code2;
			break;
		case 7:
			result = ModifierKey.Code10;
			break;
		case 8:
			result = ModifierKey.Code12;
			break;
		case 9:
			result = ModifierKey.Code8;
			break;
		case 10:
			result = ModifierKey.Code0;
			break;
		case 11:
			result = ModifierKey.Code13;
			break;
		case 12:
			result = ModifierKey.Code5;
			break;
		case 13:
			result = ModifierKey.Code1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 18 are alphabetical, with "none" at 17. Unknown text and null also give 17.
	/// </summary>
	internal static byte ParseSpecialPattern(string value)
	{
		byte result;
		switch (value)
		{
		case "darkDown":
			result = 0;
			break;
		case "darkGray":
			result = 1;
			break;
		case "darkGrid":
			result = 2;
			break;
		case "darkHorizontal":
			result = 3;
			break;
		case "darkTrellis":
			result = 4;
			break;
		case "darkUp":
			result = 5;
			break;
		case "darkVertical":
			result = 6;
			break;
		case "gray0625":
			result = 7;
			break;
		case "gray125":
			result = 8;
			break;
		case "lightDown":
			result = 9;
			break;
		case "lightGray":
			result = 10;
			break;
		case "lightGrid":
			result = 11;
			break;
		case "lightHorizontal":
			result = 12;
			break;
		case "lightTrellis":
			result = 13;
			break;
		case "lightUp":
			result = 14;
			break;
		case "lightVertical":
			result = 15;
			break;
		case "mediumGray":
			result = 16;
			break;
		case "none":
			result = 17;
			break;
		case "solid":
			result = 18;
			break;
		default:
			result = 17;
			break;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 18 format as "none", matching the parser's fallback of 17.
	/// </summary>
	internal static string FormatSpecialPattern(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "none";
			break;
		case 0:
			result = "darkDown";
			break;
		case 1:
			result = "darkGray";
			break;
		case 2:
			result = "darkGrid";
			break;
		case 3:
			result = "darkHorizontal";
			break;
		case 4:
			result = "darkTrellis";
			break;
		case 5:
			result = "darkUp";
			break;
		case 6:
			result = "darkVertical";
			break;
		case 7:
			result = "gray0625";
			break;
		case 8:
			result = "gray125";
			break;
		case 9:
			result = "lightDown";
			break;
		case 10:
			result = "lightGray";
			break;
		case 11:
			result = "lightGrid";
			break;
		case 12:
			result = "lightHorizontal";
			break;
		case 13:
			result = "lightTrellis";
			break;
		case 14:
			result = "lightUp";
			break;
		case 15:
			result = "lightVertical";
			break;
		case 16:
			result = "mediumGray";
			break;
		case 17:
			result = "none";
			break;
		case 18:
			result = "solid";
			break;
		}
		return result;
	}

	/// <summary>
	/// Uses only codes 0, 5, 6 and 7, for "center", "justify", "left" and "right", and any other
	/// text gives 4. FormatParagraphAlignment returns null for 4, so unknown text comes back from a
	/// round trip as null.
	/// </summary>
	internal static byte ParseParagraphAlignment(string value)
	{
		byte result;
		if (!(value == "center"))
		{
			if (!(value == "justify"))
			{
				if (!(value == "left"))
				{
					if (!(value == "right"))
					{
						result = 4;
					}
					else
					{
						result = 7;
					}
				}
				else
				{
					result = 6;
				}
			}
			else
			{
				result = 5;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Codes 1 to 4, and anything above 7, give null, including the 4 that ParseParagraphAlignment
	/// uses for unknown text.
	/// </summary>
	internal static string FormatParagraphAlignment(byte value)
	{
		string result;
		switch (value)
		{
		case 0:
			result = "center";
			break;
		case 5:
			result = "justify";
			break;
		case 6:
			result = "left";
			break;
		case 7:
			result = "right";
			break;
		default:
			result = null;
			break;
		}
		return result;
	}

	/// <summary>
	/// "bottom" gives 0, "center" 1, "distributed" 2 and "justify" 3. "top" and every other input,
	/// null included, give 4.
	/// </summary>
	internal static byte ParseVerticalAnchor(string value)
	{
		byte result;
		if (!(value == "bottom"))
		{
			if (!(value == "center"))
			{
				if (!(value == "distributed"))
				{
					if (!(value == "justify"))
					{
						if (!(value == "top"))
						{
							result = 4;
						}
						else
						{
							result = 4;
						}
					}
					else
					{
						result = 3;
					}
				}
				else
				{
					result = 2;
				}
			}
			else
			{
				result = 1;
			}
		}
		else
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Bytes above 4 also give "top", so both directions of this pair fall back to "top".
	/// </summary>
	internal static string FormatVerticalAnchor(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "top";
			break;
		case 0:
			result = "bottom";
			break;
		case 1:
			result = "center";
			break;
		case 2:
			result = "distributed";
			break;
		case 3:
			result = "justify";
			break;
		case 4:
			result = "top";
			break;
		}
		return result;
	}

	/// <summary>
	/// Options 0 to 8 keep their numbers. Option9 and Option10 both collapse to 2, the Option2
	/// code. Options 11 to 29 shift down by two, so Option11 gives 9 and Option29 gives 27.
	/// Unlisted members also give 2.
	/// </summary>
	internal static byte FromTextEffectKind(ColorIndex value)
	{
		byte result = 2;
		switch (value)
		{
		case ColorIndex.Option0:
			result = 0;
			break;
		case ColorIndex.Option1:
			result = 1;
			break;
		case ColorIndex.Option2:
			result = 2;
			break;
		case ColorIndex.Option3:
			result = 3;
			break;
		case ColorIndex.Option4:
			result = 4;
			break;
		case ColorIndex.Option5:
			result = 5;
			break;
		case ColorIndex.Option6:
			result = 6;
			break;
		case ColorIndex.Option7:
			result = 7;
			break;
		case ColorIndex.Option8:
			result = 8;
			break;
		case ColorIndex.Option9:
			result = 2;
			break;
		case ColorIndex.Option10:
			result = 2;
			break;
		case ColorIndex.Option11:
			result = 9;
			break;
		case ColorIndex.Option12:
			result = 10;
			break;
		case ColorIndex.Option13:
			result = 11;
			break;
		case ColorIndex.Option14:
			result = 12;
			break;
		case ColorIndex.Option15:
			result = 13;
			break;
		case ColorIndex.Option16:
			result = 14;
			break;
		case ColorIndex.Option17:
			result = 15;
			break;
		case ColorIndex.Option18:
			result = 16;
			break;
		case ColorIndex.Option19:
			result = 17;
			break;
		case ColorIndex.Option20:
			result = 18;
			break;
		case ColorIndex.Option21:
			result = 19;
			break;
		case ColorIndex.Option22:
			result = 20;
			break;
		case ColorIndex.Option23:
			result = 21;
			break;
		case ColorIndex.Option24:
			result = 22;
			break;
		case ColorIndex.Option25:
			result = 23;
			break;
		case ColorIndex.Option26:
			result = 24;
			break;
		case ColorIndex.Option27:
			result = 25;
			break;
		case ColorIndex.Option28:
			result = 26;
			break;
		case ColorIndex.Option29:
			result = 27;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverts the shift: byte n from 9 to 27 gives the option numbered n + 2, so 9 gives Option11.
	/// Option9 and Option10 are never produced here, and bytes above 27 give Option0.
	/// </summary>
	internal static ColorIndex ToTextEffectKind(byte value)
	{
		ColorIndex result = ColorIndex.Option0;
		switch (value)
		{
		case 0:
			result = ColorIndex.Option0;
			break;
		case 1:
			result = ColorIndex.Option1;
			break;
		case 2:
			result = ColorIndex.Option2;
			break;
		case 3:
			result = ColorIndex.Option3;
			break;
		case 4:
			result = ColorIndex.Option4;
			break;
		case 5:
			result = ColorIndex.Option5;
			break;
		case 6:
			result = ColorIndex.Option6;
			break;
		case 7:
			result = ColorIndex.Option7;
			break;
		case 8:
			result = ColorIndex.Option8;
			break;
		case 9:
			result = ColorIndex.Option11;
			break;
		case 10:
			result = ColorIndex.Option12;
			break;
		case 11:
			result = ColorIndex.Option13;
			break;
		case 12:
			result = ColorIndex.Option14;
			break;
		case 13:
			result = ColorIndex.Option15;
			break;
		case 14:
			result = ColorIndex.Option16;
			break;
		case 15:
			result = ColorIndex.Option17;
			break;
		case 16:
			result = ColorIndex.Option18;
			break;
		case 17:
			result = ColorIndex.Option19;
			break;
		case 18:
			result = ColorIndex.Option20;
			break;
		case 19:
			result = ColorIndex.Option21;
			break;
		case 20:
			result = ColorIndex.Option22;
			break;
		case 21:
			result = ColorIndex.Option23;
			break;
		case 22:
			result = ColorIndex.Option24;
			break;
		case 23:
			result = ColorIndex.Option25;
			break;
		case 24:
			result = ColorIndex.Option26;
			break;
		case 25:
			result = ColorIndex.Option27;
			break;
		case 26:
			result = ColorIndex.Option28;
			break;
		case 27:
			result = ColorIndex.Option29;
			break;
		}
		return result;
	}

	/// <summary>
	/// Codes 0 to 37 follow the case order, which puts "pct-5" at 16, after "pct-45". Bytes above
	/// 37 format as "clear".
	/// </summary>
	internal static string FormatPresetPattern(byte value)
	{
		string result;
		switch (value)
		{
		default:
			result = "clear";
			break;
		case 0:
			result = "clear";
			break;
		case 1:
			result = "nil";
			break;
		case 2:
			result = "diag-cross";
			break;
		case 3:
			result = "diag-stripe";
			break;
		case 4:
			result = "horz-cross";
			break;
		case 5:
			result = "horz-stripe";
			break;
		case 6:
			result = "pct-10";
			break;
		case 7:
			result = "pct-12";
			break;
		case 8:
			result = "pct-15";
			break;
		case 9:
			result = "pct-20";
			break;
		case 10:
			result = "pct-25";
			break;
		case 11:
			result = "pct-30";
			break;
		case 12:
			result = "pct-35";
			break;
		case 13:
			result = "pct-37";
			break;
		case 14:
			result = "pct-40";
			break;
		case 15:
			result = "pct-45";
			break;
		case 16:
			result = "pct-5";
			break;
		case 17:
			result = "pct-50";
			break;
		case 18:
			result = "pct-55";
			break;
		case 19:
			result = "pct-60";
			break;
		case 20:
			result = "pct-62";
			break;
		case 21:
			result = "pct-65";
			break;
		case 22:
			result = "pct-70";
			break;
		case 23:
			result = "pct-75";
			break;
		case 24:
			result = "pct-80";
			break;
		case 25:
			result = "pct-85";
			break;
		case 26:
			result = "pct-87";
			break;
		case 27:
			result = "pct-90";
			break;
		case 28:
			result = "pct-95";
			break;
		case 29:
			result = "reverse-diag-stripe";
			break;
		case 30:
			result = "solid";
			break;
		case 31:
			result = "thin-diag-cross";
			break;
		case 32:
			result = "thin-diag-stripe";
			break;
		case 33:
			result = "thin-horz-cross";
			break;
		case 34:
			result = "thin-horz-stripe";
			break;
		case 35:
			result = "thin-reverse-diag-stripe";
			break;
		case 36:
			result = "thin-vert-stripe";
			break;
		case 37:
			result = "vert-stripe";
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of FormatPresetPattern. Unknown text gives 0 ("clear").
	/// </summary>
	internal static byte ParsePresetPattern(string value)
	{
		byte result;
		switch (value)
		{
		case "clear":
			result = 0;
			break;
		case "nil":
			result = 1;
			break;
		case "diag-cross":
			result = 2;
			break;
		case "diag-stripe":
			result = 3;
			break;
		case "horz-cross":
			result = 4;
			break;
		case "horz-stripe":
			result = 5;
			break;
		case "pct-10":
			result = 6;
			break;
		case "pct-12":
			result = 7;
			break;
		case "pct-15":
			result = 8;
			break;
		case "pct-20":
			result = 9;
			break;
		case "pct-25":
			result = 10;
			break;
		case "pct-30":
			result = 11;
			break;
		case "pct-35":
			result = 12;
			break;
		case "pct-37":
			result = 13;
			break;
		case "pct-40":
			result = 14;
			break;
		case "pct-45":
			result = 15;
			break;
		case "pct-5":
			result = 16;
			break;
		case "pct-50":
			result = 17;
			break;
		case "pct-55":
			result = 18;
			break;
		case "pct-60":
			result = 19;
			break;
		case "pct-62":
			result = 20;
			break;
		case "pct-65":
			result = 21;
			break;
		case "pct-70":
			result = 22;
			break;
		case "pct-75":
			result = 23;
			break;
		case "pct-80":
			result = 24;
			break;
		case "pct-85":
			result = 25;
			break;
		case "pct-87":
			result = 26;
			break;
		case "pct-90":
			result = 27;
			break;
		case "pct-95":
			result = 28;
			break;
		case "reverse-diag-stripe":
			result = 29;
			break;
		case "solid":
			result = 30;
			break;
		case "thin-diag-cross":
			result = 31;
			break;
		case "thin-diag-stripe":
			result = 32;
			break;
		case "thin-horz-cross":
			result = 33;
			break;
		case "thin-horz-stripe":
			result = 34;
			break;
		case "thin-reverse-diag-stripe":
			result = 35;
			break;
		case "thin-vert-stripe":
			result = 36;
			break;
		case "vert-stripe":
			result = 37;
			break;
		default:
			result = 0;
			break;
		}
		return result;
	}

	/// <summary>
	/// Empty public constructor. All converters are static, so no instance is needed to call them.
	/// </summary>
	public OfficeValueConverters()
	{
	}

	/// <summary>
	/// These are static fields, not const or readonly, so code anywhere in the assembly can change
	/// them at run time, and every later reader sees the new value.
	/// </summary>
	internal static byte PrimaryByteLimit = 250;

	internal static byte SecondaryByteLimit = 251;

	/// <summary>
	/// Equals 20 twips per point times about 2.8346 points per millimetre, so 10 mm is about 566.93
	/// twips.
	/// </summary>
	internal static float TwipsPerMillimetre = 56.692913f;

	/// <summary>
	/// Millimetres in one point: 25.4 / 72 is about 0.35277778, so 72 points times this factor give
	/// 25.4.
	/// </summary>
	internal static float MillimetresPerPoint = 0.35277778f;

	/// <summary>
	/// Static initializers run in textual order, so this reads MillimetresPerPoint after it is set
	/// and gets about 2.8346457. Placed above that field, it would divide by 0 and become positive
	/// infinity. It is computed once and does not follow later changes to MillimetresPerPoint.
	/// </summary>
	internal static float PointsPerMillimetre = 1f / OfficeValueConverters.MillimetresPerPoint;

	internal static float TwipsPerPoint = 20f;

	/// <summary>
	/// Relies on TwipsPerPoint being initialized first, for the same ordering reason. The result is
	/// 0.05, so 240 twips times this factor give 12 points.
	/// </summary>
	internal static float PointsPerTwip = 1f / OfficeValueConverters.TwipsPerPoint;

	/// <summary>
	/// Multiplying a fraction by this value gives a percentage, so 0.25 becomes 25.
	/// </summary>
	internal static float PercentageScale = 100f;

	/// <summary>
	/// Number of angle units in a full turn, so 9000 units make a quarter of it.
	/// </summary>
	internal static double HundredthsOfDegreesPerTurn = 36000.0;

	/// <summary>
	/// Computed once from the field above, after that field is initialized, and equals about
	/// 0.0000277778, so 9000 units times this factor give 0.25 of a turn. Because neither field is
	/// readonly, a later change to HundredthsOfDegreesPerTurn does not update this derived value.
	/// </summary>
	internal static double TurnFractionPerAngleUnit = 1.0 / OfficeValueConverters.HundredthsOfDegreesPerTurn;
}
