/*
 * Appends eum for times before noon (hours 0 to 11) and eun from noon onward, both strings set by
 * the constructor.
 */
using System;
using System.Text;

partial class AmPmSection : FormatSection {
	internal AmPmSection(FormatContext A_0, string A_1, string A_2, string A_3, string A_4)
	    : base(A_0, A_1, A_2) {
		eum = A_3;
		eun = A_4;
	}

	protected override void __n5feceb66ffc86f38d952786c(FormatSpec A_0, DateTime A_1, double A_2, StringBuilder A_3) {
		if (A_1.Hour < 12) {
			A_3.Append(eum);
			return;
		}

		A_3.Append(eun);
	}
}
