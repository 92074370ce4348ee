internal partial class LocalizedTextExporter : FormatterBase {
	internal LocalizedTextExporter(FormatContext context, string name, string pattern, bool useAlternateFormats) : base(context, name, pattern) {
		// The alternate flag chooses between the two number-format sets and also turns off the
		// locale check.
		valueFormatter = new LinkNode(context, useAlternateFormats ? NumberFormats.tdt() : NumberFormats.tds(), false);
		if (!useAlternateFormats) {
			// The locale comes from context.aeux(), with aeuy().nxx() used instead when that is 0.
			if (CultureHelper.awau(2052, ((context.aeux() == 0) ? context.aeuy().nxx() : context.aeux()))) {
				isChineseLocale = true;
				return;
			}
		}
		isChineseLocale = false;
	}
	/// <summary>
	/// When the formatted result has no characters, or they are null, nothing is appended; in the
	/// matched locale only the last character is written.
	/// </summary>
	protected override void __n5feceb66ffc86f38d952786c(CellWriter cell, System.DateTime date, double value, System.Text.StringBuilder output) {
		ConversionResult result = valueFormatter.__n5feceb66ffc86f38d952786c(cell, date, value, false);
		char[] characters = result.aeuk();
		if (characters != null) {
			if (characters.Length >= 1) {
				if (isChineseLocale) {
					output.Append(characters[characters.Length - 1]);
					return;
				}
				output.Append(characters);
			}
		}
	}
}
