/*
 * Translates between the public gradient, texture, pattern, path-fill and path-segment
 * enumerations and their internal counterparts, with one static switch method per direction. Four
 * pairs run both ways (presets, patterns, path fill modes, path segments), and textures map only
 * toward the internal kind. Each method starts from a fallback value and replaces it in the
 * matching case, so an input with no case returns the fallback rather than throwing. The methods
 * share no state and need no call order; on every listed value each pair is an exact inverse,
 * which lets a value survive a public-to-internal-to-public round trip.
 */
using MellaRio;

internal partial class ChartEnumMapper
{
	/// <summary>
	/// Maps a public texture choice to the internal texture kind through 24 explicit cases covering
	/// const_0 through const_23. The case order follows the public names and not the internal
	/// numbering, so the internal value cannot be computed from the public one by an offset. For
	/// example, Papyrus goes to const_13, while BlueTissuePaper goes to const_0.
	/// </summary>
	internal static GradientTextureKind ToTextureKind(GradientTextureType textureType)
	{
		// const_24 lies just past the 24 mapped internal values and is what any public texture
		// without a case below returns, including values cast from integers outside the
		// enumeration.
		GradientTextureKind result = GradientTextureKind.const_24;
		// Cases assign and break rather than return, so every path reaches the single return at
		// the end with either a matched value or the const_24 fallback.
		switch (textureType)
		{
		case GradientTextureType.Papyrus:
			result = GradientTextureKind.const_13;
			break;
		case GradientTextureType.Canvas:
			result = GradientTextureKind.const_3;
			break;
		case GradientTextureType.Denim:
			result = GradientTextureKind.const_5;
			break;
		case GradientTextureType.WovenMat:
			result = GradientTextureKind.const_23;
			break;
		case GradientTextureType.WaterDroplets:
			result = GradientTextureKind.const_21;
			break;
		case GradientTextureType.PaperBag:
			result = GradientTextureKind.const_12;
			break;
		case GradientTextureType.FishFossil:
			result = GradientTextureKind.const_6;
			break;
		case GradientTextureType.Sand:
			result = GradientTextureKind.const_18;
			break;
		case GradientTextureType.GreenMarble:
			result = GradientTextureKind.const_8;
			break;
		case GradientTextureType.WhiteMarble:
			result = GradientTextureKind.const_22;
			break;
		case GradientTextureType.BrownMarble:
			result = GradientTextureKind.const_2;
			break;
		case GradientTextureType.Granite:
			result = GradientTextureKind.const_7;
			break;
		case GradientTextureType.Newsprint:
			result = GradientTextureKind.const_10;
			break;
		case GradientTextureType.Recycled_Paper:
			result = GradientTextureKind.const_17;
			break;
		case GradientTextureType.Parchment:
			result = GradientTextureKind.const_14;
			break;
		case GradientTextureType.Stationery:
			result = GradientTextureKind.const_19;
			break;
		case GradientTextureType.BlueTissuePaper:
			result = GradientTextureKind.const_0;
			break;
		case GradientTextureType.PinkTissuePaper:
			result = GradientTextureKind.const_15;
			break;
		case GradientTextureType.PurpleMesh:
			result = GradientTextureKind.const_16;
			break;
		case GradientTextureType.Bouquet:
			result = GradientTextureKind.const_1;
			break;
		case GradientTextureType.Cork:
			result = GradientTextureKind.const_4;
			break;
		case GradientTextureType.Walnut:
			result = GradientTextureKind.const_20;
			break;
		case GradientTextureType.Oak:
			result = GradientTextureKind.const_11;
			break;
		case GradientTextureType.MediumWood:
			result = GradientTextureKind.const_9;
			break;
		}
		// No reverse method sits beside this one in this class, so a texture converted here cannot
		// be turned back into the public type by this file's code.
		return result;
	}

	/// <summary>
	/// Maps an internal preset kind to the public gradient preset. The 24 cases const_0 to const_23
	/// follow the alphabetical order of the public names: const_0 is GradBrass, const_1 is
	/// GradCalmWater, and so on up to const_23, which is GradWheat. ToPresetKind below undoes this
	/// mapping case by case.
	/// </summary>
	internal static GradientPresetType ToPublicPreset(PresetKind presetKind)
	{
		// Any preset kind without a case, such as const_24, leaves this initial GradBrass in
		// place. const_24 is the fallback ToPresetKind returns, so it comes back as GradBrass, the
		// same result as const_0.
		GradientPresetType result = GradientPresetType.GradBrass;
		switch (presetKind)
		{
		// This case writes the same value the initializer already holds. Removing it would not
		// change any result, because the fallback covers const_0 anyway.
		case PresetKind.const_0:
			result = GradientPresetType.GradBrass;
			break;
		case PresetKind.const_1:
			result = GradientPresetType.GradCalmWater;
			break;
		case PresetKind.const_2:
			result = GradientPresetType.GradChrome;
			break;
		case PresetKind.const_3:
			result = GradientPresetType.GradChrome2;
			break;
		case PresetKind.const_4:
			result = GradientPresetType.GradDaybreak;
			break;
		case PresetKind.const_5:
			result = GradientPresetType.GradDesert;
			break;
		case PresetKind.const_6:
			result = GradientPresetType.GradEarlySunset;
			break;
		case PresetKind.const_7:
			result = GradientPresetType.GradFire;
			break;
		case PresetKind.const_8:
			result = GradientPresetType.GradFog;
			break;
		case PresetKind.const_9:
			result = GradientPresetType.GradGold;
			break;
		case PresetKind.const_10:
			result = GradientPresetType.GradGold2;
			break;
		case PresetKind.const_11:
			result = GradientPresetType.GradHorizon;
			break;
		case PresetKind.const_12:
			result = GradientPresetType.GradLateSunset;
			break;
		case PresetKind.const_13:
			result = GradientPresetType.GradMahogany;
			break;
		case PresetKind.const_14:
			result = GradientPresetType.GradMoss;
			break;
		case PresetKind.const_15:
			result = GradientPresetType.GradNightfall;
			break;
		case PresetKind.const_16:
			result = GradientPresetType.GradOcean;
			break;
		case PresetKind.const_17:
			result = GradientPresetType.GradParchment;
			break;
		case PresetKind.const_18:
			result = GradientPresetType.GradPeacock;
			break;
		case PresetKind.const_19:
			result = GradientPresetType.GradRainbow;
			break;
		case PresetKind.const_20:
			result = GradientPresetType.GradRainbow2;
			break;
		case PresetKind.const_21:
			result = GradientPresetType.GradSapphire;
			break;
		case PresetKind.const_22:
			result = GradientPresetType.GradSilver;
			break;
		case PresetKind.const_23:
			result = GradientPresetType.GradWheat;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPublicPreset. The cases are listed in a different order from the forward
	/// method, but each pair matches. For example, GradEarlySunset goes to const_6 here, and
	/// const_6 goes back to GradEarlySunset there. When adding a preset, update both switches
	/// together, or the round trip breaks.
	/// </summary>
	internal static PresetKind ToPresetKind(GradientPresetType presetType)
	{
		// A public preset with no case yields const_24, one past the 24 mapped kinds.
		// ToPublicPreset has no case for it and turns it into GradBrass.
		PresetKind result = PresetKind.const_24;
		switch (presetType)
		{
		case GradientPresetType.GradEarlySunset:
			result = PresetKind.const_6;
			break;
		case GradientPresetType.GradLateSunset:
			result = PresetKind.const_12;
			break;
		case GradientPresetType.GradNightfall:
			result = PresetKind.const_15;
			break;
		case GradientPresetType.GradDaybreak:
			result = PresetKind.const_4;
			break;
		case GradientPresetType.GradHorizon:
			result = PresetKind.const_11;
			break;
		case GradientPresetType.GradDesert:
			result = PresetKind.const_5;
			break;
		case GradientPresetType.GradOcean:
			result = PresetKind.const_16;
			break;
		case GradientPresetType.GradCalmWater:
			result = PresetKind.const_1;
			break;
		case GradientPresetType.GradFire:
			result = PresetKind.const_7;
			break;
		case GradientPresetType.GradFog:
			result = PresetKind.const_8;
			break;
		case GradientPresetType.GradMoss:
			result = PresetKind.const_14;
			break;
		case GradientPresetType.GradPeacock:
			result = PresetKind.const_18;
			break;
		case GradientPresetType.GradWheat:
			result = PresetKind.const_23;
			break;
		case GradientPresetType.GradParchment:
			result = PresetKind.const_17;
			break;
		case GradientPresetType.GradMahogany:
			result = PresetKind.const_13;
			break;
		case GradientPresetType.GradRainbow:
			result = PresetKind.const_19;
			break;
		case GradientPresetType.GradRainbow2:
			result = PresetKind.const_20;
			break;
		case GradientPresetType.GradGold:
			result = PresetKind.const_9;
			break;
		case GradientPresetType.GradGold2:
			result = PresetKind.const_10;
			break;
		case GradientPresetType.GradBrass:
			result = PresetKind.const_0;
			break;
		case GradientPresetType.GradChrome:
			result = PresetKind.const_2;
			break;
		case GradientPresetType.GradChrome2:
			result = PresetKind.const_3;
			break;
		case GradientPresetType.GradSilver:
			result = PresetKind.const_22;
			break;
		case GradientPresetType.GradSapphire:
			result = PresetKind.const_21;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps an internal pattern kind to the public pattern type. It covers const_2 through const_49
	/// explicitly and sends everything else to PatMixed through the default branch. ToPatternKind
	/// below is its inverse on those 48 values.
	/// </summary>
	internal static GradientPatternType ToPublicPattern(PatternKind patternKind)
	{
		GradientPatternType result = GradientPatternType.Pat10Percent;
		switch (patternKind)
		{
		// Any pattern kind without a case lands here, including const_0, const_1 and the const_50
		// fallback from ToPatternKind. PatMixed in turn has no case in ToPatternKind, so PatMixed
		// becomes const_50 and then comes back as PatMixed.
		default:
			result = GradientPatternType.PatMixed;
			break;
		case PatternKind.const_2:
			result = GradientPatternType.Pat5Percent;
			break;
		case PatternKind.const_3:
			result = GradientPatternType.Pat10Percent;
			break;
		case PatternKind.const_4:
			result = GradientPatternType.Pat20Percent;
			break;
		case PatternKind.const_5:
			result = GradientPatternType.Pat30Percent;
			break;
		case PatternKind.const_6:
			result = GradientPatternType.Pat40Percent;
			break;
		case PatternKind.const_7:
			result = GradientPatternType.Pat50Percent;
			break;
		case PatternKind.const_8:
			result = GradientPatternType.Pat60Percent;
			break;
		case PatternKind.const_9:
			result = GradientPatternType.Pat70Percent;
			break;
		case PatternKind.const_10:
			result = GradientPatternType.Pat75Percent;
			break;
		case PatternKind.const_11:
			result = GradientPatternType.Pat80Percent;
			break;
		case PatternKind.const_12:
			result = GradientPatternType.Pat90Percent;
			break;
		// The percentage patterns run in internal order const_2 to const_12 for 5% through 90%,
		// skipping 25%. The 25% pattern sits apart at const_13. Because of this gap, a percentage
		// cannot be derived from its kind by position. For example, Pat25Percent goes to const_13,
		// and const_13 goes back to Pat25Percent.
		case PatternKind.const_13:
			result = GradientPatternType.Pat25Percent;
			break;
		case PatternKind.const_14:
			result = GradientPatternType.PatLightDownwardDiagonal;
			break;
		case PatternKind.const_15:
			result = GradientPatternType.PatLightUpwardDiagonal;
			break;
		case PatternKind.const_16:
			result = GradientPatternType.PatDarkDownwardDiagonal;
			break;
		case PatternKind.const_17:
			result = GradientPatternType.PatDarkUpwardDiagonal;
			break;
		case PatternKind.const_18:
			result = GradientPatternType.PatWideDownwardDiagonal;
			break;
		case PatternKind.const_19:
			result = GradientPatternType.PatWideUpwardDiagonal;
			break;
		case PatternKind.const_20:
			result = GradientPatternType.PatLightVertical;
			break;
		case PatternKind.const_21:
			result = GradientPatternType.PatLightHorizontal;
			break;
		case PatternKind.const_22:
			result = GradientPatternType.PatNarrowVertical;
			break;
		case PatternKind.const_23:
			result = GradientPatternType.PatNarrowHorizontal;
			break;
		case PatternKind.const_24:
			result = GradientPatternType.PatDarkVertical;
			break;
		case PatternKind.const_25:
			result = GradientPatternType.PatDarkHorizontal;
			break;
		case PatternKind.const_26:
			result = GradientPatternType.PatDashedDownwardDiagonal;
			break;
		case PatternKind.const_27:
			result = GradientPatternType.PatDashedUpwardDiagonal;
			break;
		case PatternKind.const_28:
			result = GradientPatternType.PatDashedVertical;
			break;
		case PatternKind.const_29:
			result = GradientPatternType.PatDashedHorizontal;
			break;
		case PatternKind.const_30:
			result = GradientPatternType.PatSmallConfetti;
			break;
		case PatternKind.const_31:
			result = GradientPatternType.PatLargeConfetti;
			break;
		case PatternKind.const_32:
			result = GradientPatternType.PatZigZag;
			break;
		case PatternKind.const_33:
			result = GradientPatternType.PatWave;
			break;
		case PatternKind.const_34:
			result = GradientPatternType.PatDiagonalBrick;
			break;
		case PatternKind.const_35:
			result = GradientPatternType.PatHorizontalBrick;
			break;
		case PatternKind.const_36:
			result = GradientPatternType.PatWeave;
			break;
		case PatternKind.const_37:
			result = GradientPatternType.PatPlaid;
			break;
		case PatternKind.const_38:
			result = GradientPatternType.PatDivot;
			break;
		case PatternKind.const_39:
			result = GradientPatternType.PatDottedGrid;
			break;
		case PatternKind.const_40:
			result = GradientPatternType.PatDottedDiamond;
			break;
		case PatternKind.const_41:
			result = GradientPatternType.PatShingle;
			break;
		case PatternKind.const_42:
			result = GradientPatternType.PatTrellis;
			break;
		case PatternKind.const_43:
			result = GradientPatternType.PatSphere;
			break;
		case PatternKind.const_44:
			result = GradientPatternType.PatSmallGrid;
			break;
		case PatternKind.const_45:
			result = GradientPatternType.PatLargeGrid;
			break;
		case PatternKind.const_46:
			result = GradientPatternType.PatSmallCheckerBoard;
			break;
		case PatternKind.const_47:
			result = GradientPatternType.PatLargeCheckerBoard;
			break;
		case PatternKind.const_48:
			result = GradientPatternType.PatOutlinedDiamond;
			break;
		case PatternKind.const_49:
			result = GradientPatternType.PatSolidDiamond;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPublicPattern over the same 48 pattern pairs, listed in a different order. A
	/// pattern added to the public type must get a case in both methods, or it falls back to
	/// const_50 here and to PatMixed on the way back.
	/// </summary>
	internal static PatternKind ToPatternKind(GradientPatternType patternType)
	{
		// const_50 lies past the last mapped kind, const_49, and is returned for PatMixed and for
		// any other public pattern without a case.
		PatternKind result = PatternKind.const_50;
		switch (patternType)
		{
		case GradientPatternType.Pat5Percent:
			result = PatternKind.const_2;
			break;
		case GradientPatternType.Pat10Percent:
			result = PatternKind.const_3;
			break;
		case GradientPatternType.Pat20Percent:
			result = PatternKind.const_4;
			break;
		// This case breaks the otherwise ascending run from Pat20Percent at const_4 to
		// Pat30Percent at const_5. The matching forward case is const_13.
		case GradientPatternType.Pat25Percent:
			result = PatternKind.const_13;
			break;
		case GradientPatternType.Pat30Percent:
			result = PatternKind.const_5;
			break;
		case GradientPatternType.Pat40Percent:
			result = PatternKind.const_6;
			break;
		case GradientPatternType.Pat50Percent:
			result = PatternKind.const_7;
			break;
		case GradientPatternType.Pat60Percent:
			result = PatternKind.const_8;
			break;
		case GradientPatternType.Pat70Percent:
			result = PatternKind.const_9;
			break;
		case GradientPatternType.Pat75Percent:
			result = PatternKind.const_10;
			break;
		case GradientPatternType.Pat80Percent:
			result = PatternKind.const_11;
			break;
		case GradientPatternType.Pat90Percent:
			result = PatternKind.const_12;
			break;
		case GradientPatternType.PatDarkHorizontal:
			result = PatternKind.const_25;
			break;
		case GradientPatternType.PatDarkVertical:
			result = PatternKind.const_24;
			break;
		case GradientPatternType.PatDarkDownwardDiagonal:
			result = PatternKind.const_16;
			break;
		case GradientPatternType.PatDarkUpwardDiagonal:
			result = PatternKind.const_17;
			break;
		case GradientPatternType.PatSmallCheckerBoard:
			result = PatternKind.const_46;
			break;
		case GradientPatternType.PatTrellis:
			result = PatternKind.const_42;
			break;
		case GradientPatternType.PatLightHorizontal:
			result = PatternKind.const_21;
			break;
		case GradientPatternType.PatLightVertical:
			result = PatternKind.const_20;
			break;
		case GradientPatternType.PatLightDownwardDiagonal:
			result = PatternKind.const_14;
			break;
		case GradientPatternType.PatLightUpwardDiagonal:
			result = PatternKind.const_15;
			break;
		case GradientPatternType.PatSmallGrid:
			result = PatternKind.const_44;
			break;
		case GradientPatternType.PatDottedDiamond:
			result = PatternKind.const_40;
			break;
		case GradientPatternType.PatWideDownwardDiagonal:
			result = PatternKind.const_18;
			break;
		case GradientPatternType.PatWideUpwardDiagonal:
			result = PatternKind.const_19;
			break;
		case GradientPatternType.PatDashedUpwardDiagonal:
			result = PatternKind.const_27;
			break;
		case GradientPatternType.PatDashedDownwardDiagonal:
			result = PatternKind.const_26;
			break;
		case GradientPatternType.PatNarrowVertical:
			result = PatternKind.const_22;
			break;
		case GradientPatternType.PatNarrowHorizontal:
			result = PatternKind.const_23;
			break;
		case GradientPatternType.PatDashedVertical:
			result = PatternKind.const_28;
			break;
		case GradientPatternType.PatDashedHorizontal:
			result = PatternKind.const_29;
			break;
		case GradientPatternType.PatLargeConfetti:
			result = PatternKind.const_31;
			break;
		case GradientPatternType.PatLargeGrid:
			result = PatternKind.const_45;
			break;
		case GradientPatternType.PatHorizontalBrick:
			result = PatternKind.const_35;
			break;
		case GradientPatternType.PatLargeCheckerBoard:
			result = PatternKind.const_47;
			break;
		case GradientPatternType.PatSmallConfetti:
			result = PatternKind.const_30;
			break;
		case GradientPatternType.PatZigZag:
			result = PatternKind.const_32;
			break;
		case GradientPatternType.PatSolidDiamond:
			result = PatternKind.const_49;
			break;
		case GradientPatternType.PatDiagonalBrick:
			result = PatternKind.const_34;
			break;
		case GradientPatternType.PatOutlinedDiamond:
			result = PatternKind.const_48;
			break;
		case GradientPatternType.PatPlaid:
			result = PatternKind.const_37;
			break;
		case GradientPatternType.PatSphere:
			result = PatternKind.const_43;
			break;
		case GradientPatternType.PatWeave:
			result = PatternKind.const_36;
			break;
		case GradientPatternType.PatDottedGrid:
			result = PatternKind.const_39;
			break;
		case GradientPatternType.PatDivot:
			result = PatternKind.const_38;
			break;
		case GradientPatternType.PatShingle:
			result = PatternKind.const_41;
			break;
		case GradientPatternType.PatWave:
			result = PatternKind.const_33;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps the internal fill kind to the public path fill mode. Code0 to Code5 map one-to-one onto
	/// Darken, DarkenLess, Lighten, LightenLess, None and Norm in that order.
	/// </summary>
	internal static PathFillMode ToPublicPathFillMode(CursorShape2 fillKind)
	{
		// Starting from None means an unknown fill kind reads as no fill adjustment, the same
		// result as Code4.
		PathFillMode result = PathFillMode.None;
		switch (fillKind)
		{
		case CursorShape2.Code0:
			result = PathFillMode.Darken;
			break;
		case CursorShape2.Code1:
			result = PathFillMode.DarkenLess;
			break;
		case CursorShape2.Code2:
			result = PathFillMode.Lighten;
			break;
		case CursorShape2.Code3:
			result = PathFillMode.LightenLess;
			break;
		case CursorShape2.Code4:
			// This case repeats the initializer's value, so Code4 and any unmatched code both
			// produce None.
			result = PathFillMode.None;
			break;
		case CursorShape2.Code5:
			result = PathFillMode.Norm;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPublicPathFillMode. The six modes go back to Code0 through Code5, and any other
	/// value falls back to Code4. The fallbacks of the two methods correspond, so an unknown mode
	/// comes back as None after a round trip.
	/// </summary>
	internal static CursorShape2 ToPathFillKind(PathFillMode pathFillMode)
	{
		CursorShape2 result = CursorShape2.Code4;
		switch (pathFillMode)
		{
		case PathFillMode.Darken:
			result = CursorShape2.Code0;
			break;
		case PathFillMode.DarkenLess:
			result = CursorShape2.Code1;
			break;
		case PathFillMode.Lighten:
			result = CursorShape2.Code2;
			break;
		case PathFillMode.LightenLess:
			result = CursorShape2.Code3;
			break;
		case PathFillMode.None:
			result = CursorShape2.Code4;
			break;
		case PathFillMode.Norm:
			result = CursorShape2.Code5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps an internal path segment kind to the public path command. const_0 to const_6 become
	/// LineTo, CurveTo, MoveTo, Close, End, Escape and ArcTo. ToPathSegmentKind reverses this
	/// exactly.
	/// </summary>
	internal static MsoPathType ToPublicPathType(PathSegmentKind segmentKind)
	{
		// Unknown is returned for any segment kind without a case, including the const_7 fallback
		// produced by ToPathSegmentKind.
		MsoPathType result = MsoPathType.Unknown;
		switch (segmentKind)
		{
		case PathSegmentKind.const_0:
			result = MsoPathType.MsopathLineTo;
			break;
		case PathSegmentKind.const_1:
			result = MsoPathType.MsopathCurveTo;
			break;
		case PathSegmentKind.const_2:
			result = MsoPathType.MsopathMoveTo;
			break;
		case PathSegmentKind.const_3:
			result = MsoPathType.MsopathClose;
			break;
		case PathSegmentKind.const_4:
			result = MsoPathType.MsopathEnd;
			break;
		case PathSegmentKind.const_5:
			result = MsoPathType.MsopathEscape;
			break;
		case PathSegmentKind.const_6:
			result = MsoPathType.MsopathArcTo;
			break;
		}
		return result;
	}

	/// <summary>
	/// Inverse of ToPublicPathType. It maps the seven path commands back onto const_0 to const_6,
	/// so MsopathArcTo becomes const_6 and returns as MsopathArcTo.
	/// </summary>
	internal static PathSegmentKind ToPathSegmentKind(MsoPathType pathType)
	{
		// const_7, one past the seven mapped kinds, is returned for MsoPathType.Unknown and any
		// other unmatched command. ToPublicPathType turns it back into Unknown, so unmatched
		// values stay unmatched in both directions.
		PathSegmentKind result = PathSegmentKind.const_7;
		switch (pathType)
		{
		case MsoPathType.MsopathLineTo:
			result = PathSegmentKind.const_0;
			break;
		case MsoPathType.MsopathCurveTo:
			result = PathSegmentKind.const_1;
			break;
		case MsoPathType.MsopathMoveTo:
			result = PathSegmentKind.const_2;
			break;
		case MsoPathType.MsopathClose:
			result = PathSegmentKind.const_3;
			break;
		case MsoPathType.MsopathEnd:
			result = PathSegmentKind.const_4;
			break;
		case MsoPathType.MsopathEscape:
			result = PathSegmentKind.const_5;
			break;
		case MsoPathType.MsopathArcTo:
			result = PathSegmentKind.const_6;
			break;
		}
		return result;
	}
}
