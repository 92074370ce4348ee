namespace MellaRio.Core.Spreadsheet
{
	/// <summary>
	/// Written from its callers (the style and shape readers and writers): a cell or shape fill, with
	/// its foreground and pattern colours, its pattern, and the style and variant of a gradient.
	/// </summary>
	internal class XlsFill
	{
		private readonly OColor color = new OColor(ExcelColors.None);
		private readonly OColor patternColor = new OColor(ExcelColors.None);

		/// <summary>The foreground colour.</summary>
		public OColor OColor
		{
			get { return color; }
		}

		/// <summary>The colour of the pattern.</summary>
		public OColor PatternColorObject
		{
			get { return patternColor; }
		}

		public ExcelPatternType Pattern { get; set; }

		public GradientStyleType GradientStyle { get; set; }

		public GradientVariantsType GradientVariant { get; set; } = GradientVariantsType.ShadingVariants1;
	}
}
