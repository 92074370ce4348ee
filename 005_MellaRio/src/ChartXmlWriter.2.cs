internal partial class ChartXmlWriter
{
	/// <summary>
	/// Runs once, before the first use of any static member of ChartXmlWriter, and builds every
	/// lookup table the class reads. It first allocates each outer jagged array with a fixed row
	/// count, then fills the rows in index order. Because this is a type initializer, any exception
	/// here, such as a duplicate dictionary key or a row index past the allocated length, surfaces
	/// as a TypeInitializationException and leaves the class unusable.
	/// </summary>
	static ChartXmlWriter()
	{
		PatternNames = new System.Collections.Generic.Dictionary<MellaRio.ChartLinePatternType, System.Collections.Generic.KeyValuePair<string, string>>();
		// Each outer size must equal the number of rows assigned below. A larger size would leave
		// trailing rows null, and a smaller one makes the assignment throw
		// IndexOutOfRangeException.
		ShadowAttributeTable = new string[9][];
		PresetValues = new string[9][];
		GlowAttributeTable = new string[6][];
		Entries = new string[13][];
		MaterialNames = new string[11][];
		LightingNames = new string[15][];

		// Maps each of eight ChartLinePatternType members to a pair of strings. Add throws on a
		// repeated key, so each member may be added only once.
		PatternNames
		.Add(MellaRio.ChartLinePatternType.Solid, new System.Collections.Generic.KeyValuePair<string, string>("", string.Empty));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.Dash, new System.Collections.Generic.KeyValuePair<string, string>("", string.Empty));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.Dot, new System.Collections.Generic.KeyValuePair<string, string>("", string.Empty));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.DashDot, new System.Collections.Generic.KeyValuePair<string, string>("", string.Empty));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.DashDotDot, new System.Collections.Generic.KeyValuePair<string, string>("", string.Empty));

		// The three gray members are keyed in the same dictionary as the dash styles, so one
		// lookup covers both kinds of pattern.
		PatternNames
		.Add(MellaRio.ChartLinePatternType.DarkGray, new System.Collections.Generic.KeyValuePair<string, string>("", ""));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.MediumGray, new System.Collections.Generic.KeyValuePair<string, string>("", ""));

		PatternNames
		.Add(MellaRio.ChartLinePatternType.LightGray, new System.Collections.Generic.KeyValuePair<string, string>("", ""));

		// Nine rows of seven columns each, so a column index used against this table must stay
		// within 0 to 6.
		ShadowAttributeTable[0] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[1] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[2] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[3] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[4] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[5] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[6] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[7] = new string[] { "", "", "", "", "", "", "" };
		ShadowAttributeTable[8] = new string[] { "", "", "", "", "", "", "" };

		// Nine rows of three columns, the same row count as the shadow table, so a row index valid
		// there is also valid here.
		PresetValues[0] = new string[] { "", "", "" };
		PresetValues[1] = new string[] { "", "", "" };
		PresetValues[2] = new string[] { "", "", "" };
		PresetValues[3] = new string[] { "", "", "" };
		PresetValues[4] = new string[] { "", "", "" };
		PresetValues[5] = new string[] { "", "", "" };
		PresetValues[6] = new string[] { "", "", "" };
		PresetValues[7] = new string[] { "", "", "" };
		PresetValues[8] = new string[] { "", "", "" };

		// Six rows of eight columns, so row indices run 0 to 5 and column indices 0 to 7.
		GlowAttributeTable[0] = new string[] { "", "", "", "", "", "", "", "" };
		GlowAttributeTable[1] = new string[] { "", "", "", "", "", "", "", "" };
		GlowAttributeTable[2] = new string[] { "", "", "", "", "", "", "", "" };
		GlowAttributeTable[3] = new string[] { "", "", "", "", "", "", "", "" };
		GlowAttributeTable[4] = new string[] { "", "", "", "", "", "", "", "" };
		GlowAttributeTable[5] = new string[] { "", "", "", "", "", "", "", "" };

		// Thirteen rows of three columns, indices 0 to 12.
		Entries[0] = new string[] { "", "", "" };
		Entries[1] = new string[] { "", "", "" };
		Entries[2] = new string[] { "", "", "" };
		Entries[3] = new string[] { "", "", "" };
		Entries[4] = new string[] { "", "", "" };
		Entries[5] = new string[] { "", "", "" };
		Entries[6] = new string[] { "", "", "" };
		Entries[7] = new string[] { "", "", "" };
		Entries[8] = new string[] { "", "", "" };
		Entries[9] = new string[] { "", "", "" };
		Entries[10] = new string[] { "", "", "" };
		Entries[11] = new string[] { "", "", "" };
		Entries[12] = new string[] { "", "", "" };

		// Eleven single-column rows, so each row holds one string at index 0.
		MaterialNames[0] = new string[] { "" };
		MaterialNames[1] = new string[] { "" };
		MaterialNames[2] = new string[] { "" };
		MaterialNames[3] = new string[] { "" };
		MaterialNames[4] = new string[] { "" };
		MaterialNames[5] = new string[] { "" };
		MaterialNames[6] = new string[] { "" };
		MaterialNames[7] = new string[] { "" };
		MaterialNames[8] = new string[] { "" };
		MaterialNames[9] = new string[] { "" };
		MaterialNames[10] = new string[] { "" };

		// Fifteen single-column rows, indices 0 to 14, each read at index 0.
		LightingNames[0] = new string[] { "" };
		LightingNames[1] = new string[] { "" };
		LightingNames[2] = new string[] { "" };
		LightingNames[3] = new string[] { "" };
		LightingNames[4] = new string[] { "" };
		LightingNames[5] = new string[] { "" };
		LightingNames[6] = new string[] { "" };
		LightingNames[7] = new string[] { "" };
		LightingNames[8] = new string[] { "" };
		LightingNames[9] = new string[] { "" };
		LightingNames[10] = new string[] { "" };
		LightingNames[11] = new string[] { "" };
		LightingNames[12] = new string[] { "" };
		LightingNames[13] = new string[] { "" };
		LightingNames[14] = new string[] { "" };
	}
}
