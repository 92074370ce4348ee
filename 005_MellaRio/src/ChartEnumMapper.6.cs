internal partial class ChartEnumMapper
{
	/// <summary>
	/// Maps an error bar direction code to an include type by a fixed table: const_0 gives Both,
	/// const_1 Minus, const_2 None and const_3 Plus. It reads no state, so it can be called at any
	/// time. ConvertFromErrorBarInclude reverses each of these four pairs exactly.
	/// </summary>
	internal static MellaRio.ErrorBarIncludeType ConvertToErrorBarInclude(ErrorBarDirection direction)
	{
		// The switch has no default label, so any direction outside the four cases keeps this
		// starting value and comes back as None. That includes an integer cast into the enum. It
		// is the same result const_2 gives.
		MellaRio.ErrorBarIncludeType result = MellaRio.ErrorBarIncludeType.None;
		switch (direction)
		{
		case ErrorBarDirection.const_0:
			result = MellaRio.ErrorBarIncludeType.Both;
			break;
		case ErrorBarDirection.const_1:
			result = MellaRio.ErrorBarIncludeType.Minus;
			break;
		case ErrorBarDirection.const_2:
			result = MellaRio.ErrorBarIncludeType.None;
			break;
		case ErrorBarDirection.const_3:
			result = MellaRio.ErrorBarIncludeType.Plus;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToErrorBarInclude: None gives const_2, Both const_0, Plus const_3 and Minus
	/// const_1. Passing the result back through ConvertToErrorBarInclude returns the original
	/// include type for each of these four values. For example, Plus goes to const_3 and back to
	/// Plus.
	/// </summary>
	internal static ErrorBarDirection ConvertFromErrorBarInclude(MellaRio.ErrorBarIncludeType includeType)
	{
		// The switch has no default label, so include types not listed below keep this value and
		// come back as const_2. The forward method turns const_2 into None.
		ErrorBarDirection result = ErrorBarDirection.const_2;
		switch (includeType)
		{
		case MellaRio.ErrorBarIncludeType.None:
			result = ErrorBarDirection.const_2;
			break;
		case MellaRio.ErrorBarIncludeType.Both:
			result = ErrorBarDirection.const_0;
			break;
		case MellaRio.ErrorBarIncludeType.Plus:
			result = ErrorBarDirection.const_3;
			break;
		case MellaRio.ErrorBarIncludeType.Minus:
			result = ErrorBarDirection.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Turns a LabelPosition code into a chart background mode: const_0 gives Automatic, const_1
	/// Opaque and const_2 Transparent. ConvertFromChartBackgroundMode maps the three modes back to
	/// the same codes.
	/// </summary>
	internal static MellaRio.ChartBackgroundMode ConvertToChartBackgroundMode(LabelPosition mode)
	{
		// With no default label, any other LabelPosition value keeps this starting Automatic. An
		// unrecognised code therefore reads as the same mode as const_0.
		MellaRio.ChartBackgroundMode result = MellaRio.ChartBackgroundMode.Automatic;
		switch (mode)
		{
		case LabelPosition.const_0:
			result = MellaRio.ChartBackgroundMode.Automatic;
			break;
		case LabelPosition.const_1:
			result = MellaRio.ChartBackgroundMode.Opaque;
			break;
		case LabelPosition.const_2:
			result = MellaRio.ChartBackgroundMode.Transparent;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToChartBackgroundMode. The cases are listed in a different order, but the
	/// pairs are the same: Transparent gives const_2 and Opaque gives const_1. So Opaque goes to
	/// const_1 and back to Opaque.
	/// </summary>
	internal static LabelPosition ConvertFromChartBackgroundMode(MellaRio.ChartBackgroundMode backgroundMode)
	{
		// Background modes not listed below fall back to const_0, which the forward method reads
		// as Automatic.
		LabelPosition result = LabelPosition.const_0;
		switch (backgroundMode)
		{
		case MellaRio.ChartBackgroundMode.Automatic:
			result = LabelPosition.const_0;
			break;
		case MellaRio.ChartBackgroundMode.Transparent:
			result = LabelPosition.const_2;
			break;
		case MellaRio.ChartBackgroundMode.Opaque:
			result = LabelPosition.const_1;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps bevel codes const_0 to const_12 one to one onto None, Angle, ArtDeco, Circle, Convex,
	/// CoolSlant, Cross, Divot, HardEdge, RelaxedInset, Riblet, Slope and SoftRound, in that order.
	/// For example, const_7 gives Divot. ConvertFromBevelType holds the same thirteen pairs in the
	/// other direction.
	/// </summary>
	internal static MellaRio.XLSXChartBevelType ConvertToBevelType(BevelTypeCode bevel)
	{
		MellaRio.XLSXChartBevelType result = MellaRio.XLSXChartBevelType.None;
		switch (bevel)
		{
		// The default label is written first, but C# uses it only when no case matches, so its
		// place does not change any result. Unmatched codes become None, the same as const_0.
		default:
			result = MellaRio.XLSXChartBevelType.None;
			break;
		case BevelTypeCode.const_0:
			result = MellaRio.XLSXChartBevelType.None;
			break;
		case BevelTypeCode.const_1:
			result = MellaRio.XLSXChartBevelType.Angle;
			break;
		case BevelTypeCode.const_2:
			result = MellaRio.XLSXChartBevelType.ArtDeco;
			break;
		case BevelTypeCode.const_3:
			result = MellaRio.XLSXChartBevelType.Circle;
			break;
		case BevelTypeCode.const_4:
			result = MellaRio.XLSXChartBevelType.Convex;
			break;
		case BevelTypeCode.const_5:
			result = MellaRio.XLSXChartBevelType.CoolSlant;
			break;
		case BevelTypeCode.const_6:
			result = MellaRio.XLSXChartBevelType.Cross;
			break;
		case BevelTypeCode.const_7:
			result = MellaRio.XLSXChartBevelType.Divot;
			break;
		case BevelTypeCode.const_8:
			result = MellaRio.XLSXChartBevelType.HardEdge;
			break;
		case BevelTypeCode.const_9:
			result = MellaRio.XLSXChartBevelType.RelaxedInset;
			break;
		case BevelTypeCode.const_10:
			result = MellaRio.XLSXChartBevelType.Riblet;
			break;
		case BevelTypeCode.const_11:
			result = MellaRio.XLSXChartBevelType.Slope;
			break;
		case BevelTypeCode.const_12:
			result = MellaRio.XLSXChartBevelType.SoftRound;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToBevelType over the same thirteen pairs, so a bevel type survives a round
	/// trip. For example, SoftRound goes to const_12 and back to SoftRound.
	/// </summary>
	internal static BevelTypeCode ConvertFromBevelType(MellaRio.XLSXChartBevelType bevelType)
	{
		BevelTypeCode result = BevelTypeCode.const_0;
		switch (bevelType)
		{
		// Bevel types with no case, like None itself, become const_0, so both read back as None
		// through ConvertToBevelType.
		default:
			result = BevelTypeCode.const_0;
			break;
		case MellaRio.XLSXChartBevelType.None:
			result = BevelTypeCode.const_0;
			break;
		case MellaRio.XLSXChartBevelType.Angle:
			result = BevelTypeCode.const_1;
			break;
		case MellaRio.XLSXChartBevelType.ArtDeco:
			result = BevelTypeCode.const_2;
			break;
		case MellaRio.XLSXChartBevelType.Circle:
			result = BevelTypeCode.const_3;
			break;
		case MellaRio.XLSXChartBevelType.Convex:
			result = BevelTypeCode.const_4;
			break;
		case MellaRio.XLSXChartBevelType.CoolSlant:
			result = BevelTypeCode.const_5;
			break;
		case MellaRio.XLSXChartBevelType.Cross:
			result = BevelTypeCode.const_6;
			break;
		case MellaRio.XLSXChartBevelType.Divot:
			result = BevelTypeCode.const_7;
			break;
		case MellaRio.XLSXChartBevelType.HardEdge:
			result = BevelTypeCode.const_8;
			break;
		case MellaRio.XLSXChartBevelType.RelaxedInset:
			result = BevelTypeCode.const_9;
			break;
		case MellaRio.XLSXChartBevelType.Riblet:
			result = BevelTypeCode.const_10;
			break;
		case MellaRio.XLSXChartBevelType.Slope:
			result = BevelTypeCode.const_11;
			break;
		case MellaRio.XLSXChartBevelType.SoftRound:
			result = BevelTypeCode.const_12;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps material codes const_0 to const_14 onto fifteen named materials. const_0 gives Clear,
	/// not None; None comes only from the default, for codes outside that range. For example,
	/// const_5 gives LegacyPlastic and const_13 gives TranslucentPowder.
	/// </summary>
	internal static MellaRio.XLSXChartMaterialType ConvertToMaterialType(MaterialTypeCode material)
	{
		MellaRio.XLSXChartMaterialType result = MellaRio.XLSXChartMaterialType.None;
		switch (material)
		{
		// Any code that matches no case, such as an integer cast beyond const_14, gives None here.
		default:
			result = MellaRio.XLSXChartMaterialType.None;
			break;
		case MaterialTypeCode.const_0:
			result = MellaRio.XLSXChartMaterialType.Clear;
			break;
		case MaterialTypeCode.const_1:
			result = MellaRio.XLSXChartMaterialType.DarkEdge;
			break;
		case MaterialTypeCode.const_2:
			result = MellaRio.XLSXChartMaterialType.Flat;
			break;
		case MaterialTypeCode.const_3:
			result = MellaRio.XLSXChartMaterialType.LegacyMatte;
			break;
		case MaterialTypeCode.const_4:
			result = MellaRio.XLSXChartMaterialType.LegacyMetal;
			break;
		case MaterialTypeCode.const_5:
			result = MellaRio.XLSXChartMaterialType.LegacyPlastic;
			break;
		case MaterialTypeCode.const_6:
			result = MellaRio.XLSXChartMaterialType.LegacyWireframe;
			break;
		case MaterialTypeCode.const_7:
			result = MellaRio.XLSXChartMaterialType.Matte;
			break;
		case MaterialTypeCode.const_8:
			result = MellaRio.XLSXChartMaterialType.Metal;
			break;
		case MaterialTypeCode.const_9:
			result = MellaRio.XLSXChartMaterialType.Plastic;
			break;
		case MaterialTypeCode.const_10:
			result = MellaRio.XLSXChartMaterialType.Powder;
			break;
		case MaterialTypeCode.const_11:
			result = MellaRio.XLSXChartMaterialType.SoftEdge;
			break;
		case MaterialTypeCode.const_12:
			result = MellaRio.XLSXChartMaterialType.SoftMetal;
			break;
		case MaterialTypeCode.const_13:
			result = MellaRio.XLSXChartMaterialType.TranslucentPowder;
			break;
		case MaterialTypeCode.const_14:
			result = MellaRio.XLSXChartMaterialType.WarmMatte;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToMaterialType for the fifteen named materials. The cases are in a different
	/// order, which C# ignores, and each material returns the code the forward method maps to it.
	/// For example, WarmMatte gives const_14, which reads back as WarmMatte.
	/// </summary>
	internal static MaterialTypeCode ConvertFromMaterialType(MellaRio.XLSXChartMaterialType materialType)
	{
		// None has no case of its own, so it reaches the default and gets const_0, the same code
		// as Clear. ConvertToMaterialType turns const_0 into Clear, so a round trip brings None
		// back as Clear.
		MaterialTypeCode result = MaterialTypeCode.const_0;
		switch (materialType)
		{
		case MellaRio.XLSXChartMaterialType.Matte:
			result = MaterialTypeCode.const_7;
			break;
		case MellaRio.XLSXChartMaterialType.WarmMatte:
			result = MaterialTypeCode.const_14;
			break;
		case MellaRio.XLSXChartMaterialType.Plastic:
			result = MaterialTypeCode.const_9;
			break;
		case MellaRio.XLSXChartMaterialType.Metal:
			result = MaterialTypeCode.const_8;
			break;
		case MellaRio.XLSXChartMaterialType.DarkEdge:
			result = MaterialTypeCode.const_1;
			break;
		case MellaRio.XLSXChartMaterialType.SoftEdge:
			result = MaterialTypeCode.const_11;
			break;
		case MellaRio.XLSXChartMaterialType.Flat:
			result = MaterialTypeCode.const_2;
			break;
		// This default label sits between cases but still applies only when no case label matches.
		// The cases after it are reached normally.
		default:
			result = MaterialTypeCode.const_0;
			break;
		case MellaRio.XLSXChartMaterialType.Powder:
			result = MaterialTypeCode.const_10;
			break;
		case MellaRio.XLSXChartMaterialType.TranslucentPowder:
			result = MaterialTypeCode.const_13;
			break;
		case MellaRio.XLSXChartMaterialType.Clear:
			result = MaterialTypeCode.const_0;
			break;
		case MellaRio.XLSXChartMaterialType.SoftMetal:
			result = MaterialTypeCode.const_12;
			break;
		case MellaRio.XLSXChartMaterialType.LegacyMatte:
			result = MaterialTypeCode.const_3;
			break;
		case MellaRio.XLSXChartMaterialType.LegacyMetal:
			result = MaterialTypeCode.const_4;
			break;
		case MellaRio.XLSXChartMaterialType.LegacyPlastic:
			result = MaterialTypeCode.const_5;
			break;
		case MellaRio.XLSXChartMaterialType.LegacyWireframe:
			result = MaterialTypeCode.const_6;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps lighting codes const_0 to const_26 one to one onto twenty-seven lighting types. const_9
	/// to const_20 cover LegacyFlat1 to 4, LegacyHarsh1 to 4 and LegacyNormal1 to 4, in that order.
	/// const_21 to const_26 cover Morning through TwoPoint. For example, const_14 gives
	/// LegacyHarsh2.
	/// </summary>
	internal static MellaRio.XLSXChartLightingType ConvertToLightingType(LightingTypeCode lighting)
	{
		MellaRio.XLSXChartLightingType result = MellaRio.XLSXChartLightingType.Balance;
		switch (lighting)
		{
		// Both the starting value and the default give Balance, the same result as const_0. An
		// unmatched code therefore cannot be told apart from const_0 in the result.
		default:
			result = MellaRio.XLSXChartLightingType.Balance;
			break;
		case LightingTypeCode.const_0:
			result = MellaRio.XLSXChartLightingType.Balance;
			break;
		case LightingTypeCode.const_1:
			result = MellaRio.XLSXChartLightingType.BrightRoom;
			break;
		case LightingTypeCode.const_2:
			result = MellaRio.XLSXChartLightingType.Chilly;
			break;
		case LightingTypeCode.const_3:
			result = MellaRio.XLSXChartLightingType.Contrasting;
			break;
		case LightingTypeCode.const_4:
			result = MellaRio.XLSXChartLightingType.Flat;
			break;
		case LightingTypeCode.const_5:
			result = MellaRio.XLSXChartLightingType.Flood;
			break;
		case LightingTypeCode.const_6:
			result = MellaRio.XLSXChartLightingType.Freezing;
			break;
		case LightingTypeCode.const_7:
			result = MellaRio.XLSXChartLightingType.Glow;
			break;
		case LightingTypeCode.const_8:
			result = MellaRio.XLSXChartLightingType.Harsh;
			break;
		case LightingTypeCode.const_9:
			result = MellaRio.XLSXChartLightingType.LegacyFlat1;
			break;
		case LightingTypeCode.const_10:
			result = MellaRio.XLSXChartLightingType.LegacyFlat2;
			break;
		case LightingTypeCode.const_11:
			result = MellaRio.XLSXChartLightingType.LegacyFlat3;
			break;
		case LightingTypeCode.const_12:
			result = MellaRio.XLSXChartLightingType.LegacyFlat4;
			break;
		case LightingTypeCode.const_13:
			result = MellaRio.XLSXChartLightingType.LegacyHarsh1;
			break;
		case LightingTypeCode.const_14:
			result = MellaRio.XLSXChartLightingType.LegacyHarsh2;
			break;
		case LightingTypeCode.const_15:
			result = MellaRio.XLSXChartLightingType.LegacyHarsh3;
			break;
		case LightingTypeCode.const_16:
			result = MellaRio.XLSXChartLightingType.LegacyHarsh4;
			break;
		case LightingTypeCode.const_17:
			result = MellaRio.XLSXChartLightingType.LegacyNormal1;
			break;
		case LightingTypeCode.const_18:
			result = MellaRio.XLSXChartLightingType.LegacyNormal2;
			break;
		case LightingTypeCode.const_19:
			result = MellaRio.XLSXChartLightingType.LegacyNormal3;
			break;
		case LightingTypeCode.const_20:
			result = MellaRio.XLSXChartLightingType.LegacyNormal4;
			break;
		case LightingTypeCode.const_21:
			result = MellaRio.XLSXChartLightingType.Morning;
			break;
		case LightingTypeCode.const_22:
			result = MellaRio.XLSXChartLightingType.Soft;
			break;
		case LightingTypeCode.const_23:
			result = MellaRio.XLSXChartLightingType.Sunrise;
			break;
		case LightingTypeCode.const_24:
			result = MellaRio.XLSXChartLightingType.SunSet;
			break;
		case LightingTypeCode.const_25:
			result = MellaRio.XLSXChartLightingType.ThreePoint;
			break;
		case LightingTypeCode.const_26:
			result = MellaRio.XLSXChartLightingType.TwoPoint;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToLightingType over the same twenty-seven pairs, with the cases in a
	/// different order. For example, ThreePoint gives const_25, which the forward method turns back
	/// into ThreePoint.
	/// </summary>
	internal static LightingTypeCode ConvertFromLightingType(MellaRio.XLSXChartLightingType lightingType)
	{
		LightingTypeCode result = LightingTypeCode.const_0;
		switch (lightingType)
		{
		// Lighting types without a case become const_0, which reads back as Balance.
		default:
			result = LightingTypeCode.const_0;
			break;
		case MellaRio.XLSXChartLightingType.ThreePoint:
			result = LightingTypeCode.const_25;
			break;
		case MellaRio.XLSXChartLightingType.Balance:
			result = LightingTypeCode.const_0;
			break;
		case MellaRio.XLSXChartLightingType.BrightRoom:
			result = LightingTypeCode.const_1;
			break;
		case MellaRio.XLSXChartLightingType.Chilly:
			result = LightingTypeCode.const_2;
			break;
		case MellaRio.XLSXChartLightingType.Contrasting:
			result = LightingTypeCode.const_3;
			break;
		case MellaRio.XLSXChartLightingType.Flat:
			result = LightingTypeCode.const_4;
			break;
		case MellaRio.XLSXChartLightingType.Flood:
			result = LightingTypeCode.const_5;
			break;
		case MellaRio.XLSXChartLightingType.Freezing:
			result = LightingTypeCode.const_6;
			break;
		case MellaRio.XLSXChartLightingType.Glow:
			result = LightingTypeCode.const_7;
			break;
		case MellaRio.XLSXChartLightingType.Harsh:
			result = LightingTypeCode.const_8;
			break;
		case MellaRio.XLSXChartLightingType.Morning:
			result = LightingTypeCode.const_21;
			break;
		case MellaRio.XLSXChartLightingType.Soft:
			result = LightingTypeCode.const_22;
			break;
		case MellaRio.XLSXChartLightingType.Sunrise:
			result = LightingTypeCode.const_23;
			break;
		case MellaRio.XLSXChartLightingType.SunSet:
			result = LightingTypeCode.const_24;
			break;
		case MellaRio.XLSXChartLightingType.TwoPoint:
			result = LightingTypeCode.const_26;
			break;
		case MellaRio.XLSXChartLightingType.LegacyFlat1:
			result = LightingTypeCode.const_9;
			break;
		case MellaRio.XLSXChartLightingType.LegacyFlat2:
			result = LightingTypeCode.const_10;
			break;
		case MellaRio.XLSXChartLightingType.LegacyFlat3:
			result = LightingTypeCode.const_11;
			break;
		case MellaRio.XLSXChartLightingType.LegacyFlat4:
			result = LightingTypeCode.const_12;
			break;
		case MellaRio.XLSXChartLightingType.LegacyHarsh1:
			result = LightingTypeCode.const_13;
			break;
		case MellaRio.XLSXChartLightingType.LegacyHarsh2:
			result = LightingTypeCode.const_14;
			break;
		case MellaRio.XLSXChartLightingType.LegacyHarsh3:
			result = LightingTypeCode.const_15;
			break;
		case MellaRio.XLSXChartLightingType.LegacyHarsh4:
			result = LightingTypeCode.const_16;
			break;
		case MellaRio.XLSXChartLightingType.LegacyNormal1:
			result = LightingTypeCode.const_17;
			break;
		case MellaRio.XLSXChartLightingType.LegacyNormal2:
			result = LightingTypeCode.const_18;
			break;
		case MellaRio.XLSXChartLightingType.LegacyNormal3:
			result = LightingTypeCode.const_19;
			break;
		case MellaRio.XLSXChartLightingType.LegacyNormal4:
			result = LightingTypeCode.const_20;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps border join codes const_0, const_1 and const_2 to Round, Bevel and Mitter. Every other
	/// code, including const_3, reaches the default and gives None.
	/// </summary>
	internal static MellaRio.XLSXBorderJoinType ConvertToBorderJoinType(BorderJoinCode join)
	{
		MellaRio.XLSXBorderJoinType result = MellaRio.XLSXBorderJoinType.None;
		switch (join)
		{
		default:
			result = MellaRio.XLSXBorderJoinType.None;
			break;
		case BorderJoinCode.const_0:
			result = MellaRio.XLSXBorderJoinType.Round;
			break;
		case BorderJoinCode.const_1:
			result = MellaRio.XLSXBorderJoinType.Bevel;
			break;
		case BorderJoinCode.const_2:
			result = MellaRio.XLSXBorderJoinType.Mitter;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToBorderJoinType: Round, Bevel and Mitter give const_0 to const_2, and None
	/// or any unlisted value gives const_3. The forward method sends const_3 to None through its
	/// default, so None comes back as None after a round trip.
	/// </summary>
	internal static BorderJoinCode ConvertFromBorderJoinType(MellaRio.XLSXBorderJoinType joinType)
	{
		BorderJoinCode result = BorderJoinCode.const_3;
		switch (joinType)
		{
		default:
			result = BorderJoinCode.const_3;
			break;
		case MellaRio.XLSXBorderJoinType.Round:
			result = BorderJoinCode.const_0;
			break;
		case MellaRio.XLSXBorderJoinType.Bevel:
			result = BorderJoinCode.const_1;
			break;
		case MellaRio.XLSXBorderJoinType.Mitter:
			result = BorderJoinCode.const_2;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps TimeUnit4 codes Code0 to Code4 onto the compound line types Single, ThickBetweenThin,
	/// ThinThick, ThickThin and ThinThin, in that order. For example, Code2 gives ThinThick.
	/// </summary>
	internal static MellaRio.CompoundLineType ConvertToCompoundLineType(TimeUnit4 compound)
	{
		MellaRio.CompoundLineType result = MellaRio.CompoundLineType.Single;
		switch (compound)
		{
		// Unmatched codes fall back to Single, the same result as Code0.
		default:
			result = MellaRio.CompoundLineType.Single;
			break;
		case TimeUnit4.Code0:
			result = MellaRio.CompoundLineType.Single;
			break;
		case TimeUnit4.Code1:
			result = MellaRio.CompoundLineType.ThickBetweenThin;
			break;
		case TimeUnit4.Code2:
			result = MellaRio.CompoundLineType.ThinThick;
			break;
		case TimeUnit4.Code3:
			result = MellaRio.CompoundLineType.ThickThin;
			break;
		case TimeUnit4.Code4:
			result = MellaRio.CompoundLineType.ThinThin;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToCompoundLineType over the same five pairs. Line types with no case become
	/// Code0, which reads back as Single.
	/// </summary>
	internal static TimeUnit4 ConvertFromCompoundLineType(MellaRio.CompoundLineType compoundLineType)
	{
		TimeUnit4 result = TimeUnit4.Code0;
		switch (compoundLineType)
		{
		default:
			result = TimeUnit4.Code0;
			break;
		case MellaRio.CompoundLineType.Single:
			result = TimeUnit4.Code0;
			break;
		case MellaRio.CompoundLineType.ThickBetweenThin:
			result = TimeUnit4.Code1;
			break;
		case MellaRio.CompoundLineType.ThinThick:
			result = TimeUnit4.Code2;
			break;
		case MellaRio.CompoundLineType.ThickThin:
			result = TimeUnit4.Code3;
			break;
		case MellaRio.CompoundLineType.ThinThin:
			result = TimeUnit4.Code4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps FillStyleKind codes to line patterns: const_7 gives Solid, const_1 Dash, const_4 Dot,
	/// const_2 DashDot, const_3 DashDotDot, const_0 DarkGray, const_6 MediumGray and const_5
	/// LightGray. The codes do not follow pattern order, so a new pattern must be paired with its
	/// exact code both here and in ConvertFromLinePatternType.
	/// </summary>
	internal static MellaRio.ChartLinePatternType ConvertToLinePatternType(FillStyleKind pattern)
	{
		MellaRio.ChartLinePatternType result = MellaRio.ChartLinePatternType.Solid;
		switch (pattern)
		{
		case FillStyleKind.const_7:
			result = MellaRio.ChartLinePatternType.Solid;
			break;
		case FillStyleKind.const_1:
			result = MellaRio.ChartLinePatternType.Dash;
			break;
		case FillStyleKind.const_4:
			result = MellaRio.ChartLinePatternType.Dot;
			break;
		case FillStyleKind.const_2:
			result = MellaRio.ChartLinePatternType.DashDot;
			break;
		case FillStyleKind.const_3:
			result = MellaRio.ChartLinePatternType.DashDotDot;
			break;
		// Although it sits mid-switch, this default is reached only when no case matches.
		// Unmatched codes give Solid, the same as const_7.
		default:
			result = MellaRio.ChartLinePatternType.Solid;
			break;
		case FillStyleKind.const_0:
			result = MellaRio.ChartLinePatternType.DarkGray;
			break;
		case FillStyleKind.const_6:
			result = MellaRio.ChartLinePatternType.MediumGray;
			break;
		case FillStyleKind.const_5:
			result = MellaRio.ChartLinePatternType.LightGray;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToLinePatternType pair for pair. For example, LightGray gives const_5 and
	/// const_5 gives LightGray. Pattern types with no case fall to the default const_7, which reads
	/// back as Solid.
	/// </summary>
	internal static FillStyleKind ConvertFromLinePatternType(MellaRio.ChartLinePatternType linePatternType)
	{
		FillStyleKind result = FillStyleKind.const_7;
		switch (linePatternType)
		{
		case MellaRio.ChartLinePatternType.Solid:
			result = FillStyleKind.const_7;
			break;
		case MellaRio.ChartLinePatternType.Dash:
			result = FillStyleKind.const_1;
			break;
		case MellaRio.ChartLinePatternType.Dot:
			result = FillStyleKind.const_4;
			break;
		case MellaRio.ChartLinePatternType.DashDot:
			result = FillStyleKind.const_2;
			break;
		case MellaRio.ChartLinePatternType.DashDotDot:
			result = FillStyleKind.const_3;
			break;
		default:
			result = FillStyleKind.const_7;
			break;
		case MellaRio.ChartLinePatternType.DarkGray:
			result = FillStyleKind.const_0;
			break;
		case MellaRio.ChartLinePatternType.MediumGray:
			result = FillStyleKind.const_6;
			break;
		case MellaRio.ChartLinePatternType.LightGray:
			result = FillStyleKind.const_5;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps ShadowEffectCode const_2 to const_10 onto the nine outer offset shadows, from
	/// OffsetDiagonalBottomRight for const_2 to OffsetDiagonalTopLeft for const_10. The same enum
	/// also feeds ConvertToInnerShadowType (const_11 to const_19) and ConvertToPerspectiveType
	/// (const_20 to const_24). The three ranges do not overlap, so a code outside const_2 to
	/// const_10, such as const_15, gives None here.
	/// </summary>
	internal static MellaRio.XLSXChartShadowOuterType ConvertToOuterShadowType(ShadowEffectCode shadow)
	{
		MellaRio.XLSXChartShadowOuterType result = MellaRio.XLSXChartShadowOuterType.None;
		switch (shadow)
		{
		// const_0, const_1 and every inner or perspective code land here and give None.
		default:
			result = MellaRio.XLSXChartShadowOuterType.None;
			break;
		case ShadowEffectCode.const_2:
			result = MellaRio.XLSXChartShadowOuterType.OffsetDiagonalBottomRight;
			break;
		case ShadowEffectCode.const_3:
			result = MellaRio.XLSXChartShadowOuterType.OffsetBottom;
			break;
		case ShadowEffectCode.const_4:
			result = MellaRio.XLSXChartShadowOuterType.OffsetDiagonalBottomLeft;
			break;
		case ShadowEffectCode.const_5:
			result = MellaRio.XLSXChartShadowOuterType.OffsetRight;
			break;
		case ShadowEffectCode.const_6:
			result = MellaRio.XLSXChartShadowOuterType.OffsetCenter;
			break;
		case ShadowEffectCode.const_7:
			result = MellaRio.XLSXChartShadowOuterType.OffsetLeft;
			break;
		case ShadowEffectCode.const_8:
			result = MellaRio.XLSXChartShadowOuterType.OffsetDiagonalTopRight;
			break;
		case ShadowEffectCode.const_9:
			result = MellaRio.XLSXChartShadowOuterType.OffsetTop;
			break;
		case ShadowEffectCode.const_10:
			result = MellaRio.XLSXChartShadowOuterType.OffsetDiagonalTopLeft;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToOuterShadowType over the nine offset types. For example, OffsetRight gives
	/// const_5 and const_5 reads back as OffsetRight. None and unlisted values give const_0, which
	/// each of the three shadow To methods here turns into None.
	/// </summary>
	internal static ShadowEffectCode ConvertFromOuterShadowType(MellaRio.XLSXChartShadowOuterType outerType)
	{
		ShadowEffectCode result = ShadowEffectCode.const_0;
		switch (outerType)
		{
		default:
			result = ShadowEffectCode.const_0;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetRight:
			result = ShadowEffectCode.const_5;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetDiagonalBottomRight:
			result = ShadowEffectCode.const_2;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetBottom:
			result = ShadowEffectCode.const_3;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetDiagonalTopLeft:
			result = ShadowEffectCode.const_10;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetCenter:
			result = ShadowEffectCode.const_6;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetTop:
			result = ShadowEffectCode.const_9;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetLeft:
			result = ShadowEffectCode.const_7;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetDiagonalTopRight:
			result = ShadowEffectCode.const_8;
			break;
		case MellaRio.XLSXChartShadowOuterType.OffsetDiagonalBottomLeft:
			result = ShadowEffectCode.const_4;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps ShadowEffectCode const_11 to const_19 onto the nine inside shadows. They run from
	/// InsideDiagonalTopLeft through InsideTop, InsideDiagonalTopRight, InsideLeft, InsideCenter,
	/// InsideRight, InsideDiagonalBottomLeft and InsideBottom to InsideDiagonalBottomRight. For
	/// example, const_15 gives InsideCenter. Codes from the outer or perspective ranges give None.
	/// </summary>
	internal static MellaRio.XLSXChartShadowInnerType ConvertToInnerShadowType(ShadowEffectCode shadow)
	{
		MellaRio.XLSXChartShadowInnerType result = MellaRio.XLSXChartShadowInnerType.None;
		switch (shadow)
		{
		default:
			result = MellaRio.XLSXChartShadowInnerType.None;
			break;
		case ShadowEffectCode.const_11:
			result = MellaRio.XLSXChartShadowInnerType.InsideDiagonalTopLeft;
			break;
		case ShadowEffectCode.const_12:
			result = MellaRio.XLSXChartShadowInnerType.InsideTop;
			break;
		case ShadowEffectCode.const_13:
			result = MellaRio.XLSXChartShadowInnerType.InsideDiagonalTopRight;
			break;
		case ShadowEffectCode.const_14:
			result = MellaRio.XLSXChartShadowInnerType.InsideLeft;
			break;
		case ShadowEffectCode.const_15:
			result = MellaRio.XLSXChartShadowInnerType.InsideCenter;
			break;
		case ShadowEffectCode.const_16:
			result = MellaRio.XLSXChartShadowInnerType.InsideRight;
			break;
		case ShadowEffectCode.const_17:
			result = MellaRio.XLSXChartShadowInnerType.InsideDiagonalBottomLeft;
			break;
		case ShadowEffectCode.const_18:
			result = MellaRio.XLSXChartShadowInnerType.InsideBottom;
			break;
		case ShadowEffectCode.const_19:
			result = MellaRio.XLSXChartShadowInnerType.InsideDiagonalBottomRight;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToInnerShadowType with the same nine pairs in a different order. For
	/// example, InsideBottom gives const_18 and const_18 reads back as InsideBottom. None or
	/// unlisted types give const_0.
	/// </summary>
	internal static ShadowEffectCode ConvertFromInnerShadowType(MellaRio.XLSXChartShadowInnerType innerType)
	{
		ShadowEffectCode result = ShadowEffectCode.const_0;
		switch (innerType)
		{
		default:
			result = ShadowEffectCode.const_0;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideDiagonalBottomLeft:
			result = ShadowEffectCode.const_17;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideTop:
			result = ShadowEffectCode.const_12;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideRight:
			result = ShadowEffectCode.const_16;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideLeft:
			result = ShadowEffectCode.const_14;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideDiagonalTopRight:
			result = ShadowEffectCode.const_13;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideDiagonalBottomRight:
			result = ShadowEffectCode.const_19;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideCenter:
			result = ShadowEffectCode.const_15;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideBottom:
			result = ShadowEffectCode.const_18;
			break;
		case MellaRio.XLSXChartShadowInnerType.InsideDiagonalTopLeft:
			result = ShadowEffectCode.const_11;
			break;
		}
		return result;
	}

	/// <summary>
	/// Maps ShadowEffectCode const_20 to const_24 onto the five perspective shadows:
	/// DiagonalUpperLeft, DiagonalUpperRight, Below, DiagonalLowerLeft and DiagonalLowerRight.
	/// Codes below const_20, including the outer and inner ranges, give None.
	/// </summary>
	internal static MellaRio.XLSXChartPrespectiveType ConvertToPerspectiveType(ShadowEffectCode shadow)
	{
		MellaRio.XLSXChartPrespectiveType result = MellaRio.XLSXChartPrespectiveType.None;
		switch (shadow)
		{
		default:
			result = MellaRio.XLSXChartPrespectiveType.None;
			break;
		case ShadowEffectCode.const_20:
			result = MellaRio.XLSXChartPrespectiveType.DiagonalUpperLeft;
			break;
		case ShadowEffectCode.const_21:
			result = MellaRio.XLSXChartPrespectiveType.DiagonalUpperRight;
			break;
		case ShadowEffectCode.const_22:
			result = MellaRio.XLSXChartPrespectiveType.Below;
			break;
		case ShadowEffectCode.const_23:
			result = MellaRio.XLSXChartPrespectiveType.DiagonalLowerLeft;
			break;
		case ShadowEffectCode.const_24:
			result = MellaRio.XLSXChartPrespectiveType.DiagonalLowerRight;
			break;
		}
		return result;
	}

	/// <summary>
	/// Reverses ConvertToPerspectiveType over its five pairs. For example, Below gives const_22,
	/// which reads back as Below. None or unlisted types give const_0.
	/// </summary>
	internal static ShadowEffectCode ConvertFromPerspectiveType(MellaRio.XLSXChartPrespectiveType perspectiveType)
	{
		ShadowEffectCode result = ShadowEffectCode.const_0;
		switch (perspectiveType)
		{
		default:
			result = ShadowEffectCode.const_0;
			break;
		case MellaRio.XLSXChartPrespectiveType.DiagonalUpperRight:
			result = ShadowEffectCode.const_21;
			break;
		case MellaRio.XLSXChartPrespectiveType.DiagonalLowerRight:
			result = ShadowEffectCode.const_24;
			break;
		case MellaRio.XLSXChartPrespectiveType.DiagonalUpperLeft:
			result = ShadowEffectCode.const_20;
			break;
		case MellaRio.XLSXChartPrespectiveType.DiagonalLowerLeft:
			result = ShadowEffectCode.const_23;
			break;
		case MellaRio.XLSXChartPrespectiveType.Below:
			result = ShadowEffectCode.const_22;
			break;
		}
		return result;
	}
}
