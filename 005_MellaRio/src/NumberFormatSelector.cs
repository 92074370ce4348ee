internal partial class NumberFormatSelector {
    internal static System.Text.RegularExpressions.Regex ConditionPattern;
    internal static System.Text.RegularExpressions.Regex SectionPattern;
    /// <summary>
    /// Picks one section of a semicolon-separated number format for value, and may replace value
    /// with its absolute value. Sections with a matching condition are tried first, in order;
    /// otherwise the sign of value picks the first, second or third section.
    /// </summary>
    public static string FormatNumberSection(ref double value, string format) {
        string[] sections = format.Split(new char[] { ';' });
        // A format without ';' is returned whole, and value is left unchanged.
        if (sections.Length == 1) {
            return format;
        }
        bool hasConditions = ConditionPattern.IsMatch(format);
        if (hasConditions) {
            for (int index = 0; index < sections.Length; index++) {
                System.Text.RegularExpressions.Match match = SectionPattern.Match(sections[index]);
                // The conditional loop stops at the first section that doesn't match
                // SectionPattern.
                if (!match.Success) {
                    if (!sections[index].Equals("")) {
                        return sections[index];
                    }
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
                }
                string condition = match.Groups[2].Value;
                string section = match.Groups[1].Value + match.Groups[3].Value;
                // The first and last character of the condition are dropped before parsing;
                // criteria[0] is the operator and criteria[1] is the threshold.
                object[] criteria = CellValueComparer.ParseCriteria(condition.Substring(1, condition.Length - 2));
                double threshold = 0d;
                if (criteria[1] is double) {
                    threshold = (double)criteria[1];
                } else if (criteria[1] is System.DateTime) {
                    threshold = DateConverter.avgo((System.DateTime)criteria[1], false);
                } else {
                    // A section is skipped when its threshold is neither a number nor a date.
                    continue;
                }
                if (CellValueComparer.IsCriteriaMet(value, threshold, (string)criteria[0])) {
                    // Only a negative threshold strips the sign from value.
                    if (threshold < 0d) {
                        value = System.Math.Abs(value);
                    }
                    return section;
                }
            }
        }
        if (value > 0d) {
            return sections[0];
        }
        if (value < 0d) {
            value = System.Math.Abs(value);
            return sections[1];
        }
        // Zero uses the third section when one exists, and otherwise the first: "0;(0)" with zero
        // gives "0".
        if (sections.Length >= 3) {
            return sections[2];
        }
        return sections[0];
    }
    public NumberFormatSelector() {
    }
    /// <summary>
    /// Both patterns are built once, before FormatNumberSection can use them.
    /// </summary>
    static NumberFormatSelector() {
        int key = 11;
        ConditionPattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
        SectionPattern = new System.Text.RegularExpressions.Regex(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
    }
}
