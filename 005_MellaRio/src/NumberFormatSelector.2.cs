internal partial class NumberFormatSelector {
  internal static System.Text.RegularExpressions.Regex ConditionCheckRegex;

  internal static System.Text.RegularExpressions.Regex ConditionMatchRegex;

  /// <summary>
  /// Returns one ';'-separated section of format for value and may replace value with its absolute
  /// value through ref; a format without ';' comes back unchanged.
  /// </summary>
  public static string SelectSection(ref double value, string format) {
    string[] sections = format.Split(new char[] { ';' });
    if (sections.Length == 1) {
      return format;
    }
    // Conditional sections are tried in order, and the first one whose condition holds is returned
    // with its condition text removed.
    bool hasCondition = NumberFormatSelector.ConditionCheckRegex.IsMatch(format);
    if (hasCondition) {
      for (int index = 0; index < sections.Length; index++) {
        System.Text.RegularExpressions.Match match = NumberFormatSelector.ConditionMatchRegex.Match(
        sections[index]);
        // A section without a condition ends the search and is returned as it is, except that an
        // empty section is replaced by a fixed string.
        if (!match.Success) {
          if (sections[index].Equals("")) {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
          }
          return sections[index];
        }
        string condition = match.Groups[2].Value;
        string result = match.Groups[1].Value + match.Groups[3].Value;
        // Strips the first and last characters of the condition text before parsing it.
        object[] parsed = ConditionParser.ariq(
        condition.Substring(1, condition.Length - 2));
        double limit = 0;
        if (parsed[1] is double)
        {
          limit = (double) parsed[1];
        }
        else if (parsed[1] is System.DateTime) {
          limit =
          DateConverter2
          .ToSerialDate((System.DateTime)parsed[1], false);
        }
        else {
          // A limit that is neither a double nor a DateTime skips this section.
          continue;
        }
        if (ConditionParser.ariq(value, limit, (string)parsed[0])) {
          // A negative limit makes the value positive, so a value of -5 tested against a limit of
          // -1 becomes 5.
          if (limit < 0) {
            value = System.Math.Abs(value);
          }
          return result;
        }
      }
    }
    // With no matching condition, the sign picks the section. For the format "0;(0)" and a value
    // of -3, the result is "(0)" and the value becomes 3. A zero value takes the third section if
    // there is one, else the first.
    if (value > 0) {
      return sections[0];
    }
    if (value < 0) {
      value = System.Math.Abs(value);
      return sections[1];
    }
    if (sections.Length >= 3) {
      return sections[2];
    }
    return sections[0];
  }
  /// <summary>
  /// Both regexes are built once here, before SelectSection can use them.
  /// </summary>
  static NumberFormatSelector() {
    NumberFormatSelector.ConditionCheckRegex = new System.Text.RegularExpressions.Regex(
    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
    NumberFormatSelector.ConditionMatchRegex = new System.Text.RegularExpressions.Regex(
    MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
  }
}
