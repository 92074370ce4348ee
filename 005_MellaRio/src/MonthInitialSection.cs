/*
 * Writes one letter for a date's month. It first asks the parser eul, built from a fixed pattern,
 * and appends the first character of its text, falling back to a built-in letter only when that
 * text is empty.
 */
using System;
using System.Text;

partial class MonthInitialSection : FormatSection {
	internal MonthInitialSection(FormatContext A_0, string A_1, string A_2)
	    : base(A_0, A_1, A_2) {
		int h = 14;
		eul = new TextFormatParser(A_0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", h), false);
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatSpec A_0, DateTime A_1, double A_2, StringBuilder A_3) {
		FormatSink o = eul.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2, false);
		char[] k = o.adfj();
		if (k != null && k.Length > 0) {
			A_3.Append(k[0]);
			return;
		}

		// DateTime.Month is always 1 to 12, so every date gets a letter.
		switch (A_1.Month) {
			case 1:
			case 6:
			case 7: {
				A_3.Append('J');
				break;
			}
			case 2: {
				A_3.Append('F');
				break;
			}
			case 3:
			case 5: {
				A_3.Append('M');
				break;
			}
			case 4:
			case 8: {
				A_3.Append('A');
				break;
			}
			case 9: {
				A_3.Append('S');
				break;
			}
			case 10: {
				A_3.Append('O');
				break;
			}
			case 11: {
				A_3.Append('N');
				break;
			}
			case 12: {
				A_3.Append('D');
				break;
			}
		}
	}
}
